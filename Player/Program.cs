// The example that does the engine's part: it starts the game at the menu, then reads commands
// from standard input, one a line, and runs them on the stand-in's frame loop:
//   tilt X Y Z          the accelerometer's reading from now on
//   frames N            N frames of 1/60 s each
//   tap PATH            a click on that object's Button, inside the next frame
//   key NAME            that key goes down in the next frame (Escape, Space, UpArrow)
//   background          the app goes to the background (OnApplicationPause(true))
//   foreground          and comes back (OnApplicationPause(false))
//   show PATH           that object's place, text or sprite alpha and its scripts' public fields
// It ends at the end of its input or when the game quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main() {
		Start();
		string line;
		while(!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
	}

	/// <summary>A new start of the game, at the menu.</summary>
	public static void Start() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Engine.BuildLevel = Scenes.Build;
		Engine.Load(0);
	}

	public static void Run(string line) {
		var words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch(words.Length == 0 ? "" : words[0]) {
			case "": break;
			case "tilt":
				var v = arg.Split(' ').Select(float.Parse).ToArray();
				Input.acceleration = new Vector3(v[0], v[1], v[2]);
				break;
			case "frames":
				for(int i = int.Parse(arg); i > 0 && !Engine.quit; i--) Engine.Frame(1 / 60f);
				break;
			case "tap":
				var go = GameObject.Find(arg);
				var button = go == null ? null : go.GetComponent<Button>();
				if(button == null) Console.WriteLine("No button " + arg);
				else Engine.Later(button.onClick.Invoke);
				break;
			case "key": Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
			case "background": Engine.ApplicationPause(true); break;
			case "foreground": Engine.ApplicationPause(false); break;
			case "show": Console.WriteLine(Show(arg)); break;
			default: Console.WriteLine("Unknown command: " + line); break;
		}
	}

	static string Show(string path) {
		var go = GameObject.Find(path);
		if(go == null) return path + ": none";
		var t = go.transform;
		string s = path + ": position " + t.position + " rotation z " + t.rotation.eulerAngles.z.ToString("0.###") + " scale " + t.localScale;
		var text = go.GetComponent<Text>();
		if(text != null) s += " text \"" + text.text + "\" alpha " + text.color.a.ToString("0.###");
		var sprite = go.GetComponent<SpriteRenderer>();
		if(sprite != null) s += " alpha " + sprite.color.a.ToString("0.###");
		foreach(var script in go.GetComponents<MonoBehaviour>()) {
			s += " | " + script.GetType().Name;
			foreach(var f in script.GetType().GetFields().Where(f => f.FieldType == typeof(string) || f.FieldType == typeof(bool) || f.FieldType.IsPrimitive))
				s += " " + f.Name + "=" + Convert.ToString(f.GetValue(script), CultureInfo.InvariantCulture);
		}
		return s;
	}
}
