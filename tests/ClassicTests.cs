/*
 * Drives Classic through its tutorial, accelerometer steering, ball bounces, clock, pause menu,
 * sound buttons and both ways a game ends. Tilts are raw accelerometer vectors given to the tilt
 * command, read relative to the pose held when play starts. Each frame is one sixtieth of a
 * second. Most cases place the ball or paddle directly, then check positions, colours and printed
 * sound lines.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClassicTests : Game {
	Classic classic { get { return Get<Classic>("Actions"); } }

	[Fact]
	public void FirstRunTutorialFreezesTimeAndTwoNextsStartPlayOnce() {
		Assert.Contains("Animator Smartphone: Left = True", Play("Classic", false));
		// The flag is stored as soon as the tutorial shows, so the restart below skips it.
		Assert.Equal(1, PlayerPrefs.GetInt("ClassicTutorial"));
		Assert.True(classic.paused);
		Assert.Equal(0, Time.timeScale);
		// The first Next fades the lower tilt text and test block out over 30 frames and the upper
		// ones in.
		Assert.Contains("Animator Smartphone: Forward = True", Run("tap Next", "frames 30"));
		Assert.Equal(0, Get<Text>("TiltLower").color.a);
		Assert.Equal(1, Get<Text>("TiltUpper").color.a);
		Assert.Equal(0, Get<SpriteRenderer>("Smartphone/TestBlock").color.a);
		Assert.Equal(1, Get<SpriteRenderer>("Smartphone/SmallerTestBlock").color.a);
		// The second Next ends the tutorial, removes its object and sets timeScale back to 1.
		Run("tap Next", "frames 2");
		Assert.False(classic.paused);
		Assert.Null(GameObject.Find("ClassicTutorial"));
		Assert.Equal(1, Time.timeScale);
		Restart();
		Play("Classic", false);
		Assert.False(classic.paused);
		Assert.Null(GameObject.Find("ClassicTutorial"));
	}

	[Fact]
	public void TiltFromThePoseHeldAtStartSteersAndTurnsThePaddle() {
		// Held at start 37 degrees up from flat: that pose reads as flat.
		Run("tilt 0 -0.6 -0.8");
		Play("Classic");
		Run("frames 10");
		Assert.Equal(0, At("SmallerBlock").position.x, 3);
		Assert.Equal(359.35f, At("SmallerBlock/Block").rotation.eulerAngles.z, 2);
		// The tilts (0, 0.1, -0.995) and (0.1, 0, -0.995) from that pose.
		Run("tilt 0 -0.517 -0.856", "frames 30");
		// A 0.1 tilt along y maps to 0.308 on a -1 to 1 scale spread over -3 to 3: 1.308 / 2 * 6 -
		// 3 = 0.924.
		Assert.Equal((0.308f + 1) / 2 * 6 - 3, At("SmallerBlock").position.x, 1);
		Run("tilt 0.1 -0.597 -0.796", "frames 30");
		// Tilting along x instead leaves the paddle centred and turns it about ten degrees, to
		// near 350.
		Assert.Equal(0, At("SmallerBlock").position.x, 1);
		Assert.InRange(At("SmallerBlock/Block").rotation.eulerAngles.z, 349.8f, 350.9f);
	}

	[Fact]
	public void ThePaddleIsKeptInsideTheScreen() {
		Play("Classic");
		Run("tilt 0 0.5 -0.866", "frames 20");
		// A 30 degree tilt maps past the edge; the paddle stops at x = 2, and at -2 the other way.
		Assert.Equal(2, At("SmallerBlock").position.x, 3);
		Run("tilt 0 -0.5 -0.866", "frames 20");
		Assert.Equal(-2, At("SmallerBlock").position.x, 3);
	}

	[Fact]
	public void BallBouncesOffTheEdgesAndThePaddleWithGlowSparksAndKicks() {
		Play("Classic");
		var ball = Get<BallCollision>("Ball");
		// Up to the right edge, the top, the left edge, then down onto the paddle.
		var said = Until(() => Get<CollisionBouncing>("Ball").collision);
		// Each of the four bounces prints one kick line.
		Assert.Equal(4, said.Split("Sound: Kick").Length - 1);
		Assert.True(ball.move.y > 0);
		Assert.True(ball.sparks.isPlaying || ball.sparksright.isPlaying);
		Assert.True(ball.ballSpeed > 3);
		Run("frames 3");
		Assert.Equal(1, ball.glow.color.a);
		// Twenty frames on, the collision flag clears, the kick sound list is empty and both spark
		// effects stop.
		Run("frames 20");
		Assert.False(Get<CollisionBouncing>("Ball").collision);
		Assert.Equal(0, ball.kicks.length);
		Assert.False(ball.sparks.isPlaying || ball.sparksright.isPlaying);
	}

	[Fact]
	public void NoKickSoundsWithSoundOff() {
		PlayerPrefs.SetInt("Sound", 0);
		Play("Classic");
		Assert.DoesNotContain("Sound: Kick", Until(() => Get<CollisionBouncing>("Ball").collision));
	}

	[Fact]
	public void ABallSlippingThroughNearThePaddleCentreIsPutBackOnTop() {
		Play("Classic");
		// At x 0.3, near the paddle centre and just below its top, the ball is lifted to y -3.25
		// with z kept at -1 instead of ending the game.
		At("Ball").position = new Vector3(0.3f, -3.62f, -1);
		Run("frames 1");
		Assert.False(classic.gameover);
		Assert.Equal(-3.25f, At("Ball").position.y, 1);
		Assert.Equal(-1, At("Ball").position.z);
	}

	[Fact]
	public void TimeScoreIsTheEncodedPlayingTime() {
		Play("Classic");
		Run("frames 60");
		// The frame of Play's start counts too, so 60 frames give 61/60 s, shown rounded to 1.017.
		Assert.Equal(61 / 60f, float.Parse(Base64.Decode(classic.timeScore)), 4);
		Assert.Equal("1.017", classic.timeInfo.text);
	}

	[Theory]
	[InlineData("10.5", "10.517")]
	[InlineData("61.5", "1:1.517")]
	[InlineData("3725.5", "1:2:5.517")]
	public void TheClockShowsSecondsThenMinutesThenHours(string seconds, string shown) {
		Play("Classic");
		// The score is stored encoded; one frame adds 1/60 s, so 3725.5 shows as 1 hour, 2 minutes
		// and 5.517 seconds.
		classic.timeScore = Base64.Encode(seconds);
		Run("frames 1");
		Assert.Equal(shown, classic.timeInfo.text);
	}

	[Fact]
	public void PauseSlidesTheMenuInAndResumeRecalibratesAndKeepsThePaddle() {
		// A new user's first game: the tutorial, then a pause.
		Play("Classic", false);
		Run("tap Next", "frames 30", "tap Next", "frames 2", "tilt 0 0.1 -0.995", "frames 20");
		float x = At("SmallerBlock").position.x;
		// Over 40 frames the pause menu slides down to y 1.32 while timeScale falls close to 0 and
		// the camera vignette turns on.
		Run("tap Pause", "frames 40");
		Assert.True(classic.paused);
		Assert.Equal(1.32f, At("PauseMenu").position.y, 3);
		Assert.True(Time.timeScale < 0.001f);
		Assert.True(Get<Vignetting>("Main Camera").enabled);
		// Escape resumes: the menu returns to 3.57, timeScale to 1, and the paddle keeps its
		// place.
		Run("key Escape", "frames 30");
		Assert.False(classic.paused);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Get<Vignetting>("Main Camera").enabled);
		Assert.Equal(x, At("SmallerBlock").position.x, 1);
		Assert.Equal(3.57f, At("PauseMenu").position.y, 3);
		// Sending the game to the background pauses it within one frame.
		Run("background", "frames 1");
		Assert.True(classic.paused);
		Assert.True(Get<Vignetting>("Main Camera").enabled);
	}

	[Fact]
	public void SoundButtonsSwapPlacesAndStoreTheSetting() {
		Play("Classic");
		Run("tap Pause", "frames 40");
		float y = At("SoundOn").position.y;
		// Turning sound off stores 0 and swaps the buttons: off takes the on button's place, on
		// moves away to y 9.
		Run("tap SoundOn", "frames 1");
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(y, At("SoundOff").position.y, 4);
		Assert.Equal(9, At("SoundOn").position.y, 4);
		Run("tap SoundOff", "frames 1");
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(y, At("SoundOn").position.y, 4);
		Assert.Equal(9, At("SoundOff").position.y, 4);
		// A start with sound off shows the off button in the on button's place.
		PlayerPrefs.SetInt("Sound", 0);
		Restart();
		Play("Classic");
		Assert.Equal(9, At("SoundOn").position.y, 4);
		Assert.Equal(3.57f, At("SoundOff").position.y, 4);
	}

	[Fact]
	public void AMissedBallEndsTheGameWithTheReplayMenu() {
		Play("Classic");
		// The paddle goes to the right edge; the ball comes down near the middle.
		Run("tilt 0 0.5 -0.866");
		var said = Until(() => classic.gameover);
		said += Run("frames 150");
		// Game over plays the stamp sound, brings the replay menu forward to z -5 with the final
		// time and slows time to 0.3.
		Assert.Contains("Sound: Stamp", said);
		Assert.Equal(new Vector3(0, 0, -5), At("Canvas/ReplayMenu").position);
		Assert.Equal(classic.timeInfo.text, Get<Text>("Canvas/ReplayMenu/TotalScore").text);
		Assert.Equal(0.3f, Time.timeScale, 2);
		Assert.Equal(0.78f, At("Canvas/ReplayMenu").localScale.x, 3);
		var particles = At("HighScoreParticles(Clone)");
		Assert.Same(At("Congratulations"), particles.parent);
		Assert.Equal(new Vector3(285, 4.9987f, 40.8f), particles.localPosition);
	}

	[Fact]
	public void GameOverComesFromTheLineTestOrFromTheBallScript() {
		Play("Classic");
		var ball = Get<BallCollision>("Ball");
		// Below a level paddle's line, far from its centre: the mode's own test.
		At("Ball").position = new Vector3(2, -3.64f, -1);
		ball.move = Vector2.one;
		Run("frames 1");
		Assert.True(classic.gameover);
		// Only the mode's flag is set here; the ball script's own flag stays false.
		Assert.False(ball.gameover);
		Assert.Equal(-5, At("Canvas/ReplayMenu").position.z);

		Restart();
		Play("Classic");
		ball = Get<BallCollision>("Ball");
		// A paddle turned 45 degrees: its line lies far below the ball, which has passed the
		// ball script's limit.
		Run("tilt 0.5 0 -0.866", "frames 20");
		At("Ball").position = new Vector3(2.5f, -3.8f, -1);
		Run("frames 1");
		// The ball script flags game over first; the mode follows one frame later.
		Assert.True(ball.gameover);
		Run("frames 1");
		Assert.True(classic.gameover);
		Assert.Equal(-5, At("Canvas/ReplayMenu").position.z);
		Assert.Equal(0, At("Canvas/ReplayMenu").position.y, 3);
	}

	[Fact]
	public void ReplayReloadsTheLevelAndMenuAndBackGoToTheMenu() {
		Play("Classic");
		At("Ball").position = new Vector3(2, -4, -1);
		Run("frames 2");
		// Replay loads level 1 and clears game over; a frame later the replay menu is parked at y
		// 12.
		Assert.Contains("Level 1 loaded", Run("tap Canvas/ReplayMenu/Replay", "frames 1"));
		Assert.False(classic.gameover);
		Run("frames 1");
		Assert.Equal(new Vector3(0, 12, -5), At("Canvas/ReplayMenu").position);
		At("Ball").position = new Vector3(2, -4, -1);
		Run("frames 2");
		// Menu on the replay menu and Back on the pause menu both load level 0.
		Assert.Contains("Level 0 loaded", Run("tap Canvas/ReplayMenu/Menu", "frames 1"));
		Play("Classic");
		Assert.Contains("Level 0 loaded", Run("tap PauseMenu/Back", "frames 1"));
	}
}
