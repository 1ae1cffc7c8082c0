/*
 * Lowers this object's Player health when a Zombi-tagged collider enters, by attackpower, or by
 * attackpower times bosmulti for a Bos, and starts the fader.
 */
using UnityEngine;

public class OnTrigger : MonoBehaviour {

	public int attackpower;
	public int bosmulti = 3;
	
	private void OnTriggerEnter (Collider other)
	{
		if(other.tag == "Zombi"){
			GetComponent<Player>().health = GetComponent<Player>().health - attackpower;
			FindObjectOfType<fader>().StartFade();
		}

		if(other.tag == "Bos"){
			GetComponent<Player>().health = GetComponent<Player>().health - attackpower*bosmulti;
			FindObjectOfType<fader>().StartFade();
		}
	}
}
