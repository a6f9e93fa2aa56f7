// The brag: DotMacManager fills the score page and publishes it through the BBBGP stand-in, on the
// OS X dashboard only.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BragTests : Play
{
	// The native stand-in reads the process environment, which Environment.SetEnvironmentVariable leaves alone.
	[DllImport("libc")] static extern int setenv(string name, string value, int overwrite);

	readonly string published = Path.Combine(Path.GetTempPath(), "bbbgp-published");

	public BragTests()
	{
		// Pages published by an earlier test are cleared first, so the reads and existence checks
		// below see only this test's output.
		if (Directory.Exists(published)) Directory.Delete(published, true);
		setenv("BBBGP_PUBLISH_DIR", published, 1);
	}

	/// <summary>
	/// The message goes straight to the high-score manager's object, so the brag can be triggered
	/// even when its button is hidden.
	/// </summary>
	static void Brag() { HighscoreManager.instance.gameObject.SendMessage("EndBragPressed"); }

	[Fact]
	public void BragPublishesThePageFilledWithUserBrainUsageAndEachGamesBestAndNewestFourScores()
	{
		Host.Platform = RuntimePlatform.OSXDashboardPlayer;
		Start("Simon");
		PlayerPrefs.SetFloat("BrainUsage", 42.7f);
		int[] scores = { 1111, 2222, 3333, 4444, 5555 };
		foreach (int score in scores) HighscoreManager.instance.AddScore(score);
		Brag();

		string page = File.ReadAllText(Path.Combine(published, "index.html"));
		Assert.DoesNotContain("__", page);
		Assert.DoesNotContain("Unknown", page);
		// The stored 42.7 must show as 42, so the page drops the fraction rather than rounding it.
		Assert.Contains("Brain Usage: 42%", page);
		Assert.Contains("Echo</h2><p>Best: " + 5555.ToString("N0") + " (" + DateTime.Now.ToShortDateString() + ")", page);
		Assert.Contains("Sudoku</h2><p>Best: 0 (Never Played!)", page);
		var shown = Regex.Matches(page, "class=\"stat\">([^<]*)<").Select(m => m.Groups[1].Value);
		// Five scores are added but only four are shown, newest first: 5,555, 4,444, 3,333 and
		// 2,222 in N0 form.
		Assert.Equal(scores.Reverse().Take(4).Select(s => s.ToString("N0")), shown);
		Assert.False(Directory.Exists("/tmp/bbbrg"));
	}

	[Fact]
	public void OnLinuxTheBragButtonIsHiddenAndTheBragDoesNothing()
	{
		Start("Simon");
		HighscoreManager.instance.AddScore(100);
		EchoUIManager.instance.StartEndGameDialog();
		Assert.NotNull(Host.FindActive("End OK", 1));
		Assert.Null(Host.FindActive("Brag", 1));
		Brag();
		// The folder was deleted in the constructor, so its absence means nothing was published.
		Assert.False(Directory.Exists(published));
	}
}
