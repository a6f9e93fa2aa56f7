/*
 * Loads FallacyData from a data folder and checks what the loader keeps, drops and fills in. The
 * folder is either the shipped one or a throwaway one written for each test. LoadFrom points
 * Host.DataPath at the folder only while the component is being added, so the data has to be read
 * during AddComponent. Load writes four fallacies named A to D, the sillies, an intro, and quiz
 * files numbered from 1. It deletes the folder once loading is done.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FallacyDataTests
{
	static FallacyData LoadFrom(string dataPath)
	{
		string shipped = Host.DataPath;
		Host.DataPath = dataPath;
		FallacyData data = new GameObject("Fallacy Data").AddComponent(typeof(FallacyData)) as FallacyData;
		// The shipped path is restored at once, so later loads in the same process are not left
		// pointing at a deleted folder.
		Host.DataPath = shipped;
		return data;
	}

	static FallacyData Load(string sillies, params string[] quizzes)
	{
		string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string fallacy = Path.Combine(dir, "fallacy");
		Directory.CreateDirectory(fallacy);
		File.WriteAllText(Path.Combine(fallacy, "fallacies.xml"), "<Fallacies>" + string.Concat(new[] { "A", "B", "C", "D" }.Select(n => "<Fallacy><Name>" + n + "</Name><Description>d</Description></Fallacy>")) + "</Fallacies>");
		File.WriteAllText(Path.Combine(fallacy, "sillies.xml"), "<Sillies>" + sillies + "</Sillies>");
		File.WriteAllText(Path.Combine(fallacy, "intro.txt"), "Hello");
		for (int i = 0; i < quizzes.Length; i++)
			File.WriteAllText(Path.Combine(fallacy, "quiz" + (i + 1) + ".xml"), "<Quiz>" + quizzes[i] + "</Quiz>");
		FallacyData data = LoadFrom(dir);
		Directory.Delete(dir, true);
		return data;
	}

	static string Question(string text, string answer, params string[] wrong)
	{
		return "<Question><Text>" + text + "</Text><Answer>" + answer + "</Answer>" + string.Concat(wrong.Select(w => "<WrongAnswer>" + w + "</WrongAnswer>")) + "</Question>";
	}

	[Fact]
	public void ShippedDataLoads()
	{
		string dir = AppContext.BaseDirectory;
		// Climbs from the test binary's folder to the nearest ancestor that holds data/fallacy.
		while (!Directory.Exists(Path.Combine(dir, "data", "fallacy")))
			dir = Path.GetDirectoryName(dir);
		FallacyData data = LoadFrom(Path.Combine(dir, "data"));

		Assert.Equal(10, data.Fallacies.Length);
		Assert.Equal(3, data.Sillies.Length);
		Assert.Equal(new[] { "Everyday Arguments", "Tricky Talk" }, data.Quizzes.Select(q => q.Title));
		Assert.All(data.Quizzes.SelectMany(q => q.Questions), q => Assert.Contains(q.Answer, data.FallacyNames));
		Assert.StartsWith("Welcome", data.IntroText);
	}

	[Fact]
	public void SillyWithFewerThanThreeWrongAnswersIsDropped()
	{
		FallacyData data = Load(Question("Kept", "y", "1", "2", "3") + Question("Dropped", "y", "1", "2"));

		Assert.Equal("Kept", Assert.Single(data.Sillies).Question);
	}

	[Fact]
	public void QuizAnswerIsNeverAmongItsWrongChoices()
	{
		FallacyData data = Load("", Question("q", "B", "B", "E"));

		// The answer B never appears among the wrong choices. They are the other fallacy names, A,
		// C and D, plus the extra E given in the XML.
		Assert.Equal(new[] { "A", "C", "D", "E" }, data.Quizzes[0].Questions[0].WrongAnswers);
	}

	[Fact]
	public void QuizWithoutTitleTakesTheDefault()
	{
		// The first quiz has its own title and the second has none, so only the second gets the
		// default.
		FallacyData data = Load("", "<Title>Mine</Title>" + Question("q", "A"), Question("q", "A"));

		Assert.Equal(new[] { "Mine", "Test Your Fallacy Knowledge" }, data.Quizzes.Select(q => q.Title));
	}
}
