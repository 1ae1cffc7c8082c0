// Stand-in for Unity's engine (not Unity's code): the object model, the player loop that the host
// drives frame by frame, and the engine services that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public class Object {
		public string name;

		// Copies the object with its children and components; fields that point into the copied
		// hierarchy point into the copy.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map=new Dictionary<object, object>();
			GameObject copy=Engine.Copy((GameObject)original, null, map);
			foreach(var pair in map) {
				if(pair.Key is Transform || !(pair.Key is Component)) continue;
				for(Type t=pair.Key.GetType(); t!=typeof(Component); t=t.BaseType) {
					foreach(FieldInfo f in t.GetFields(Engine.Flags|BindingFlags.DeclaredOnly)) {
						f.SetValue(pair.Value, Engine.Remap(f.GetValue(pair.Key), map));
					}
				}
			}
			copy.name=original.name+"(Clone)";
			copy.transform.position=position;
			copy.transform.rotation=rotation;
			return copy;
		}

		// Carried out at the end of the frame.
		public static void Destroy (Object obj) {
			// Only a GameObject can be destroyed here, because a component passed in fails the
			// cast. Unity's Destroy also removes components and assets.
			Engine.destroyed.Add((GameObject)obj);
		}

		public static T FindObjectOfType<T> () {
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T> () {
			return Engine.Active().SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		public string tag="Untagged";
		public bool activeSelf=true;
		public Transform transform;
		internal List<Component> components=new List<Component>();

		public GameObject (string name) {
			this.name=name;
			Engine.scene.Add(this);
			transform=AddComponent<Transform>();
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent!=null ? transform.parent.gameObject.activeInHierarchy : Engine.scene.Contains(this)); }
		}

		public void SetActive (bool value) {
			activeSelf=value;
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (Type type) {
			// Neither Awake nor OnEnable is ever called here, unlike Unity, which calls them as a
			// component is added to an active object.
			var c=(Component)Activator.CreateInstance(type);
			c.gameObject=this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}

		// Active scene objects only.
		public static GameObject Find (string name) {
			return Engine.Active().FirstOrDefault(g => g.name==name);
		}

		public void SendMessage (string methodName, object value=null) {
			bool received=false;
			foreach(Component c in components.ToList()) {
				MethodInfo m=c.GetType().GetMethod(methodName, Engine.Flags);
				if(m!=null) {
					received=true;
					Engine.Invoke(m, c, m.GetParameters().Length==0 ? null : new[] { value });
				}
			}
			if(!received) Debug.LogError("SendMessage "+methodName+" has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInParent<T> () where T : class {
			return GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
		}

		public T GetComponentInChildren<T> () where T : class {
			return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c!=null);
		}

		public void SendMessage (string methodName, object value=null) {
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component {
		public bool enabled=true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		// Runs to the first yield now; the player loop resumes it.
		public void StartCoroutine (string methodName) {
			Engine.Resume(this, (IEnumerator)Engine.Invoke(GetType().GetMethod(methodName, Engine.Flags), this, null));
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds=seconds;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation=Quaternion.identity;
		public Vector3 localScale=new Vector3(1, 1, 1);
		public Transform parent { get; private set; }
		internal List<Transform> children=new List<Transform>();

		public Vector3 position {
			get { return parent==null ? localPosition : parent.position+parent.rotation*localPosition; }
			set { localPosition=parent==null ? value : Quaternion.Inverse(parent.rotation)*(value-parent.position); }
		}

		public Quaternion rotation {
			get { return parent==null ? localRotation : parent.rotation*localRotation; }
			set { localRotation=parent==null ? value : Quaternion.Inverse(parent.rotation)*value; }
		}

		public Vector3 forward { get { return rotation*new Vector3(0, 0, 1); } }

		public Vector3 TransformDirection (Vector3 direction) {
			return rotation*direction;
		}

		public void LookAt (Vector3 worldPosition) {
			Vector3 d=worldPosition-position;
			if(d.magnitude>0) rotation=Quaternion.Euler(new Vector3(-Mathf.Asin(Mathf.Clamp(d.y/d.magnitude, -1, 1))/Mathf.PI*180, (float)Math.Atan2(d.x, d.z)/Mathf.PI*180, 0));
		}

		public Transform FindChild (string name) {
			return children.FirstOrDefault(c => c.gameObject.name==name);
		}

		/// <summary>
		/// Local position and rotation are kept, so the world position moves with the new parent.
		/// Unity's SetParent keeps the world position by default.
		/// </summary>
		public void SetParent (Transform p) {
			if(parent!=null) parent.children.Remove(this);
			else Engine.scene.Remove(gameObject);
			parent=p;
			if(p!=null) p.children.Add(this);
			else Engine.scene.Add(gameObject);
		}
	}

	/// <summary>
	/// The host's side: it builds scenes, then calls Frame once a frame.
	/// </summary>
	public static class Engine {
		internal const BindingFlags Flags=BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic;
		// Root objects of the scene, in the order they joined it.
		internal static List<GameObject> scene=new List<GameObject>();
		internal static List<GameObject> destroyed=new List<GameObject>();
		static HashSet<Behaviour> started=new HashSet<Behaviour>();
		static List<(MonoBehaviour owner, IEnumerator routine, int frame, float until)> routines=new List<(MonoBehaviour, IEnumerator, int, float)>();

		// A fresh engine: no scene, assets, saved prefs, touches or time.
		public static void Reset () {
			Clear();
			Resources.assets.Clear();
			PlayerPrefs.prefs.Clear();
			Input.touches=new Touch[0];
			Time.timeScale=1;
			Time.frameCount=0;
			Time.time=0;
		}

		internal static void Clear () {
			scene.Clear();
			destroyed.Clear();
			started.Clear();
			routines.Clear();
		}

		public static void Frame () {
			Time.frameCount++;
			Time.time+=Time.deltaTime;
			List<Behaviour> live=Active().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
			foreach(Behaviour b in live) {
				if(b.isActiveAndEnabled && started.Add(b)) Call(b, "Start");
			}
			foreach(Behaviour b in live) {
				if(b.isActiveAndEnabled) Call(b, "Update");
			}
			foreach(var r in routines.ToList()) {
				// A routine is dropped as soon as its owner is disabled, unlike Unity, which stops
				// coroutines only when the object is deactivated or destroyed.
				if(!r.owner.isActiveAndEnabled) routines.Remove(r);
				else if(r.frame<Time.frameCount && Time.time>=r.until) {
					routines.Remove(r);
					Resume(r.owner, r.routine);
				}
			}
			foreach(GameObject g in destroyed) {
				if(g.transform.parent!=null) g.transform.parent.children.Remove(g.transform);
				else scene.Remove(g);
			}
			destroyed.Clear();
		}

		// Active scene objects, parents before children.
		internal static List<GameObject> Active () {
			return scene.ToList().SelectMany(Tree).ToList();
		}

		static IEnumerable<GameObject> Tree (GameObject g) {
			return g.activeSelf ? new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject))) : Enumerable.Empty<GameObject>();
		}

		static void Call (Behaviour b, string name) {
			MethodInfo m=b.GetType().GetMethod(name, Flags, null, Type.EmptyTypes, null);
			if(m!=null) Invoke(m, b, null);
		}

		internal static object Invoke (MethodInfo m, object target, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch(TargetInvocationException e) {
				// An exception from a script ends the frame and reaches the host, unlike Unity,
				// which logs it and carries on with the other scripts.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if(routine.MoveNext()) routines.Add((owner, routine, Time.frameCount, Time.time+((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal static GameObject Copy (GameObject original, Transform parent, Dictionary<object, object> map) {
			var g=new GameObject(original.name) { tag=original.tag, activeSelf=original.activeSelf };
			map[original]=g;
			map[original.transform]=g.transform;
			if(parent!=null) g.transform.SetParent(parent);
			g.transform.localPosition=original.transform.localPosition;
			g.transform.localRotation=original.transform.localRotation;
			g.transform.localScale=original.transform.localScale;
			foreach(Component c in original.components) {
				if(!(c is Transform)) map[c]=g.AddComponent(c.GetType());
			}
			foreach(Transform child in original.transform.children) Copy(child.gameObject, g.transform, map);
			return g;
		}

		internal static object Remap (object value, Dictionary<object, object> map) {
			if(value!=null && map.TryGetValue(value, out object copy)) return copy;
			if(value is Array array) {
				array=(Array)array.Clone();
				for(int i=0; i<array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			return value;
		}
	}

	public static class Time {
		internal const float step=1f/30;
		public static float timeScale=1;
		public static int frameCount;
		internal static float time;
		/// <summary>
		/// Every frame lasts a fixed 1/30 second times timeScale, unlike Unity, where deltaTime is
		/// the measured length of the last frame, scaled by timeScale.
		/// </summary>
		public static float deltaTime { get { return step*timeScale; } }
	}

	public static class Resources {
		internal static Dictionary<string, GameObject> assets=new Dictionary<string, GameObject>();

		// An asset outside the scene, made blank the first time it is asked for.
		public static Object Load (string path) {
			// A path with no asset yields a new blank object here, unlike Unity, which returns
			// null.
			if(!assets.TryGetValue(path, out GameObject asset)) {
				assets[path]=asset=new GameObject(path);
				Engine.scene.Remove(asset);
			}
			return asset;
		}
	}

	public static class Application {
		// The host's scene builders, by scene name.
		public static Dictionary<string, Action> levels=new Dictionary<string, Action>();

		public static void LoadLevel (string name) {
			Engine.Clear();
			levels[name]();
		}

		public static void OpenURL (string url) {
			Console.WriteLine("OpenURL "+url);
		}
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> prefs=new Dictionary<string, int>();

		public static bool HasKey (string key) {
			return prefs.ContainsKey(key);
		}

		public static int GetInt (string key) {
			return prefs.GetValueOrDefault(key);
		}

		public static void SetInt (string key, int value) {
			prefs[key]=value;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning (object message) {
			Console.WriteLine("Warning: "+message);
		}

		public static void LogError (object message) {
			Console.WriteLine("Error: "+message);
		}
	}
}
