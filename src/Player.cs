/*
 * Keeps health for the player, bots and bosses, and passes death and activation to BotController
 * or PlayerController, chosen by isBot.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public bool isBot;
	public bool isBos;
	public int health;
	
	private void Start ()
	{
		if (isBot) {
			health = 100;		
		} else {
			health = 2000;
		}

		if(isBos){
			// The integer range gives 800 to 4999 and overrides the value set above.
			health = Random.Range(800,5000);
		}
	}
	
	private void Update ()
	{
		if (isBot) {
			// Health is clamped at 0, and Death is called only while the controller is active, so
			// it runs once per activation.
			if (health <= 0) {
				health = 0;
				
				if (GetComponent<BotController>().isActive) {
					GetComponent<BotController>().Death ();
				}
			}
			
		} else {
			if (health <= 0) {
				health = 0;
			
				if (GetComponent<PlayerController>().isActive) {
					GetComponent<PlayerController>().Death ();
				}
			}
		}
		
	}
	
	public void SetActive (bool on)
	{
		if (isBot) {
			GetComponent<BotController>().isActive = on;
			GetComponent<BotController>().Resume ();
		} else {
			GetComponent<PlayerController>().isActive = on;
		}
	}

}
