/*
 * Runs one round of a grid game of hunting novas. It reads the difficulty to size the grid and
 * turns the mouse position into a row and column. Update then routes each click to reveal, flag,
 * mark unsure or cycle a tile. Each of these tile actions, once the board exists, ends in
 * CheckGameOver, which starts the Lose or Win coroutine. The grid is redrawn as one string of
 * glyphs in a TextMesh. The tiles, unsureCount and the manager's Supernovas counter are shared
 * state that the marking methods keep in step.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public partial class NovaSweeperBoard : MonoBehaviour
{
	
	public Transform novaPrefab;
	public AudioClip scratchSound;
	public float scratchVolume;
	
	public Transform debris;
	public AudioCrumb debrisCrumb;
	
	/// <summary>
	/// One action is chosen from the click in Update and then carried out by a single switch, so
	/// each frame performs at most one action.
	/// </summary>
	private enum Action
	{
		Nothing,
		Reveal,
		TurnOffCursors,
		Flag,
		Unsure,
		Cycle
	}
	
	/// <summary>
	/// State of one grid cell. The marking methods keep flagged and unsured from being true
	/// together. A revealed cell shows "&gt;" when adjacentNovas is -1, the value
	/// GetAdjacentNovasCount returns for a nova cell.
	/// </summary>
	public class Tile
	{
		public bool hasNova;
		public bool revealed;
		public bool flagged;
		public bool unsured;
		public bool depressed;
		
		public int adjacentNovas;
		
		public Tile(bool hasNova, bool revealed)
		{
			this.hasNova = hasNova;
			this.revealed = revealed;
		}
		
		/// <summary>
		/// Turns a cell into the single glyph that GetBoardString places in the TextMesh. Revealed
		/// cells give "&gt;" for -1 or their count as a digit. Hidden cells give one symbol each
		/// for flagged, unsure and plain.
		/// </summary>
		public override string ToString()
		{
			if(revealed)
			{
				if(adjacentNovas == -1)
				 return ">";
				switch(adjacentNovas)
				{
				case 0: return "0";
				case 1: return "1";
				case 2: return "2";
				case 3: return "3";
				case 4: return "4";
				case 5: return "5";
				case 6: return "6";
				case 7: return "7";
				case 8: return "8";
				case 9: return "9";
				default: break;
				}
			}
			else
			{
				if(flagged)
					return ";";
				else if(unsured)
					return "<";
				else
					return ":";
			}
			
			// Reached only by a revealed cell whose count falls outside -1 to 9.
			return "9";
		}
	}
	
	public struct Point
	{
		public int row;
		public int col;
		
		public Point(int row, int col)
		{
			this.row = row;
			this.col = col;	
		}
	}
	
	// Properties ~~~~~~~~~~~~~~~~~~~
	private int boardSize = 9; //Default!
	private int totalNovas = 10;//Default!
	
	private Transform upperRightCorner;
	private Transform lowerLeftCorner;
	
	private TextMesh boardText;
	
	// Current id for the row/col for the mouse position
	private int srow;
	private int scol;
	
	private Vector3 lastMousePosition;
	
	/// <summary>
	/// Indexed [row, col], with row 0 drawn at the top of the board. Update reads it only once
	/// boardCreated is true.
	/// </summary>
	private Tile[,] tiles;
	
	/// <summary>
	/// While false, a reveal click builds the board at the clicked point instead of revealing. Flag
	/// or unsure clicks only turn the cursors off.
	/// </summary>
	private bool boardCreated = false;
	
	/// <summary>
	/// Number of cells currently marked unsure. A flag-based win needs it at zero, so every method
	/// that sets or clears unsured adjusts it.
	/// </summary>
	private int unsureCount;


	// Background Properties
	public Material backgroundDescriptionMaterial;
	public TextMesh backgroundDescription;

	public Renderer backgroundImage;

	/// <summary>
	/// Returns -1 for a nova cell. Otherwise it counts novas among the up to eight neighbours, each
	/// behind a bounds test. At corner (0,0) only the right, lower and diagonal neighbours pass
	/// their tests.
	/// </summary>
	private int GetAdjacentNovasCount(int row, int col)
	{
		if(tiles[row,col].hasNova)
			return -1;
		
		int count = 0;
		
		if(row > 0 && tiles[row-1,col].hasNova)
			count++;
		
		if(row > 0 && col > 0 && tiles[row-1,col-1].hasNova)
			count++;
		
		if(row > 0 && col < boardSize-1 && tiles[row-1, col+1].hasNova)
			count++;
		
		if(col > 0 && tiles[row,col-1].hasNova)
			count++;

		if(col > 0 && row < boardSize-1 && tiles[row+1,col-1].hasNova)
			count++;

		if(row < boardSize-1 && tiles[row+1,col].hasNova)
			count++;

		if(row < boardSize-1 && col < boardSize-1 && tiles[row+1,col+1].hasNova)
			count++;

		if(col < boardSize-1 && tiles[row,col+1].hasNova)
			count++;
		
		return count;
	}

	/// <summary>
	/// Must run first in Start, since it fills boardText and the corner transforms that drawing and
	/// mouse mapping rely on. Unknown difficulties fall through to the 9 by 9 board with 10 novas.
	/// </summary>
	void SetupDifficulty()
	{
		switch(NovaSweeperManager.instance.difficulty)
		{
		default:
		case NovaSweeperManager.Difficulty.Satellite:
			boardSize = 9;
			totalNovas = 10;
			break;
		case NovaSweeperManager.Difficulty.Moon:
			boardSize = 14;
			totalNovas = 30;
			break;
		case NovaSweeperManager.Difficulty.Lunatic:
			boardSize = 20;
			totalNovas = 85;
			break;

		}
		
		upperRightCorner = transform.Find("Upper Right Corner");
		lowerLeftCorner = transform.Find("Lower Left Corner");
		
		boardText = transform.Find("Text").GetComponent(typeof(TextMesh)) as TextMesh;
	}
	
	// Use this for initialization
	void Start () 
	{
		SetupDifficulty();

		// The counter starts at the nova total and drops by one per flag, so it reads as novas not
		// yet flagged.
		NovaSweeperManager.instance.Supernovas = totalNovas;
		
		boardText.text = GetBoardString();
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));
		// Find one to play
		int image, last;
		image = -1;
		// The stored index is -1 when nothing is saved, so the first draw is accepted. Later draws
		// repeat until they differ from the last game's image.
		last = GameNameManager.GetInt("LastImage", -1);
		
		do
		{
			image = Random.Range(0,NovaSweeperBackground.instance.backgroundImages.Length);	
		}while(image == last);
		
		GameNameManager.SetInt("LastImage", image);

		backgroundDescription.text = NovaSweeperBackground.instance.backgroundDescriptions[image];
		backgroundImage.material.mainTexture = NovaSweeperBackground.instance.backgroundImages[image];
		
		
		// The description starts fully transparent, and Win fades it in.
		backgroundDescriptionMaterial.color = new Color(0,0,0,0.0f);
		backgroundDescriptionMaterial.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));
	}
	
	bool WithinBoard(int row, int col)
	{
		if(row < 0 || row > boardSize-1 || col < 0 || col > boardSize-1)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Any of these keys turns a left click into the same cycle action as a right click.
	/// </summary>
	bool ModifierHeld()
	{
		return Input.GetKey("left shift") || Input.GetKey("right shift") ||
			Input.GetKey("left ctrl") ||	Input.GetKey("right ctrl") ||
			Input.GetKey("left cmd") || Input.GetKey("right cmd") ||
			Input.GetKey("left alt") || Input.GetKey("right alt") || 
			Input.GetKey ("[0]") || Input.GetKey("space");
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Nothing here runs outside the playing state, including mouse mapping and redraw.
		if(StateManager.instance.State != States.Playing)
			return;
		
		/* ~~~ CONTROLS
		 * Left click - Reveal row, col
		 * Right click - Flag row, col 
		 */
		
		HandleMouseMovement();
		
		Action action = Action.Nothing;
		
		if(Input.GetMouseButtonDown(0) && !ModifierHeld()) // left click
		{
			// If they are on the board, do something
			if(WithinBoard(srow, scol))
			{
				// Short-circuiting keeps tiles from being indexed before the board exists. Clicks
				// on revealed cells do nothing and are not counted.
				if((!boardCreated || !tiles[srow, scol].revealed) )
				{
					if(NovaSweeperManager.instance.FlagCursorOn)
						action = Action.Flag;
					else if(NovaSweeperManager.instance.UnsureCursorOn)
						action = Action.Unsure;
					else
						action = Action.Reveal;

					NovaSweeperManager.instance.TotalClicks += 1;
				}					
			}
			else
			{
				action = Action.TurnOffCursors;
			}

			
		}
		else if( Input.GetMouseButtonDown(1) || (Input.GetMouseButtonDown(0) && ModifierHeld()) ) // Right click
		{
			if(WithinBoard(srow, scol))
			{
				if((!boardCreated || !tiles[srow, scol].revealed))
				{
					action = Action.Cycle;
					NovaSweeperManager.instance.TotalClicks += 1;
				}					
			}
		}
		
		switch(action)
		{
		case Action.Reveal:
			if(boardCreated)
			{
				Reveal(srow,scol);
				CheckGameOver();
			}
			else
			{ // Create the board
				Point p = new Point(srow, scol);
				// The first reveal click passes the clicked point to CreateBoard rather than
				// revealing it.
				CreateBoard(p);
			}
			break;
		case Action.TurnOffCursors:
			NovaSweeperManager.instance.TurnOffCursors();
			AudioManager.instance.PlayMouseDownSound();
			break;
		case Action.Flag:
			
			
			if(boardCreated)
			{
				AudioSourcex.PlayClipAtTransform(scratchSound,Camera.main.transform,scratchVolume);
				
				Flag(srow,scol);
			}
			else
			{
				AudioManager.instance.PlayMouseDownSound();
				NovaSweeperManager.instance.TurnOffCursors();
			}
			break;
		case Action.Unsure:
			if(boardCreated)
			{
				Unsure(srow,scol);
				AudioSourcex.PlayClipAtTransform(scratchSound,Camera.main.transform,scratchVolume);
			}
			else
			{
				AudioManager.instance.PlayMouseDownSound();
				NovaSweeperManager.instance.TurnOffCursors();
			}
			break;
		case Action.Cycle:
			if(boardCreated)
			{
				AudioSourcex.PlayClipAtTransform(scratchSound,Camera.main.transform,scratchVolume);
				
				Cycle(srow,scol);
			}
			break;
		}
		
		
		// Redrawn every playing frame, so any change made above shows at once.
		boardText.text = GetBoardString();
	}
	
	/// <summary>
	/// Toggles a flag. Placing one clears any unsure mark, keeping unsureCount in step, and lowers
	/// Supernovas. Removing one raises Supernovas back.
	/// </summary>
	void Flag(int row, int col)
	{
		Tile t = tiles[row,col];
		
		if(t.flagged)
		{
			t.flagged = false;
			t.unsured = false;
			NovaSweeperManager.instance.Supernovas+= 1;
		}
		else		
		{
			t.flagged = true;
			if(t.unsured)
				unsureCount--;
			t.unsured = false;
			NovaSweeperManager.instance.Supernovas-= 1;
		}
		NovaSweeperManager.instance.TurnOffCursors();
		CheckGameOver();
	}
	
	/// <summary>
	/// Toggles an unsure mark. If the cell was flagged, the flag's Supernovas decrement is undone,
	/// so the counter still matches the flags on the board.
	/// </summary>
	void Unsure(int row, int col)
	{
		Tile t = tiles[row,col];
		
		if(t.unsured)
		{
			t.flagged = false;
			t.unsured = false;
			unsureCount--;
		}
		else		
		{
			if(t.flagged)
				NovaSweeperManager.instance.Supernovas+= 1;
			t.flagged = false;
			t.unsured = true;
			unsureCount++;
		}
		NovaSweeperManager.instance.TurnOffCursors();
		CheckGameOver();
	}
	
	
	/// <summary>
	/// Steps a cell from plain to flagged to unsure and back to plain, adjusting Supernovas and
	/// unsureCount at each step. Three right clicks on a plain cell return it to plain with both
	/// counters where they began.
	/// </summary>
	void Cycle(int row, int col)
	{
		Tile t = tiles[row,col];
		
		if(t.flagged)
		{
			t.flagged = false;
			t.unsured = true;
			NovaSweeperManager.instance.Supernovas +=1;
			unsureCount++;
		}
		else if(t.unsured)
		{
			t.unsured = false;
			t.flagged = false;
			unsureCount--;
		}
		else
		{
			t.flagged = true;
			t.unsured = false;
			NovaSweeperManager.instance.Supernovas -= 1;
		}
		NovaSweeperManager.instance.TurnOffCursors();
		CheckGameOver();
	}
	
	/// <summary>
	/// Flagged or already revealed cells are left alone and return false. Revealing a nova returns
	/// true, and CheckGameOver then detects the loss.
	/// </summary>
	bool Reveal(int row, int col)
	{
		if(tiles[row,col].revealed || tiles[row,col].flagged)
	 		return false;
			
		if(tiles[row,col].unsured)
		{
			unsureCount--;
			tiles[row,col].unsured = false;
		}
			
		tiles[row,col].revealed = true;
		
		// Check for a nova
		if(tiles[row,col].hasNova)
		{
			return true;
		}
		
		// If we got here, then the user made a good move!
		CharacterManager.instance.MadeGoodMove();
		
		// If the tile is 0 around, we need to do some stuff
		if(tiles[row,col].adjacentNovas == 0)
		{
			// Flood fill
			Queue queue = new Queue(boardSize*boardSize);
			int count =0;
			
			queue.Enqueue (new Point(row,col));
			
			// Cleared again so that the first dequeue sees this cell as unrevealed and lets the
			// fill spread from it.
			tiles[row,col].revealed = false;
				
			ArrayList scratchTiles = new ArrayList(boardSize*boardSize);
			
			while(queue.Count > 0)
			{
				count++;
				
				// Caps the loop at boardSize cubed passes, 729 on a 9 by 9 board.
				if(count > boardSize*boardSize*boardSize)
				{
					Debug.Log("Reveal failsafe triggered!");
					break;
				}
				
				Point p = (Point) queue.Dequeue();
				
				// Only unrevealed zero cells spread. Numbered cells bordering the area are
				// revealed but stop the fill, and a cell queued twice is ignored after its first
				// visit.
				if(tiles[p.row,p.col].adjacentNovas == 0 && !tiles[p.row, p.col].revealed)
				{	// Spread it
					
					// Clamping keeps neighbours on the board. An out-of-range neighbour becomes a
					// cell on the edge, often the current one, which is then skipped as already
					// revealed.
					queue.Enqueue (new Point(p.row, Mathf.Clamp(p.col-1, 0, boardSize-1)));
					queue.Enqueue (new Point(p.row, Mathf.Clamp(p.col+1, 0, boardSize-1)));
					queue.Enqueue (new Point(Mathf.Clamp(p.row-1, 0, boardSize-1), p.col));
					queue.Enqueue (new Point(Mathf.Clamp(p.row+1, 0, boardSize-1), p.col));
					
					queue.Enqueue (new Point(Mathf.Clamp(p.row+1, 0, boardSize-1), Mathf.Clamp(p.col+1, 0, boardSize-1)));
					queue.Enqueue (new Point(Mathf.Clamp(p.row-1, 0, boardSize-1), Mathf.Clamp(p.col+1, 0, boardSize-1)));
					queue.Enqueue (new Point(Mathf.Clamp(p.row+1, 0, boardSize-1), Mathf.Clamp(p.col-1, 0, boardSize-1)));
					queue.Enqueue (new Point(Mathf.Clamp(p.row-1, 0, boardSize-1), Mathf.Clamp(p.col-1, 0, boardSize-1)));
					
					scratchTiles.Add(new Point(p.row, p.col));
				}
				
				// Every dequeued cell is revealed. Any unsure mark or flag on it is cleared and
				// its counter restored.
				tiles[p.row,p.col].revealed = true;
				if(tiles[p.row,p.col].unsured)
				{
					unsureCount--;
					tiles[p.row,p.col].unsured = false;
				}
				if(tiles[p.row,p.col].flagged)
				{
					NovaSweeperManager.instance.Supernovas+= 1;
					tiles[p.row,p.col].flagged = false;
				}
				
			} // End of while loop
			
			// Spawns one debris object per zero cell in the fill, placed 0.1 toward negative z
			// from the cell's centre.
			foreach(Point p in scratchTiles)
				Instantiate(debris, WorldPositionOfTile(p.row, p.col)-new Vector3(0,0,0.1f), Quaternion.identity);
			
			AudioSourcex.PlayCrumbAtTransform(debrisCrumb,Camera.main.transform);
			
		} // End of the if tile.adjacentNovas == 0
		
		return false;
	}
	
	/// <summary>
	/// Loses when any revealed cell holds a nova. Wins when Supernovas is zero, no unsure marks
	/// remain and every nova is flagged, or when every safe cell is revealed. Supernovas is the
	/// total minus flags placed, so zero with all novas flagged means no flag sits on a safe cell.
	/// Each outcome is sent to the manager and also started here as a coroutine of the same name.
	/// </summary>
	void CheckGameOver()
	{
		for(int i = 0; i < boardSize; i++)
		{
			for(int j = 0; j < boardSize; j++)
			{
				if(tiles[i,j].revealed && tiles[i,j].hasNova)
				{
					NovaSweeperManager.instance.gameObject.SendMessage("Lose");
					StartCoroutine("Lose");
				}
			
			}
			
		}
		
		bool win = false;
		
		if(NovaSweeperManager.instance.Supernovas == 0 && unsureCount == 0)
		{
			win = true;
			for(int i = 0; i < boardSize; i++)
			{
				for(int j = 0; j < boardSize; j++)
				{
					if(tiles[i,j].hasNova && !tiles[i,j].flagged)
						win = false;
				}
				
			}
		}
		
		//Check for win condition
		bool allDonePls = true;
		for(int i = 0; i < boardSize; i++)
		{
			for(int j = 0; j < boardSize; j++)
			{
				if(!tiles[i,j].revealed && !tiles[i,j].hasNova)
					allDonePls = false;
			}
		}
		
		if(win || allDonePls)
		{
			NovaSweeperManager.instance.gameObject.SendMessage("Win");
			StartCoroutine("Win");
		}
		
		
	}
	
	/// <summary>
	/// Switches every hidden nova to its revealed glyph and redraws; Win calls it first.
	/// </summary>
	void RevealNovas()
	{
		for(int i = 0; i < boardSize; i++)
		{
			for(int j = 0; j < boardSize; j++)
			{
				if(!tiles[i,j].revealed && tiles[i,j].hasNova)
				{
					tiles[i,j].revealed = true;
				}
			}
		}
		
		boardText.text = GetBoardString();
	}
	
	/// <summary>
	/// Fades the text from black to white over half a second with smoothstep easing, using unscaled
	/// time. It then shrinks the board, which takes about half a second from a scale of 1.
	/// </summary>
	IEnumerator Lose()
	{
		Transform canvas = transform;
		
		float time = 0;
		float period = 0.5f;
		
		Color fromColor = Color.black;
		Color toColor = Color.white;
		
		while(true)
		{
			time+= Time.unscaledDeltaTime;
			
			float t = Mathf.Clamp01(time/period);
			
			t = Mathf.SmoothStep(0.0f, 1.0f, t);
			
			boardText.font.material.color = Color.Lerp(fromColor, toColor, t);
			
			if(t >= 1.0f)
				break;
			 
			yield return null;
		}
		
		// Shrinks the board by 2 units per second, unscaled, until it collapses.
		while(canvas.transform.localScale.x > 0)
		{
			canvas.transform.localScale -= Time.unscaledDeltaTime*Vector3.one*2;
			
			yield return null;
		}
		
	}
	
	/// <summary>
	/// Flashes the text's emission five times, holding full white for 0.15 s and half grey for 0.1
	/// s. It then hides the text, waits a second, and fades in emission alpha on the background
	/// image and description over half a second.
	/// </summary>
	IEnumerator Win()
	{
		// Reveal all of the novas
		RevealNovas();
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(1.0f,1.0f,1.0f,1.0f));
		
		yield return new WaitForSeconds(0.15f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));
		
		yield return new WaitForSeconds(0.1f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(1.0f,1.0f,1.0f,1.0f));
		
		yield return new WaitForSeconds(0.15f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));
		
		yield return new WaitForSeconds(0.1f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(1.0f,1.0f,1.0f,1.0f));
		
		yield return new WaitForSeconds(0.15f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));
		
		yield return new WaitForSeconds(0.1f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(1.0f,1.0f,1.0f,1.0f));
		
		yield return new WaitForSeconds(0.15f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));
		
		yield return new WaitForSeconds(0.1f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(1.0f,1.0f,1.0f,1.0f));
		
		yield return new WaitForSeconds(0.15f);
		
		boardText.font.material.color = Color.black;
		boardText.font.material.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));
		
		yield return new WaitForSeconds(0.1f);
		
		boardText.font.material.color = new Color(0,0,0,0.0f);
		boardText.font.material.SetColor("_Emission", new Color(0.5F,0.5F,0.5F,0.0f));

		yield return new WaitForSeconds(1.0f);
		
		
		
		float period = 0.5f;
		float time = 0;
		
		Color fromColor = new Color(0,0,0,0.0f);
		Color toColor = Color.black;
		
		while(true)
		{
			time+= Time.unscaledDeltaTime;
			
			float t = Mathf.Clamp01(time/period);
			
			t = Mathf.SmoothStep(0.0f, 1.0f, t);
			
			backgroundImage.material.SetColor("_Emission", new Color(1.0f,1.0f,1.0f,t));

			backgroundDescriptionMaterial.SetColor("_Emission", new Color(1.0f,1.0f,1.0f,t));
			backgroundDescription.color = new Color(1.0f,1.0f,1.0f,t);
			
			if(t >= 1.0f)
				break;
			 
			yield return null;
		}
		
	}
	
	/// <summary>
	/// Returns the fraction of cells that are settled: safe cells revealed plus novas flagged while
	/// still hidden. On a 9 by 9 board with 20 safe cells revealed and 10 novas flagged, that is
	/// 30/81, about 0.37.
	/// </summary>
	public float PercentageRevealed()
	{
		int total = boardSize*boardSize;
		int revealed = 0;
		
		for(int i = 0; i < boardSize; i++)
		{
			for(int j = 0; j < boardSize; j++)
			{
				if(!tiles[i,j].revealed && tiles[i,j].hasNova && tiles[i,j].flagged ||
					tiles[i,j].revealed && !tiles[i,j].hasNova)
				{
					revealed++;
				}
			}
			
		}
		
		return ((float)revealed)/(float)total;
	}
	
	// Needs to have a string for every row, plus a new line at the end of every row
	string GetBoardString()
	{
		// Each row takes boardSize glyphs and a newline, so this capacity covers the whole string.
		StringBuilder board = new StringBuilder(boardSize*boardSize + boardSize*2);
		
		if(boardCreated)
		{
			for(int i = 0; i < boardSize; i++)
			{
				for(int j = 0; j < boardSize; j++)
				{
					board.Append( tiles[i,j].ToString() );
				}
				board.Append("\n");
			}
		}
		else
		{
			// PadLeft puts ":" in front of the newline up to boardSize+1 characters. On a 9 board
			// each row is nine ":" and a newline, the same glyph a plain hidden Tile gives.
			string temp = "\n";
			temp = temp.PadLeft(boardSize+1,":"[0]);
			for(int i= 0; i < boardSize; i++)
				board.Append(temp);
		}
		
		return board.ToString();
	}
	
	void HandleMouseMovement()
	{
		// are you on the board? where on the board are you?
		Vector3 viewportCoordinates = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		
		// Skips the mapping when the mouse has not moved, keeping the last srow and scol.
		if(lastMousePosition == viewportCoordinates)
		return;
		
		Vector3 ur = Camera.main.WorldToViewportPoint(upperRightCorner.position);
		Vector3 ll = Camera.main.WorldToViewportPoint(lowerLeftCorner.position);
		
		// The point of the mouse, relative to the lower left corner
		Vector3 adjustedMouse = (viewportCoordinates - ll)*((float)boardSize);
		
		// The width and height of the board
		Vector3 extents = ur-ll;
		
		// Transformed from [0/min, 1/max] to [0/min, width/height]
		adjustedMouse = new Vector3(adjustedMouse.x/extents.x, adjustedMouse.y/extents.y, 0);
		
		// Negative values are set to -1 explicitly because an int cast truncates toward zero and
		// would turn -0.5 into column 0. Positions past the board give indices of boardSize or
		// more, which WithinBoard rejects.
		if(adjustedMouse.x < 0) // then we are off to the left
			scol = -1;
		else
			scol = (int) (adjustedMouse.x);
		
		if(adjustedMouse.y < 0) // then we are off the bottom
			srow = -1;
		else
			srow = (boardSize-1) - (int)(adjustedMouse.y);
		
		lastMousePosition = viewportCoordinates;	
	}
	
	/// <summary>
	/// Inverse of the mouse mapping: it flips the row to count from the bottom and returns the
	/// cell's centre. For row 0, col 0 on a 9 board the flipped row is 8. That gives x at ll plus
	/// half a cell and y at ll plus 8.5 cells, the top-left cell's centre, at the lower-left
	/// corner's z.
	/// </summary>
	public Vector3 WorldPositionOfTile(int row, int col)
	{
		row = boardSize - 1 - row;
		
		Vector3 ur = upperRightCorner.position;
		Vector3 ll = lowerLeftCorner.position;
		
		Vector3 increments = (ur-ll)*(1.0f/boardSize);
		
		Vector3 worldPos = new Vector3(ll.x+(increments.x*col)+increments.x*0.5f,
			ll.y+increments.y*row+(increments.y*0.5f),
			ll.z);
		return worldPos;
	}
}
