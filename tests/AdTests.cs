/*
 * Checks the daily ad decision. At start the menu fetches it from the address in AD_SERVER, stores
 * it under UnityReference behind the day, and creates the chosen network's manager. On replay, the
 * stored value decides whether an ad shows. Decision writes the server answer to a temporary file,
 * restarts and waits for the fetch before reading the stored value back.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class AdTests : Game {
	static readonly string today = DateTime.Today.ToString("dd-MM-yy");
	readonly string answer = Path.Combine(Path.GetTempPath(), "ad-answer-" + Guid.NewGuid() + ".txt");

	/// <summary>A start at the menu with this ad server answer, or none; gives what it stored for today.</summary>
	string Decision(string text) {
		if(text != null) File.WriteAllText(answer, text);
		// A file: URI is read from disk in the background; with no file written, the read fails
		// and the game sees a network error.
		Environment.SetEnvironmentVariable("AD_SERVER", new Uri(answer).AbsoluteUri);
		Restart();
		Run("frames 1");
		// The fetch runs on another thread, so frames keep running while searchAd holds, at most
		// 400 of them about 5 ms apart.
		for(int i = 0; i < 400 && Get<OldAd>("OldAd").searchAd; i++) {
			Run("frames 1");
			Thread.Sleep(5);
		}
		File.Delete(answer);
		var stored = Base64.Decode(PlayerPrefs.GetString("UnityReference"));
		Assert.StartsWith(today, stored);
		// The day is formatted as dd-MM-yy, eight characters, so what follows is the decision,
		// such as "3ok".
		return stored.Substring(8);
	}

	[Theory]
	[InlineData("bCu@&0", "2", null)]
	[InlineData("bCu@&3", "3ok", "ChartboostActuManager")]
	[InlineData("bCu@&4", "4ok", "AdmobActuManager")]
	public void TheAdServerAnswerIsStoredForTodayAndItsNetworkCreated(string text, string decision, string manager) {
		Assert.Equal(decision, Decision(text));
		Assert.Equal(decision != "2", Get<OldAd>("OldAd").canAd);
		foreach(var name in new[] { "TapForTapActuManager", "ChartboostActuManager", "AdmobActuManager" })
			Assert.Equal(name == manager, GameObject.Find(name) != null);
		Assert.Contains(today + decision, Run("key UpArrow", "frames 1"));
	}

	[Fact]
	public void TheLastListedNetworkCanBePicked() {
		string decision = "";
		// The pick among listed networks differs between starts, so up to 40 fresh starts are
		// tried until the fourth comes up.
		for(int i = 0; i < 40 && decision != "4ok"; i++) decision = Decision("bCu@&34");
		Assert.Equal("4ok", decision);
	}

	[Theory]
	[InlineData("bCu@&1")]
	[InlineData("no marker")]
	[InlineData(null)]
	public void AOneNoMarkerOrANetworkErrorPicksARandomNetwork(string text) {
		var decision = Decision(text);
		Assert.Contains(decision, new[] { "2ok", "3ok" });
		Assert.NotNull(GameObject.Find(decision == "2ok" ? "TapForTapActuManager" : "ChartboostActuManager"));
	}

	string GameOverAndReplay() {
		// Below the paddle, the game ends within the two frames before Replay is tapped.
		At("Ball").position = new Vector3(2, -4.2f, -1);
		return Run("frames 2", "tap Canvas/ReplayMenu/Replay", "frames 1");
	}

	[Fact]
	public void TheFirstReplayReplaysThenAnAllowedAdShowsAndClosingItReplays() {
		Decision("bCu@&3");
		Play("Arcade");
		Assert.Contains("Level 3 loaded", GameOverAndReplay());
		Assert.Contains(today + "3ok", Run("key Space", "frames 1"));
		var said = GameOverAndReplay();
		Assert.Contains("Chartboost: an ad shows", said);
		// The second replay shows the ad instead of loading; the level loads one frame later.
		Assert.DoesNotContain("Level", said);
		Assert.Contains("Level 3 loaded", Run("frames 1"));
		Assert.Contains("Chartboost: an ad shows", GameOverAndReplay());
	}

	[Fact]
	public void BackingOutOfTheAdDoesNotReplayAndTurnsAdsOffForToday() {
		Decision("bCu@&3");
		Play("Madness");
		GameOverAndReplay();
		Assert.Contains("Chartboost: an ad shows", GameOverAndReplay());
		// Escape during the ad keeps the game over and drops ok from the stored value, so the next
		// replay loads without an ad.
		Assert.DoesNotContain("Level", Run("key Escape", "frames 1"));
		Assert.True(Get<Madness>("Actions").gameover);
		Assert.Equal(today + "3", Base64.Decode(PlayerPrefs.GetString("UnityReference")));
		var said = Run("tap Canvas/ReplayMenu/Replay", "frames 1");
		Assert.Contains("Level 2 loaded", said);
		Assert.DoesNotContain("Chartboost", said);
	}

	[Fact]
	public void NoAdOnADayWithoutOk() {
		Decision("bCu@&0");
		Play("Classic");
		GameOverAndReplay();
		var said = GameOverAndReplay();
		Assert.Contains("Level 1 loaded", said);
		Assert.DoesNotContain("Chartboost", said);
	}
}
