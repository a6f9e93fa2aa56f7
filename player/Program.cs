// The player: loads "Startup", which loads the game named on the command line, and runs the
// script on standard input, one command a line (see README.md).
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string game = "Simon";
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--seed": Host.Seed = int.Parse(args[++i]); break;
			case "--prefs": Host.PrefsFile = args[++i]; break;
			case "--platform": Host.Platform = Enum.Parse<RuntimePlatform>(args[++i]); break;
			default: game = args[i]; break;
			}
		}
		var runner = new Runner(game);
		string line;
		while (!runner.Quitted && (line = Console.In.ReadLine()) != null) runner.Execute(line);
		runner.Execute("quit");
		return Host.ExceptionCount > 0 ? 1 : 0;
	}
}
