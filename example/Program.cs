/*
 * Runs the game without a player: it builds the scenes, opens the menu, presses level 1, plays
 * while printing the HUD, and then reopens the menu to list which level buttons are locked.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

// The start: the menu, level 1 played for up to twenty seconds of game time, and the menu again.
Scenes.Register();
Application.LoadLevel("menu");
Engine.Frame();
Console.WriteLine("Menu: level 1 pressed");
Object.FindObjectOfType<MenuManager>().LoadLevel(1);

PlayerController pc=Object.FindObjectOfType<PlayerController>();
// At 1/30 second a frame, 600 frames make the twenty seconds; the loop stops early once timeScale
// drops to 0, as it does on a win or a loss.
for(int frame=1; frame<=600 && Time.timeScale>0; frame++) {
	Scenes.Frame();
	if(frame%30==0) Console.WriteLine(pc.score1.text+"  "+pc.health1.text+"  "+pc.Time1.text+"  bots: "+Object.FindObjectOfType<GameController>().botNum);
}
GameController gc=Object.FindObjectOfType<GameController>();
Console.WriteLine(gc.ScreenWin.activeSelf ? "Level won" : gc.ScreenLose.activeSelf ? "Level lost" : "Level still running");

Application.LoadLevel("menu");
Engine.Frame();
MenuManager menu=Object.FindObjectOfType<MenuManager>();
foreach(GameObject button in menu.lvlButton) Console.WriteLine(button.name+(button.GetComponent<Image>().sprite==menu.blocked ? ": locked" : ": open"));
