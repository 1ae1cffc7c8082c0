using UnityEngine;

public class GameController : MonoBehaviour {
	// Live bots; BotController counts them up and down.
	public int botNum;
	public bool isbos;
	// The most bots the scene holds at once.
	public int maxBots;

	public GameObject ScreenWin;
	public GameObject ScreenLose;
	public GameObject joystick;

	public bool CanMakeBot () {
		return botNum<maxBots;
	}

	public void HideJOY () {
		joystick.SetActive(false);
	}
}
