/*
 * A tilt-controlled balancing game in which a calibrated accelerometer reading is smoothed into
 * delta. Delta drives the horizontal position of the smaller transform and the z-rotation of
 * block. Each frame the ball is tested against the line through block's centre: it is pushed back
 * on top while within block's half-width, and the game ends once it falls outside. Start wires the
 * tutorial, sound, pause and replay buttons and places UI relative to the camera. Update runs the
 * tutorial fades, eases time scale for pause and game over, and counts the score, which is kept as
 * a Base64 string. calibrateAccelerometer must run before getAccelerometer is used; it is called
 * on leaving the tutorial and on every resume.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.Events;

[Serializable]
public class Arcade : MonoBehaviour
{
	public float mousePos;
	public Transform block;
	public Transform smaller;
	public float intensity;
	public Vector3 dir;
	public float smooth = 0.45f;
	public Vector3 acceleration = Vector3.zero;
	public Camera cam;
	
	public Transform ball;
	public Vector2 blockSize;
	public Vector2 originSize;
	public float ballRadius;
	public Vector2 rotation;
	/// <summary>
	/// Smoothed accelerometer reading: x drives the block's rotation and y drives the smaller
	/// transform's horizontal position.
	/// </summary>
	public Vector2 delta;
	public Vector2 leftPoint;
	public Vector2 rightPoint;
	public bool gameover;
	public GameObject ballObject;
	public ArcadeBallCollision ballScript;
	public CollisionBouncing colScript;
	/// <summary>
	/// Target physics step for the slowed game-over state, set in Start to 0.02 * 0.05 = 0.001.
	/// </summary>
	public float fixedDeltaTime;
	
	/// <summary>
	/// World x of the left screen edge (x) and of the right screen edge (y).
	/// </summary>
	public Vector2 extremePoints;
	
	public Text scoreInfo;
	/// <summary>
	/// Coin count stored as a Base64-encoded number; it is decoded, incremented and re-encoded on
	/// every change.
	/// </summary>
	public string score;
	
	public Transform replayMenu;
	public Button replayButton;
	public Button menuButton;
	public Button shareButton;
	public Vector2 tempVector = Vector2.zero;
	public float relDot;
	/// <summary>
	/// Inverse of the rotation taking (0,0,-1) to the acceleration sampled at calibration, so the
	/// held pose reads like a flat, face-up device.
	/// </summary>
	public Matrix4x4 calibrationMatrix;
	public GameObject coin;
	public Button pause;
	public Button back;
	public bool paused;
	
	public Transform pieceMenu;
	
	public bool tutorial;
	public Text tiltLower;
	public Text tiltUpper;
	public Text collectCoins;
	public Button nextBttn;
	
	public ParticleSystem highScoreParticles;
	public Transform congratulations;
	public AudioSource paperStamp;
	
	/// <summary>
	/// Captured on each resume so that, after recalibration, block and paddle continue from their
	/// current angle and offset instead of snapping back to centre.
	/// </summary>
	public float pauseAngle;
	public float pausePosition;
	
	public GameObject adSystem;
	
	public void  Start ()
	{
		// The key is written immediately below, so the tutorial is shown only on the first launch,
		// even if that launch is abandoned midway.
		if (!PlayerPrefs.HasKey("ArcadeTutorial"))
		{
			tutorial = true;
			paused = true;
			GameObject go = GameObject.Find("ArcadeTutorial");
			GameObject.Find("Smartphone").GetComponent<Animator>().SetBool("Left", true);
			// Puts the Next button at the world point of the top-right screen corner, then moves
			// it to z = -6.
			nextBttn.transform.position = cam.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
			float buttonDistance = -6f;
			Vector3 buttonPosition = nextBttn.transform.position;
			buttonPosition.z = buttonDistance;
			nextBttn.transform.position = buttonPosition;
			nextBttn.GetComponent<Button>().onClick.AddListener(
				()
				=>
				{
					// Tutorial stage 1 (only tiltLower fully visible): lowering its alpha to 0.95
					// starts the fade in Update. Clicks during a fade match no branch because the
					// alphas are not exactly 0 or 1.
					if(tiltUpper.color.a == 0 && tiltLower.color.a == 1 && collectCoins.color.a == 0)
					{
						GameObject.Find("Smartphone").GetComponent<Animator>().SetBool("Forward", true);
						float distance1 = 0.95f;
						Color color = tiltLower.color;
						color.a = distance1;
						tiltLower.color = color;
					}
					else
					if(tiltUpper.color.a == 1 && tiltLower.color.a == 0 && collectCoins.color.a == 0)
					{
						// Stage 2 (tiltUpper fully visible): an alpha of 0.05 on collectCoins
						// starts its fade-in branch in Update.
						GameObject.Find("Smartphone").GetComponent<Animator>().SetBool("Coins", true);
						float distance2 = 0.05f;
						Color color2 = collectCoins.color;
						color2.a = distance2;
						collectCoins.color = color2;
					}
					else
					if(tiltUpper.color.a == 0 && tiltLower.color.a == 0 && collectCoins.color.a == 1)
					{
						// Stage 3 (only collectCoins visible): ends the tutorial and takes the
						// current pose as neutral tilt.
						paused = false;
						tutorial = false;
						Destroy(go);
						calibrateAccelerometer();
					}
				}
			);
			PlayerPrefs.SetInt("ArcadeTutorial", 1);
		}
		else
		{
			Destroy(GameObject.Find("ArcadeTutorial"));
			calibrateAccelerometer();
		}
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so sound starts off. The off button
		// takes the on button's height and the on button is parked at y = 9.
		if (PlayerPrefs.GetInt("Sound") == 0)
		{
			GameObject.Find("SoundOff").transform.position = new Vector3(
				GameObject.Find("SoundOff").transform.position.x,
				GameObject.Find("SoundOn").transform.position.y,
				GameObject.Find("SoundOff").transform.position.z);
			GameObject.Find("SoundOn").transform.position = new Vector3(
				GameObject.Find("SoundOn").transform.position.x,
				9,
				GameObject.Find("SoundOn").transform.position.z);
		}
		
		mousePos = Input.mousePosition.x;
		// Half-extents of the paddle and the block; ballRadius is half the ball's rendered width.
		blockSize = smaller.gameObject.renderer.bounds.size / 2;
		originSize = block.renderer.bounds.size / 2;
		gameover = false;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		ballObject = GameObject.Find("Ball");
		ballScript = ballObject.GetComponent<ArcadeBallCollision>();
		colScript = ball.gameObject.GetComponent<CollisionBouncing>();
		ballRadius = ball.renderer.bounds.size.x / 2;
		// 0.02 * 0.05 = 0.001.
		fixedDeltaTime = Time.fixedDeltaTime * 0.05f;
		intensity = 1000;
		// Later lines read these edges to map tilt onto the screen width.
		extremePoints = new Vector2(cam.ScreenToWorldPoint(Vector2.zero).x, cam.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x);
		
		scoreInfo.transform.position = cam.ScreenToWorldPoint(new Vector2(Screen.width * 0.03f, Screen.height * 0.008f));
		float distance = -2f;
		Vector3 position = scoreInfo.transform.position;
		position.z = distance;
		scoreInfo.transform.position = position;
		// Matches the "0" shown, so the first decode in Update parses cleanly.
		score = Base64.Encode("0");
		scoreInfo.text = "0";
		
		float distance3 = -0.65f;
		var qtr = block.rotation;
		Vector3 euler = qtr.eulerAngles;
		// -0.65 is the angle the Update formula gives at zero tilt with no pause offset.
		euler.z = distance3;
		qtr.eulerAngles = euler;
		block.rotation = qtr;
		
		replayButton.onClick.AddListener(
			()
			=>
			{
				// Creates the ad object from the prefab once, naming it so later replays find the
				// same instance, then sends Show(true) to its "Ad" component.
				if(GameObject.Find("Ad") == null)
					{
						GameObject ad = (GameObject)Instantiate(adSystem, Vector3.zero, Quaternion.identity);
						ad.name = "Ad";
					}
					
					GameObject.Find("Ad").GetComponent("Ad").SendMessage("Show", true);
				}
			);
		menuButton.onClick.AddListener(()=> Application.LoadLevel(0));
		pause.onClick.AddListener(
			()
			=>
			{
				if (!gameover)
				{
					if (paused)
					{
						// Resume: pausePosition becomes the paddle's offset from screen centre and
						// pauseAngle the block's current angle. The sensor is then recalibrated.
						// Chromatic aberration is cleared only if it is at or below 1.97.
						pausePosition = smaller.position.x - extremePoints.x - (extremePoints.y - extremePoints.x) / 2;
						pauseAngle = block.rotation.eulerAngles.z;
						paused = false;
						calibrateAccelerometer();
						Screen.sleepTimeout = SleepTimeout.NeverSleep;
						cam.GetComponent<Vignetting>().enabled = false;
						if(cam.GetComponent<Vignetting>().chromaticAberration <= 1.97f)
							cam.GetComponent<Vignetting>().chromaticAberration = 0;
					}
					else
					{
						paused = true;
						Screen.sleepTimeout = SleepTimeout.SystemSetting;
						cam.GetComponent<Vignetting>().enabled = true;
					}
				}
			}
		);

		// Turning sound off swaps the two buttons: SoundOff takes SoundOn's height and SoundOn
		// moves to y = 9. The SoundOff handler below mirrors this.
		GameObject.Find("SoundOn").GetComponent<Button>().onClick.AddListener(
			()
			=>
			{
				PlayerPrefs.SetInt("Sound", 0);
				PlayerPrefs.Save();
				var height = GameObject.Find("SoundOn").transform.position.y;
				GameObject.Find("SoundOff").transform.position = new Vector3(
					GameObject.Find("SoundOff").transform.position.x,
					height,
					GameObject.Find("SoundOff").transform.position.z);
				GameObject.Find("SoundOn").transform.position = new Vector3(
					GameObject.Find("SoundOn").transform.position.x,
					9,
					GameObject.Find("SoundOn").transform.position.z);
			}
		);
		
		GameObject.Find("SoundOff").GetComponent<Button>().onClick.AddListener(
			()
			=>
			{
				PlayerPrefs.SetInt("Sound", 1);
				PlayerPrefs.Save();
				var height = GameObject.Find("SoundOff").transform.position.y;
				GameObject.Find("SoundOn").transform.position = new Vector3(
					GameObject.Find("SoundOn").transform.position.x,
					height,
					GameObject.Find("SoundOn").transform.position.z);
				GameObject.Find("SoundOff").transform.position = new Vector3(
					GameObject.Find("SoundOff").transform.position.x,
					9,
					GameObject.Find("SoundOff").transform.position.z);
			}
		);
		
		back.onClick.AddListener(()=> Application.LoadLevel(0));
		
		// Aligns the pause menu's x with the left screen edge.
		float dist = cam.ScreenToWorldPoint(Vector2.zero).x;
		var pos = pieceMenu.position;
		pos.x = dist;
		pieceMenu.position = pos;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	public void  Update ()
	{
		if (!gameover)
		{
			// Game over reported by the ball script: optional high-score particles are parented
			// under congratulations, the stamp sound plays if sound is on, and the replay menu is
			// centred at z = -5.
			if (ballScript.gameover)
			{
				gameover = true;
				if (congratulations != null)
				{
					highScoreParticles = Instantiate(highScoreParticles, Vector3.zero, Quaternion.Euler(4.741562f, -91.91409f, -0.1583252f)) as ParticleSystem;
					highScoreParticles.transform.parent = congratulations;
					highScoreParticles.transform.localPosition = new Vector3(285, 4.99870014190674f, 40.8f);
					highScoreParticles.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				}
				if (PlayerPrefs.GetInt("Sound") == 1)
					paperStamp.Play ();
				GameObject.Find("Canvas/ReplayMenu/TotalScore").GetComponent<Text>().text = scoreInfo.text;
				replayMenu.position = cam.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
				float distance = -5f;
				Vector3 position = replayMenu.position;
				position.z = distance;
				replayMenu.position = position;
			}
		}
		
		if (!gameover)
		{
			// Escape toggles pause exactly as the pause button does.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (paused)
				{
					pausePosition = smaller.position.x - extremePoints.x - (extremePoints.y - extremePoints.x) / 2;
					pauseAngle = block.rotation.eulerAngles.z;
					paused = false;
					calibrateAccelerometer();
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
					cam.GetComponent<Vignetting>().enabled = false;
					if(cam.GetComponent<Vignetting>().chromaticAberration <= 1.97f)
						cam.GetComponent<Vignetting>().chromaticAberration = 0;
				}
				else
				{
					paused = true;
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					cam.GetComponent<Vignetting>().enabled = true;
				}
			}
		}
		
		if (paused && !gameover)
		{
			if (tutorial)
			{
				// Fade of tutorial stage 1: tiltLower eases toward 0 by 20% per frame while
				// tiltUpper takes 1 minus that alpha. The phone test sprites follow the same two
				// alphas.
				if (tiltLower.color.a < 1 && collectCoins.color.a == 0)
				{
					// Snapping at 0.01 makes the alphas land on exact 0 and 1, which the Next
					// button's equality checks need.
					if (tiltLower.color.a <= 0.01f)
					{
						Color color = tiltLower.color;
						color.a = 0;
						tiltLower.color = color;
					}
					else
					{
						Color color = tiltLower.color;
						color.a = Mathf.Lerp(tiltLower.color.a, 0, 0.2f);
						tiltLower.color = color;
					}
					
					float dist1 = 1 - tiltLower.color.a;
					Color color1 = tiltUpper.color;
					color1.a = dist1;
					tiltUpper.color = color1;
					
					float distance = tiltLower.color.a;
					Color color2 = GameObject.Find("Smartphone/TestBlock").GetComponent<SpriteRenderer>().color;
					color2.a = distance;
					GameObject.Find("Smartphone/TestBlock").GetComponent<SpriteRenderer>().color = color2;
					
					float distance1 = tiltUpper.color.a;
					Color color3 = GameObject.Find("Smartphone/SmallerTestBlock").GetComponent<SpriteRenderer>().color;
					color3.a = distance1;
					GameObject.Find("Smartphone/SmallerTestBlock").GetComponent<SpriteRenderer>().color = color3;
				}
				else
				if (collectCoins.color.a > 0)
				{
					// Fade of stage 2: collectCoins eases toward 1 and snaps at 0.99, while
					// tiltUpper and the smaller test block fade out inversely.
					if (collectCoins.color.a >= 0.99f)
					{
						float full = 1;
						Color color = collectCoins.color;
						color.a = full;
						collectCoins.color = color;
					}
					else
					{
						Color color = collectCoins.color;
						color.a = Mathf.Lerp(collectCoins.color.a, 1, 0.2f);
						collectCoins.color = color;
					}
					
					float dist1 = 1 - collectCoins.color.a;
					Color color1 = tiltUpper.color;
					color1.a = dist1;
					tiltUpper.color = color1;
					
					float distance = tiltUpper.color.a;
					Color color2 = GameObject.Find("Smartphone/SmallerTestBlock").GetComponent<SpriteRenderer>().color;
					color2.a = distance;
					GameObject.Find("Smartphone/SmallerTestBlock").GetComponent<SpriteRenderer>().color = color2;
					
					float distance1 = collectCoins.color.a;
					Color color3 = GameObject.Find("Smartphone/TestCoin").GetComponent<SpriteRenderer>().color;
					color3.a = distance1;
					GameObject.Find("Smartphone/TestCoin").GetComponent<SpriteRenderer>().color = color3;
					
					float distance2 = collectCoins.color.a;
					Color color4 = GameObject.Find("Smartphone/TestBall").GetComponent<SpriteRenderer>().color;
					color4.a = distance2;
					GameObject.Find("Smartphone/TestBall").GetComponent<SpriteRenderer>().color = color4;
				}
				// Time stays frozen throughout the tutorial.
				Time.timeScale = 0;
				Time.fixedDeltaTime = 0;
				
			}
			else
			{
				// Lowers the pause menu halfway toward y = 1.32 each frame.
				if (pieceMenu.position.y >= 1.32f)
				{
					float distance = Mathf.Lerp(pieceMenu.position.y, 1.32f, 0.5f);
					Vector3 position = pieceMenu.position;
					position.y = distance;
					pieceMenu.position = position;
				}
				// Each frame removes 25% of the remaining time scale and physics step, so time
				// approaches zero without reaching it. For example, 1 becomes 0.75 and then
				// 0.5625.
				if(Time.timeScale >= 0)
					Time.timeScale = Mathf.Lerp(Time.timeScale, 0, 0.25f);
				if(Time.fixedDeltaTime >= 0)
					Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, 0, 0.25f);
				if(cam.GetComponent<Vignetting>().chromaticAberration <= 2.3f)
					cam.GetComponent<Vignetting>().chromaticAberration = Mathf.Lerp(cam.GetComponent<Vignetting>().chromaticAberration, 2.3f, 0.1f);
			}	
		}
		else
		{
			// While not paused, the pause menu eases back up to y = 3.57.
			if (pieceMenu.position.y != 3.57f)
			{
				float distance = Mathf.Lerp(pieceMenu.position.y, 3.57f, 0.5f);
				Vector3 position = pieceMenu.position;
				position.y = distance;
				pieceMenu.position = position;
			}
			
			if(!gameover)
			{
				if(Time.timeScale != 1)
					Time.timeScale = 1;
				if(Time.fixedDeltaTime != 0.02f)
					Time.fixedDeltaTime = 0.02f;

				// Adds one for every frame in which the ball script reports addCoin.
				if(ballScript.addCoin)
				{
					score = Base64.Encode((float.Parse(Base64.Decode(score)) + 1).ToString());
					scoreInfo.text = float.Parse(Base64.Decode(score)).ToString();
				}
				
				acceleration = getAccelerometer(Input.acceleration); 
				
				// Per axis, differences up to 0.005 are ignored and jumps over 0.7 snap to the
				// reading rounded to three decimals. Otherwise delta moves by t =
				// sqrt(diff)/sqrt(0.7), so a diff of 0.175 gives t = 0.5 and closes half the gap.
				if (acceleration.x > delta.x)
				{
					if (acceleration.x - delta.x > 0.005f)
					{
						if (acceleration.x - delta.x > 0.7f)
							delta.x = Mathf.Round(acceleration.x * 1000) / 1000f;
						else
							delta.x = Mathf.Lerp(delta.x, acceleration.x, Mathf.Sqrt(acceleration.x - delta.x) / Mathf.Sqrt(0.7f));
					}
				}
				else
				{
					if (delta.x - acceleration.x > 0.005f)
					{
						if (delta.x - acceleration.x > 0.7f)
							delta.x = Mathf.Round(acceleration.x * 1000) / 1000f;
						else
							delta.x = Mathf.Lerp(delta.x, acceleration.x, Mathf.Sqrt(delta.x - acceleration.x) / Mathf.Sqrt(0.7f));	
					}
				}
				
				if (acceleration.y > delta.y)
				{
					if (acceleration.y - delta.y > 0.005f)
					{
						if (acceleration.y - delta.y > 0.7f)
							delta.y = Mathf.Round(acceleration.y * 1000) / 1000f;
						else
							delta.y = Mathf.Lerp(delta.y, acceleration.y, Mathf.Sqrt(acceleration.y - delta.y) / Mathf.Sqrt(0.7f));
					}
				}
				else
				{
					if (delta.y - acceleration.y > 0.005f)
					{
						if (delta.y - acceleration.y > 0.7f)
							delta.y = Mathf.Round(acceleration.y * 1000) / 1000f;
						else
							delta.y = Mathf.Lerp(delta.y, acceleration.y, Mathf.Sqrt(delta.y - acceleration.y) / Mathf.Sqrt(0.7f));	
					}
				}
				
				// Maps delta.y onto the screen width around its centre. delta.y = 0 gives the
				// centre plus pausePosition; about ±0.325 reaches an edge before pausePosition is
				// added.
				float x = ((delta.y * 3.08f) + 1f) / 2 * (extremePoints.y - extremePoints.x) + extremePoints.x + pausePosition;
				Vector3 position1 = smaller.position;
				position1.x = x;
				smaller.position = position1;
				
				// Block angle in degrees: delta.x = 0.1 gives -9.65 plus pauseAngle.
				float z = -90 * delta.x - 0.65f + pauseAngle;
				var qtr = block.rotation;
				Vector3 euler = qtr.eulerAngles;
				euler.z = z;
				qtr.eulerAngles = euler;
				block.rotation = qtr;
				
				// Clamps the paddle so neither of its edges leaves the screen horizontally.
				if (cam.WorldToScreenPoint(smaller.position - (Vector3)blockSize).x < 0)
				{
					float x1 = (cam.ScreenToWorldPoint(Vector3.zero)).x + blockSize.x;
					Vector3 position2 = smaller.position;
					position2.x = x1;
					smaller.position = position2;
				}
				
				if (cam.WorldToScreenPoint(smaller.position + (Vector3)blockSize).x > Screen.width)
				{
					float x1 = (cam.ScreenToWorldPoint(Vector3.right * Screen.width)).x - blockSize.x;
					Vector3 position2 = smaller.position;
					position2.x = x1;
					smaller.position = position2;
				}
				
				// eulerAngles.z lies in 0–360 degrees, converted here to radians.
				rotation.x = block.rotation.eulerAngles.z / 180 * Mathf.PI;
				
				// Ends of the block's centre line, each a half-width from its centre along the
				// current angle.
				rightPoint = block.position + (Vector3)new Vector2(
					originSize.x * Mathf.Cos(rotation.x), 
					originSize.x * Mathf.Sin(rotation.x));
				
				leftPoint = block.position - (Vector3)new Vector2(
					originSize.x * Mathf.Cos(rotation.x), 
					originSize.x * Mathf.Sin(rotation.x));
				
				// The expression equals the distance of the ball's centre from the line times the
				// block's full width, positive on the clockwise side of the left-to-right
				// direction. This is below the line when the block is near level; the test also
				// fires once the ball is below the screen bottom.
				if ((rightPoint.y - leftPoint.y) * ball.position.x - 
				    (rightPoint.x - leftPoint.x) * ball.position.y - 
				    leftPoint.x * rightPoint.y + 
				    rightPoint.x * leftPoint.y > 0.2f ||
				    cam.WorldToScreenPoint(ball.position).y <= 0)
				{
					// Still within a half-width of the block centre: the ball is put back on the
					// line. Beyond it, the game ends.
					if (Mathf.Pow((ball.position - block.position).x, 2) 
					    + Mathf.Pow((ball.position - block.position).y, 2) 
					    < Mathf.Pow(originSize.x, 2))
					{
						// Projects the ball onto the line; tempVector becomes the vector from the
						// ball to the nearest point on the line.
						tempVector = (Vector2)rightPoint - (Vector2)leftPoint;
						
						relDot = Vector2.Dot(tempVector, (Vector2)(ball.position - (Vector3)leftPoint)) / tempVector.sqrMagnitude;
						tempVector = (Vector2)leftPoint + tempVector * relDot - (Vector2)ball.position;

						// Places the ball one radius beyond the nearest point, on the far side
						// from where it was.
						ball.position = tempVector + (Vector2)ball.position + ballRadius * tempVector / tempVector.magnitude;
						
						// An impulse along the same direction, scaled by tilt, pushes the ball off
						// the surface.
						ball.rigidbody2D.AddForce(tempVector / tempVector.magnitude * delta.x * 20, ForceMode2D.Impulse);
						
						// Assigning a Vector2 to position sets z to 0, so z is restored to -1.
						float distance1 = -1f;
						Vector3 position3 = ball.position;
						position3.z = distance1;
						ball.position = position3;
					}
					else
					{
						// Ending through the fall test repeats the game-over setup done when the
						// ball script reports game over.
						gameover = true;
						if (congratulations != null)
						{
							highScoreParticles = Instantiate(highScoreParticles, Vector3.zero, Quaternion.Euler(4.741562f, -91.91409f, -0.1583252f)) as ParticleSystem;
							highScoreParticles.transform.parent = congratulations;
							highScoreParticles.transform.localPosition = new Vector3(285, 4.99870014190674f, 40.8f);
							highScoreParticles.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
						}
						if (PlayerPrefs.GetInt("Sound") == 1)
							paperStamp.Play ();
						GameObject.Find("Canvas/ReplayMenu/TotalScore").GetComponent<Text>().text = scoreInfo.text;
						replayMenu.position = cam.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
						float distance = -5f;
						Vector3 position = replayMenu.position;
						position.z = distance;
						replayMenu.position = position;
					}
				}
				
				else if(colScript.collision)
				{
					// While the collision script reports contact, the same projection is used for
					// a gentler impulse (×5), applied only when the ball's centre lies within its
					// radius of the line.
					tempVector = (Vector2)rightPoint - (Vector2)leftPoint;
					
					relDot = Vector2.Dot(tempVector, (Vector2)(ball.position - (Vector3)leftPoint)) / tempVector.sqrMagnitude;
					tempVector = (Vector2)leftPoint + tempVector * relDot - (Vector2)ball.position;
					
					if (tempVector.magnitude < ballRadius)
						ball.rigidbody2D.AddForce(tempVector / tempVector.magnitude * delta.x * 5, ForceMode2D.Impulse);
				}
			}
			else
			{
				// Game over eases time toward slow motion at 0.3 and the physics step toward
				// 0.001.
				if(Time.timeScale != 0.3f)
					Time.timeScale = Mathf.Lerp(Time.timeScale, 0.3f, 0.05f);
				if(Time.timeScale != fixedDeltaTime)
					Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, fixedDeltaTime, 0.05f);
					
				// The replay menu grows halfway toward 0.78 scale each frame.
				replayMenu.transform.localScale = Vector3.Lerp(replayMenu.transform.localScale, new Vector3(0.78f, 0.78f, 1f), 0.5f);
				
				float distance3 = Mathf.Lerp(coin.renderer.material.color.a, 0, 0.5f);
				Color color = coin.renderer.material.color;
				color.a = distance3;
				coin.renderer.material.color = color;
				
				// The coin shrinks with its fading alpha, from about 0.0638 at alpha 1 to 0.045 at
				// alpha 0.
				coin.transform.localScale = new Vector3(0.045f + 0.01878888f * coin.renderer.material.color.a, 
				                                        0.045f + 0.01878888f * coin.renderer.material.color.a, 
				                                        0);
			}
		}
	}
	
	public virtual void calibrateAccelerometer()
	{
		Vector3 accelerationSnapshot = Input.acceleration;
		// FromToRotation takes straight-down (0,0,-1) to the sampled gravity; inverting that
		// matrix maps later readings back into that frame.
		Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0, 0, -1), accelerationSnapshot);
		Matrix4x4 rotateMatrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1, 1, 1));
		calibrationMatrix = rotateMatrix.inverse;
	}
	
	public virtual Vector3 getAccelerometer (Vector3 accelerator)
	{
		// Uses only rotation, so the vector's length is unchanged; with no prior calibration the
		// matrix is all zeros and returns zero.
		return calibrationMatrix.MultiplyVector(accelerator);
	}
	
	public virtual void OnApplicationPause (bool state)
	{
		// When the app is suspended mid-game and unpaused, the game enters the normal paused
		// state.
		if (state)
		{
			if (!paused)
			{
				if (!gameover)
				{
					paused = true;
					cam.GetComponent<Vignetting>().enabled = true;
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
				}
			}
		}
	}

	public virtual void Replay (bool on)
	{
		// Reloads the current scene only when on is true.
		if (on)
			Application.LoadLevel(Application.loadedLevel);
	}
}
