/*
 * Runs the main menu. It loads saved progress from PlayerPrefs into playerInfo and styles each
 * level button as locked, next or completed with stars. It saves the chosen level before loading
 * the game scene. Panels are shown and hidden by moving their anchored position. A stored
 * param_level of 1 opens the level list directly and is then reset to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
	public RectTransform MainMenu;
	public RectTransform LevelMenu;
	
	public Sprite blocked;
	public Sprite[] star;
	
	public GameObject[] lvlButton;
	
	public GameObject textLoading;
	
	[System.Serializable]
	public struct PlayerData
	{
		public int LevelCurrent;
		public int LevelEnded;
		public int LevelMax;
		public int Score;
		
		public int GAMEMODE;
	}
	
	public PlayerData playerInfo;

	void Start () 
	{

		HidePanel(LevelMenu);
		
		if (PlayerPrefs.HasKey ("param_level") && PlayerPrefs.GetInt ("param_level") == 1) {
			ShowPanel(LevelMenu);
			HidePanel(MainMenu);
			PlayerPrefs.SetInt("param_level", 0);
		}

		LoadPlayerData();

		UpdateStars(lvlButton.Length);
		
	}
	
	/// <summary>
	/// Missing keys leave the current field values, except LevelEnded, which falls back to 0.
	/// LevelMax is never loaded here.
	/// </summary>
	void LoadPlayerData()
	{
		if(PlayerPrefs.HasKey("LevelCurrent")) playerInfo.LevelCurrent = PlayerPrefs.GetInt("LevelCurrent");
		if(PlayerPrefs.HasKey("LevelEnded")) playerInfo.LevelEnded = PlayerPrefs.GetInt("LevelEnded");
		else playerInfo.LevelEnded = 0;

		if( PlayerPrefs.HasKey("Score" ) ) playerInfo.Score = PlayerPrefs.GetInt("Score");
		if( PlayerPrefs.HasKey("GAMEMODE" ) ) playerInfo.GAMEMODE = PlayerPrefs.GetInt("GAMEMODE");
	}
	
	public void SetGameMode(int mode)
	{
		playerInfo.GAMEMODE = mode;
	}
	
	void SavePlayerData()
	{
		PlayerPrefs.SetInt("LevelCurrent", playerInfo.LevelCurrent );
		PlayerPrefs.SetInt("LevelEnded", playerInfo.LevelEnded );
		PlayerPrefs.SetInt("Score", playerInfo.Score );
		PlayerPrefs.SetInt("GAMEMODE", playerInfo.GAMEMODE );
	}
	
	public void ShowPanel(RectTransform panelRect)
	{
		panelRect.anchoredPosition = Vector2.zero;
	}
	
	public void HidePanel(RectTransform panelRect)
	{
		panelRect.anchoredPosition = new Vector2(0, 10000);
	}
	
	public void LoadLevel(int levelID)
	{
		// A level opens only if it is at most one past LevelEnded and not above LevelMax. With
		// LevelEnded 2, levels up to 3 load.
		if (levelID <= playerInfo.LevelEnded + 1 && levelID <= playerInfo.LevelMax)
		{
			playerInfo.LevelCurrent = levelID;
			SavePlayerData();
			
			textLoading.GetComponent<Text>().enabled = true;
			Debug.Log ("Level " + levelID + " loaded");
			Application.LoadLevel ("game");
		}
	}
	
	public void LoadSurvival()
	{
		Debug.Log ("SURVIVAL MODE ACTIVATED");
		playerInfo.LevelCurrent = 10;
		SavePlayerData();
		
		textLoading.GetComponent<Text>().enabled = true;
		Application.LoadLevel ("game");
	}
	
	void UpdateStars(int n)
	{
		int i;
		for(i=0; i<n; i++)
		{

			// Button index i stands for level i+1. Indexes past LevelEnded, or at or beyond
			// LevelMax, get star[4], hidden text and the blocked sprite.
			if(i > playerInfo.LevelEnded || playerInfo.LevelMax <= i)
			{
				lvlButton[i].transform.FindChild("Image").GetComponent<Image>().sprite = star[4];
				lvlButton[i].transform.FindChild("Text").gameObject.SetActive(false);
				lvlButton[i].GetComponent<Image>().sprite = blocked;
			}
			else
			{
				// The index equal to LevelEnded is the next playable level and shows star[0].
				if(i == playerInfo.LevelEnded)
				{
					lvlButton[i].transform.FindChild("Image").GetComponent<Image>().sprite = star[0];
				}
				else
				{
					int s = 0;
					
					string key = "lvl" + (i+1).ToString();
					
					if(PlayerPrefs.HasKey(key))
					{
						s = PlayerPrefs.GetInt(key);
					}
					
					// A missing key counts as 0 stars. Saved values outside 0 to 3 leave the image
					// unchanged.
					if( s >= 0 && s <4 )
						lvlButton[i].transform.FindChild("Image").GetComponent<Image>().sprite = star[s];
				}
			}
		}
	}
	
	public void OpenGameURL(string sURL){
		Application.OpenURL(sURL);
	}
	
}
