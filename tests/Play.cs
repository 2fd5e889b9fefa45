// Test helper: plays the game through the example's scenes, as a player does.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using pumpkin.display;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string PrefsPath;

	/// <summary>
	/// Resets the engine with a PlayerPrefs file of the test's own (holding the given lines, if
	/// any), boots the game and runs it to the start page.
	/// </summary>
	public static void Boot(params string[] prefs)
	{
		PrefsPath = Path.Combine(Path.GetTempPath(), "jetski-" + Guid.NewGuid().ToString("N") + ".prefs.txt");
		if (prefs.Length > 0)
		{
			File.WriteAllLines(PrefsPath, prefs);
		}
		Environment.SetEnvironmentVariable("JETSKI_PREFS", PrefsPath);
		EngineHost.Reset();
		Scenes.Start();
		Until(() => Interface.State == JetSkiInterface.StartPage, 600);
	}

	public static JetSkiInterface Interface
	{
		get { return GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>(); }
	}

	public static GameObject Player
	{
		get { return GameObject.Find("Player"); }
	}

	public static TimeSource Clock
	{
		get { return TimeManager.Instance.MasterSource; }
	}

	public static void Frames(int frames)
	{
		EngineHost.Run(frames);
	}

	/// <summary>
	/// Runs frames until the condition holds; fails when it doesn't within maxFrames.
	/// </summary>
	public static void Until(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			EngineHost.Frame();
		}
		Assert.True(done(), "not reached in " + maxFrames + " frames");
	}

	public static void Click(string name)
	{
		Assert.True(UIHost.Click(name), "no visible clip " + name);
		EngineHost.Frame();
	}

	public static void Key(string key)
	{
		EngineHost.PressKey(key);
		EngineHost.Frame();
	}

	public static void Throttle(float value)
	{
		EngineHost.SetAxis("Vertical", value);
	}

	/// <summary>
	/// The text of the topmost visible text field of that name, or null.
	/// </summary>
	public static string Text(string name)
	{
		Match last = null;
		foreach (Match m in Regex.Matches(UIHost.Show(), "^ *" + Regex.Escape(name) + ": \"(.*)\"$", RegexOptions.Multiline))
		{
			last = m;
		}
		return last == null ? null : last.Groups[1].Value;
	}

	/// <summary>
	/// Whether a clip of that name is shown (visible, inside visible parents).
	/// </summary>
	public static bool Shown(string name)
	{
		return Regex.IsMatch(UIHost.Show(), "^ *" + Regex.Escape(name) + " \\[", RegexOptions.Multiline);
	}

	/// <summary>
	/// The page calls printed so far (`page: ...` lines).
	/// </summary>
	public static string[] PageCalls()
	{
		return EngineHost.Lines.Where(l => l.StartsWith("page: ")).ToArray();
	}

	public static void NoErrors()
	{
		Assert.Empty(EngineHost.Lines.Where(l => l.StartsWith("error: ")));
	}

	/// <summary>
	/// PLAY on the start page, then runs to GO, when the player has control.
	/// </summary>
	public static void StartRace()
	{
		Click("btPlayStart");
		Until(() => Player.GetComponent<KeyboardInputs>().enabled, 1500);
	}

	/// <summary>
	/// Holds the throttle until the race ends on the reward or retry page.
	/// </summary>
	public static void DriveToEnd(float throttle)
	{
		Throttle(throttle);
		Until(() => Interface.State == JetSkiInterface.RewardPage || Interface.State == JetSkiInterface.NegRewardPage, 6000);
	}
}
