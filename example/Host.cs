// The host's commands: taps on buttons, the player's driving, messages and frames, and `look`, which
// prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public static bool Running { get; private set; }

	public static void Start()
	{
		Engine.RegisterScene("Menu", Scenes.Menu);
		Engine.RegisterScene("Game", Scenes.Game);
		Application.quitting -= Stop;
		Application.quitting += Stop;
		Running = true;
		Time.timeScale = 1;
		Engine.LoadScene("Menu");
	}

	static void Stop() { Running = false; }

	public static void Execute(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
		switch (words.FirstOrDefault())
		{
			case "wait":
				Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "click":
				var button = GameObject.Find(rest)?.GetComponent<Button>();
				if (button == null || !button.isActiveAndEnabled)
				{
					Console.WriteLine("no such button: " + rest);
					break;
				}
				try { button.onClick.Invoke(); }
				catch (Exception e) { Debug.LogException(e); }
				Engine.Frame();
				break;
			case "drive":
				var player = GameObject.FindGameObjectWithTag("Player");
				if (player == null)
				{
					Console.WriteLine("no taxi to drive here");
					break;
				}
				float x = float.Parse(words[1], CultureInfo.InvariantCulture), z = float.Parse(words[2], CultureInfo.InvariantCulture);
				player.GetComponent<RCCCarControllerV2>().DriveTo(new Vector3(x, player.transform.position.y, z));
				break;
			case "send":
				Send(words);
				break;
			case "look":
				Look(rest);
				break;
			case "quit":
				Running = false;
				break;
			case null:
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	// The longest run of words after `send` that names an object is its path; then the method and the argument.
	static void Send(string[] words)
	{
		for (int n = words.Length - 2; n >= 1; n--)
		{
			var target = GameObject.Find(string.Join(" ", words.Skip(1).Take(n)));
			if (target == null) continue;
			string arg = words.Length > n + 2 ? string.Join(" ", words.Skip(n + 2)) : null;
			object value = arg;
			if (int.TryParse(arg, out int i)) value = i;
			else if (bool.TryParse(arg, out bool b)) value = b;
			target.SendMessage(words[n + 1], value);
			Engine.Frame();
			return;
		}
		Console.WriteLine("no such object");
	}

	static void Look(string path)
	{
		if (path != "")
		{
			var go = GameObject.Find(path);
			if (go == null) Console.WriteLine("no such object: " + path);
			else Console.WriteLine(path + ": position " + go.transform.position + ", local " + go.transform.localPosition
				+ ", heading " + Math.Round(go.transform.rotation.eulerAngles.y));
			return;
		}
		foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			var text = go.GetComponent<Text>();
			var image = go.GetComponent<Image>();
			var button = go.GetComponent<Button>();
			var slider = go.GetComponent<Slider>();
			if (text == null && image == null && button == null && slider == null) continue;
			string shown = PathOf(go.transform);
			if (text != null) shown += " \"" + text.text.Replace("\n", "\\n") + "\"";
			if (button != null && button.enabled) shown += " [button]";
			if (image != null && image.sprite != null) shown += " " + image.sprite.name;
			if (slider != null) shown += " " + slider.value.ToString("0.0", CultureInfo.InvariantCulture) + " of " + slider.maxValue;
			Console.WriteLine(shown);
		}
		var player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
			Console.WriteLine("Player " + player.name + " at " + player.transform.position + ", speed "
				+ Math.Round(player.GetComponent<RCCCarControllerV2>().speed) + " km/h");
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
