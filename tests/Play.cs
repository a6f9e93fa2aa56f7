// Starts the player's runner on a fresh engine, as the player does, and reads what it prints.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly StringWriter output = new StringWriter(), log = new StringWriter();
	protected Runner runner;
	readonly string prefs = Path.GetTempFileName();

	protected Play()
	{
		Host.Reset();
		File.Delete(prefs);
		Host.PrefsFile = prefs;
		Host.Out = output;
		Host.LogWriter = log;
	}

	/// <summary>Starts "Startup" on game and runs until that scene has loaded.</summary>
	protected void Start(string game, params string[] script)
	{
		runner = new Runner(game);
		for (int i = 0; i < 30 && Application.loadedLevelName != game; i++) runner.Frames(1);
		Run(script);
	}

	protected void Run(params string[] script)
	{
		foreach (string line in script) runner.Execute(line);
	}

	protected string Screen() { return string.Join("\n", Host.ScreenLines()); }

	public void Dispose()
	{
		Assert.Equal(0, Host.ExceptionCount);
		File.Delete(prefs);
	}
}
