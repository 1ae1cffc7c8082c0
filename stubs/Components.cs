// Stand-in for Unity's engine (not Unity's code): physics, navigation, animation, sound, rendering,
// touch input, the camera and the UI, each doing only what src/ asks of it.
using System.Linq;

namespace UnityEngine {
	// Taken as a sphere round its object.
	public class Collider : Component {
		public float radius=0.5f;
	}

	public class Collision {
		public Vector3 relativeVelocity;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;

		// The force is taken as an impulse on a unit mass.
		public void AddForce (Vector3 force) {
			velocity=velocity+force;
		}
	}

	public struct Ray {
		internal Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin=origin;
			this.direction=direction.normalized;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		// The nearest collider that the ray meets, leaving out one that holds its origin.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo) {
			hitInfo=new RaycastHit();
			float nearest=float.MaxValue;
			foreach(Collider c in Object.FindObjectsOfType<Collider>()) {
				Vector3 to=c.transform.position-ray.origin;
				float along=System.Numerics.Vector3.Dot(to.N, ray.direction.N), miss=to.magnitude*to.magnitude-along*along;
				if(to.magnitude<=c.radius || along<0 || miss>c.radius*c.radius) continue;
				float distance=along-(float)System.Math.Sqrt(c.radius*c.radius-miss);
				if(distance<nearest) {
					nearest=distance;
					hitInfo.collider=c;
				}
			}
			return hitInfo.collider!=null;
		}
	}

	// Moves its object straight toward the destination at its speed unless stopped.
	public class NavMeshAgent : Behaviour {
		public float speed;
		public bool isOnNavMesh=true;
		Vector3? destination;
		bool stopped;

		public void SetDestination (Vector3 target) {
			destination=target;
		}

		public void Stop () {
			stopped=true;
		}

		public void Resume () {
			stopped=false;
		}

		void Update () {
			if(stopped || destination==null) return;
			Vector3 to=destination.Value-transform.position;
			float step=speed*Time.deltaTime;
			transform.position=to.magnitude<=step ? destination.Value : transform.position+to.normalized*step;
		}
	}

	// Keeps the clip last played.
	public class Animation : Behaviour {
		public string clip;

		public void Play (string animation) {
			clip=animation;
		}
	}

	// Keeps the state last played.
	public class Animator : Animation {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying;

		public void Play () {
			isPlaying=true;
		}
	}

	public class AudioClip : Object {}

	public class Material : Object {}

	public class Sprite : Object {}

	public class Renderer : Component {
		public bool isVisible=true;
		public Material material;
	}

	public class SkinnedMeshRenderer : Renderer {}

	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		// Set by the host.
		public static Touch[] touches=new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch (int index) {
			return touches[index];
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize=5;
		public int pixelWidth=800;
		public int pixelHeight=480;

		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag=="MainCamera"); } }
	}

	public class RectTransform : Component {
		public Vector2 anchoredPosition;
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r=r;
			this.g=g;
			this.b=b;
			this.a=a;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color;
	}
}
