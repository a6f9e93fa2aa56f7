/*
 * Loads puzzle courses from numbered folders under the application data path when the component
 * wakes. Each folder becomes a Course, which reads its info file and then numbered level files
 * until one is missing or fails to parse. Level files are matched line by line with regexes built
 * from the shared fragments below. Board lines are matched by repeating the piece-token
 * alternation once per column, and each captured token is looked up in a token-to-prefab table.
 * Other code reaches the component through a lazily found static instance, and the lookup methods
 * return null or 0 for indexes out of range.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;

public class ReactionLevelManager : MonoBehaviour {
	//--------------------------------------------------
	// Constants
	//--------------------------------------------------

	// litterals
	public const string realNumberRegex = @"([-+]?[0-9]*\.?[0-9]+)";
	public const string integerRegex = @"([-+]?[0-9]+)";
	public const string nameRegex = @"([A-Za-z0-9_]+)";
	public const string unsignedIntegerRegex = @"([0-9]+)";
	public const string startOfLineRegex = @"^\s*";
	public const string endOfLineRegex = @"\s*$";
	public const string spaceRegex = @"\s*";
	/// <summary>
	/// Captures everything after the label up to the end of the line, trailing spaces included.
	/// </summary>
	public const string restOfLineRegex = @"(.*$)";

	//--------------------------------------------------
	// Nested classes
	//--------------------------------------------------

	public class Level {
		public GameObject[,] pieces;
		public int par;
		public string animationName;

		public Level(GameObject[,] pieces, int par, string animationName) {
			this.pieces = pieces;
			this.par = par;
			this.animationName = animationName;
		}
	}

	public class Course {
		public float difficulty; // this gets calculated after reading the info file
		public int coursePar; // this gets calculated after adding all the levels.

		public string description = "";
		public string name = "";

		string pieceTokenRegex = "";
		Hashtable pieceTable = new Hashtable();

		public Course(string pathToCourseFolder, string[] pieceTokens, GameObject[] piecePrefabs) {

			// Produces an alternation such as "(  )" for the single default token; tokens are
			// inserted as regex text without escaping.
			StringBuilder builder = new StringBuilder(pieceTokens.Length * 4); // Overkill
			builder.Append("(");
			for(int i = 0; i < pieceTokens.Length; i ++) {
				builder.Append(pieceTokens[i] + (i != pieceTokens.Length - 1 ? "|" : ""));
			}
			builder.Append(")");
			pieceTokenRegex = builder.ToString();
			// Tokens pair with prefabs by index, so a length mismatch leaves the table empty and
			// every board cell later resolves to null.
			if(pieceTokens.Length == piecePrefabs.Length) {
				for(int i = 0; i < pieceTokens.Length; i ++) {
					// Hashtable.Add throws on a duplicate key, so repeated tokens stop the
					// constructor here.
					pieceTable.Add(pieceTokens[i], piecePrefabs[i]);
				}
			} else {
				Debug.Log("Error: Piece Tokens array length must match Piece Prefabs array length!");
			}

			// Read Info file
			using(StreamReader reader = File.OpenText(pathToCourseFolder+"/info.reactionInfo")) {
				string line;
				int lineCount = 0;
				while((line = reader.ReadLine()) != null) {
					lineCount ++;
					Match matched;
					switch(lineCount) {
						
						case 1: // name
							matched = Regex.Match(line, startOfLineRegex + @"name:" + spaceRegex + restOfLineRegex);
							if(matched.Success) {
								name += matched.Groups[1].Value;
							}
							break;
						case 2: // difficulty
							matched = Regex.Match(line, startOfLineRegex+"difficulty:" + spaceRegex + realNumberRegex + endOfLineRegex);
							if(matched.Success) {
								// Invariant culture makes "1.5" parse with a dot whatever the
								// machine's locale.
								difficulty = Convert.ToSingle(matched.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
							} else {
								// A bad difficulty line is only logged, so difficulty stays at 0
								// and reading continues.
								Debug.Log("Line "+lineCount+" of course info \""+pathToCourseFolder+"\" incorrect.");
							}
							break;
						default:
							matched = Regex.Match(line, startOfLineRegex+"description:" + spaceRegex + restOfLineRegex);
							if(matched.Success) {
								description += matched.Groups[1].Value + "\n";
							}
							break;
					}
				}
			}

			// Read levels
			AddLevels(pathToCourseFolder);
		}

		public int numberOfLevels {
			get { return levels.Count; }
		}

		/// <summary>
		/// Tries 1.reaction, 2.reaction and so on; if 3.reaction is missing or fails to parse, no
		/// level from 4 onward is read, even if the file exists.
		/// </summary>
		public void AddLevels(string pathToCourseFolder) {
			int levelNumber = 1;
			bool addedAll = false;
			while(addedAll == false) {
				string pathToLevel = pathToCourseFolder+"/"+levelNumber+".reaction";
				if(File.Exists(pathToLevel)) {
					addedAll = !AddLevel(pathToLevel);
					levelNumber ++;
				} else {
					addedAll = true;
				}
			}
		}

		public bool AddLevel(string filePath) {
			if(File.Exists(filePath) == false) { return false; }
			
			using(StreamReader reader = File.OpenText(filePath)) {
				string line;
				int lineCount = 0;
				int par = 0;
				string animationName = "";
				int boardSize = ReactionLevelManager.boardSize;
				StringBuilder builder;
				Match matched;

				string[,] pieces = new string[ReactionLevelManager.boardSize, ReactionLevelManager.boardSize];
				
				// Build regex for piece line
				builder = new StringBuilder();
				builder.Append(startOfLineRegex);
				for(int i = 0; i < boardSize; i ++) {
					builder.Append(pieceTokenRegex);
				}
				builder.Append(endOfLineRegex);
				string pieceLineRegex = builder.ToString();

				while((line = reader.ReadLine()) != null) {
					lineCount ++;
					switch(lineCount) {
						// Any malformed header or board line rejects the whole level by returning
						// false before anything is added.
						case 1: // animation name
							matched = Regex.Match(line, startOfLineRegex+"intro animation:" + spaceRegex + restOfLineRegex);
							if(matched.Success) {
								animationName = matched.Groups[1].Value;
							} else {
								Debug.Log("Line "+lineCount+" of level \""+filePath+"\" incorrect.");
								return false;
							}
							break;
						case 2: // par
							matched = Regex.Match(line, startOfLineRegex+"par:" + spaceRegex + integerRegex + @"\s*$");
							if(matched.Success) {
								par = Convert.ToInt32(matched.Groups[1].Value);
							} else {
								Debug.Log("Line "+lineCount+" of level \""+filePath+"\" incorrect.");
								return false;
							}
							break;
						default:
							if(lineCount >= 3 && lineCount < 3 + boardSize) {
								matched = Regex.Match(line, pieceLineRegex);
								if(matched.Success) {
									for(int i = 0; i < boardSize; i ++) {
										pieces[lineCount - 3, i] = matched.Groups[i+1].Value;
									}
								} else {
									Debug.Log("Line "+lineCount+" of level \""+filePath+"\" incorrect.");
									return false;
								}
							}
							break;
					}
				}

				// Add the level.
				if(lineCount >= 2+boardSize) {
					GameObject[,] gameObjects = new GameObject[ReactionLevelManager.boardSize, ReactionLevelManager.boardSize];
					for(int i = 0; i < boardSize; i ++) {
						for(int j = 0; j < boardSize; j ++) {
							// The Hashtable indexer yields null for a key it lacks, so an unknown
							// token leaves that cell null.
							gameObjects[i, j] = pieceTable[ pieces[i,j] ] as GameObject;
						}
					}
					levels.Add(new Level(gameObjects, par, animationName));
					// coursePar is the sum of the pars of all levels accepted so far.
					coursePar += par;
					return true;
				} else {
					Debug.Log("Level \""+filePath+"\" incomplete.");
				}
			}
			return false;
		}

		/// <summary>
		/// Holds Level objects in file order, so index 0 is 1.reaction.
		/// </summary>
		public ArrayList levels = new ArrayList();


	};
	
	public GameObject[] piecePrefabs;
	public string[] pieceTokens = new string[] {
		"  "
	};
	public const int boardSize = 8;
	public ArrayList courses = new ArrayList();

	//--------------------------------------------------
	// ReactionLevelManager Logic
	//--------------------------------------------------
	private static ReactionLevelManager s_Instance;
	public static ReactionLevelManager instance {
		get {
			if (s_Instance == null) {
				// Searches the loaded scene only on first access or after the reference is
				// cleared; if nothing is found it logs, and later accesses search again.
				s_Instance = FindObjectOfType(typeof(ReactionLevelManager)) as ReactionLevelManager;
				if(s_Instance == null) {
					Debug.Log("Error: There needs to be exactly one ReactionLevelManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	public int NumberOfCourses {
		get { return courses.Count; }
	}

	void Awake() {
		// Read in courses
		int courseNumber = 0;
		bool addedAll = false;
		while(addedAll == false) {
			// Course folders are numbered from 0, unlike level files, which start at 1; scanning
			// stops at the first missing number.
			string pathToCourse = Application.dataPath+"/reaction/courses/"+courseNumber;
			if(Directory.Exists(pathToCourse)) {
				courses.Add(new Course(pathToCourse, pieceTokens, piecePrefabs));
				courseNumber ++;
			} else {
				addedAll = true;
			}
		}
	}

	public Level GetLevelOfCourse(int courseNumber, int levelNumber) {
		// Out-of-range indexes give null instead of throwing, so callers must check the result.
		if(courseNumber < 0 || courseNumber > courses.Count - 1) {
			return null;
		}
		Course courseRef = courses[courseNumber] as Course;
		if(courseRef == null) {
			return null;
		}
		if(levelNumber < 0 || levelNumber > courseRef.levels.Count - 1) {
			return null;
		}
		Level levelRef = courseRef.levels[levelNumber] as Level;
		
		return levelRef;
	}
	/// <summary>
	/// Same bounds rule as the index overload, for callers that already hold a Course.
	/// </summary>
	public Level GetLevelOfCourse(Course course, int levelNumber) {
		if(course == null) {
			return null;
		}
		if(levelNumber < 0 || levelNumber > course.levels.Count - 1) {
			return null;
		}
		Level levelRef = course.levels[levelNumber] as Level;
		
		return levelRef;
	}
	
	/// <summary>
	/// Returns 0 both for an invalid index and for a course with no levels.
	/// </summary>
	public int NumberOfLevelsInCourse(int courseNumber) {
		if(courseNumber < 0 || courseNumber > courses.Count - 1) {
			return 0;
		}
		Course courseRef = courses[courseNumber] as Course;
		if(courseRef == null) {
			return 0;
		}
		return courseRef.levels.Count;
	}

	public Course GetCourse(int courseNumber) {
		if(courseNumber < 0 || courseNumber > courses.Count - 1) {
			return null;
		}
		Course courseRef = courses[courseNumber] as Course;
		return courseRef;
	}

	/// <summary>
	/// Clearing the static reference makes the next instance access search the scene again.
	/// </summary>
	void OnApplicationQuit () {
		// release reference on exit
		s_Instance = null;
	}
}
