/*
 * Runs a 9x9 Sudoku board on screen. Each frame it maps the mouse or arrow keys to a selected cell
 * and turns number keys and clicks into values or pencil marks on a SudokuBoard. It then rebuilds
 * the TextMesh overlays (placed numbers, givens, marks and guides) as grids of text. Option flags
 * are kept both in PlayerPrefs and in static fields, and the PlayerPrefs-backed properties write
 * to both. Start runs UpdatePreferences before building the board, so the statics hold saved
 * values first. Input and the clock only advance while StateManager reports Playing, and a
 * completed board stores time, score and brain usage once.
 */
using UnityEngine;
using System.Collections;

public class SudokuBoardDisplay : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; the instance getter falls back to a scene search if it is read before that.
	/// </summary>
	private static SudokuBoardDisplay s_Instance;
	
	/// <summary>
	/// Null until Start, so Update returns early before then.
	/// </summary>
	public SudokuBoard board;
	
	/// <summary>
	/// The two corners bound the board, and WorldPositionOfCell and HandleSelectorMovement both
	/// split that span into nine equal steps per axis.
	/// </summary>
	public Transform lowerLeftCorner;
	public Transform upperRightCorner;
	
	/// <summary>
	/// numbers, givens and highlight get 9 rows of 9 characters, one per cell; markersSelect gets
	/// 27 rows of 27, three per cell side.
	/// </summary>
	public TextMesh numbers;
	public TextMesh markers;
	public TextMesh markersSelect;
	public TextMesh highlight;
	public TextMesh givens;

	public static SudokuBoard.Difficulty difficulty = SudokuBoard.Difficulty.EASY;
	
	public static int totalDifficulty = 0;
	
	private Vector3 lastMousePosition;
	
	/// <summary>
	/// Selected cell, with row 0 at the top. Mouse positions left of or below the board give -1,
	/// and positions past the board give values above 8, so moves check WithinBoard first.
	/// </summary>
	private int srow;
	private int scol;
	
	/// <summary>
	/// Position in the 27x27 pencil-mark grid: srow*3 or scol*3 plus 0 to 2 for the third of the
	/// cell under the pointer.
	/// </summary>
	private int mrow;
	private int mcol;
	
	/// <summary>
	/// Digit 1 to 9 picked by which ninth of the cell the pointer is over; mouse clicks place this
	/// digit.
	/// </summary>
	private int markToPlace;	
	
	public static bool highlightGuides = true;
	public static bool showErrors = true;
	public static bool autoMark = true;
	public static bool allowHints = true;
	
	public GUIText timeObject;
	private GUIText iqObject;
	private float displayedTime;
	
	public AudioCrumb moveCrumb;
	public AudioCrumb markerMoveCrumb;
	public float talkTickInterval = 15f;
	/// <summary>
	/// Starts at -100 so that, with the 15-second interval, the first move can always broadcast.
	/// </summary>
	private float timeLastTalked = -100f;
	
	public AudioClip[] badMoveClips;
	/// <summary>
	/// -1 means no bad-move clip has played yet.
	/// </summary>
	private int lastBadMoveClip = -1;
	
	public static SudokuBoardDisplay instance {
		get {
			if(s_Instance==null)
				s_Instance = FindObjectOfType(typeof(SudokuBoardDisplay)) as SudokuBoardDisplay;
			return s_Instance;	
		}	
	}
	
	/// <summary>
	/// Each of these properties reads PlayerPrefs with a default (guides on, the other three off),
	/// and its setter writes both PlayerPrefs and the static field.
	/// </summary>
	public static bool HighlightGuides {
		get {
			return PlayerPrefs.GetInt("SudokuHighlightGuides",1) == 1;
		}
		
		set	{
			PlayerPrefs.SetInt("SudokuHighlightGuides",value?1:0);
			highlightGuides = value;
		}
	}
	
	public static bool ShowErrors {
		get {
			return PlayerPrefs.GetInt("SudokuShowErrors",0) == 1;
		}
		
		set	{
			PlayerPrefs.SetInt("SudokuShowErrors",value?1:0);
			showErrors = value;
		}
	}
	
	public static bool AutoMark {
		get {
			return PlayerPrefs.GetInt("SudokuAutoMark",0) == 1;
		}
		
		set	{
			PlayerPrefs.SetInt("SudokuAutoMark",value?1:0);
			autoMark = value;
		}
	}
	
	public static bool AllowHints {
		get {
			return PlayerPrefs.GetInt("SudokuAllowHints",0)==1;
		}
		
		set {
			PlayerPrefs.SetInt("SudokuAllowHints",value?1:0);
			allowHints = value;
		}
	}
	
	/// <summary>
	/// Stored as an int; reading it also refreshes the cached static.
	/// </summary>
	public static SudokuBoard.Difficulty Difficulty {
		get {
			difficulty = (SudokuBoard.Difficulty)PlayerPrefs.GetInt("SudokuDifficulty",0);
			return difficulty;
		}
		
		set {
			PlayerPrefs.SetInt("SudokuDifficulty",(int)value);
			difficulty = value;
		}
	}
	
	public static int TotalDifficulty {
		get {
			totalDifficulty = PlayerPrefs.GetInt("SudokuTotalDifficulty",0);
			return totalDifficulty;
		}
		
		set {
			PlayerPrefs.SetInt("SudokuTotalDifficulty",value);
			totalDifficulty = value;
		}
	}
	
	void Awake() {
		s_Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// Copies saved options into the statics before any code reads them.
		UpdatePreferences();
		// continueGame selects the bool constructor; otherwise the board is built from the saved
		// Difficulty.
		if(SudokuManager.instance.continueGame) {
			board = new SudokuBoard(true);	
		} else {
			board = new SudokuBoard(Difficulty);
		}
		
		// Both tags must exist in the scene, or these lookups fail.
		timeObject = GameObject.FindWithTag("Time Object").guiText;
		iqObject = GameObject.FindWithTag("IQ Score Object").guiText;
		// Starting at board.time keeps the eased clock from climbing up from zero.
		displayedTime = board.time;
		
		UpdateBrainUsage();
	}
	
	void UpdatePreferences() {
		// Self-assignment reads PlayerPrefs and writes it back, so the statics take the stored
		// values and missing keys get their defaults written.
		HighlightGuides = HighlightGuides;
		ShowErrors = ShowErrors;
		AutoMark = AutoMark;
		AllowHints = AllowHints;
		
		Difficulty = Difficulty;
		TotalDifficulty = TotalDifficulty;
	}
	
	/// <summary>
	/// Holding any of these keys makes digit keys and left clicks place a value instead of a pencil
	/// mark, and shows the selected cell as code 2.
	/// </summary>
	bool PlaceModifier() {
		return Input.GetKey(KeyCode.LeftShift) ||
			   Input.GetKey(KeyCode.RightShift) ||
				Input.GetKey(KeyCode.LeftControl) ||
				Input.GetKey(KeyCode.RightControl) ||
				Input.GetKey(KeyCode.LeftCommand) ||
				Input.GetKey(KeyCode.RightCommand) ||
				Input.GetKey(KeyCode.LeftAlt) ||
				Input.GetKey(KeyCode.RightAlt) ||
				Input.GetKey(KeyCode.Alpha0) ||
				Input.GetKey(KeyCode.Keypad0) ||
				Input.GetKey(KeyCode.Space);
	}
	
	public bool WithinBoard() {
		return srow>=0 && srow< 9 && scol >=0 && scol < 9;
	}
	
	/// <summary>
	/// Example: 3725.9 leaves 1 hour, then 125.9 leaves 2 minutes, then seconds truncate 5.9 to 5,
	/// giving "01:02:05".
	/// </summary>
	public static string FormatTime(float time) {
		int hours = 0;
		int minutes = 0;
		int seconds = 0;
		
		while(time>=3600) {
			hours++;
			time-=3600;
		}
		
		while(time>=60) {
			minutes++;
			time-=60;
		}
		
		seconds = (int)time;
		
		string hstr = ""+hours;
		while(hstr.Length < 2)
			hstr = "0" + hstr;
		
		string mstr = ""+minutes;
		while(mstr.Length <2)
			mstr = "0" + mstr; 
		
		string sstr = ""+seconds;
		while(sstr.Length<2)
			sstr = "0" + sstr;
		
		return hstr + ":" + mstr + ":" + sstr;
	}
	
	public Vector3 WorldPositionOfCell(int row, int col) {
		
		// Rows count down from the top while world y grows upward, so the row is flipped. Row 0,
		// col 0 lands half a step in from the left and 8.5 steps up.
		row = 8-row;
		Vector3 screenSpace = upperRightCorner.position - lowerLeftCorner.position;
		
		screenSpace *=1.0f/9.0f;


		Vector3 pos = new Vector3(lowerLeftCorner.position.x + screenSpace.x*col + screenSpace.x*.5f, lowerLeftCorner.position.y + screenSpace.y*row + screenSpace.y*.5f,	lowerLeftCorner.position.z);
		return pos;
	}
	
	public void Save() {
		// A finished board is not saved.
		if(board == null || board.Completed())
			return;
		
		board.Save();
	}
	
	/// <summary>
	/// -1 means no previous click; used only to spot a second marker click on the same cell.
	/// </summary>
	int lastClickedsrow = -1;
	int lastClickedscol = -1;
	
	void HandleDoubleClick(int srow, int scol, int number) {
		
		// A second click on the same cell within doubleClickMaxTime turns the mark into a placed
		// value. The timer resets on every click, so the window restarts each time.
		if(doubleClickTime < doubleClickMaxTime) {
			if(srow == lastClickedsrow && scol == lastClickedscol) {
				DoMove(srow,scol,number);
			}
		}
		
		doubleClickTime = 0;
		lastClickedscol = scol;
		lastClickedsrow = srow;
	}
	
	/// <summary>
	/// A held direction moves once after keyDelayUntilRepeat. The counter is then set back to delay
	/// minus interval, so it repeats every 0.06 s after that.
	/// </summary>
	public float keyDelayUntilRepeat = .2f;
	public float keyRepeatInterval = .06f;
	float downKeyLength;
	float upKeyLength;
	float rightKeyLength;
	float leftKeyLength;
	
	float doubleClickTime;
	float doubleClickMaxTime = .33f;
	bool lastMoveWasMouse;
	
	bool doneNotifyWon = false;
	
	bool updatedOnce = false;

	// Update is called once per frame
	void Update () {
		
		// The cap keeps the float from growing without bound while idle.
		if(doubleClickTime < 10)
			doubleClickTime += Time.deltaTime;
	
		if(board == null)
			return;

		bool dirty = true;
		
		// Editor-only shortcut: Command+S solves the board.
		if(Input.GetKey(KeyCode.LeftCommand)&&Input.GetKeyDown(KeyCode.S) && Application.isEditor) {
			board.Solve();
			dirty = true;
		}
			
		if(StateManager.instance.State == States.Playing) {
			board.time+=Time.deltaTime;
			// Easing by deltaTime*2 closes about 2*dt of the gap each frame, so the 600-second
			// penalty shows as a smooth catch-up.
			displayedTime = Mathf.Lerp(displayedTime,board.time,Time.deltaTime*2);
			timeObject.text = "Time: "+FormatTime(displayedTime);
			HandleSelectorMovement();
			
			
			HandleHighlightGuides();
			
			
			if(HandleMouseInput()) {
				dirty = true;	
			}
			
			
			// 0 means no digit was pressed this frame.
			int number = GetNumberDown();
			
			if(Input.GetKeyDown(KeyCode.Delete) ||Input.GetKeyDown(KeyCode.Backspace)) {
				
				board.DeleteCellMove(srow,scol);
				dirty = true;
				
			} else if(number!= 0 && WithinBoard()) {
				// With autoMark on, digits always place values. Otherwise a PlaceModifier key is
				// needed, or the digit goes to DoMarkerMove.
				if(PlaceModifier() || autoMark) {
					dirty = true;	
					DoMove(srow,scol,number);
					moveCrumb.Play();
				} else if(!autoMark) {
										
					board.DoMarkerMove(srow,scol,number);
	
					markerMoveCrumb.Play();
					dirty = true;	
				}
			} else if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)   ) {
				if(Input.GetKeyDown(KeyCode.Z)) {
					if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
						if(Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) {
							board.DoRedoAll();	
						} else {
							board.DoRedo();			
						}
						dirty = true;	
					} else {
						if(Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) {
							board.DoUndoAll();	
						} else {
							board.DoUndo();	
						}
						dirty = true;		
					}
				}
			}
		} else {
			// Outside play the selection overlays are blanked, but the board text below is still
			// rebuilt every frame.
			highlight.text = "";
			markersSelect.text = "";
		}
		
		numbers.text = board.PiecesToString();
		givens.text = board.GivensToString();
		
		// Under autoMark the board-computed marks are shown in place of the player's own.
		if(autoMark)
			markers.text = board.GetAutoMarkString();
		else 
			markers.text = board.GetMarkerString();
		
		if(dirty && !doneNotifyWon && board.Completed()) {
			// TotalDifficulty is scaled by 100, so a stored 250 is passed to TimeToScore as 2.5.
			int currentScore =  (int)SudokuManager.TimeToScore(board.time,TotalDifficulty/100.0f);
			
			StateManager.instance.State = States.Won;
			doneNotifyWon = true;
			
			PlayerPrefs.SetFloat("SudokuLastTime",board.time);
			PlayerPrefs.SetInt("SudokuLastScore",currentScore);
			PlayerPrefs.SetInt("SudokuLastDifficulty",totalDifficulty);
			// The gain is clamped to 0.1–0.15: a score of 12000 adds 0.12 and 50000 adds only
			// 0.15. The total starts from 1 if unset.
			PlayerPrefs.SetFloat("BrainUsage",PlayerPrefs.GetFloat("BrainUsage",1) + Mathf.Clamp(currentScore*.00001f,.1f,.15f));
			PlayerPrefs.SetFloat("SudokuLastBrainUsage",Mathf.Clamp(currentScore*.00001f,.1f,.15f));
			
			UpdateBrainUsage();
			HighscoreManager.instance.AddScore(currentScore);
		}
		
	}
	
	void UpdateBrainUsage() {
		// The cast truncates, so the shown percentage changes only when the total crosses a whole
		// number.
		iqObject.text = "Brain Usage: " + (int)PlayerPrefs.GetFloat("BrainUsage",1) + "%";
	}
	
	void DoMove(int row, int col, int mark) {
		int oldCell = board.GetCell(row,col);
		board.DoCellMove(row,col,mark);
		
		// If the cell value did not change, there is no voice line, sound or penalty.
		if(oldCell == board.GetCell(row,col))
			return;
		
		// With showErrors on, moves are judged against the solution cell. Broadcasts are limited
		// to one per talkTickInterval, but the sound, the 600-second penalty and the clock flash
		// come with every wrong move.
		if(showErrors) {
			if(board.GetCell(row,col) == board.GetSolutionCell(row,col)) {
				if(timeLastTalked + talkTickInterval < Time.time) {
					SudokuManager.instance.gameObject.BroadcastMessage("MadeGoodMove");
					timeLastTalked = Time.time;
				}
			} else {
				if(timeLastTalked + talkTickInterval < Time.time) {
					SudokuManager.instance.gameObject.BroadcastMessage("MadeBadMove");	
					timeLastTalked = Time.time;
				}
				
				// Rerolls until a clip other than the last one comes up when there are two or
				// more. With one clip the loop is skipped and -1 becomes 0.
				int clip = lastBadMoveClip;
				while(clip ==lastBadMoveClip && badMoveClips.Length > 1)
					clip = Random.Range(0,badMoveClips.Length);
				
				if(clip == -1) clip = 0;
				
				lastBadMoveClip = clip;
				
				AudioSourcex.PlayClipAtTransform(badMoveClips[clip],Camera.main.transform,.33f);
				board.time+=600; //10 Mintes
				GUITextHighlight.Highlight(timeObject,2.5f);
			}
		} else {
			if(timeLastTalked + talkTickInterval < Time.time) {
				SudokuManager.instance.gameObject.BroadcastMessage("MadeIndifferentMove");	
				timeLastTalked = Time.time;
			}	
		}

	}
	
	/// <summary>
	/// Left click follows the same value-or-mark rule as digit keys, using markToPlace. Right click
	/// always places a value. Returns true only when a value placement was tried.
	/// </summary>
	bool HandleMouseInput() {
		bool dirty = false;
		
		if(Input.GetMouseButtonDown(0) && WithinBoard()) {
			if(PlaceModifier() || autoMark)	{
				moveCrumb.Play();
				DoMove(srow,scol,markToPlace);
				dirty = true;
			} else if(!autoMark) {
				markerMoveCrumb.Play();
				board.DoMarkerMove(srow,scol,markToPlace);
				HandleDoubleClick(srow,scol,markToPlace);
			}
		} else if(Input.GetMouseButtonDown(1) && WithinBoard()) {
			moveCrumb.Play();
			DoMove(srow,scol,markToPlace);
			dirty = true;
		}
		
		return dirty;
	}
	
	void HandleHighlightGuides() {
		// Codes: -1 blank, 1 guide row or column, 3 wrong entry, 0 selected cell, 2 selected with
		// a modifier held. Later writes override earlier ones, so the selection code wins over an
		// error.
		int[ , ] guides = new int[9,9];
		
		for(int i = 0; i < 9; i++) {
			for(int j = 0; j < 9; j++) {
				guides[i,j] = -1;	
			}
		}
		
		if(srow>=0 && srow < 9 && scol >=0 && scol < 9 && highlightGuides) {
			for(int i = 0; i < 9; i++) {
				guides[srow,i] = 1;	
			}
			
			for(int i = 0; i < 9; i++) {
				guides[i,scol] = 1;	
			}
		}
		
		if(showErrors) {
			for(int i = 0; i < 9; i++) {
				for(int j = 0; j < 9; j++) {
					if(board.GetCell(i,j) != board.GetSolutionCell(i,j) && board.GetCell(i,j) != 0) {
						guides[i,j] = 3;
					}
				}
			}
		}
					
		if(srow>=0 && srow < 9 && scol >=0 && scol < 9) {
			if(PlaceModifier()) {
				guides[srow,scol] = 2;
			} else {
				guides[srow,scol] = 0;	
			}
		}
		
		highlight.text = MatrixToBoardText(guides);
		string markStr = "";		
		
		// The mark preview shows only on an empty selected cell after the mouse last moved, as one
		// digit at (mrow, mcol) in the 27x27 grid.
		if(WithinBoard() && board.GetCell(srow,scol) == 0 && lastMoveWasMouse) {
			for(int i = 0; i < 9*3; i++) {
				for(int j = 0; j < 9*3;j++) {
					if(i == mrow && j == mcol) {
						markStr += ""+markToPlace;	
					} else {
						markStr+= " ";	
					}
				}
				markStr+="\n";
			}
		}
		markersSelect.text = markStr;
	}
	
	void HandleSelectorMovement() {
		Vector3 mousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		// The mouse sets the selection only on frames when it has moved; other frames go to
		// keyboard navigation.
		if(mousePos!=lastMousePosition) {

			Vector3 upRightScreen = Camera.main.WorldToViewportPoint(upperRightCorner.position);
			Vector3 lowLeftScreen = Camera.main.WorldToViewportPoint(lowerLeftCorner.position);

			// Scaling by 9 makes each cell one unit. A pointer halfway across gives 4.5, which
			// truncates to scol 4.
			Vector3 screenSpace = (mousePos - lowLeftScreen)*9;
			Vector3 screenSpaceTotal = upRightScreen - lowLeftScreen;
			
			screenSpace = new Vector3(screenSpace.x/screenSpaceTotal.x,screenSpace.y/screenSpaceTotal.y,0);
			
			if(screenSpace.x < 0) { 
				scol = -1;
			} else {
				scol = (int)screenSpace.x;
			}
				
			if(screenSpace.y < 0) {
				srow = -1;
			} else {
				srow = 8-(int)screenSpace.y;	
			}
			
			
			mrow = srow*3;
			mcol = scol*3;
			
			int mm_row=0;
			int mm_col=0;
			
			// mouseRemRow is the fraction of the cell above its bottom edge, since screenSpace.y
			// grows upward while srow counts down from the top. Near the top (above .66) mm_row
			// stays 0, so the top third of a cell picks marks 1-3 and the bottom third picks 7-9.
			float mouseRemRow = screenSpace.y-(8-srow);
			float mouseRemCol = screenSpace.x-scol;
			
			if(mouseRemRow < .66f)
				mm_row++;
				
			if(mouseRemRow < .33f)
				mm_row++;
			
			if(mouseRemCol > .33f)
				mm_col++;
			
			if(mouseRemCol > .66f)
				mm_col++;
				
			// Top-left ninth gives 0*3+0+1 = 1; bottom-right gives 2*3+2+1 = 9.
			markToPlace = mm_row*3+mm_col+1;
			
			mrow+=mm_row;
			mcol+=mm_col;
			lastMoveWasMouse = true;
		} else {
			// Clamping both axes snaps a -1 or out-of-range mouse selection back onto the board
			// when a key is used.
			if(Input.GetKeyDown(KeyCode.UpArrow)||Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.I)) {
				srow--;
				srow = Mathf.Clamp(srow,0,8);
				scol = Mathf.Clamp(scol,0,8);
				upKeyLength = 0;
				lastMoveWasMouse = false;
			}
			if(Input.GetKeyDown(KeyCode.DownArrow)||Input.GetKeyDown(KeyCode.S)|| Input.GetKeyDown(KeyCode.K)) {
				srow++;
				scol = Mathf.Clamp(scol,0,8);
				srow = Mathf.Clamp(srow,0,8);
				downKeyLength = 0;
				lastMoveWasMouse = false;
			}
			
			if(Input.GetKeyDown(KeyCode.LeftArrow)||Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.J)) {
				scol--;
				srow = Mathf.Clamp(srow,0,8);
				scol = Mathf.Clamp(scol,0,8);
				leftKeyLength = 0;
				lastMoveWasMouse = false;
			}
			if(Input.GetKeyDown(KeyCode.RightArrow)||Input.GetKeyDown(KeyCode.D)|| Input.GetKeyDown(KeyCode.L)) {
				scol++;
				srow = Mathf.Clamp(srow,0,8);
				scol = Mathf.Clamp(scol,0,8);
				rightKeyLength = 0;
				lastMoveWasMouse = false;
			}
			
			// Held keys accumulate time, and repeats happen through the reset described on the
			// repeat fields.
			if(Input.GetKey(KeyCode.UpArrow)||Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.I)) {
				upKeyLength+=Time.deltaTime;	
				if(upKeyLength > keyDelayUntilRepeat) {
					scol = Mathf.Clamp(scol,0,8);
					srow = Mathf.Clamp(srow-1,0,8);
					upKeyLength = keyDelayUntilRepeat - keyRepeatInterval;
					lastMoveWasMouse = false;
				}
			}
			if(Input.GetKey(KeyCode.DownArrow)||Input.GetKey(KeyCode.S)|| Input.GetKey(KeyCode.K)) {
				downKeyLength+=Time.deltaTime;	
				if(downKeyLength > keyDelayUntilRepeat) {
					scol = Mathf.Clamp(scol,0,8);
					srow = Mathf.Clamp(srow+1,0,8);
					downKeyLength = keyDelayUntilRepeat - keyRepeatInterval;
					lastMoveWasMouse = false;
				}
			}
			
			if(Input.GetKey(KeyCode.LeftArrow)||Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.J)) {
				leftKeyLength+=Time.deltaTime;	
				if(leftKeyLength > keyDelayUntilRepeat) {
					srow = Mathf.Clamp(srow,0,8);
					scol = Mathf.Clamp(scol-1,0,8);
					leftKeyLength = keyDelayUntilRepeat - keyRepeatInterval;
					lastMoveWasMouse = false;
				}
			}
			if(Input.GetKey(KeyCode.RightArrow)||Input.GetKey(KeyCode.D)|| Input.GetKey(KeyCode.L)) {
				rightKeyLength+=Time.deltaTime;	
				if(rightKeyLength > keyDelayUntilRepeat) {
					srow = Mathf.Clamp(srow,0,8);
					scol = Mathf.Clamp(scol+1,0,8);
					rightKeyLength = keyDelayUntilRepeat - keyRepeatInterval;
					lastMoveWasMouse = false;
				}
			}
			
			
		}
		
		lastMousePosition = mousePos;
	}
	
	/// <summary>
	/// On resume, waits one frame and then resets input so keys held across the pause are not read
	/// as presses.
	/// </summary>
	IEnumerator OnApplicationPause(bool pause) {
		if(!pause) {
			yield return 0;
			Input.ResetInputAxes();
		}
		yield break;
	}
	
	/// <summary>
	/// Builds 9 lines of 9 characters, writing -1 as a space and any other code as its digits.
	/// </summary>
	string MatrixToBoardText(int[ , ] m) {
		string ret = "";
		for(int i = 0; i< 9; i++) {
			for(int j = 0; j < 9; j++) {
				if(m[i,j]==-1) {
					ret+=" ";
				} else {
					ret+=""+m[i,j];
				}
			}
			ret+="\n";
		}
		
		return ret;
	}
	
	void OnApplicationQuit() {
	}
	
	/// <summary>
	/// Top-row and keypad digits both count. If several are pressed in one frame, the lowest wins.
	/// </summary>
	int GetNumberDown() {
		if(Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
			return 1;	
		
		if(Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
			return 2;	
		
		if(Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
			return 3;	
		
		if(Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
			return 4;	
		
		if(Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
			return 5;	
		
		if(Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
			return 6;	
		
		if(Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
			return 7;	
		
		if(Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
			return 8;	
		
		if(Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
			return 9;	
		
		return 0;
	}
}
