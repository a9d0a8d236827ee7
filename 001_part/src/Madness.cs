/*
 * Runs a tilt-controlled balancing game in which the device accelerometer slides and rotates a bar
 * that keeps a ball in play, while a running timer serves as the score. Start reads saved
 * preferences, measures the scene objects, places UI in world space and wires every button, so it
 * must run before the first Update. Each frame, Update applies pause and game-over state, smooths
 * the calibrated tilt into delta, then derives the bar's position and angle from it and resolves
 * ball contact. The pause button, the Escape key and OnApplicationPause share the paused flag, and
 * unpausing recalibrates the accelerometer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class Madness : MonoBehaviour {
	public float mousePos;
	public Transform block;
	public Transform smaller;
	public float intensity;
	public Vector3 dir;
	public float smooth = 0.45f;
	public float acceleration;
	public Camera cam;
	public Transform ball;
	public Vector2 blockSize;
	public Vector2 originSize;
	public float ballRadius;
	public float rotation;
	public float delta;
	public Vector2 leftPoint;
	public Vector2 rightPoint;
	public bool gameover;
	public GameObject ballObject;
	public BallCollision ballScript;
	public CollisionBouncing colScript;
	/// <summary>
	/// Target physics step for the game-over slowdown, set in Start to 0.02 × 0.05 = 0.001.
	/// </summary>
	public float fixedDeltaTime;
	/// <summary>
	/// World x of the screen's left edge in x and of its right edge in y; the bar's position is
	/// mapped between them.
	/// </summary>
	public Vector2 extremePoints;
	public Text timeInfo;
	/// <summary>
	/// The elapsed play time, kept as text passed through Base64.Encode and decoded again each
	/// frame before the increment.
	/// </summary>
	public string timeScore;
	public float timeToOutput;
	public Transform replayMenu;
	public Button replayButton;
	public Button menuButton;
	public Button shareButton;
	public Vector2 tempVector = Vector2.zero;
	public float relDot;
	public Matrix4x4 calibrationMatrix;
	public Button pause;
	public Button back;
	public bool paused;
	public Transform pieceMenu;
	public bool tutorial;
	public Button nextBttn;
	public ParticleSystem highScoreParticles;
	public Transform congratulations;
	public AudioSource paperStamp;
	/// <summary>
	/// Block angle and bar offset from screen centre, recorded on unpause and added to the
	/// tilt-derived pose afterwards.
	/// </summary>
	public float pauseAngle;
	public float pausePosition;
	public GameObject adSystem;

	public virtual void Start () {
		// The key is missing only on the first run; it is set at once, so the tutorial appears a
		// single time and Update holds time at zero while it shows.
		if (!PlayerPrefs.HasKey("MadnessTutorial")) {
			tutorial = true;
			paused = true;
			GameObject tutorialObject = GameObject.Find("MadnessTutorial");
			GameObject.Find("Smartphone").GetComponent<Animator>().SetBool("Madness", true);
			// The next button sits at the top-right screen corner, moved to z -6 so it is in front
			// of the scene.
			nextBttn.transform.position = cam.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
			var zpos = -6.0f;
			var temp =  nextBttn.transform.position;
			temp.z = zpos;
			nextBttn.transform.position = temp;

			nextBttn.GetComponent<Button>().onClick.AddListener (() => {
				paused = false;
				tutorial = false;
				Destroy(tutorialObject);
				calibrateAccelerometer();
			});
			PlayerPrefs.SetInt("MadnessTutorial", 1);
		} else {
			Destroy(GameObject.Find("MadnessTutorial"));
			calibrateAccelerometer();
		}
		// With sound off, SoundOff takes SoundOn's height and SoundOn is parked at y 9, the same
		// swap its click handler makes.
		if (PlayerPrefs.GetInt("Sound") == 0)
		{
			var tempSoundOn = GameObject.Find("SoundOn").transform.position.y;
			var tempSoundOff = GameObject.Find("SoundOff").transform.position;
			tempSoundOff.y = tempSoundOn;
			GameObject.Find("SoundOff").transform.position = tempSoundOff;

			tempSoundOn = 9;
			var tempSoundOn2 = GameObject.Find("SoundOn").transform.position;
			tempSoundOn2.y = tempSoundOn;
			GameObject.Find("SoundOn").transform.position = tempSoundOn2;
		}
		mousePos = Input.mousePosition.x;
		// Half extents of the bar and the block; they are used for edge clamping and for the
		// block's contact line.
		blockSize = smaller.gameObject.renderer.bounds.size / 2;
		originSize = block.renderer.bounds.size / 2;
		gameover = false;
		Time.timeScale = 1.0f;
		Time.fixedDeltaTime = 0.02f;
		ballObject = GameObject.Find("Ball");
		ballScript = ballObject.GetComponent<BallCollision>();
		colScript = ball.gameObject.GetComponent<CollisionBouncing>();
		ballRadius = ball.renderer.bounds.size.x / 2;
		fixedDeltaTime = Time.fixedDeltaTime * 0.05f;
		intensity = 1000;
		// Converts screen x 0 and Screen.width to world x, giving the playable horizontal range.
		extremePoints = new Vector2(cam.ScreenToWorldPoint(Vector2.zero).x,
		                            cam.ScreenToWorldPoint(new Vector2((int)Screen.width, 0)).x);
		timeInfo.transform.position = cam.ScreenToWorldPoint (new Vector2(Screen.width * 0.03f, Screen.height * 0.008f));
		var temp1 = -2.0F;
		var temp3 = timeInfo.transform.position;
		temp3.z = temp1;
		timeInfo.transform.position = temp3;
		timeScore = Base64.Encode ("0");

		//Replays
		replayButton.onClick.AddListener(() => {
			if (GameObject.Find("Ad") == null)
			{
				GameObject nt = (GameObject)Instantiate(adSystem, Vector3.zero, Quaternion.identity);
				nt.name = "Ad";
			}
			// The Ad object is created from adSystem only when it is not already in the scene,
			// then told to Show.
			GameObject.Find("Ad").GetComponent("Ad").SendMessage("Show", true);
		});
		
		menuButton.onClick.AddListener(() => Application.LoadLevel(0));

		//Pause
		pause.onClick.AddListener(() => {
			if (!gameover) {    
				if (paused) {
					// Offset of the bar from screen centre, so after recalibration the bar
					// continues from where it stood instead of jumping back to the centre.
					pausePosition = smaller.position.x - extremePoints.x - (extremePoints.y - extremePoints.x) / 2f;
					pauseAngle = block.rotation.eulerAngles.z;
					paused = false;
					calibrateAccelerometer();
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
					cam.GetComponent<Vignetting>().enabled = false;
					// Vignetting is switched off, and a small leftover aberration is zeroed so it
					// does not persist into play.
					if (cam.GetComponent<Vignetting>().chromaticAberration <= 1.97f)
						cam.GetComponent<Vignetting>().chromaticAberration = 0;
				} else {
					paused = true;
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					cam.GetComponent<Vignetting>().enabled = true;
				}
			}
		});

		//Pause menu
		GameObject.Find ("SoundOn").GetComponent<Button> ().onClick.AddListener(() => {
			PlayerPrefs.SetInt("Sound", 0);
			PlayerPrefs.Save();
			var tempSoundOn = GameObject.Find("SoundOn").transform.position.y;
			var tempSoundOff = GameObject.Find("SoundOff").transform.position;
			tempSoundOff.y = tempSoundOn;
			GameObject.Find("SoundOff").transform.position = tempSoundOff;
			
			tempSoundOn = 9;
			var tempSoundOn2 = GameObject.Find("SoundOn").transform.position;
			tempSoundOn2.y = tempSoundOn;
			GameObject.Find("SoundOn").transform.position = tempSoundOn2;
		});

		GameObject.Find ("SoundOff").GetComponent<Button> ().onClick.AddListener(() => {
			PlayerPrefs.SetInt("Sound", 1);
			PlayerPrefs.Save();
			var tempSoundOff = GameObject.Find("SoundOff").transform.position.y;
			var tempSoundOn = GameObject.Find("SoundOn").transform.position;
			tempSoundOn.y = tempSoundOff;
			GameObject.Find("SoundOn").transform.position = tempSoundOn;
			
			tempSoundOff = 9;
			var tempSoundOff2 = GameObject.Find("SoundOff").transform.position;
			tempSoundOff2.y = tempSoundOff;
			GameObject.Find("SoundOff").transform.position = tempSoundOff2;
		});

		back.onClick.AddListener(() => Application.LoadLevel(0));

		//Create menu
		var tutorialMenu = cam.ScreenToWorldPoint(Vector2.zero).x;
		var tutorialPosition = pieceMenu.position;
		tutorialPosition.x = tutorialMenu;
		pieceMenu.position = tutorialPosition;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public virtual void Update () {
		if (!gameover)
			if (ballScript.gameover) {
				gameover = true;
				if (congratulations != null) {
					// The particle prefab is cloned into the field and attached only when a
					// congratulations object exists.
					highScoreParticles = Instantiate(highScoreParticles, Vector3.zero, Quaternion.Euler(4.741562f, -91.91409f, 0f - 0.1583252f)) as ParticleSystem;
					highScoreParticles.transform.parent = congratulations;
					highScoreParticles.transform.localPosition = new Vector3(285.0f, 4.9987f, 40.8f);
					highScoreParticles.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				}
				if (PlayerPrefs.GetInt("Sound") == 1)
					paperStamp.Play();
				GameObject.Find("Canvas/ReplayMenu/TotalScore").GetComponent<Text>().text = timeInfo.text;
				replayMenu.position = cam.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
				var tem = -5.0f;
				var tem2 = replayMenu.position;
				tem2.z = tem;
				replayMenu.position = tem2;
			}
		// Escape toggles pause exactly like the pause button.
		if (!gameover && Input.GetKeyDown(KeyCode.Escape)) {	
			if (paused) {
				pausePosition = smaller.position.x - extremePoints.x - (extremePoints.y - extremePoints.x) / 2f;
				pauseAngle = block.rotation.eulerAngles.z;
				paused = false;
				calibrateAccelerometer();
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				cam.GetComponent<Vignetting>().enabled = false;
				if (cam.GetComponent<Vignetting>().chromaticAberration <= 1.97f)
					cam.GetComponent<Vignetting>().chromaticAberration = 0;
			} else {
				paused = true;
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				cam.GetComponent<Vignetting>().enabled = true;
			}
		}

		//Pause the game
		if (paused && !gameover) {
			if (tutorial) {
				// The tutorial freezes time immediately; a normal pause eases it out instead.
				Time.timeScale = 0;
				Time.fixedDeltaTime = 0;
			}
			else {
				// Slides the pause menu halfway toward y 1.32 each frame while it is above that
				// height.
				if (pieceMenu.position.y >= 1.32f) {
					var tutorialPos = Mathf.Lerp(pieceMenu.position.y, 1.32f, 0.5f);
					var tutorialPos2 = pieceMenu.position;
					tutorialPos2.y = tutorialPos;
					pieceMenu.position = tutorialPos2;
				}
				
				if (Time.timeScale > 0) {
					// Eases 25% toward zero per frame: 1 → 0.75 → 0.5625, so the game slows to a
					// stop over a few frames.
					Time.timeScale = Mathf.Lerp(Time.timeScale, 0, 0.25f);
				}
				if (Time.fixedDeltaTime > 0)
					Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, 0, 0.25f);
				if (cam.GetComponent<Vignetting>().chromaticAberration <= 2.3f)
					cam.GetComponent<Vignetting>().chromaticAberration = Mathf.Lerp(cam.GetComponent<Vignetting>().chromaticAberration, 2.3f, 0.1f);
			}
		}
		//Play the game
			else {
			// Otherwise the menu is pulled halfway toward y 3.57 each frame.
			if (pieceMenu.position.y != 6.350006f){
				var tutorialPos = Mathf.Lerp(pieceMenu.position.y, 3.57f, 0.5f);
				var tutorialPos2 = pieceMenu.position;
				tutorialPos2.y = tutorialPos;
				pieceMenu.position = tutorialPos2;		
			}
			if (!gameover) {
				if (Time.timeScale != 1.0f)
					Time.timeScale = 1.0f;
				if (Time.fixedDeltaTime != 0.02f)
					Time.fixedDeltaTime = 0.02f;

				// Adds this frame's deltaTime to the decoded time and encodes it again;
				// timeToOutput keeps the plain value for display.
				timeScore = Base64.Encode((float.Parse(Base64.Decode(timeScore)) + Time.deltaTime).ToString());
				timeToOutput = float.Parse(Base64.Decode(timeScore));
				//Seconds
				if (timeToOutput < 60)
					timeInfo.text = (Mathf.Round(timeToOutput * 1000) / 1000).ToString();
				//Minutes
				if (timeToOutput >= 60 && timeToOutput < 3600)
					timeInfo.text = Mathf.Floor(timeToOutput / 60.0f).ToString() + ":" +
							(Mathf.Round((timeToOutput % 60) * 1000) / 1000).ToString().ToString();
				//Hours
				if (timeToOutput >= 3600)
					timeInfo.text = Mathf.Floor(timeToOutput / 3600.0f).ToString() + ":" + 
							Mathf.Floor(Mathf.Floor(timeToOutput % 3600.0f) / 60.0f).ToString() + ":" +
							(Mathf.Round((timeToOutput % 60) % 60 * 1000) / 1000).ToString().ToString();
				//Accelerometer
				acceleration = getAccelerometer(Input.acceleration).x;
				// Changes of 0.005 or less are ignored, gaps over 0.7 snap delta to the reading
				// rounded to 3 decimals, and smaller gaps ease with t = sqrt(gap)/sqrt(0.7); for
				// example, delta 0 and reading 0.175 give t 0.5 and delta 0.0875.
				if (acceleration > delta) {
					if (acceleration - delta > 0.005f)
					if (acceleration - delta > 0.7f)
						delta = Mathf.Round (acceleration * 1000)/1000;
					else delta = Mathf.Lerp(delta, acceleration, (Mathf.Sqrt(acceleration - delta) / Mathf.Sqrt(0.7f)));
				}
				else
				if (delta - acceleration > 0.005f)
				if (delta - acceleration > 0.7f)
					delta = Mathf.Round(acceleration * 1000) / 1000;
				else delta = Mathf.Lerp(delta, acceleration, (Mathf.Sqrt(delta - acceleration) / Mathf.Sqrt(0.7f)));
				
				//Position
				var temp = (delta * 3.08f + 1) / 2 * (extremePoints.y - extremePoints.x) + extremePoints.x + pausePosition;
				var temp2 = smaller.position;
				temp2.x = temp;
				smaller.position = temp2;
				
				//Rotation
				var smallerAngle = -90 * delta + pauseAngle;
				var tempRotation = block.rotation;
				var angles = tempRotation.eulerAngles;
				angles.z = smallerAngle;
				tempRotation.eulerAngles = angles;
				block.rotation = tempRotation;
				
				//Edge detection
				if (cam.WorldToScreenPoint(smaller.position - (Vector3)blockSize).x < 0) {
					var temp3 = cam.ScreenToWorldPoint(Vector3.zero).x + blockSize.x;
					var temp4 = smaller.position;
					temp4.x = temp3;
					smaller.position = temp4;
				}
				if (cam.WorldToScreenPoint(smaller.position + (Vector3)blockSize).x > Screen.width) {
					var temp3 = cam.ScreenToWorldPoint(Vector3.right * Screen.width).x - blockSize.x;
					var temp4 = smaller.position;
					temp4.x = temp3;
					smaller.position = temp4;
				}
				
				//Block and ball contact
				rotation = block.rotation.eulerAngles.z / 180 * (float)Math.PI;
				rightPoint = block.position + new Vector3(originSize.x * (float)Math.Cos(rotation),
				                                          originSize.x * (float)Math.Sin(rotation));
				leftPoint = block.position - new Vector3(originSize.x * (float)Math.Cos(rotation),
				                                         originSize.x * (float)Math.Sin(rotation));
				// This is the negated cross product of (right − left) with (ball − left); with the
				// block flat it equals -2·halfWidth·ballY, so it is positive when the ball lies
				// below the line, and the test trips past 0.2 or when the ball leaves the bottom
				// of the screen.
				if ((rightPoint.y - leftPoint.y) * ball.position.x - (rightPoint.x - leftPoint.x) *
				    ball.position.y - leftPoint.x * rightPoint.y + rightPoint.x * leftPoint.y > 0.2f
				    || cam.WorldToScreenPoint(ball.position).y <= 0) {
					// A ball still within half the block's width of its centre is rescued; a ball
					// farther away ends the game.
					if ((float)Math.Pow((ball.position - block.position).x, 2) + (float)Math.Pow((ball.position - block.position).y, 2)
					    < (float)(Math.Pow(originSize.x, 2))) {
						tempVector = (Vector2)(rightPoint - leftPoint);
						// Projects the ball onto the line: relDot is the fraction along left→right
						// of the foot point, and tempVector becomes the vector from the ball to
						// that foot.
						relDot = Vector2.Dot(tempVector, (Vector2)(ball.position - (Vector3)leftPoint)) / tempVector.sqrMagnitude;
						
						tempVector = leftPoint + tempVector * relDot - (Vector2)ball.position;
						// Moves the ball to the foot point plus one ball radius along that
						// direction, then gives it an impulse along it scaled by delta × 20.
						ball.position = (Vector3)(tempVector + (Vector2)ball.position +
						                          ballRadius * tempVector / tempVector.magnitude);
						ball.rigidbody2D.AddForce(tempVector / tempVector.magnitude * delta * 20, ForceMode2D.Impulse);
						
						var temp5 = -1.0f;
						var temp6 = ball.position;
						temp6.z = temp5;
						ball.position = temp6;
					}
					else {
						gameover = true;
						if (congratulations != null) {
							highScoreParticles = Instantiate(highScoreParticles, Vector3.zero, Quaternion.Euler(4.741562f, -91.91409f, 0f - 0.1583252f)) as ParticleSystem;
							highScoreParticles.transform.parent = congratulations;
							highScoreParticles.transform.localPosition = new Vector3(285.0f, 4.9987f, 40.8f);
							highScoreParticles.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
						}
						if (PlayerPrefs.GetInt("Sound") == 1)
							paperStamp.Play();
						GameObject.Find("Canvas/ReplayMenu/TotalScore").GetComponent<Text>().text = timeInfo.text;
						replayMenu.position = cam.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
						var tem5 = -5.0f;
						var tem6 = replayMenu.position;
						tem6.z = tem5;
						replayMenu.position = tem6;
					}
				}
				else if (colScript.collision) {
					tempVector = rightPoint - leftPoint;
					relDot = Vector2.Dot(tempVector, (Vector2)(ball.position - (Vector3)leftPoint)) / tempVector.sqrMagnitude;
					tempVector = leftPoint + tempVector * relDot - (Vector2)ball.position;
					if (tempVector.magnitude < ballRadius)
						ball.rigidbody2D.AddForce(tempVector / tempVector.magnitude * delta * 5, ForceMode2D.Impulse);
				}
			}
			//If it is gameover, trying to slow the time down while displaying a menu
			else {
				// After game over, time eases 5% per frame toward 0.3 speed while the replay menu
				// scales toward 0.78.
				if (Time.timeScale != 0.3f)
					Time.timeScale = Mathf.Lerp(Time.timeScale, 0.3f, 0.05f);
				if (Time.timeScale != fixedDeltaTime)
					Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, fixedDeltaTime, 0.05f);
				replayMenu.transform.localScale = Vector3.Lerp(replayMenu.transform.localScale, new Vector3(0.78f, 0.78f, 1f), 0.5f);
			}
		}
	}

	/// <summary>
	/// Records the rotation taking (0, 0, -1) to the current reading; its inverse makes this pose
	/// read as straight down -z, so later tilts show up in x.
	/// </summary>
	public virtual void calibrateAccelerometer () {
		var accelerationSnapshot = Input.acceleration;
		var rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), accelerationSnapshot);
		var matrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1.0f, 1.0f, 1.0f));
		calibrationMatrix = matrix.inverse;
	}
	
	public virtual Vector3 getAccelerometer (Vector3 accelerator) {
		return calibrationMatrix.MultiplyVector (accelerator);
	}

	/// <summary>
	/// When the app is sent to the background during play, it enters the same pause state as the
	/// pause button.
	/// </summary>
	public virtual void OnApplicationPause(bool state) {
		if (state && !paused && !gameover) {
			paused = true;
			cam.GetComponent<Vignetting>().enabled = true;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	/// <summary>
	/// Reloads the current level only when called with true.
	/// </summary>
	public virtual void Replay(bool on) {
		if (on) Application.LoadLevel(Application.loadedLevel);
	}
}
