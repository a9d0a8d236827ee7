/*
 * Checks the main menu: the stored sound setting, the camera slide to the modes panel and back,
 * each mode button's level, the leaderboard picker, the rate-us prompt and Quit. RateUsShown
 * counts one start per call, since each restart goes through the menu again.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game {
	[Fact]
	public void FirstStartStoresSoundOnAndTheSlideSoundPlaysOnlyWithIt() {
		Assert.Contains("Sound: SlideSound", Run("tap menu/Play", "frames 1"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		PlayerPrefs.SetInt("Sound", 0);
		Restart();
		Assert.DoesNotContain("Sound: SlideSound", Run("tap menu/Play", "frames 1"));
		Assert.False(Get<Menu>("Actions").sound);
	}

	[Fact]
	public void PlayAndBackSlideTheCameraOnTheEase() {
		Run("tap menu/Play", "frames 15");
		var menu = Get<Menu>("Actions");
		// The slide lasts 0.5 s, so t is the share of it gone after 15 frames.
		float modesX = At("modes").position.x, t = (Time.time - menu.startTime) / .5f;
		// Panels are placed from the screen edges: the menu at the left edge x = -3, the modes
		// panel at the right edge 3 rounded up to a multiple of 400/1160.
		Assert.Equal(-3, At("menu").position.x, 3);
		Assert.Equal(9 * 400 / 1160f, modesX, 3);
		// The leaderboard panel sits at the menu's x and y, 20 lower on z until opened.
		Assert.Equal(At("menu").position, At("LeaderboardModes").position - new Vector3(0, 0, -20));
		// The camera's x is the curve's y times the full travel 2 * modesX, about 6.21.
		Assert.Equal(menu.bezier(t, new Vector2(0.02f, 0.83f), new Vector2(0.03f, 0.96f)).y * 2 * modesX, At("Main Camera").position.x, 4);
		Assert.InRange(At("Main Camera").position.x, 0.1f, 2 * modesX - 0.1f);
		Run("frames 20");
		Assert.Equal(2 * modesX, At("Main Camera").position.x);
		Assert.True(menu.menuState);
		Run("tap modes/Back", "frames 40");
		Assert.Equal(0, At("Main Camera").position.x);
		Assert.False(menu.menuState);
	}

	[Theory]
	[InlineData("Classic", 1)]
	[InlineData("Madness", 2)]
	[InlineData("Arcade", 3)]
	public void ModeButtonsLoadTheirLevels(string mode, int level) {
		Assert.Contains("Level " + level + " loaded", Run("tap modes/" + mode, "frames 2"));
		Assert.NotNull(GameObject.Find("Actions").GetComponent(mode));
	}

	[Fact]
	public void LeaderboardPickerAsksTheServiceForEachBoard() {
		Run("tap menu/Leaderboard", "frames 1");
		Assert.Equal(-2, At("LeaderboardModes").position.z);
		var said = Run("tap LeaderboardModes/Classic", "tap LeaderboardModes/Madness", "tap LeaderboardModes/Arcade", "tap menu/Achievements", "frames 1");
		// Boards are numbered backwards, Classic 3 to Arcade 1; carriage returns are stripped so
		// line ends match on any platform.
		Assert.Equal("Leaderboard 3 shown\nLeaderboard 2 shown\nLeaderboard 1 shown\nAchievements shown\n", said.Replace("\r", ""));
		Run("tap LeaderboardModes/Back", "frames 1");
		Assert.Equal(-20, At("LeaderboardModes").position.z);
	}

	bool RateUsShown() {
		Restart();
		Run("frames 1");
		return GameObject.Find("RateUs") != null;
	}

	[Fact]
	public void RateUsShowsOnTheThirdStartAndAfterLaterThreeStartsOnWithoutLater() {
		Run("frames 1");
		Assert.Null(GameObject.Find("RateUs"));
		Assert.False(RateUsShown());
		Assert.True(RateUsShown());
		Run("tap RateUs/Later", "frames 1");
		Assert.Null(GameObject.Find("RateUs"));
		Assert.False(RateUsShown());
		Assert.False(RateUsShown());
		Assert.False(RateUsShown());
		// After Later, three starts pass and the fourth shows the prompt again, now without Later.
		Assert.True(RateUsShown());
		Assert.Null(GameObject.Find("RateUs/Later"));
		Assert.Contains("Open URL market://details?id=", Run("tap RateUs/Sure", "frames 1"));
		// Sure opens the store page and the prompt stops for good.
		Assert.False(RateUsShown());
	}

	[Fact]
	public void NeverStopsTheRateUsPromptForGood() {
		// Opened at 2 makes the next start the third, which shows the prompt.
		PlayerPrefs.SetInt("Opened", 2);
		Assert.True(RateUsShown());
		Assert.DoesNotContain("Open URL", Run("tap RateUs/Never", "frames 1"));
		Assert.Equal(-1, PlayerPrefs.GetInt("Opened"));
		Assert.False(RateUsShown());
		Assert.False(RateUsShown());
	}

	[Fact]
	public void QuitEndsTheProgram() {
		Assert.Contains("Quit", Run("tap menu/Quit", "frames 1"));
		Assert.True(Engine.quit);
	}
}
