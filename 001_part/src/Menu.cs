/*
 * Runs a main menu scene. Start wires each button to a scene load, a slide toggle or a message
 * sent to a "LeaderboardAPI" object. It then places the menu, mode and leaderboard panels from the
 * camera's screen edges and runs a rate-prompt counter kept in PlayerPrefs. ToggleMenu slides the
 * camera sideways over half a second: its first call records startTime, and Update calls it every
 * frame while startTime is nonzero, so one click plays the whole slide.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Menu : MonoBehaviour {
	public float startTime;
	public Button playBttn;
	public Button quitBttn;
	public Button leaderboard;
	public Button achievements;
	public Button classic;
	public Button arcade;
	public Button madness;
	public Button back;
	public Camera cam;
	public GameObject modes;
	public GameObject menu;
	public bool menuState;
	public GameObject rateUs;
	public AudioSource slideSound;
	public bool sound = true;
	public Transform leaderboardModes;
	public GameObject ad;

	public virtual void  Start () {
		GameObject.Find("LeaderboardModes/Back").GetComponent<Button>().onClick.AddListener(() => {
			// The leaderboard panel is shown or hidden only by its depth: z -2 (set by the
			// leaderboard button) brings it forward, and z -20 sends it back.
			leaderboardModes.position = new Vector3(leaderboardModes.position.x, leaderboardModes.position.y, -20);});

		// A stored 0 means off and any other value means on; a missing key is saved as 1, and
		// sound keeps its default of true.
		if(PlayerPrefs.HasKey("Sound")) sound = PlayerPrefs.GetInt("Sound") == 0 ? false : true;
		else PlayerPrefs.SetInt("Sound", 1);

		Time.timeScale = 1;

		playBttn.onClick.AddListener(ToggleMenu);

		leaderboard.onClick.AddListener(() => {
			leaderboardModes.position = new Vector3 (leaderboardModes.position.x, leaderboardModes.position.y, -2);});

		achievements.onClick.AddListener(() => { GameObject.Find("LeaderboardAPI").SendMessage("ShowAchievements"); });
		GameObject.Find("LeaderboardModes/Classic").GetComponent<Button>().onClick.AddListener(() => {GameObject.Find("LeaderboardAPI").SendMessage("ShowLeaderboard", 3);});
		GameObject.Find("LeaderboardModes/Madness").GetComponent<Button>().onClick.AddListener(() => {GameObject.Find("LeaderboardAPI").SendMessage("ShowLeaderboard", 2);});
		GameObject.Find("LeaderboardModes/Arcade").GetComponent<Button>().onClick.AddListener(() => {GameObject.Find("LeaderboardAPI").SendMessage("ShowLeaderboard", 1);});

		back.onClick.AddListener(ToggleMenu);

		classic.onClick.AddListener(() => { Application.LoadLevel(1); });
		madness.onClick.AddListener(() => { Application.LoadLevel(2); });
		arcade.onClick.AddListener(() => { Application.LoadLevel(3); });

		quitBttn.onClick.AddListener(Application.Quit);

		var tempMenuPos = menu.transform.position;
		tempMenuPos.x = cam.ScreenToWorldPoint(Vector2.zero).x;
		menu.transform.position	= tempMenuPos;

		var tempModesPos = modes.transform.position;
		// Rounds the right screen edge up to the next multiple of 400/1160. If the edge is at x =
		// 5: 5 × 2.9 = 14.5, the ceiling is 15, and 15 / 2.9 ≈ 5.17.
		tempModesPos.x = Mathf.Ceil(cam.ScreenToWorldPoint(Vector2.right * Screen.width).x * 1160 / 400) * 400 / 1160;
		modes.transform.position = tempModesPos;

		// The leaderboard panel takes the menu's x and y but keeps its own z.
		var tempLeaderboardModes = menu.transform.position.x;
		var tempLeaderboardModesPos = leaderboardModes.position;
		tempLeaderboardModesPos.x = tempLeaderboardModes;
		leaderboardModes.position = tempLeaderboardModesPos;

		var tempLeaderboardModes2 = menu.transform.position.y;
		var tempLeaderboardModesPos2 = leaderboardModes.position;
		tempLeaderboardModesPos2.y = tempLeaderboardModes2;
		leaderboardModes.position = tempLeaderboardModesPos2;
			
		// "Opened" counts launches. The first launch stores 1. Values 1 and 3 to 5 step up by one
		// and drop the prompt. At 2 the prompt shows all three buttons, and at 6 it shows without
		// Later. Any other value, such as -1, drops the prompt.
		if(PlayerPrefs.HasKey("Opened"))
			if(PlayerPrefs.GetInt("Opened") == 2) {
				GameObject.Find("RateUs/Sure").GetComponent<Button>().onClick.AddListener(() => {
					PlayerPrefs.SetInt("Opened", -1);
					Application.OpenURL("market://details?id=com.telvanex.disbalance");	
					Destroy(rateUs);
				});
				GameObject.Find("RateUs/Later").GetComponent<Button>().onClick.AddListener(() => {
					PlayerPrefs.SetInt("Opened", 3);
					Destroy(rateUs);
				});
				GameObject.Find("RateUs/Never").GetComponent<Button>().onClick.AddListener(() => {
					PlayerPrefs.SetInt("Opened", -1);
					Destroy(rateUs);
				});
			}else
			if(PlayerPrefs.GetInt("Opened") == 1 || PlayerPrefs.GetInt("Opened") > 2 && PlayerPrefs.GetInt("Opened") < 6) {
				PlayerPrefs.SetInt("Opened", PlayerPrefs.GetInt("Opened") + 1);
				Destroy(rateUs);
			}else
			if(PlayerPrefs.GetInt("Opened") == 6) {
				Destroy(GameObject.Find("Later"));
				GameObject.Find("RateUs/Sure").GetComponent<Button>().onClick.AddListener(() => {
					PlayerPrefs.SetInt("Opened", -1);
					Application.OpenURL("market://details?id=com.telvanex.disbalance");	
					Destroy(rateUs);
				});
				GameObject.Find("RateUs/Never").GetComponent<Button>().onClick.AddListener(() => {
					PlayerPrefs.SetInt("Opened", -1);
					Destroy(rateUs);
				});
			}else Destroy(rateUs);
		else {
			PlayerPrefs.SetInt("Opened", 1);
			Destroy(rateUs);
		}
	}

	public virtual void  Update () {
		// A nonzero startTime marks a slide in progress.
		if(startTime != 0) ToggleMenu();
	}

	public virtual void  ToggleMenu () {
		// A click during a slide finds startTime already set, so it does not restart the slide.
		if(startTime == 0) {
			startTime = Time.time;
			if(sound) slideSound.Play();
		}
		if(!menuState)
			if(Time.time - startTime <= .5f) {
				var tempPos = cam.transform.position;
				// The eased fraction scales the target x, which is twice the modes panel's x. t =
				// 0 gives 0 and t = 1 gives the full distance.
				tempPos.x = bezier((Time.time - startTime)/.5f, new Vector2(0.02f, 0.83f), new Vector2(0.03f, 0.96f)).y * modes.transform.position.x * 2;
				cam.transform.position = tempPos;
			}else {
				var tempPos2 = cam.transform.position;
				tempPos2.x = modes.transform.position.x * 2;
				cam.transform.position = tempPos2;

				menuState = true;
				// Resetting to 0 stops Update from driving further steps.
				startTime = 0;
			}
		else if(Time.time - startTime <= .5f) {
			var tempPos = cam.transform.position;
			// The return slide mirrors the outward one by using 1 minus the eased fraction.
			tempPos.x = (1 - bezier((Time.time - startTime)/.5f, new Vector2(0.02f, 0.83f), new Vector2(0.03f, 0.96f)).y) * modes.transform.position.x * 2;
			cam.transform.position = tempPos;
		}else {
			var tempPos = cam.transform.position;
			tempPos.x = 0;
			cam.transform.position = tempPos;

			menuState = false;
			startTime = 0;
		}
	}

	/// <summary>
	/// A cubic Bezier fixed at (0,0) and (1,1), with control points p1 and p2. Callers sample it at
	/// t and read y. At t = 0.5 with these points: 0.375 × (0.83 + 0.96) + 0.125 ≈ 0.80, so the
	/// camera has covered 80% of the distance halfway through.
	/// </summary>
	public virtual Vector2 bezier(float t, Vector2 p1, Vector2 p2 ) {
		var b = Mathf.Pow(1 - t, 3) * Vector2.zero 
				+ 3 * Mathf.Pow(1 - t, 2) * t * p1 
				+3 * (1 - t) * Mathf.Pow(t, 2) * p2 
				+ Mathf.Pow(t, 3) * Vector2.one;
		
		return b;
	}

	public virtual void  Main () {}
}
