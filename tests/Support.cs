/*
 * Each test is a fresh launch of the game in the host, with its own settings file: it plays typed
 * commands, as a player at the host would, and reads back what the game shows and stores. A test
 * fails as well when a script of the game threw.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "truckgame-test-" + Guid.NewGuid().ToString("N"));
	protected Session session;

	protected GameTest()
	{
		Debug.output = null;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		session = new Session(Path.Combine(dir, "prefs.txt"));
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Do(params string[] commands)
	{
		string printed = string.Concat(commands.Select(c => session.Run(c)));
		Assert.DoesNotContain("error: ", printed);
		return printed;
	}

	/// <summary>Launches the game and waits for the main menu.</summary>
	protected void Launch()
	{
		session.Start();
		Do("wait 4");
		Assert.Equal("MainMenu", Engine.scene_name);
	}

	/// <summary>Quits and launches again with the same settings.</summary>
	protected void Relaunch()
	{
		Reopen();
		Launch();
	}

	/// <summary>Quits; the next launch keeps the settings.</summary>
	protected void Reopen()
	{
		PlayerPrefs.Save();
		session = new Session(Path.Combine(dir, "prefs.txt"));
	}

	/// <summary>From the main menu into a career level of the mode, on its vehicle of the picker.</summary>
	protected MainGameplay Play(int mode, int level = 0)
	{
		Level.SetPurchasedMode(mode, 1);
		Level.SetLevelInfo(mode, level, Math.Max(1, Level.GetLevelInfo(mode, level)));
		Do("click career", "wait 1");
		for (int i = 0; i < mode; i++) Do("click next_veh");
		Do("click vehicle_selected", "wait 1", "click tile_m" + mode + "_l" + level, "click level_start", "wait 2");
		Assert.Equal("Gameplay", Engine.scene_name);
		return Session.Find("Main").GetComponent<MainGameplay>();
	}

	/// <summary>Holds machine slider i at value for seconds, then lets it spring back.</summary>
	protected void Slider(int i, float value, float seconds)
	{
		Do("press machine_slider" + i, "set machine_slider" + i + ".UISlider.value " + value, "wait " + seconds, "release machine_slider" + i, "wait 0.5");
	}

	protected static T Get<T>(string name) { return Session.Find(name).GetComponent<T>(); }

	public void Dispose()
	{
		string errors = string.Join("\n", Engine.errors);
		Engine.Reset();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Assert.True(errors == "", errors);
	}
}
