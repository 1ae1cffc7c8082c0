/*
 * Picks a random clip from sounds at start and plays it on snd after one second.
 */
using UnityEngine;
using System.Collections;

public class RandomSound : MonoBehaviour {
	public AudioSource snd;
	public AudioClip[] sounds;
	// Use this for initialization
	void Start () {
	
		StartCoroutine("Play");
	
	}
	
	IEnumerator Play(){
		
		snd.clip = sounds[UnityEngine.Random.Range(0,sounds.Length)];
		
		yield return new WaitForSeconds(1.0f);
		snd.Play();
		
	}
	

}
