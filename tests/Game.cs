using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the Player does, with prefs of its own, and runs the Player's commands.
/// </summary>
public abstract class Game : IDisposable {
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	protected Game() {
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("AD_SERVER", null);
		Console.SetOut(output);
		Program.Start();
	}

	/// <summary>Runs the commands and gives what they printed.</summary>
	protected string Run(params string[] lines) {
		output.GetStringBuilder().Clear();
		foreach(var line in lines) Program.Run(line);
		return output.ToString();
	}

	/// <summary>Goes from the menu into a mode; a seen tutorial is skipped.</summary>
	protected string Play(string mode, bool tutorialSeen = true) {
		if(tutorialSeen) PlayerPrefs.SetInt(mode + "Tutorial", 1);
		return Run("tap modes/" + mode, "frames 2");
	}

	/// <summary>Runs frames until the condition holds, at most ten seconds of them.</summary>
	protected string Until(Func<bool> condition) {
		string said = "";
		for(int i = 0; i < 600 && !condition(); i++) said += Run("frames 1");
		Assert.True(condition());
		return said;
	}

	/// <summary>A new start of the game with what is stored so far.</summary>
	protected static void Restart() { Program.Start(); }

	protected static T Get<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }
	protected static Transform At(string path) { return GameObject.Find(path).transform; }

	public void Dispose() {
		Console.SetOut(console);
		File.Delete(prefs);
		Assert.Equal(0, Engine.errors);
	}
}
