/*
 * Tests the menu controller by loading the "menu" scene, finding its MenuManager, setting the
 * player's maximum level and running one engine frame before asserting. Preferences written before
 * Open act as saved progress that the menu reads. Later checks read preferences and scene objects
 * written by menu calls.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine keeps static state: one test at a time, each from a fresh engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests {
	/// <summary>
	/// xUnit builds a new instance for every test, so this reset and registration run before each
	/// one.
	/// </summary>
	public MenuTests () {
		Engine.Reset();
		Scenes.Register();
	}

	static MenuManager Open (int levelMax = 5) {
		Application.LoadLevel("menu");
		MenuManager menu = Object.FindObjectOfType<MenuManager>();
		// LevelMax is written before Engine.Frame, so code running in that frame reads it.
		menu.playerInfo.LevelMax = levelMax;
		Engine.Frame();
		return menu;
	}

	static Sprite Stars (MenuManager menu, int button) {
		return menu.lvlButton[button].transform.FindChild("Image").GetComponent<Image>().sprite;
	}

	static bool Locked (MenuManager menu, int button) {
		// A button counts as locked only when all three hold: the blocked sprite, the star[4]
		// image and a hidden Text child.
		return menu.lvlButton[button].GetComponent<Image>().sprite == menu.blocked && Stars(menu, button) == menu.star[4]
			&& !menu.lvlButton[button].transform.FindChild("Text").gameObject.activeSelf;
	}

	[Fact]
	public void MenuOpensOnTheMainMenuOrOnceOnTheLevelList () {
		MenuManager menu = Open();
		Assert.Equal(Vector2.zero, menu.MainMenu.anchoredPosition);
		Assert.NotEqual(Vector2.zero, menu.LevelMenu.anchoredPosition);
		// The next open lands on the level list, and the final assert shows param_level is reset
		// to 0.
		PlayerPrefs.SetInt("param_level", 1);
		menu = Open();
		Assert.Equal(Vector2.zero, menu.LevelMenu.anchoredPosition);
		Assert.NotEqual(Vector2.zero, menu.MainMenu.anchoredPosition);
		Assert.Equal(0, PlayerPrefs.GetInt("param_level"));
	}

	[Fact]
	public void LevelButtonsShowStarsOrLocks () {
		PlayerPrefs.SetInt("LevelEnded", 1);
		PlayerPrefs.SetInt("lvl1", 2);
		MenuManager menu = Open();
		// With LevelEnded 1 and lvl1 at 2, button 0 shows star[2] and button 1 shows star[0]
		// unlocked.
		Assert.Equal(menu.star[2], Stars(menu, 0));
		Assert.Equal(menu.star[0], Stars(menu, 1));
		Assert.False(Locked(menu, 1));
		Assert.True(Locked(menu, 2));
		PlayerPrefs.SetInt("LevelEnded", 4);
		// With LevelEnded 4 but levelMax 3, button 3 stays locked.
		Assert.True(Locked(Open(3), 3));
	}

	[Fact]
	public void LevelStartsOnlyWhenUnlocked () {
		PlayerPrefs.SetInt("LevelEnded", 1);
		Open().LoadLevel(3);
		PlayerPrefs.SetInt("LevelEnded", 3);
		Open(2).LoadLevel(3);
		// Level 3 was refused both times, so LevelCurrent was never written.
		Assert.False(PlayerPrefs.HasKey("LevelCurrent"));
		MenuManager menu = Open(2);
		menu.LoadLevel(2);
		Assert.Equal(2, PlayerPrefs.GetInt("LevelCurrent"));
		Assert.True(menu.textLoading.GetComponent<Text>().enabled);
		Assert.NotNull(GameObject.Find("FPSController"));
	}

	[Fact]
	public void SurvivalStartsLevelTenWithoutUnlock () {
		Open().LoadSurvival();
		Assert.Equal(10, PlayerPrefs.GetInt("LevelCurrent"));
		Assert.NotNull(GameObject.Find("FPSController"));
	}

	[Fact]
	public void GameModeIsSavedAndLinkOpened () {
		var output = new StringWriter();
		// Console output is captured so the OpenURL call can be checked as text.
		Console.SetOut(output);
		MenuManager menu = Open();
		menu.SetGameMode(2);
		menu.OpenGameURL("http://localhost/game");
		menu.LoadLevel(1);
		Assert.Equal(2, PlayerPrefs.GetInt("GAMEMODE"));
		Assert.Contains("OpenURL http://localhost/game", output.ToString());
	}
}
