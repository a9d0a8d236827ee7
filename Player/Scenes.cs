// The engine's scenes, built in code: each level's objects with no more than the scripts find or
// use, their inspector fields filled as the editor would. Art is blank: renderers carry a size and
// a colour. Sizes and places fit a 480 x 800 portrait screen seen by an orthographic camera of
// half-height 5 (the world is 6 wide and 10 high). The menu's OldAd asks the ad server stand-in,
// the answer file stubs/ad-server.txt, or the address that the AD_SERVER environment variable gives.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>Level 0 is the menu; 1, 2 and 3 are Classic, Madness and Arcade.</summary>
	public static void Build(int level) {
		if(level == 0) Menu();
		else Mode(level);
	}

	static void Menu() {
		var cam = Camera();
		var menu = Make("menu", null, 0, 0);
		var modes = Make("modes", null, 3, 0);
		var leaderboardModes = Make("LeaderboardModes", null, 0, 0, -20);
		var rateUs = Make("RateUs", null, 0, 0, -3);
		foreach(var name in new[] { "Back", "Classic", "Madness", "Arcade" }) Button(name, leaderboardModes, 0, 0);
		foreach(var name in new[] { "Sure", "Later", "Never" }) Button(name, rateUs, 0, 0);
		var script = Make("Actions", null, 0, 0).AddComponent<Menu>();
		script.cam = cam;
		script.menu = menu;
		script.modes = modes;
		script.leaderboardModes = leaderboardModes.transform;
		script.rateUs = rateUs;
		script.playBttn = Button("Play", menu, 0, 1);
		script.leaderboard = Button("Leaderboard", menu, 0, 0);
		script.achievements = Button("Achievements", menu, 0, -1);
		script.quitBttn = Button("Quit", menu, 0, -2);
		script.classic = Button("Classic", modes, 3, 1);
		script.madness = Button("Madness", modes, 3, 0);
		script.arcade = Button("Arcade", modes, 3, -1);
		script.back = Button("Back", modes, 3, -2);
		script.slideSound = Make("SlideSound", null, 0, 0).AddComponent<AudioSource>();
		Make("LeaderboardAPI", null, 0, 0).AddComponent<LeaderboardAPI>();
		var oldAd = Make("OldAd", null, 0, 0).AddComponent<OldAd>();
		oldAd.adServer = Environment.GetEnvironmentVariable("AD_SERVER") ?? new Uri(Path.Combine(AppContext.BaseDirectory, "ad-server.txt")).AbsoluteUri;
		oldAd.tapfortap = Prefab("TapForTap");
		oldAd.chartboost = Chartboost();
		oldAd.chartboostAPI = Prefab("ChartboostAPI");
		oldAd.admob = Prefab("AdMob");
	}

	static void Mode(int level) {
		var cam = Camera();
		cam.gameObject.AddComponent<Vignetting>().enabled = false;
		var actions = Make("Actions", null, 0, 0);
		var script = level == 1 ? actions.AddComponent<Classic>() : level == 2 ? actions.AddComponent<Madness>() : (MonoBehaviour)actions.AddComponent<Arcade>();
		string mode = script.GetType().Name;

		var smaller = Sprite("SmallerBlock", null, 0, -3.5f, 2, 0.3f);
		smaller.gameObject.AddComponent<BoxCollider2D>();
		var block = Sprite("Block", smaller.gameObject, 0, -3.5f, 2, 0.2f);
		var ball = Sprite("Ball", null, 0, 1.6f, 0.5f, 0.5f);
		ball.transform.position = new Vector3(0, 1.6f, -1);
		var body = ball.gameObject.AddComponent<Rigidbody2D>();
		ball.gameObject.AddComponent<CollisionBouncing>();
		var ballScript = level == 3 ? ball.gameObject.AddComponent<ArcadeBallCollision>() : (MonoBehaviour)ball.gameObject.AddComponent<BallCollision>();
		var kick = Prefab("Kick").AddComponent<AudioSource>();
		kick.clip = new AudioClip { length = 0.3f };
		kick.playOnAwake = true;
		var coin = level == 3 ? Sprite("Coin", null, 0, 0, 0.4f, 0.4f) : null;
		Fill(ballScript, "ball", body, "cam", cam, "glow", Sprite("Glow", null, 0, -4.5f, 6, 1, 0),
			"sparks", Make("Sparks", null, 0, -3.4f).AddComponent<ParticleSystem>(), "sparksright", Make("SparksRight", null, 0, -3.4f).AddComponent<ParticleSystem>(),
			"kickSound", kick.gameObject, "coin", coin == null ? null : coin.transform);

		var pauseMenu = Make("PauseMenu", null, 0, 3.57f);
		Button("SoundOn", pauseMenu, 0.8f, 3.57f);
		Button("SoundOff", pauseMenu, 0.8f, 9);
		var replayMenu = Make("ReplayMenu", Make("Canvas", null, 0, 0), 0, 12, -5);
		replayMenu.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		Make("TotalScore", replayMenu, 0, 13).AddComponent<Text>();
		var tutorial = Make(mode + "Tutorial", null, 0, 0, -4);
		var phone = Make("Smartphone", tutorial, 0, 1, -4);
		phone.AddComponent<Animator>();
		Sprite("TestBlock", phone, 0, 1, 1, 0.2f);
		Sprite("SmallerTestBlock", phone, 0, 1.2f, 0.6f, 0.2f, 0);
		if(level == 3) {
			Sprite("TestCoin", phone, 0.3f, 1.5f, 0.2f, 0.2f, 0);
			Sprite("TestBall", phone, -0.3f, 1.5f, 0.2f, 0.2f, 0);
		}
		var particles = Prefab("HighScoreParticles").AddComponent<ParticleSystem>();
		var adSystem = Prefab("AdSystem");
		var ad = adSystem.AddComponent<Ad>();
		ad.chartboost = Chartboost();
		ad.chartboostAPI = Prefab("ChartboostAPI");

		var info = Text(level == 3 ? "Score" : "Time", null, 0, 0);
		Fill(script, "cam", cam, "block", block.transform, "smaller", smaller.transform, "ball", ball.transform, "timeInfo", info, "scoreInfo", info,
			"replayMenu", replayMenu.transform, "replayButton", Button("Replay", replayMenu, -1, 11), "menuButton", Button("Menu", replayMenu, 0, 11),
			"shareButton", Button("Share", replayMenu, 1, 11), "congratulations", Make("Congratulations", replayMenu, 0, 12.5f).transform,
			"pause", Button("Pause", null, 2.6f, 4.6f), "back", Button("Back", pauseMenu, -0.8f, 3.57f), "pieceMenu", pauseMenu.transform,
			"tiltLower", level == 2 ? null : Text("TiltLower", tutorial, -1, 1), "tiltUpper", level == 2 ? null : Text("TiltUpper", tutorial, -1, 2, 0),
			"collectCoins", level == 3 ? Text("CollectCoins", tutorial, -1, 3, 0) : null, "nextBttn", Button("Next", tutorial, 0, 0),
			"highScoreParticles", particles, "paperStamp", Make("Stamp", null, 0, 0).AddComponent<AudioSource>(), "adSystem", adSystem, "coin", coin == null ? null : coin.gameObject);
	}

	static Camera Camera() {
		return Make("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
	}

	/// <summary>An object that only Instantiate copies.</summary>
	static GameObject Prefab(string name) {
		var go = Make(name, null, 0, 0);
		Engine.Prefab(go);
		return go;
	}

	static GameObject Chartboost() {
		var chartboost = Prefab("Chartboost");
		chartboost.AddComponent<ChartboostManager>();
		return chartboost;
	}

	static GameObject Make(string name, GameObject parent, float x, float y, float z = 0) {
		var go = new GameObject(name);
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static Button Button(string name, GameObject parent, float x, float y) {
		return Make(name, parent, x, y, -3).AddComponent<Button>();
	}

	static SpriteRenderer Sprite(string name, GameObject parent, float x, float y, float width, float height, float alpha = 1) {
		var sprite = Make(name, parent, x, y).AddComponent<SpriteRenderer>();
		sprite.size = new Vector3(width, height, 0);
		sprite.color = new Color(1, 1, 1, alpha);
		return sprite;
	}

	static Text Text(string name, GameObject parent, float x, float y, float alpha = 1) {
		var text = Make(name, parent, x, y, -4).AddComponent<Text>();
		text.color = new Color(1, 1, 1, alpha);
		return text;
	}

	/// <summary>Fills each named inspector field that the script has and the value fits.</summary>
	static void Fill(MonoBehaviour script, params object[] fields) {
		for(int i = 0; i < fields.Length; i += 2) {
			var field = script.GetType().GetField((string)fields[i]);
			if(field != null && field.FieldType.IsInstanceOfType(fields[i + 1])) field.SetValue(script, fields[i + 1]);
		}
	}
}
