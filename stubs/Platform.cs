// Stand-in for the Unity engine's platform classes (UnityEngine.Time, Input, Screen,
// PlayerPrefs, Application, Debug, WWW): only the members that the game's scripts call,
// written from those callers. The host sets the accelerometer, the keys and the screen size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>The frame's time times timeScale.</summary>
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum KeyCode { Escape, Space, UpArrow }

	public static class Input {
		/// <summary>(0, 0, -1) is a phone lying flat.</summary>
		public static Vector3 acceleration = new Vector3(0, 0, -1);
		public static Vector3 mousePosition;

		/// <summary>True only in the frame the key went down.</summary>
		public static bool GetKeyDown(KeyCode key) { return Engine.down.Contains(key); }

		/// <summary>Takes the engine's key names: "up" is the up arrow.</summary>
		public static bool GetKey(string name) {
			return Engine.down.Any(k => k.ToString().ToLower() == name || k.ToString().ToLower() == name + "arrow");
		}
	}

	public static class Screen {
		public static int width = 480, height = 800;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	/// <summary>
	/// Kept in a file that lasts from one start to the next: the PLAYERPREFS_FILE environment
	/// variable names it, else PlayerPrefs.txt in the user's local application data.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		static string file {
			get {
				return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PlayerPrefs.txt");
			}
		}

		static Dictionary<string, string> Values {
			get {
				if(values == null)
					values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return values;
			}
		}

		/// <summary>Reads the file again at the next use.</summary>
		internal static void Reload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) {
			int i;
			return int.TryParse(GetString(key), out i) ? i : 0;
		}

		public static string GetString(string key) {
			string v;
			return Values.TryGetValue(key, out v) ? v : "";
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		/// <summary>Written through to the file at once.</summary>
		public static void SetString(string key, string value) {
			Values[key] = value;
			Save();
		}

		public static void Save() { File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value)); }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }

		/// <summary>Carried out at the end of the frame.</summary>
		public static void LoadLevel(int level) { Engine.levelToLoad = level; }

		public static void Quit() {
			Console.WriteLine("Quit");
			Engine.quit = true;
		}

		public static void OpenURL(string url) { Console.WriteLine("Open URL " + url); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>Fetches a file: or http address for real, in the background.</summary>
	public class WWW {
		readonly Task fetch;
		public string text, error;

		public WWW(string url) {
			fetch = Task.Run(async () => {
				try {
					text = url.StartsWith("file:") ? File.ReadAllText(new Uri(url).LocalPath) : await new HttpClient().GetStringAsync(url);
				} catch(Exception e) {
					error = e.Message;
				}
			});
		}

		public bool isDone { get { return fetch.IsCompleted; } }
	}
}
