using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program afresh for each test, types commands as a user would and fails the test on any
// error or exception the engine logs.
public abstract class Play : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly List<string> errors = new List<string>();

	protected Play()
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		Application.logMessageReceived += OnLog;
		Host.Start();
	}

	void OnLog(string message, string stack, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Assert.Empty(errors);
	}

	// Runs the commands and returns what they printed.
	protected string Run(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (var command in commands) Host.Execute(command);
		return output.ToString().Substring(start);
	}

	// Waits half a second at a time until the program prints the text, for a minute at most.
	protected string WaitFor(string text)
	{
		string seen = "";
		for (int i = 0; i < 120 && !seen.Contains(text); i++) seen += Run("wait 0.5");
		Assert.Contains(text, seen);
		return seen;
	}

	// From the menu to the Game scene, which opens the shop by itself.
	protected string OpenGame()
	{
		return Run("click btnStart", "click btnLevel1", "wait 0.1");
	}

	protected string StartDriving()
	{
		return OpenGame() + Run("click Canvas/PopupShop/btnPlay");
	}

	protected static Transform Player { get { return GameObject.FindGameObjectWithTag("Player").transform; } }

	// The point the arrow leads to, read as a user would read the map.
	protected static Vector3 Target { get { return GameObject.Find("Main Camera/Arrow").GetComponent<Arrow>().target.position; } }

	protected string DriveTo(Vector3 point, float seconds = 6)
	{
		return Run(FormattableString.Invariant($"drive {point.x} {point.z}"), FormattableString.Invariant($"wait {seconds}"));
	}

	protected static int Scores { get { return PlayerPrefs.GetInt("Scores"); } }
}
