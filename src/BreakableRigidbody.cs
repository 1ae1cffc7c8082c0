/*
 * On impacts faster than 1 unit/s, pushes this rigidbody along the relative velocity by force.
 */
using UnityEngine;

public class BreakableRigidbody : MonoBehaviour {
	public float force;

	void OnCollisionEnter (Collision coll) {
		if(coll.relativeVelocity.magnitude>1) {  
			GetComponent<Rigidbody>().AddForce(coll.relativeVelocity.normalized*force);
		}
	}
}
