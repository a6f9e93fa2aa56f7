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

	/// <summary>Runs frames until condition holds, for at most the given seconds of game time.</summary>
	protected void Until(Func<bool> condition, float seconds = 100f)
	{
		for (int i = 0; i < seconds * 30 && !condition(); i++) runner.Frames(1);
		Assert.True(condition());
	}

	/// <summary>Starts game and waits out the splash until the code dialog shows.</summary>
	protected void ToCodeDialog(string game)
	{
		Start(game);
		Until(() => StateManager.instance.State == States.CodeBox);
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
