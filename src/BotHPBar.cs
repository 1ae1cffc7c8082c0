/*
 * Shows a bot's health as a red bar scaled to the remaining fraction and a white bar filling the
 * rest, and turns the bar to match the camera.
 */
using UnityEngine;

public class BotHPBar : MonoBehaviour {

	public Player bot;
	public Transform camTrf;
	public Renderer rend;
	
	public Transform redBar;
	public Transform whiteBar;
	
	public float percentage;
	public float hpmax;

	// Use this for initialization
	void Start ()
	{
		if(bot == null) bot = GetComponentInParent<Player>();
		if(camTrf == null) camTrf = Camera.main.transform;
		if(rend == null) rend = GetComponentInChildren<Renderer>();
		
		hpmax = bot.health;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(rend.isVisible){
			// With hpmax 200 and health 50 this gives 0.25, so red has x-scale 0.25 and white
			// 0.75.
			percentage = bot.health / hpmax;
			redBar.localScale = new Vector3(percentage, redBar.localScale.y, redBar.localScale.z);
			whiteBar.localScale = new Vector3(1 - percentage, redBar.localScale.y, redBar.localScale.z);
			transform.rotation = camTrf.rotation;
		}
	}
}
