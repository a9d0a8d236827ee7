/*
 * Covers Madness and Arcade: Madness's one-step tutorial and single-axis steering, Arcade's extra
 * coin step, and Next taps ignored mid-fade. It also covers Arcade's coin pickup and its game-over
 * fade. InsideTheCoinArea holds the bounds that each coin position is checked against.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeTests : Game {
	[Fact]
	public void MadnessTutorialIsOneStepAndOneTiltAxisMovesAndTurnsThePaddle() {
		Assert.Contains("Animator Smartphone: Madness = True", Play("Madness", false));
		var madness = Get<Madness>("Actions");
		Assert.True(madness.paused);
		Assert.Equal(1, PlayerPrefs.GetInt("MadnessTutorial"));
		Run("tap Next", "frames 2");
		Assert.False(madness.paused);
		Assert.Null(GameObject.Find("MadnessTutorial"));
		Run("tilt 0.1 0 -0.995", "frames 30");
		// In Madness the x tilt alone moves and turns the paddle: 0.1 gives x 0.924, as y does in
		// Classic, and about 351 degrees.
		Assert.Equal((0.308f + 1) / 2 * 6 - 3, At("SmallerBlock").position.x, 1);
		Assert.Equal(351, At("SmallerBlock/Block").rotation.eulerAngles.z, 0);
		Run("tap Pause", "frames 40");
		Assert.Equal(1.32f, At("PauseMenu").position.y, 3);
		Run("tap Pause", "tilt 0 0 -1", "frames 30");
		Assert.Equal(1, Time.timeScale);
		// After the second Pause tap resumes, the paddle keeps its x instead of returning to the
		// centre.
		Assert.Equal(0.924f, At("SmallerBlock").position.x, 1);
		// Tilted to the far side, the paddle misses the ball.
		Run("tilt -0.3 0 -0.954");
		Until(() => madness.gameover);
		Assert.Equal(new Vector3(0, 0, -5), At("Canvas/ReplayMenu").position);
		Assert.Equal(madness.timeInfo.text, Get<Text>("Canvas/ReplayMenu/TotalScore").text);
		Assert.Contains("Level 2 loaded", Run("tap Canvas/ReplayMenu/Replay", "frames 1"));
	}

	[Fact]
	public void ArcadeTutorialAddsTheCoinStep() {
		Play("Arcade", false);
		var arcade = Get<Arcade>("Actions");
		Run("tap Next", "frames 30");
		// The second Next brings the coin step: the collect-coins text and test coin fade in as
		// the upper tilt text and smaller block fade out.
		Assert.Contains("Animator Smartphone: Coins = True", Run("tap Next", "frames 30"));
		Assert.Equal(1, Get<Text>("CollectCoins").color.a);
		Assert.Equal(0, Get<Text>("TiltUpper").color.a);
		Assert.Equal(1, Get<SpriteRenderer>("Smartphone/TestCoin").color.a);
		Assert.Equal(0, Get<SpriteRenderer>("Smartphone/SmallerTestBlock").color.a);
		Assert.True(arcade.paused);
		Run("tap Next", "frames 2");
		Assert.False(arcade.paused);
		Assert.Null(GameObject.Find("ArcadeTutorial"));
	}

	[Fact]
	public void TutorialNextStepsDoNothingMidFade() {
		Play("Classic", false);
		// A Next three frames into a fade is ignored, so play stays paused with the text still
		// partly shown.
		Run("tap Next", "frames 3", "tap Next", "frames 1");
		Assert.True(Get<Classic>("Actions").paused);
		Assert.True(Get<Text>("TiltLower").color.a > 0);
		Restart();
		Play("Arcade", false);
		// The ignored tap leaves Arcade's coin step unreached after 30 frames; that step's own
		// fade ignores a tap the same way.
		Run("tap Next", "frames 3", "tap Next", "frames 30");
		Assert.Equal(0, Get<Text>("CollectCoins").color.a);
		Run("tap Next", "frames 3", "tap Next", "frames 1");
		Assert.True(Get<Arcade>("Actions").paused);
		Assert.True(Get<Text>("CollectCoins").color.a < 1);
	}

	static void InsideTheCoinArea(Vector3 coin) {
		// A coin diameter inside the screen, above the paddle, never in the top-left box.
		Assert.InRange(coin.x, -2.6f, 2.6f);
		// The lower bound works out to -3.5 + 0.109 + 0.4, about -2.991.
		Assert.InRange(coin.y, -3.5f + 0.3f / 2.75f + 0.4f, 4.6f);
		Assert.False(coin.x < -2.19f && coin.y > 3.57f);
	}

	[Fact]
	public void ArcadeCoinDriftsOntoANearBallAndCountsOneThenFadesAtGameOver() {
		Play("Arcade");
		var arcade = Get<Arcade>("Actions");
		InsideTheCoinArea(At("Coin").position);
		// Put 0.6 right of and 0.3 above the ball, the coin drifts onto it and counts one; the
		// coin is then placed again inside the area.
		At("Coin").position = At("Ball").position + new Vector3(0.6f, 0.3f, 0);
		Until(() => arcade.scoreInfo.text == "1");
		Assert.Equal("1", Base64.Decode(arcade.score));
		InsideTheCoinArea(At("Coin").position);
		// Below the paddle the game ends within 21 frames; the coin fades out and shrinks to
		// 0.045.
		At("Ball").position = new Vector3(-2, -4.2f, -1);
		Run("frames 21");
		Assert.True(arcade.gameover);
		Assert.Equal("1", Get<Text>("Canvas/ReplayMenu/TotalScore").text);
		Assert.True(Get<SpriteRenderer>("Coin").material.color.a < 0.01f);
		Assert.Equal(0.045f, At("Coin").localScale.x, 3);
	}
}
