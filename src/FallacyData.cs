/*
 * Loads the game's text content from files in the fallacy folder under the data path when the
 * component wakes: fallacy definitions, "silly" questions, numbered quiz files and an intro text.
 * Each XML loader reads the whole file, walks it with a forward-only reader, remembers the last
 * opened element so text lands in the right field, and emits a record when a Fallacy or Question
 * element closes. LoadQuiz builds its wrong choices from the fallacy names, so fallacies must be
 * loaded before quizzes. Other scripts reach the loaded data through the static instance property.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System;
using System.Collections;

public class FallacyData : MonoBehaviour {
	/// <summary>
	/// Numbers come from a static counter shared by every Fallacy, so they follow construction
	/// order for the whole run and are not reset if loading runs again.
	/// </summary>
	public class Fallacy {
		private static int nextNumber = 0;
		private string name;
		private string description;
		private string displayName;
		private int number;

		public Fallacy(string name, string description) {
			// Newlines are flattened for Name while DisplayName keeps them; "Straw\nMan" gives
			// Name "Straw Man" and DisplayName "Straw\nMan".
			this.name = name.Replace("\n", " ");
			this.description = description;
			this.displayName = name;
			this.number = nextNumber;
			nextNumber++;
		}

		public string Name {
			get { return name; }
		}

		public string DisplayName {
			get { return displayName; }
		}

		public string Description {
			get { return description; }
		}

		public int Number {
			get { return number; }
		}

		public override string ToString() {
			return "Fallacy: \"" + name + "\" Number: " + number;
		}
	}

	public class QuestionData {
		private string question;
		private string answer;
		private string[] wrongAnswers;

		public QuestionData(string question, string answer, string[] wrongAnswers) {
			this.question = question;
			this.answer = answer;
			this.wrongAnswers = wrongAnswers;
		}

		public string Question {
			get { return question; }
		}

		public string Answer {
			get { return answer; }
		}

		public string[] WrongAnswers {
			get { return wrongAnswers; }
		}

		/// <summary>
		/// Builds four choices: the answer goes in a random slot, then three drawn wrong answers
		/// fill the remaining empty slots in order. If the answer lands in slot 2, wrong answers go
		/// to slots 0, 1 and 3.
		/// </summary>
		public string[] RandomSetOfChoices {
			get {
				string[] choices = new string[4];

				// The int overload of Random.Range excludes its upper bound, so the slot is 0 to
				// 3.
				choices[UnityEngine.Random.Range(0, 4)] = answer;

				string wrongAnswer1 = wrongAnswers[UnityEngine.Random.Range(0, wrongAnswers.Length)];
				string wrongAnswer2 = wrongAnswers[UnityEngine.Random.Range(0, wrongAnswers.Length)];
				string wrongAnswer3 = wrongAnswers[UnityEngine.Random.Range(0, wrongAnswers.Length)];

				int i = 0;

				// Redraws until the second pick differs from the first; the cap of 100000 tries
				// ends the loop when fewer than two distinct wrong answers exist, leaving a
				// duplicate.
				while(wrongAnswer2 == wrongAnswer1 && i < 100000) {
					i++;
					wrongAnswer2 = wrongAnswers[UnityEngine.Random.Range(0, wrongAnswers.Length)];
				}
				
				i = 0;

				while((wrongAnswer3 == wrongAnswer2 || wrongAnswer3 == wrongAnswer1) && i < 100000) {
					i++;
					wrongAnswer3 = wrongAnswers[UnityEngine.Random.Range(0, wrongAnswers.Length)];
				}

				// Each of these loops puts one wrong answer in the first still-empty slot,
				// stepping past the answer's slot.
				for(int c = 0; c < 4; c++) {
					if(choices[c] == null) {
						choices[c] = wrongAnswer1;
						break;
					}
				}

				for(int c = 0; c < 4; c++) {
					if(choices[c] == null) {
						choices[c] = wrongAnswer2;
						break;
					}
				}

				for(int c = 0; c < 4; c++) {
					if(choices[c] == null) {
						choices[c] = wrongAnswer3;
						break;
					}
				}

				return choices;
			}
		}
	}

	/// <summary>
	/// Quiz numbers come from their own static counter in load order, separate from Fallacy
	/// numbers.
	/// </summary>
	public class Quiz {
		private QuestionData[] questions;
		private string title;
		private int number;

		private static int nextNumber = 0;

		public Quiz(QuestionData[] questions, string title) {
			this.questions = questions;
			this.number = nextNumber;
			this.title = title;
			nextNumber++;
		}

		public QuestionData[] Questions {
			get { return questions; }
		}

		public string Title {
			get { return title; }
		}

		public int Number {
			get { return number; }
		}
	}

	private static FallacyData s_Instance;
	/// <summary>
	/// Returns the cached component, searching the scene only after OnDisable cleared it; if none
	/// is found it logs and returns null.
	/// </summary>
	public static FallacyData instance {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(FallacyData)) as FallacyData;
				if(s_Instance == null)
					Debug.Log("Error: There needs to be exactly one FallacyData in the scene.");
			}

			return s_Instance;
		}
	}

	private Fallacy[] fallacies;
	public Fallacy[] Fallacies {
		get { return fallacies; }
	}

	/// <summary>
	/// Built fresh on each call in the order of Fallacies, so it needs LoadFallacies to have run
	/// first.
	/// </summary>
	public string[] FallacyNames {
		get {
			string[] names = new string[fallacies.Length];

			for(int d = 0; d < fallacies.Length; d++) {
				names[d] = fallacies[d].Name;
			}

			return names;
		}
	}

	public GUIText errorText;

	private QuestionData[] sillies;
	public QuestionData[] Sillies {
		get { return sillies; }
	}

	private Quiz[] quizzes;
	public Quiz[] Quizzes {
		get { return quizzes; }
	}

	private string introText;
	public string IntroText {
		get { return introText; }
	}

	void OnDisable() {
		s_Instance = null;
	}

	void OnEnable() {
		s_Instance = this;
	}


	/// <summary>
	/// Matches either the flattened or the original form of a name and returns the form with line
	/// breaks; unmatched input comes back unchanged.
	/// </summary>
	public string FindDisplayName(string name) {
		foreach(Fallacy f in Fallacies) {
			if(name == f.Name || name == f.DisplayName)
				return f.DisplayName;
		}

		return name;
	}

	void LoadFallacies() {
		using (StreamReader reader = File.OpenText(Application.dataPath + "/fallacy/fallacies.xml"))
		{
			try
			{
				string xml = reader.ReadToEnd();

				// Carriage returns become newlines, so a CRLF pair becomes two newlines rather
				// than one.
				xml = xml.Replace('\r', '\n');

				XmlTextReader textReader = new XmlTextReader(new StringReader(xml));
				// With no resolver the reader does not fetch external resources such as DTDs.
				textReader.XmlResolver = null;

				ArrayList fallacyList = new ArrayList();

				string name = null;
				string description = null;

				// Holds the name of the most recently opened element; each text node is stored
				// according to it.
				string element = "";

				try
				{
					textReader.MoveToContent();

					while (textReader.Read ())
					{
						switch(textReader.NodeType) {
							case XmlNodeType.Element:
								element = textReader.Name;
								break;
							
							case XmlNodeType.Text:
								switch(element) {
									case "Description":
										description = textReader.Value;
										break;
									case "Name":
										name = textReader.Value;
										break;
								}
								break;

							case XmlNodeType.EndElement:
								switch(textReader.Name) {
									case "Fallacy":
										// Only items with both a name and a description become
										// fallacies; others are logged and skipped.
										if(name != null && description != null) {
											fallacyList.Add(new Fallacy(name, description));
											name = null;
											description = null;
										}
										else {
											Debug.Log("Name or description null in fallacies.xml item!");
										}
									break;
								}

								break;
						}
					}
				}
				finally
				{
					if(textReader != null)
						textReader.Close();
				}

				// Copies the list into a typed array, keeping file order.
				fallacies = new Fallacy[fallacyList.Count];

				for(int i = 0; i < fallacyList.Count; i++) {
					fallacies[i] = fallacyList[i] as Fallacy;
				}
			}
			finally
			{
				
			}
		}
	}

	void LoadSillies() {
		using (StreamReader reader = File.OpenText(Application.dataPath + "/fallacy/sillies.xml"))
		{
			try
			{
				string xml = reader.ReadToEnd();

				xml = xml.Replace('\r', '\n');

				XmlTextReader textReader = new XmlTextReader(new StringReader(xml));
				textReader.XmlResolver = null;

				ArrayList questionList = new ArrayList();

				string question = null;
				string answer = null;
				ArrayList wrongAnswers = new ArrayList();
				
				string element = "";

				string[] wrongChoices;

				try
				{
					textReader.MoveToContent();

					while (textReader.Read ())
					{
						switch(textReader.NodeType) {
							case XmlNodeType.Element:
								element = textReader.Name;
								break;
							
							case XmlNodeType.Text:
								switch(element) {
									case "Text":
										question = textReader.Value;
										break;
									case "Answer":
										answer = textReader.Value;
										break;
									case "WrongAnswer":
										wrongAnswers.Add(textReader.Value);
										break;
								}
								break;

							case XmlNodeType.EndElement:
								switch(textReader.Name) {
									case "Question":
										// At least three wrong answers are required so
										// RandomSetOfChoices has three slots to fill.
										if(question != null && answer != null && wrongAnswers.Count >= 3) {
											wrongChoices = new string[wrongAnswers.Count];

											for(int i = 0; i < wrongAnswers.Count; i++) {
												wrongChoices[i] = wrongAnswers[i] as string;
											}

											questionList.Add(new QuestionData(question, answer, wrongChoices));
											question = null;
											answer = null;
											wrongAnswers.Clear();
										}
										else {
											Debug.Log("Question null, answer null, or wrong answer count less than 3 in sillies.xml item!");
										}
									break;
								}

								break;
						}
					}
				}
				finally
				{
					if(textReader != null)
						textReader.Close();
				}

				sillies = new QuestionData[questionList.Count];

				for(int i = 0; i < questionList.Count; i++) {
					sillies[i] = questionList[i] as QuestionData;
				}
			}
			finally
			{
				
			}
		}
	}

	Quiz LoadQuiz(string path) {
		using (StreamReader reader = File.OpenText(path))
		{
			try
			{
				string xml = reader.ReadToEnd();

				xml = xml.Replace('\r', '\n');

				XmlTextReader textReader = new XmlTextReader(new StringReader(xml));
				textReader.XmlResolver = null;

				ArrayList questionList = new ArrayList();

				string question = null;
				string answer = null;
				// Used as the quiz title when the file has no Title element.
				string title = "Test Your Fallacy Knowledge";
				ArrayList wrongAnswers = new ArrayList();
				
				string element = "";

				string[] names;
				ArrayList wrongChoiceList;
				string[] wrongChoices;

				try
				{
					textReader.MoveToContent();

					while (textReader.Read ())
					{
						switch(textReader.NodeType) {
							case XmlNodeType.Element:
								element = textReader.Name;
								break;
							
							case XmlNodeType.Text:
								switch(element) {
									case "Text":
										question = textReader.Value;
										break;
									case "Answer":
										answer = textReader.Value;
										break;
									case "WrongAnswer":
										wrongAnswers.Add(textReader.Value);
										break;
									case "Title":
										title = textReader.Value;
										break;
								}
								break;

							case XmlNodeType.EndElement:
								switch(textReader.Name) {
									case "Question":
										if(question != null && answer != null) {
											// Wrong choices are every fallacy name except the
											// answer, followed by the question's own WrongAnswer
											// entries except the answer; with fallacies A, B, C,
											// answer B and WrongAnswer X, the result is A, C, X.
											names = FallacyNames;

											wrongChoiceList = new ArrayList();

											for(int i = 0; i < names.Length; i++) {
												if(names[i] != answer)
													wrongChoiceList.Add(names[i]);
											}

											for(int i = 0; i < wrongAnswers.Count; i++) {
												if((wrongAnswers[i] as string) != answer)
													wrongChoiceList.Add(wrongAnswers[i]);
											}

											wrongChoices = new string[wrongChoiceList.Count];

											for(int i = 0; i < wrongChoiceList.Count; i++) {
												wrongChoices[i] = wrongChoiceList[i] as string;
											}

											questionList.Add(new QuestionData(question, answer, wrongChoices));
											question = null;
											answer = null;
											wrongAnswers.Clear();
										}
										else {
											Debug.Log("Question null or answer null in " + path + " item!");
										}
									break;
								}

								break;
						}
					}
				}
				finally
				{
					if(textReader != null)
						textReader.Close();
				}

				QuestionData[] questions = new QuestionData[questionList.Count];

				for(int i = 0; i < questionList.Count; i++) {
					questions[i] = questionList[i] as QuestionData;
				}

				return new Quiz(questions, title);
			}
			finally
			{
				
			}
		}
	}

	/// <summary>
	/// Loads quiz1.xml, quiz2.xml and so on until the first missing number, so a gap in the
	/// numbering ends the scan.
	/// </summary>
	void LoadQuizzes() {
		int i = 0;

		ArrayList quizList = new ArrayList();

		string path = Application.dataPath + "/fallacy/quiz" + (i + 1) + ".xml";

		while(File.Exists(path)) {
			try {
				Quiz q = LoadQuiz(path);

				if(q != null) {
					quizList.Add(q);
				}
			}
			catch(Exception e) {
				// A quiz that throws is left out; the exception text is passed through
				// Stringx.FormatString with 55 and shown in errorText, and scanning moves on to
				// the next file.
				errorText.text = Stringx.FormatString(e.ToString(), 55);
			}

			i++;

			path = Application.dataPath + "/fallacy/quiz" + (i + 1) + ".xml";
		}

		quizzes = new Quiz[quizList.Count];

		for(i = 0; i < quizList.Count; i++) {
			quizzes[i] = quizList[i] as Quiz;
		}
	}

	void LoadIntro() {
		using (StreamReader reader = File.OpenText(Application.dataPath + "/fallacy/intro.txt"))
		{
			try
			{
				introText = reader.ReadToEnd();

				// Same carriage-return handling as the XML loaders, so CRLF pairs become double
				// newlines.
				introText = introText.Replace('\r', '\n');
			}
			finally
			{
				
			}
		}
	}

	/// <summary>
	/// Fallacies load before quizzes because LoadQuiz reads FallacyNames to build wrong choices.
	/// </summary>
	void Awake() {
		LoadFallacies();
		LoadSillies();
		LoadQuizzes();
		LoadIntro();
	}

}
