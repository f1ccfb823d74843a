/*
 * Starts the game in this console, playing the engine player's part: the Intro scene opens, and
 * each line read from standard input is a command (see Session.help). Options: --memory MB and
 * --language NAME stand for the device's, --prefs FILE for where the settings are kept.
 */
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--memory") SystemInfo.systemMemorySize = int.Parse(args[i + 1]);
			else if (args[i] == "--language") Application.systemLanguage = Enum.TryParse(args[i + 1], true, out SystemLanguage language) ? language : SystemLanguage.Unknown;
			else if (args[i] == "--prefs") prefs = args[i + 1];
		}
		Session session = new Session(prefs);
		Console.WriteLine("truck game host; " + Session.help);
		session.Start();
		string line;
		while (!Application.quit_requested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.Write(session.Run(line));
		}
		PlayerPrefs.Save();
	}
}
