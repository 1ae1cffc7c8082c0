/*
 * Builds the menu and game scenes from blank objects and drives play frame by frame. Register
 * stores Menu and Game under the names that Application.LoadLevel looks up, so it must run before
 * any load. Game wires up the player's HUD labels, weapons, bot adder and crate. It takes its bot
 * from Bot, which turns the shared "bot" resource into a prefab once. Frame runs one engine frame
 * and then, while time runs, sends the player OnTriggerEnter once for each new contact, using the
 * touching set to remember contacts across frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: builds the menu and game scenes as the editor would, with blank placeholders for
/// art, and drives the frames with the trigger contacts that Unity's physics would report.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Holds the colliders overlapping the player as of the last frame. A collider stays here until
	/// it separates or turns out to be the player's own, so each contact is reported only once.
	/// </summary>
	static HashSet<Collider> touching=new HashSet<Collider>();

	public static void Register () {
		Application.levels["menu"]=Menu;
		Application.levels["game"]=Game;
	}

	static GameObject Make (string name, GameObject parent=null) {
		var g=new GameObject(name);
		if(parent!=null) g.transform.SetParent(parent.transform);
		return g;
	}

	static Text Label (string name, GameObject parent=null) {
		return Make(name, parent).AddComponent<Text>();
	}

	static Sprite[] Sprites (string name, int count) {
		var sprites=new Sprite[count];
		for(int i=0; i<count; i++) sprites[i]=new Sprite { name=name+i };
		return sprites;
	}

	public static void Menu () {
		var menu=Make("Menu").AddComponent<MenuManager>();
		menu.MainMenu=Make("MainMenu").AddComponent<RectTransform>();
		menu.LevelMenu=Make("LevelMenu").AddComponent<RectTransform>();
		// star[0] to star[3] show 0 to 3 stars, star[4] a locked level.
		menu.star=Sprites("star", 5);
		menu.blocked=new Sprite { name="blocked" };
		// There are five level buttons, to match LevelMax below; each one gets its own Image, a
		// child Image and a Text child labelled 1 to 5.
		menu.lvlButton=new GameObject[5];
		for(int i=0; i<5; i++) {
			menu.lvlButton[i]=Make("Level"+(i+1), menu.LevelMenu.gameObject);
			menu.lvlButton[i].AddComponent<Image>();
			Make("Image", menu.lvlButton[i]).AddComponent<Image>();
			Label("Text", menu.lvlButton[i]).text=(i+1).ToString();
		}
		menu.textLoading=Label("Loading").gameObject;
		menu.textLoading.GetComponent<Text>().enabled=false;
		menu.playerInfo.LevelMax=5;
		// The money of a new player, saved with the level chosen.
		menu.playerInfo.Score=300;
	}

	public static void Game () {
		var gc=Make("GameController").AddComponent<GameController>();
		gc.maxBots=5;
		gc.ScreenWin=Make("ScreenWin");
		gc.ScreenWin.SetActive(false);
		gc.ScreenLose=Make("ScreenLose");
		gc.ScreenLose.SetActive(false);
		gc.joystick=Make("Joystick");

		var cam=Make("Main Camera");
		cam.tag="MainCamera";
		cam.transform.position=new Vector3(0, 20, 0);
		cam.transform.rotation=Quaternion.Euler(new Vector3(60, 0, 0));
		cam.AddComponent<Camera>();
		cam.AddComponent<TouchCamera>();

		var fps=Make("FPSController");
		fps.tag="Player";
		var pc=fps.AddComponent<PlayerController>();
		pc.player=fps.AddComponent<Player>();
		var wc=fps.AddComponent<WeaponController>();
		wc.weapons=new WeaponController.Weapon[5];
		// Weapon i holds 30-5i rounds and three magazines, so weapon 0 has 30 and 3×30=90 and
		// weapon 4 has 10 and 30, which the HUD shows as 30/90 to 10/30.
		for(int i=0; i<5; i++) wc.weapons[i]=new WeaponController.Weapon { bulletsInMag=30-5*i, bulletsMag=3, bulletsMagSize=30-5*i };
		fps.AddComponent<OnTrigger>().attackpower=10;
		fps.AddComponent<Collider>().radius=1;
		pc.wtxt=new Text[5];
		for(int i=0; i<5; i++) pc.wtxt[i]=Label("Ammo"+i, fps);
		pc.weapontxt=Label("Weapon", fps);
		pc.weapontxtb=Label("WeaponShadow", fps);
		pc.weaponimage=Make("WeaponImage", fps).AddComponent<Image>();
		pc.weaponImass=Sprites("weapon", 5);
		pc.score1=Label("Score", fps);
		pc.score2=Label("ScoreShadow", fps);
		pc.health1=Label("Health", fps);
		pc.health2=Label("HealthShadow", fps);
		pc.Time1=Label("Time", fps);
		pc.Time2=Label("TimeShadow", fps);
		pc.Kills1=Label("Kills", fps);
		pc.Kills2=Label("KillsShadow", fps);
		// The mission: hold out for ten seconds.
		pc.missionFlag_Timer=true;
		pc.mission_Timer=10;

		Make("sndDie").AddComponent<AudioSource>();
		var fade=Make("Fader").AddComponent<fader>();
		fade.overlay=Make("Damage", fade.gameObject).AddComponent<Image>();
		fade.overlay.enabled=false;

		var adder=Make("BotAdder").AddComponent<BotAdder>();
		adder.transform.position=new Vector3(0, 0, 5);
		adder.radius=2;
		adder.botTimeDelay=1.5f;
		adder.makeNewBots=true;
		adder.bot=Bot();

		var crate=Make("Crate");
		crate.transform.position=new Vector3(10, 0, -10);
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<BreakableRigidbody>().force=5;
	}

	// The prefabs are assets, built once.
	static GameObject Bot () {
		var bot=(GameObject)Resources.Load("bot");
		// Resources.Load returns the same asset for a name until the engine is reset. A reloaded
		// game scene therefore finds the components already added and reuses the prefab rather
		// than adding a second set.
		if(bot.GetComponent<BotController>()!=null) return bot;
		bot.tag="Zombi";
		var bc=bot.AddComponent<BotController>();
		bot.AddComponent<Player>().isBot=true;
		bot.AddComponent<NavMeshAgent>();
		bot.AddComponent<Collider>().radius=1;
		bc.anim=bot.AddComponent<Animation>();
		bc.animator=bot.AddComponent<Animator>();
		bc.meshObj=bot.AddComponent<SkinnedMeshRenderer>();
		bc.Shaders=new[] { new Material { name="skin0" }, new Material { name="skin1" } };
		bc.sndDeath=new[] { Sound("death0"), Sound("death1") };
		// The ragdoll is saved inactive; a bot's death activates its copy.
		bc.BotRagDoll=(GameObject)Resources.Load("ragdoll");
		bc.BotRagDoll.SetActive(false);
		bc.BotRagDoll.AddComponent<MaterialChanger>();
		Make("mesh", bc.BotRagDoll).AddComponent<SkinnedMeshRenderer>();

		var bar=Make("HPBar", bot).AddComponent<BotHPBar>();
		bar.redBar=Make("red", bar.gameObject).transform;
		bar.redBar.gameObject.AddComponent<Renderer>();
		bar.whiteBar=Make("white", bar.gameObject).transform;
		return bot;
	}

	static GameObject Sound (string name) {
		var snd=(GameObject)Resources.Load(name);
		var random=snd.AddComponent<RandomSound>();
		random.snd=snd.AddComponent<AudioSource>();
		random.sounds=new[] { new AudioClip { name=name+"a" }, new AudioClip { name=name+"b" } };
		return snd;
	}

	/// <summary>
	/// One frame; while time runs, a collider that comes within touch of the player's is reported to
	/// the player as OnTriggerEnter.
	/// </summary>
	public static void Frame () {
		Engine.Frame();
		var player=Object.FindObjectOfType<OnTrigger>();
		// When there is no player, or while the game is stopped at timeScale 0, no contacts are
		// tested or reported.
		if(player==null || Time.timeScale==0) return;
		Collider body=player.GetComponent<Collider>();
		foreach(Collider c in Object.FindObjectsOfType<Collider>()) {
			// Two spheres touch when their centres are closer than the sum of their radii. A bot
			// at z 1.5 with radius 1 and the player with radius 1 give 1.5 < 2. HashSet.Add
			// returns false for a contact already held, so OnTriggerEnter is sent only on entry.
			if(c==body || Vector3.Distance(c.transform.position, body.transform.position)>=c.radius+body.radius) touching.Remove(c);
			else if(touching.Add(c)) player.SendMessage("OnTriggerEnter", c);
		}
	}
}
