/*
 * Runs the player's session. It tracks money, mission goals and HUD texts, checks the flagged
 * goals every fifth frame and refreshes the HUD every tenth frame. Any met goal (reaching the
 * target, enough kills, or the timer running out) stops all bots and calls Win. Death leads to
 * Lose. Both show their end screen through GameController and freeze time, but only Win saves
 * progress and money.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{
	public bool isActive = false;
	public int money = 0;
	
	public bool missionFlag_Kills = false;
	public int missionFlag_KillsNeed = 0;
	
	public bool missionFlag_Distance = false;
	
	public bool missionFlag_Timer = false;
	
	public int 		mission_Kills;
	public float 	mission_Distance;
	public float 	mission_Timer;
	public Vector3 	mission_Target;
	
	public UnityEngine.UI.Text[] wtxt;
	public UnityEngine.UI.Text weapontxt;
	public UnityEngine.UI.Text weapontxtb;
	public UnityEngine.UI.Image weaponimage;
	public Sprite[] weaponImass;
	
	public UnityEngine.UI.Text score1;
	public UnityEngine.UI.Text score2;
	public UnityEngine.UI.Text health1;
	public UnityEngine.UI.Text health2;
	
	public UnityEngine.UI.Text Time1;
	public UnityEngine.UI.Text Time2;
	
	public UnityEngine.UI.Text Kills1;
	public UnityEngine.UI.Text Kills2;
	
	WeaponController wc;
	
	public Player player;

	void Start() {
		isActive = true;
		wc = GetComponent<WeaponController>();
		StartCoroutine("UpdateWGUIALL");
		// Without a saved Score the player starts with 300.
		money = PlayerPrefs.HasKey("Score") ? PlayerPrefs.GetInt("Score") : 300;
		UpdateScore();
		UpdMissionGUI();
	}
	
	public void UpdMissionGUI ()
	{
		Time1.enabled = missionFlag_Timer;
		Time2.enabled = missionFlag_Timer;

		Kills1.enabled = missionFlag_Kills;
		Kills2.enabled = missionFlag_Kills;
	}

	public void UpdateScore ()
	{
		score1.text = "$ " + money.ToString ();
		score2.text = "$ " + money.ToString ();
	}

	public void UpdateHealth ()
	{
		// Integer division shows health in twentieths, so 2000 displays as 100.
		health1.text = "Health: " + (player.health/20).ToString ();
		health2.text = "Health: " + (player.health/20).ToString ();
	}
	
	IEnumerator UpdateWGUIALL ()
	{
		// Waits 0.25 s, then fills the first five weapon texts once as rounds in the magazine over
		// bulletsMag times bulletsMagSize. wtxt and wc.weapons need at least five entries.
		yield return new WaitForSeconds (0.25f);
		for (int i = 0; i < 5; i++) {
			wtxt[i].text = wc.weapons[i].bulletsInMag.ToString () + "/" + (wc.weapons[i].bulletsMag * wc.weapons[i].bulletsMagSize).ToString (); 
		} 
	}
	
	public void UpdateWGUI ()
	{
		wtxt[wc.currentWeaponId].text = wc.weapons[wc.currentWeaponId].bulletsInMag.ToString () + "/" + (wc.weapons[wc.currentWeaponId].bulletsMag * wc.weapons[wc.currentWeaponId].bulletsMagSize).ToString (); 
	} 
	
	
	public void UpdateWeaponGUI () 
	{
 
		weapontxt.text = (wc.weapons[wc.currentWeaponId].bulletsInMag).ToString () + "/" + (wc.weapons[wc.currentWeaponId].bulletsMag * wc.weapons[wc.currentWeaponId].bulletsMagSize).ToString (); 
		weaponimage.sprite = weaponImass[wc.currentWeaponId];
		weapontxtb.text = weapontxt.text;
	}
	
	void Update ()
	{
		
		if (isActive) {
			// The timer counts down only while the session is active.
			mission_Timer -= Time.deltaTime;
			
			if (Time.frameCount%5 == 0) {
				if (missionFlag_Distance) {
					mission_Distance = Vector3.Distance (transform.position, mission_Target);
					
					// Being within 2 units of mission_Target counts as arrival.
					if (mission_Distance <= 2.0f) {
						StopAll ();
						Win ();
					}
				}
				
				
				if (missionFlag_Kills) {
					if(mission_Kills >= missionFlag_KillsNeed){
					StopAll ();
					Win ();
					}
				}
				
				if (missionFlag_Timer) {
					
					// The timer reaching zero is a win. It is clamped to 0 so the display never
					// goes negative.
					if (mission_Timer <= 0.0f) {
						mission_Timer = 0.0f;
						StopAll ();
						Win ();
					}
					
				}
			}
		}
		
		// The HUD refresh runs every tenth frame even after the session has ended.
		if (Time.frameCount%10 == 0) {
			UpdateWGUI();
			UpdateHealth();
			UpdateMissionGUI();
			UpdateWeaponGUI();
		}
	}
	
	public void UpdateMissionGUI ()
	{ 
		
		if (missionFlag_Kills) {
			string pointsinfo = mission_Kills.ToString () + "/" + missionFlag_KillsNeed.ToString ();
			Kills1.text = "Kills: " + pointsinfo;
			Kills2.text = "Kills: " + pointsinfo;
		}
		
		if (missionFlag_Timer) {
			
			string mintxt;
			// Seconds below 10 get a leading zero, so 125.7 s becomes 125, which shows as 2:05.
			if ((int)mission_Timer%60 < 10)
				mintxt = ((int)mission_Timer/60).ToString () + ":0" + ((int)mission_Timer%60).ToString ();
			else
				mintxt = ((int)mission_Timer/60).ToString () + ":" + ((int)mission_Timer%60).ToString ();
			
			Time1.text = "Time: " + mintxt;
			Time2.text = "Time: " + mintxt;
			
		}
	}
	
	public void Death ()
	{
		isActive = false;
		Debug.LogWarning ("YOU DIE!");
		GameObject.Find ("sndDie").GetComponent<AudioSource>().Play ();
		StopAll ();
		// SendMessage calls StopController on every component of this object that defines it.
		SendMessage ("StopController");
		Lose ();
	}
	
	public void HideGameGUI ()
	{
		GameObject.Find ("Game").SetActive(false);
	}
	
	public void Win ()
	{
		isActive = false;
		Debug.LogWarning ("YOU WIN!");
		GameObject.Find ("GameController").GetComponent<GameController>().ScreenWin.SetActive (true);
		GameObject.Find ("GameController").GetComponent<GameController>().HideJOY();
		// A timeScale of 0 stops scaled time, so deltaTime-driven motion and WaitForSeconds stall.
		Time.timeScale = 0;
		int levelended = PlayerPrefs.GetInt ("LevelEnded");
		int current = PlayerPrefs.GetInt ("LevelCurrent");
		
		// LevelEnded grows by one only when the level just played is past it, so replaying an
		// earlier level changes nothing.
		if(current > levelended) PlayerPrefs.SetInt ("LevelEnded", levelended+1);
		
		// Money is saved only here. Lose leaves the stored Score as it was.
		PlayerPrefs.SetInt ("Score", money);
		
		SendMessage ("StopController"); 
	}
	
	public void Lose ()
	{
		isActive = false;
		Debug.LogWarning ("YOU LOSE!");
		GameObject.Find ("GameController").GetComponent<GameController>().ScreenLose.SetActive (true);
		GameObject.Find ("GameController").GetComponent<GameController>().HideJOY();
		Time.timeScale = 0;
		
		SendMessage ("StopController"); 
	}
	
	public void StopAll ()
	{
		// Searches all Player objects and switches off only those marked as bots.
		foreach (Player bot in FindObjectsOfType<Player>()) if (bot.isBot) bot.SetActive (false);
	}
	
	public void StartAll ()
	{
		foreach (Player bot in FindObjectsOfType<Player>()) if (bot.isBot) bot.SetActive (true);
	}
}
