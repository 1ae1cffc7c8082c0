/*
 * Xunit tests that play the game scene frame by frame and check its rules, from bot spawning,
 * chasing, payouts and contact damage to missions, the HUD, saved money, touch camera control,
 * sounds and props. The constructor resets the engine, seeds Random with 1 and loads the game
 * scene with its bot adder off, so every test starts alike. Frames goes through Scenes.Frame, so
 * trigger contacts are tested too, and while timeScale is 1, 30 frames make one second.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {
	GameController gc;
	PlayerController pc;

	// The game scene as level 1 loads it, its bot adder off unless a test turns it on.
	public GameTests () {
		Engine.Reset();
		Random.InitState(1);
		Scenes.Register();
		Application.LoadLevel("game");
		gc = Object.FindObjectOfType<GameController>();
		pc = Object.FindObjectOfType<PlayerController>();
		Object.FindObjectOfType<BotAdder>().enabled = false;
	}

	static void Frames (int count) {
		for(int i = 0; i < count; i++) Scenes.Frame();
	}

	static BotController Bot (float z, bool boss = false) {
		// Each bot is a copy of the prefab built by Scenes.Bot, so tests never change the shared
		// asset; the boss flag is set on both components that carry it.
		var bot = (GameObject)Object.Instantiate(Resources.Load("bot"), new Vector3(0, 0, z), Quaternion.Euler(Vector3.zero));
		bot.GetComponent<BotController>().isBos = bot.GetComponent<Player>().isBos = boss;
		return bot.GetComponent<BotController>();
	}

	static int Count<T> () {
		return Object.FindObjectsOfType<T>().Length;
	}

	[Fact]
	public void BotsSpawnInsideTheSquareOnceOrEveryDelayUpToTheLimit () {
		BotAdder adder = Object.FindObjectOfType<BotAdder>();
		adder.enabled = true;
		adder.makeNewBots = false;
		Frames(1);
		Vector3 offset = Object.FindObjectOfType<BotController>().transform.position - adder.transform.position;
		Assert.InRange(offset.x, -adder.radius, adder.radius);
		Assert.InRange(offset.z, -adder.radius, adder.radius);
		Assert.Equal(0, offset.y);
		Frames(60);
		Assert.Equal(1, gc.botNum);

		Application.LoadLevel("game");
		gc = Object.FindObjectOfType<GameController>();
		gc.maxBots = 2;
		adder = Object.FindObjectOfType<BotAdder>();
		adder.botTimeDelay = 1;
		// With a one-second delay, the first bot is missing after 29 frames but present after 31.
		// The 90 frames that follow span three more delays, yet botNum stops at maxBots, which is
		// 2.
		Frames(29);
		Assert.Equal(0, Count<BotController>());
		Frames(2);
		Assert.Equal(1, Count<BotController>());
		Frames(90);
		Assert.Equal(2, gc.botNum);
		Assert.Equal(2, Count<BotController>());
	}

	[Fact]
	public void BotsHuntThePlayerAndAttackersFarAwayAreRemoved () {
		BotController a = Bot(4), b = Bot(-4);
		var walks = new System.Collections.Generic.HashSet<string>();
		for(int i = 0; i < 30; i++) {
			Frames(1);
			walks.Add(a.anim.clip);
		}
		Assert.Equal(new[] { "walk1", "walk2" }, walks.OrderBy(w => w));
		// Starting at z 4, one second of chasing toward the player at the origin leaves the bot
		// between z 2 and 3.9.
		Assert.InRange(a.transform.position.z, 2, 3.9f);
		Frames(90);
		Assert.Equal(1, a.state);
		Assert.Equal(1, b.state);
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "attack");
		// Moved 30 units away, the attacker is removed within a second, and botNum falls from 2 to
		// 1.
		a.transform.position = new Vector3(0, 0, 30);
		Frames(30);
		Assert.DoesNotContain(a, Object.FindObjectsOfType<BotController>());
		Assert.Equal(1, gc.botNum);
	}

	[Fact]
	public void BossCrawlsWalksOrRunsByHealth () {
		BotController boss = Bot(10, true);
		Frames(1);
		Player body = boss.GetComponent<Player>();
		NavMeshAgent agent = boss.GetComponent<NavMeshAgent>();
		body.health = 50;
		// The first frame at health 50 plays death and stops the agent. The table then pins the
		// gaits: crawl at 50, walk at 100 and 499, and run from 500.
		Frames(1);
		Assert.Equal("death", boss.animator.clip);
		Assert.Equal(0, agent.speed);
		foreach(var (health, gait, speed) in new[] { (50, "crawl", 0.5f), (100, "walk", 1f), (499, "walk", 1f), (500, "run", 2.5f) }) {
			body.health = health;
			Frames(1);
			Assert.Equal(gait, boss.animator.clip);
			Assert.Equal(speed, agent.speed);
		}
	}

	[Fact]
	public void DeadBotsPayOnceAndLeaveARagdoll () {
		BotController bot = Bot(10), boss = Bot(12, true);
		gc.isbos = true;
		Frames(1);
		bot.GetComponent<Player>().health = 0;
		Frames(2);
		Assert.Equal(1, gc.botNum);
		Assert.Equal(1, pc.mission_Kills);
		// A kill pays 15, taking money from 300 to 315. The boss below counts as ten kills and
		// pays 165, giving 11 kills and 480.
		Assert.Equal("$ 315", pc.score1.text);
		Assert.Equal(bot.meshObj.material, Object.FindObjectOfType<MaterialChanger>().GetComponentInChildren<SkinnedMeshRenderer>().material);
		Assert.DoesNotContain(bot, Object.FindObjectsOfType<BotController>());
		Assert.False(bot.BotRagDoll.activeSelf);
		boss.GetComponent<Player>().health = 0;
		Frames(1);
		Assert.Equal(11, pc.mission_Kills);
		Assert.Equal(480, pc.money);
		Assert.False(gc.isbos);
		Assert.Equal(0, gc.botNum);
	}

	[Fact]
	public void HealthBarShowsHealthFacingTheCameraWhileVisible () {
		BotController bot = Bot(10);
		Frames(1);
		BotHPBar bar = bot.GetComponentInChildren<BotHPBar>();
		bot.GetComponent<Player>().health = 25;
		Frames(1);
		// At health 25 the red bar is scaled to 0.25 and the white one to the remaining 0.75.
		Assert.Equal(0.25f, bar.redBar.localScale.x);
		Assert.Equal(0.75f, bar.whiteBar.localScale.x);
		Assert.True(Vector3.Distance(Camera.main.transform.forward, bar.transform.forward) < 1e-4);
		// While the renderer reports itself unseen, the bar is not updated, so it stays at 0.25 at
		// health 50.
		bar.rend.isVisible = false;
		bot.GetComponent<Player>().health = 50;
		Frames(1);
		Assert.Equal(0.25f, bar.redBar.localScale.x);
	}

	[Fact]
	public void TouchingBotsHurtThePlayerOnce () {
		Bot(1.5f);
		Bot(-1.5f, true).gameObject.tag = "Bos";
		Frames(1);
		// Both bots are 1.5 units from the player, inside the radius sum of 2. The plain bot's
		// touch costs 10 and the boss tagged Bos costs 30, taking health from 2000 to 1960.
		Assert.Equal(2000 - 10 - 30, pc.player.health);
		Assert.True(Object.FindObjectOfType<fader>().overlay.enabled);
		// A second later, health has not dropped again, because contacts already held are not
		// reported twice; the overlay, which fades over 0.5 seconds, is gone.
		Frames(30);
		Assert.Equal(1960, pc.player.health);
		Assert.False(Object.FindObjectOfType<fader>().overlay.enabled);
	}

	[Fact]
	public void PlayerDeathStopsTheGameOnTheLoseScreen () {
		BotController bot = Bot(10);
		Frames(1);
		pc.player.health = 0;
		Frames(1);
		Assert.False(bot.isActive);
		Assert.True(GameObject.Find("sndDie").GetComponent<AudioSource>().isPlaying);
		Assert.True(gc.ScreenLose.activeSelf);
		Assert.False(gc.joystick.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.False(pc.GetComponent<WeaponController>().enabled);
	}

	[Fact]
	public void MissionsWinByKillsDistanceOrTimer () {
		PlayerPrefs.SetInt("LevelCurrent", 1);
		var missions = new (bool won, System.Action<PlayerController> set)[] {
			(false, p => { p.missionFlag_Kills = true; p.missionFlag_KillsNeed = 2; p.mission_Kills = 1; }),
			(true, p => { p.missionFlag_Kills = true; p.missionFlag_KillsNeed = 2; p.mission_Kills = 2; }),
			(false, p => { p.missionFlag_Distance = true; p.mission_Target = new Vector3(0, 0, 2.5f); }),
			(true, p => { p.missionFlag_Distance = true; p.mission_Target = new Vector3(0, 0, 2); }),
			(true, p => p.mission_Timer = 0.1f),
		};
		foreach(var mission in missions) {
			Application.LoadLevel("game");
			Time.timeScale = 1;
			mission.set(Object.FindObjectOfType<PlayerController>());
			// Five frames are about 0.17 seconds: enough for the 0.1-second timer, too short for
			// the scene's 10-second one. A target 2 units from the player at the origin counts as
			// reached; one 2.5 units away does not.
			Frames(5);
			GameController controller = Object.FindObjectOfType<GameController>();
			Assert.Equal(mission.won, controller.ScreenWin.activeSelf);
			Assert.Equal(mission.won, !controller.joystick.activeSelf);
			Assert.Equal(mission.won, Time.timeScale == 0);
		}
		Assert.Equal(1, PlayerPrefs.GetInt("LevelEnded"));
		Assert.Equal(300, PlayerPrefs.GetInt("Score"));
	}

	[Fact]
	public void HudShowsMoneyHealthAmmoAndMission () {
		pc.GetComponent<WeaponController>().currentWeaponId = 1;
		Frames(10);
		Assert.Equal("$ 300", pc.score1.text);
		Assert.Equal("Health: 100", pc.health1.text);
		// Each label reads bulletsInMag over bulletsMag×bulletsMagSize, so weapon 1 shows
		// 25/(3×25)=25/75.
		Assert.Equal(new[] { "30/90", "25/75", "20/60", "15/45", "10/30" }, pc.wtxt.Select(t => t.text));
		Assert.Equal("25/75", pc.weapontxt.text);
		Assert.Equal(pc.weaponImass[1], pc.weaponimage.sprite);
		// Ten frames take a third of a second off the 10-second timer, and the remaining 9.67
		// seconds show as 0:09.
		Assert.Equal("Time: 0:09", pc.Time1.text);
		Assert.True(pc.Time1.enabled);
		Assert.False(pc.Kills1.enabled);
		pc.missionFlag_Kills = true;
		pc.missionFlag_KillsNeed = 5;
		Frames(10);
		Assert.Equal("Kills: 0/5", pc.Kills1.text);
	}

	[Fact]
	public void LevelStartsWithTheMoneySavedAtTheLastWin () {
		foreach(int money in new[] { 300, 450 }) {
			Application.LoadLevel("menu");
			Engine.Frame();
			Object.FindObjectOfType<MenuManager>().LoadLevel(1);
			Frames(1);
			pc = Object.FindObjectOfType<PlayerController>();
			// The first pass starts with the menu's 300; winning with 450 saves it, and the next
			// level 1 starts with 450.
			Assert.Equal(money, pc.money);
			pc.money = 450;
			pc.Win();
		}
	}

	[Fact]
	public void BotsStopAndStartAgain () {
		BotController bot = Bot(10);
		Frames(1);
		pc.StopAll();
		Vector3 at = bot.transform.position;
		Frames(10);
		Assert.False(bot.isActive);
		Assert.Equal(at, bot.transform.position);
		pc.StartAll();
		Frames(10);
		Assert.True(bot.isActive);
		Assert.NotEqual(at, bot.transform.position);
	}

	[Fact]
	public void RandomSoundPlaysOneOfItsClipsAfterASecond () {
		var sound = ((GameObject)Object.Instantiate(Resources.Load("death0"), Vector3.zero, Quaternion.Euler(Vector3.zero))).GetComponent<RandomSound>();
		Frames(25);
		Assert.False(sound.snd.isPlaying);
		Frames(10);
		Assert.True(sound.snd.isPlaying);
		Assert.Contains(sound.snd.clip, sound.sounds);
	}

	static void Fingers (params Vector2[] at) {
		Input.touches = at.Select(p => new Touch { position = p }).ToArray();
		Frames(1);
	}

	[Fact]
	public void TouchesPanRotateAndZoomTheCamera () {
		Transform cam = Camera.main.transform;
		Vector3 start = cam.position;
		// 48 pixels of a 480 pixel high view at size 5 are one unit.
		Fingers(new Vector2(400, 240));
		Fingers(new Vector2(352, 240));
		// Fingers moving 48 pixels left move the camera one unit along its own right.
		Assert.True(Vector3.Distance(start + cam.TransformDirection(new Vector3(1, 0, 0)), cam.position) < 1e-4);
		// Zooming in twice about a midpoint 200 pixels below the centre keeps what lies under it.
		Vector3 panned = cam.position;
		Fingers(new Vector2(300, 40), new Vector2(500, 40));
		Fingers(new Vector2(200, 40), new Vector2(600, 40));
		// The finger spread doubles from 200 to 400 pixels, halving the size from 5 to 2.5. The
		// camera then shifts 2×200×2.5/480, about 2.08 units, along its own down.
		Assert.Equal(2.5f, Camera.main.orthographicSize, 4);
		Assert.True(Vector3.Distance(panned + cam.TransformDirection(new Vector3(0, -2 * 200 * (5 - 2.5f) / 480, 0)), cam.position) < 1e-4);
		Fingers(new Vector2(400, 140), new Vector2(400, 340));
		Assert.Equal(270, cam.localRotation.eulerAngles.z, 2);
	}

	[Fact]
	public void FastHitsPushBreakableProps () {
		GameObject crate = GameObject.Find("Crate");
		// A hit at speed 0.5 does not move the crate; one at speed 3 adds the breakable force 5
		// along the hit, giving a velocity of (0,0,5).
		crate.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0.5f, 0, 0) });
		Assert.Equal(Vector3.zero, crate.GetComponent<Rigidbody>().velocity);
		crate.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, 3) });
		Assert.Equal(new Vector3(0, 0, 5), crate.GetComponent<Rigidbody>().velocity);
	}
}
