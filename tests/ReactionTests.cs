/*
 * Tests for ReactionLevelManager, which reads courses of levels from disk when its Awake runs.
 * Load puts the token and prefab arrays on a prefab, points Host.DataPath at a chosen folder,
 * clones the prefab so the clone's Awake reads from that folder, and then puts the path back. One
 * test reads the shipped data folder, found by walking up from the test's base directory. The
 * other writes a temporary course whose second level has a short row, loads it under a German
 * culture, and expects only the first level to be kept.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ReactionTests
{
	// The scene's tokens: an empty cell, then the four ball sizes.
	static readonly string[] Tokens = { "0", "1", "2", "3", "4" };

	/// <summary>
	/// Index i pairs with Tokens[i]; the malformed-course test relies on this when it expects the
	/// token '4' at the start of row 0 to give prefabs[4].
	/// </summary>
	static GameObject[] Prefabs()
	{
		return new[] { new GameObject("Empty"), new GameObject("Ball 1"), new GameObject("Ball 2"), new GameObject("Ball 3"), new GameObject("Ball 4") };
	}

	static ReactionLevelManager Load(string dataPath, GameObject[] prefabs)
	{
		// Awake reads the courses, so the fields are set on a prefab and its clone reads them.
		ReactionLevelManager prefab = Host.MakePrefab(new GameObject("Level Manager")).AddComponent(typeof(ReactionLevelManager)) as ReactionLevelManager;
		prefab.pieceTokens = Tokens;
		prefab.piecePrefabs = prefabs;
		// DataPath is put back, so the scene tests that follow read the shipped courses.
		string shipped = Host.DataPath;
		Host.DataPath = dataPath;
		ReactionLevelManager manager = UnityEngine.Object.Instantiate(prefab) as ReactionLevelManager;
		Host.DataPath = shipped;
		return manager;
	}

	/// <summary>
	/// Level(3, rows) gives "intro animation: Level 1\npar: 3\n", then the rows joined by newlines,
	/// then a final newline.
	/// </summary>
	static string Level(int par, params string[] rows)
	{
		return "intro animation: Level 1\npar: " + par + "\n" + string.Join("\n", rows) + "\n";
	}

	[Fact]
	public void ShippedCoursesParse()
	{
		string dir = AppContext.BaseDirectory;
		// Climbs one parent folder at a time until one holds data/reaction, so the test finds the
		// shipped courses from wherever the test binaries run.
		while (!Directory.Exists(Path.Combine(dir, "data", "reaction")))
			dir = Path.GetDirectoryName(dir);
		GameObject[] prefabs = Prefabs();
		ReactionLevelManager manager = Load(Path.Combine(dir, "data"), prefabs);

		Assert.Equal(2, manager.NumberOfCourses);
		Assert.Equal("Warm Up", manager.GetCourse(0).name);
		Assert.Equal("Chain Gang", manager.GetCourse(1).name);
		for (int c = 0; c < 2; c++)
		{
			Assert.Equal(3, manager.NumberOfLevelsInCourse(c));
			for (int l = 0; l < 3; l++)
			{
				GameObject[,] pieces = manager.GetLevelOfCourse(c, l).pieces;
				// Every cell holds a prefab, and a level without a ball could never end.
				Assert.All(pieces.Cast<GameObject>(), p => Assert.Contains(p, prefabs));
				Assert.Contains(pieces.Cast<GameObject>(), p => p != prefabs[0]);
			}
		}
	}

	[Fact]
	public void MalformedLevelLineEndsTheCourseAtThatLevel()
	{
		string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string course = Path.Combine(dir, "reaction", "courses", "0");
		Directory.CreateDirectory(course);
		File.WriteAllText(Path.Combine(course, "info.reactionInfo"), "name: Test\ndifficulty: 2.5\ndescription: a\ndescription: b\n");
		// An 8 by 8 grid whose only balls are a size 4 at the top left and a size 1 at the bottom
		// right.
		string[] rows = { "40000000", "00000000", "00000000", "00000000", "00000000", "00000000", "00000000", "00000001" };
		File.WriteAllText(Path.Combine(course, "1.reaction"), Level(3, rows));
		rows[4] = "0000000";
		File.WriteAllText(Path.Combine(course, "2.reaction"), Level(4, rows));
		rows[4] = "00000000";
		File.WriteAllText(Path.Combine(course, "3.reaction"), Level(5, rows));
		GameObject[] prefabs = Prefabs();
		// The course files are read alike where a comma is the decimal separator.
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		ReactionLevelManager manager = Load(dir, prefabs);
		System.Globalization.CultureInfo.CurrentCulture = culture;
		// The folder is gone before any assert, so everything checked below was read during Load.
		Directory.Delete(dir, true);

		ReactionLevelManager.Course parsed = manager.GetCourse(0);
		Assert.Equal("Test", parsed.name);
		Assert.Equal(2.5f, parsed.difficulty);
		Assert.Equal("a\nb\n", parsed.description);
		// Only level 1 counts, and a course par of 3 is level 1's par alone, so levels 2 and 3
		// (par 4 and 5) add nothing.
		Assert.Equal(1, parsed.numberOfLevels);
		Assert.Equal(3, parsed.coursePar);
		ReactionLevelManager.Level level = manager.GetLevelOfCourse(0, 0);
		Assert.Equal("Level 1", level.animationName);
		Assert.Same(prefabs[4], level.pieces[0, 0]);
		Assert.Same(prefabs[1], level.pieces[7, 7]);
		Assert.Same(prefabs[0], level.pieces[7, 0]);
	}
}
