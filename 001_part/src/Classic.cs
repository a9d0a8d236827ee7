/*
 * Runs a tilt-controlled balancing game. Each frame it reads the accelerometer through a
 * calibration matrix and smooths the reading into delta. delta.y slides the smaller block sideways
 * and delta.x tilts the block the ball rests on. It also counts elapsed time as a Base64-encoded
 * string and shows it formatted. It tests the ball against the line through the tilted block,
 * either pushing the ball back onto it or ending the game. Start wires the tutorial, sound, pause,
 * replay and menu buttons, and calibrateAccelerometer is rerun on each resume so the phone's
 * current pose reads as level.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


[Serializable]
public class Classic : MonoBehaviour
{
  public Vector2 mousePos;
  public Transform block;
  /// <summary>
  /// Moved horizontally each frame from delta.y and clamped to the screen.
  /// </summary>
  public Transform smaller;
  public float intensity;
  public Vector3 dir;
  public float smooth = .45f;
  /// <summary>
  /// This frame's accelerometer reading after the calibration matrix is applied.
  /// </summary>
  public Vector3 acceleration = Vector3.zero;
  public Camera cam;
  public Transform ball;
  /// <summary>
  /// Half of the smaller block's rendered size, used to keep it inside the screen.
  /// </summary>
  public Vector2 blockSize;
  /// <summary>
  /// Half of the tilting block's rendered size; x is the half-length used for the edge endpoints
  /// and the game-over radius.
  /// </summary>
  public Vector2 originSize;
  public float ballRadius;
  /// <summary>
  /// Only x is used: the block's z rotation converted to radians.
  /// </summary>
  public Vector2 rotation;
  /// <summary>
  /// Smoothed calibrated tilt; x drives the block angle and push strength, y drives the smaller
  /// block's position.
  /// </summary>
  public Vector2 delta;
  public Vector2 leftPoint;
  public Vector2 rightPoint;
  public bool gameover = false;
  public GameObject ballObject;
  public BallCollision ballScript;
  public CollisionBouncing colScript;
  /// <summary>
  /// Target physics step during the game-over slow motion, set in Start to 0.02 * 0.05 = 0.001.
  /// </summary>
  public float fixedDeltaTime;
  /// <summary>
  /// x is the world x of the screen's left edge and y that of its right edge.
  /// </summary>
  public Vector2 extremePoints;
  public Text timeInfo;
  /// <summary>
  /// Elapsed seconds kept as Base64 text of a float string; Update decodes, increments and
  /// re-encodes it every playing frame.
  /// </summary>
  public String timeScore;
  public float timeToOutput = 0;
  public Transform replayMenu;
  public Button replayButton;
  public Button menuButton;
  public Button shareButton;
  /// <summary>
  /// Scratch vector for projecting the ball onto the block line.
  /// </summary>
  public Vector2 tempVector = Vector2.zero;
  /// <summary>
  /// Position of the ball's projection along leftPoint to rightPoint, with 0 at leftPoint and 1 at
  /// rightPoint.
  /// </summary>
  public float relDot;
  public Matrix4x4 calibrationMatrix;
  public Button pause;
  public Button back;
  public bool paused = false;
  public Transform pieceMenu;
  public bool tutorial = false;
  public Text tiltLower;
  public Text tiltUpper;
  public Button nextBttn;
  public ParticleSystem highScoreParticles;
  public Transform congratulations;
  public AudioSource paperStamp;
  /// <summary>
  /// Block z angle captured on resume and added to the tilt mapping, so recalibrating doesn't snap
  /// the block back.
  /// </summary>
  public float pauseAngle;
  /// <summary>
  /// Offset of the smaller block from screen centre captured on resume and added to the position
  /// mapping for the same reason.
  /// </summary>
  public float pausePosition;
  public GameObject adSystem;

  public virtual void Start()
  {
    // On the first run the tutorial starts paused; the key is written at once, so later runs skip
    // straight to calibration.
    if(!PlayerPrefs.HasKey("ClassicTutorial"))
     {
        tutorial = true;
        paused = true;
        GameObject scored__tutorial = GameObject.Find("ClassicTutorial");

        GameObject.Find("Smartphone").GetComponent<Animator>().SetBool("Left", true);
        // Puts the next button at the top-right screen corner, then pulls it to z -6.
        nextBttn.transform.position = cam.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
        float scored__z = -6f;
        Vector3 scored__position = (nextBttn).transform.position;
        scored__position.z = scored__z;
        (nextBttn).transform.position = scored__position;
        // Two presses are told apart by the text alphas. The first press, with upper hidden and
        // lower fully shown, starts the Forward animation and drops lower to .95, which makes
        // Update fade it out. Once lower reaches 0 and upper 1, the second press unpauses, removes
        // the tutorial and calibrates.
        nextBttn.GetComponent<Button>().onClick.AddListener(delegate()
        {
          if(tiltUpper.color.a == 0)
          {
            if(tiltLower.color.a == 1)
            {
              GameObject.Find("Smartphone").GetComponent<Animator>().SetBool("Forward", true);
              float scored__a = .95f;
              Color scored__color = (tiltLower).color;
              scored__color.a = scored__a;
              (tiltLower).color = scored__color;
            }
          }
          else if(tiltUpper.color.a == 1)
          {
            if(tiltLower.color.a == 0)
            {
              paused = false;
              tutorial = false;
              Destroy((scored__tutorial));
              calibrateAccelerometer();
            }
          }
        });
        PlayerPrefs.SetInt("ClassicTutorial", 1);
    }
    else
    {
      Destroy(GameObject.Find("ClassicTutorial"));
      calibrateAccelerometer();
    }
    // GetInt returns 0 for a missing key, so sound starts off unless set to 1. Off swaps the
    // buttons: SoundOff takes SoundOn's height and SoundOn goes to y 9.
    if(PlayerPrefs.GetInt("Sound") == 0)
    {
      float scored__a1 = GameObject.Find("SoundOn").transform.position.y;
      Vector3 scored__position0 = GameObject.Find("SoundOff").transform.position;
      scored__position0.y = scored__a1;
      GameObject.Find("SoundOff").transform.position = scored__position0;
      int scored__z0 = 9;
      Vector3 scored__position1 = GameObject.Find("SoundOn").transform.position;
      scored__position1.y = scored__z0;
      GameObject.Find("SoundOn").transform.position = scored__position1;
    }

    mousePos = Input.mousePosition;
    // Half extents, as bounds.size spans the whole object.
    blockSize = smaller.gameObject.renderer.bounds.size / 2;
    originSize = block.renderer.bounds.size / 2;
    gameover = false;

    // Time settings are global, so they are reset here in case a paused or slowed game loaded this
    // scene.
    Time.timeScale = 1.0f;
    Time.fixedDeltaTime = 0.02f;

    ballObject = GameObject.Find("Ball");
    ballScript = (BallCollision)ballObject.GetComponent(typeof(BallCollision));
    colScript = (CollisionBouncing)ball.gameObject.GetComponent(typeof(CollisionBouncing));
    ballRadius = ball.renderer.bounds.size.x / 2;

    fixedDeltaTime = Time.fixedDeltaTime * 0.05f;

    intensity = 1000;

    extremePoints = new Vector2(cam.ScreenToWorldPoint(Vector2.zero).x, cam.ScreenToWorldPoint(new Vector2(Screen.width,0)).x);

    timeInfo.transform.position = cam.ScreenToWorldPoint(new Vector2(Screen.width * 0.03f, Screen.height * 0.008f));
    float scored__z1 = -2;
    Vector3 scored__position2 = (timeInfo).transform.position;
    scored__position2.z = scored__z1;
    (timeInfo).transform.position = scored__position2;
    // The timer starts as the encoding of "0"; Update needs a parseable value here.
    timeScore = Base64.Encode("0");

    // Starts the block at -0.65 degrees, the same offset the tilt mapping in Update applies.
    float scored__z2 = -0.65f;
    Quaternion scored_rotation = block.rotation;
    Vector3 scored_eulerAngles = (scored_rotation).eulerAngles;
    scored_eulerAngles.z = scored__z2;
    (scored_rotation).eulerAngles = scored_eulerAngles;
    block.rotation = scored_rotation;

    // Creates the ad object from adSystem if none named "Ad" exists, then sends it a Show message.
    replayButton.onClick.AddListener(delegate()
    {
      if(GameObject.Find("Ad") == null)
      {
        GameObject g = Instantiate(adSystem, Vector3.zero, Quaternion.identity) as GameObject;
        g.name = "Ad";
      }
      GameObject.Find("Ad").GetComponent("Ad").SendMessage("Show", true);
    });
    menuButton.onClick.AddListener(delegate()
    {Application.LoadLevel(0);});
    // Toggles pause unless the game is over. On resume it records the current offset and angle
    // before recalibrating, so the pieces keep their pose. Chromatic aberration is cleared only
    // while it is at most 1.97.
    pause.onClick.AddListener(delegate()
    {
      if(!gameover)
      {
        if(paused)
        {
          pausePosition = smaller.position.x - extremePoints.x - (extremePoints.y - extremePoints.x)/2;
          pauseAngle = block.rotation.eulerAngles.z;
          paused = false;
          calibrateAccelerometer();
          Screen.sleepTimeout = SleepTimeout.NeverSleep;
          (cam).GetComponent<Vignetting>().enabled = false;
          if(!((cam).GetComponent<Vignetting>().chromaticAberration > 1.97f))
            (cam).GetComponent<Vignetting>().chromaticAberration = 0;
        }
        else
        {
          paused = true;
          Screen.sleepTimeout = SleepTimeout.SystemSetting;
          (cam).GetComponent<Vignetting>().enabled = true;
        }
      }
    });
    // Turns sound off, saves it, and swaps the two buttons as in the start-up check.
    GameObject.Find("SoundOn").GetComponent<Button>().onClick.AddListener(delegate()
    {
      PlayerPrefs.SetInt("Sound", 0);
      PlayerPrefs.Save();
      //SOUND ON -> SOUND OFF
      float scored__a2 = GameObject.Find("SoundOn").transform.position.y;
      Vector3 scored__position3 = GameObject.Find("SoundOff").transform.position;
      scored__position3.y = scored__a2;
      GameObject.Find("SoundOff").transform.position = scored__position3;
      int scored__z3 = 9;
      Vector3 scored__position4 = GameObject.Find("SoundOn").transform.position;
      scored__position4.y = scored__z3;
      GameObject.Find("SoundOn").transform.position = scored__position4;
    });
    // Mirror of the handler above: turns sound on and swaps the buttons back.
    GameObject.Find("SoundOff").GetComponent<Button>().onClick.AddListener(delegate()
    {
      PlayerPrefs.SetInt("Sound", 1);
      PlayerPrefs.Save();
      //SOUND OFF -> SOUND ON
      float scored__a3 = GameObject.Find("SoundOff").transform.position.y;
      Vector3 scored__position5 = GameObject.Find("SoundOn").transform.position;
      scored__position5.y = scored__a3;
      GameObject.Find("SoundOn").transform.position = scored__position5;
      int scored__z4 = 9;
      Vector3 scored__position6 = GameObject.Find("SoundOff").transform.position;
      scored__position6.y = scored__z4;
      GameObject.Find("SoundOff").transform.position = scored__position6;
    });
    back.onClick.AddListener(delegate()
    {
      Application.LoadLevel(0);
    })
    ;float scored__a4 = cam.ScreenToWorldPoint(Vector2.zero).x;
    Vector3 scored__position7 = pieceMenu.position;
    scored__position7.x = scored__a4;
    pieceMenu.position = scored__position7;
    // Keeps the screen awake during play; pausing restores the system setting.
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }


  public virtual void Update()
  {
    // The ball script can end the game on its own; this runs the same game-over sequence as the
    // one below, only once.
    if(!gameover && ballScript.gameover)
    {
      gameover = true;
      if(congratulations != null)
      {
        // Instantiate's clone replaces the prefab reference in the field and is parented under the
        // congratulations object.
        highScoreParticles = Instantiate(highScoreParticles, Vector3.zero, Quaternion.Euler(4.741562f, -91.91409f, -0.1583252f)) as ParticleSystem;
        highScoreParticles.transform.parent = congratulations;
        highScoreParticles.transform.localPosition = new Vector3(285, 4.9987f, 40.8f);
        highScoreParticles.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
      }
      if(PlayerPrefs.GetInt("Sound") == 1)
        paperStamp.Play();
      // Copies the final time text into the replay menu before moving the menu to screen centre.
      GameObject.Find("Canvas/ReplayMenu/TotalScore").GetComponent<Text>().text = timeInfo.text;
      replayMenu.position = cam.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
      float scored__z5 = -5;
      Vector3 scored__position8 = (replayMenu).position;
      scored__position8.z = scored__z5;
      (replayMenu).position = scored__position8;
    }

    // The Escape key does the same toggle as the pause button.
    if(!gameover && Input.GetKeyDown(KeyCode.Escape))
    {
      if(paused)
      {
        pausePosition = smaller.position.x - extremePoints.x - (extremePoints.y - extremePoints.x)/2;
        pauseAngle = block.rotation.eulerAngles.z;
        paused = false;
        calibrateAccelerometer();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        (cam).GetComponent<Vignetting>().enabled = false;
        if(!((cam).GetComponent<Vignetting>().chromaticAberration > 1.97f))
          (cam).GetComponent<Vignetting>().chromaticAberration = 0;
      }
      else
      {
        paused = true;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        (cam).GetComponent<Vignetting>().enabled = true;
      }
    }

    if(paused && !gameover)
    {
      if(tutorial)
      {
        // Fades lower toward 0 by 20% of the gap each frame and snaps it to 0 at .01 or less.
        // Upper takes 1 minus lower, and the two test sprites follow their texts.
        if((tiltLower).color.a < 1)
        {
          if((tiltLower).color.a <= .01f)
          {
            float scored__a5 = 0;
            Color scored__color1 = (tiltLower).color;
            scored__color1.a = scored__a5;
            (tiltLower).color = scored__color1;
          }
          else
          {
            float scored__a6 = Mathf.Lerp((tiltLower).color.a, 0, .2f);
            Color scored__color2 = (tiltLower).color;
            scored__color2.a = scored__a6;
            (tiltLower).color = scored__color2;
          }
          float scored__a7 = 1 - (tiltLower).color.a;
          Color scored__color3 = (tiltUpper).color;
          scored__color3.a = scored__a7;
          (tiltUpper).color = scored__color3;
          float scored__a8 = (tiltLower).color.a;
          Color scored__color4 = GameObject.Find("Smartphone/TestBlock").GetComponent<SpriteRenderer>().color;
          scored__color4.a = scored__a8;
          GameObject.Find("Smartphone/TestBlock").GetComponent<SpriteRenderer>().color = scored__color4;
          float scored__a9 = (tiltUpper).color.a;
          Color scored__color5 = GameObject.Find("Smartphone/SmallerTestBlock").GetComponent<SpriteRenderer>().color;
          scored__color5.a = scored__a9;
          GameObject.Find("Smartphone/SmallerTestBlock").GetComponent<SpriteRenderer>().color = scored__color5;
        }
        // The tutorial freezes time outright instead of easing it.
        Time.timeScale = 0;
        Time.fixedDeltaTime = 0;

      }
      else
      {
        // Slides the piece menu down toward y 1.32, halving the gap each frame.
        if(pieceMenu.position.y >= 1.32f)
        {
          float scored__a10 = Mathf.Lerp(pieceMenu.position.y, 1.32f, .5f);
          Vector3 scored__position9 = pieceMenu.position;
          scored__position9.y = scored__a10;
          pieceMenu.position = scored__position9;
        }
        // Eases time toward a stop by 25% each frame, so the time scale goes 1, .75, .5625 and so
        // on.
        if(Time.timeScale >= 0)
          Time.timeScale = Mathf.Lerp(Time.timeScale, 0, .25f);
        if(Time.fixedDeltaTime >= 0)
          Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, 0, .25f);

        // Raises chromatic aberration toward 2.3 by 10% of the gap each frame.
        if(!((cam).GetComponent<Vignetting>().chromaticAberration > 2.3f))
          (cam).GetComponent<Vignetting>().chromaticAberration = Mathf.Lerp((cam).GetComponent<Vignetting>().chromaticAberration, 2.3f, .1f);
      }
    }
    else
    {
      // When playing or after game over, the menu slides back up toward y 3.57.
      if(pieceMenu.position.y != 3.57f)
      {
        float scored__a11 = Mathf.Lerp(pieceMenu.position.y, 3.57f, .5f);
        Vector3 scored__position10 = pieceMenu.position;
        scored__position10.y = scored__a11;
        pieceMenu.position = scored__position10;
      }
      if(!gameover)
      {
        // Restores normal speed after a pause.
        if(Time.timeScale != 1)
          Time.timeScale = 1;
        if(Time.fixedDeltaTime != 0.02f)
          Time.fixedDeltaTime = 0.02f;

        // Decode, parse, add the frame time, then re-encode; the encoded string is the only store
        // of the timer.
        timeScore = Base64.Encode(((float.Parse(Base64.Decode(timeScore)) + Time.deltaTime)).ToString());
        timeToOutput = float.Parse(Base64.Decode(timeScore));
        // Seconds under a minute are shown to three decimals. Larger values switch to minutes or
        // hours without zero padding: 75.4321 shows "1:15.432" and 3725.5 shows "1:2:5.5".
        if (timeToOutput < 60)
        {
          timeInfo.text = ((Mathf.Round(
            timeToOutput * 1000f) / 1000f)).ToString();
        }
        if (timeToOutput >= 60 && timeToOutput < 3600)
        {
          timeInfo.text = Mathf.Floor(timeToOutput / 60f) + ":" + (Mathf.Round(
            (timeToOutput % 60f) * 1000f) / 1000f) + "";
        }
        if (timeToOutput >= 3600)
        {
          timeInfo.text = Mathf.Floor(timeToOutput / 3600f) + ":" + Mathf.Floor(
            (Mathf.Floor(timeToOutput % 3600f) / 60f)) + ":" + (Mathf.Round(
            ((timeToOutput %  3600f) % 60f) * 1000f) / 1000f) + "";
        }

        // Per axis: gaps of 0.005 or less are ignored. Gaps up to 0.7 close by
        // sqrt(gap)/sqrt(0.7), so 0.175 closes by half and larger gaps close faster. Beyond 0.7
        // the value snaps to the reading rounded to three decimals.
        acceleration = getAccelerometer(Input.acceleration);
        if (acceleration.x > delta.x)
        {
          if (acceleration.x - delta.x <= 5.0f / 1000f)
          {
          }
          else if (acceleration.x - delta.x <= .7f)
          {
          delta.x = Mathf.Lerp(delta.x, acceleration.x, Mathf.Sqrt(acceleration.x - delta.x) / (Mathf.Sqrt(.7f)));
          }
          else
          {
          delta.x = Mathf.Round(acceleration.x * 1000f) / 1000f;
          }
        }
        else
        {
          if (delta.x - acceleration.x <= 5.0f / 1000f)
          {
          }
          else if (delta.x - acceleration.x <= .7f)
          {
          delta.x = Mathf.Lerp(delta.x, acceleration.x, Mathf.Sqrt(delta.x - acceleration.x) / (Mathf.Sqrt(.7f)));
          }
          else
          {
          delta.x = Mathf.Round(acceleration.x * 1000f) / 1000f;
          }
        }

        if(acceleration.y > delta.y)
        {
          if (acceleration.y - delta.y <= 5.0f / 1000f)
          {
          }
          else if (acceleration.y - delta.y <= .7f)
          {
          delta.y = Mathf.Lerp(delta.y, acceleration.y, Mathf.Sqrt(acceleration.y - delta.y) / (Mathf.Sqrt(.7f)));
          }
          else
          {
          delta.y = Mathf.Round(acceleration.y * 1000f) / 1000f;
          }
        }
        else
        {
          if (delta.y - acceleration.y <= 5.0f / 1000f)
          {
          }
          else if (delta.y - acceleration.y <= .7f)
          {
          delta.y = Mathf.Lerp(delta.y, acceleration.y, Mathf.Sqrt(delta.y - acceleration.y) / (Mathf.Sqrt(.7f)));
          }
          else
          {
          delta.y = Mathf.Round(acceleration.y * 1000f) / 1000f;
          }
        }
        // With delta.y 0 the block sits at screen centre plus pausePosition; delta.y of 1/3.08,
        // about 0.325, shifts it by half the screen width.
        float scored__x = (((delta.y) * 3.08f  + 1) / 2) * (extremePoints.y - (extremePoints.x)) + extremePoints.x + pausePosition;
        Vector3 scored__position11 = (smaller).position;
        scored__position11.x = scored__x;
        (smaller).position = scored__position11;
        // Tilts 90 degrees per unit of delta.x, with the opposite sign, around the recorded pause
        // angle.
        float scored__z6 = -90f * delta.x - .65f + pauseAngle;
        Quaternion scored_rotation0 = block.rotation;
        Vector3 scored_eulerAngles0 = (scored_rotation0).eulerAngles;
        scored_eulerAngles0.z = scored__z6;
        (scored_rotation0).eulerAngles = scored_eulerAngles0;
        block.rotation = scored_rotation0;

        // Clamps the smaller block so its half extent stays inside the screen's left and right
        // edges.
        if (cam.WorldToScreenPoint(smaller.position - (Vector3)blockSize).x < 0)
        {
          float scored__x0 = cam.ScreenToWorldPoint(Vector3.zero).x + blockSize.x;
          Vector3 scored__position12 = (smaller).position;
          scored__position12.x = scored__x0;
          (smaller).position = scored__position12;
        }
        if (cam.WorldToScreenPoint(smaller.position + (Vector3)blockSize).x > Screen.width)
        {
          float scored__x1 = cam.ScreenToWorldPoint(Vector3.right * Screen.width).x - blockSize.x;
          Vector3 scored__position13 = (smaller).position;
          scored__position13.x = scored__x1;
          (smaller).position = scored__position13;
        }

        rotation.x = ((block.rotation.eulerAngles.z / 180) * Mathf.PI);

        // Endpoints of a line of half-length originSize.x through the block's centre at its
        // current angle.
        rightPoint = block.position + new Vector3(originSize.x * Mathf.Cos(rotation.x), originSize.x * Mathf.Sin(rotation.x));
        leftPoint = block.position - new Vector3(originSize.x * Mathf.Cos(rotation.x), originSize.x * Mathf.Sin(rotation.x));

        // The expression is the negative 2D cross product of (right - left) and (ball - left).
        // Above .2 the ball is below the block line, by .2 divided by the line length. The second
        // test catches a ball below the bottom of the screen.
        if(((rightPoint.y - leftPoint.y) * ball.position.x) - ((rightPoint.x - leftPoint.x) * ball.position.y) - (leftPoint.x * rightPoint.y) + (rightPoint.x * leftPoint.y) > .2f ||
          cam.WorldToScreenPoint(ball.position).y <= 0)
        {
          // Compares squared distances: a ball within originSize.x of the block centre is still
          // over the block and is rescued, otherwise the game ends.
          if((Mathf.Pow((ball.position - block.position).x, (float)2) + Mathf.Pow((ball.position - block.position).y, (float)2)) < Mathf.Pow(originSize.x, (float)2))
          {
            // tempVector becomes the vector from the ball to its projection on the line. The ball
            // is moved one radius past the line along that direction, then pushed that way with an
            // impulse of 20 times delta.x.
            tempVector = rightPoint - leftPoint;
            relDot = Vector2.Dot(tempVector, (ball.position - (Vector3)leftPoint)) / tempVector.sqrMagnitude;
            tempVector = (leftPoint + tempVector * relDot - (Vector2)ball.position);
            ball.position = tempVector + (Vector2)ball.position + ballRadius * tempVector / (tempVector.magnitude);
            ball.rigidbody2D.AddForce(((tempVector / (tempVector.magnitude)) * delta.x) * (20), ForceMode2D.Impulse);
            float scored__z7 = -1;
            Vector3 scored__position14 = (ball).position;
            scored__position14.z = scored__z7;
            (ball).position = scored__position14;
          }
          else
          {
            // Falls off the block: the same game-over steps as the ballScript check above.
            gameover = true;
            if(congratulations != null)
            {
              highScoreParticles = Instantiate(highScoreParticles, Vector3.zero, Quaternion.Euler(4.741562f, -91.91409f, -0.1583252f)) as ParticleSystem;
              highScoreParticles.transform.parent = congratulations;
              highScoreParticles.transform.localPosition = new Vector3(285, 4.9987f, 40.8f);
              highScoreParticles.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
            if(PlayerPrefs.GetInt("Sound") == 1)
              paperStamp.Play();
            GameObject.Find("Canvas/ReplayMenu/TotalScore").GetComponent<Text>().text = timeInfo.text;
            replayMenu.position = cam.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
            float scored__z8 = -5;
            Vector3 scored__position15 = (replayMenu).position;
            scored__position15.z = scored__z8;
            (replayMenu).position = scored__position15;
          }
        }
        else
        {
          // While the collision script reports contact and the ball lies within a radius of the
          // line, it adds a weaker push, 5 times delta.x, along the ball-to-line direction.
          if(colScript.collision)
          {
            tempVector = rightPoint - leftPoint;
            relDot = Vector2.Dot(tempVector, (ball.position - (Vector3)leftPoint)) / tempVector.sqrMagnitude;
            tempVector = (leftPoint + tempVector * relDot - (Vector2)ball.position);

            if(tempVector.magnitude < ballRadius)
              ball.rigidbody2D.AddForce(((tempVector / ((tempVector).magnitude) * delta.x) * (5)), ForceMode2D.Impulse);
          }
        }

      }
      else
      {
        // Game-over slow motion: time scale eases toward .3 and the physics step toward 0.001 by
        // 5% each frame, while the replay menu grows toward .78 scale.
        if(Time.timeScale != .3f)
          Time.timeScale = Mathf.Lerp(Time.timeScale, .3f, .05f);
        if(Time.timeScale != fixedDeltaTime)
          Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, fixedDeltaTime, .05f);
        replayMenu.localScale = Vector3.Lerp(replayMenu.localScale, new Vector3(.78f, .78f, 1), .5f);
      }
    }
  }

  /// <summary>
  /// Builds the rotation taking (0,0,-1), the reading of a phone lying face up, to the current
  /// reading. Its inverse maps the current pose back to face up, so later readings are measured
  /// from this pose.
  /// </summary>
  public virtual void calibrateAccelerometer()
  {
    Vector3 accelerator = Input.acceleration;
    Quaternion rotationQuaternion = Quaternion.FromToRotation(new Vector3(0,0, -1), accelerator);
    Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotationQuaternion, new Vector3(1, 1, 1));
    calibrationMatrix = matrix.inverse;
  }

  /// <summary>
  /// MultiplyVector applies only the rotation of the calibration matrix to the raw reading.
  /// </summary>
  public virtual Vector3 getAccelerometer(Vector3 accelerator)
  {
    return calibrationMatrix.MultiplyVector(accelerator);
  }

  /// <summary>
  /// When the app goes to the background during play, the game enters its paused state. Returning
  /// does not resume; the player resumes manually, which recalibrates.
  /// </summary>
  public virtual void OnApplicationPause(bool state)
  {
    if(state)
    {
      if(!paused && !gameover)
      {
        paused = true;
        (cam).GetComponent<Vignetting>().enabled = true;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
      }
    }
  }

  /// <summary>
  /// Reloads the current scene only when passed true.
  /// </summary>
  public virtual void Replay(bool on)
  {
    if(on)
    {
      Application.LoadLevel(Application.loadedLevel);
    }
  }

}
