using UnityEngine;
using System.Collections;

/// <summary>
/// A ball on the Reaction board, at one of the four sizes in ReactionManager.ballPrefabs. A click
/// or a particle grows it to the next size; at the largest size it bursts instead and sends four
/// particles along its row and column.
/// </summary>
public class ReactionBall : MonoBehaviour
{
	public int					size;//				this ball's index in ReactionManager.ballPrefabs
	public Transform			particlePrefab;
	public float				stepTime = 0.1f;//	seconds a particle takes to cross one cell
	private Transform[]			particles;

	void OnMouseDown ()
	{
		// A burst ball has left the ball sack for the Drop Sack, so it takes no more clicks.
		if (StateManager.instance.State == States.Playing && transform.parent == ReactionManager.instance.ballSack) {
			ReactionManager.instance.Shots++;
			ReactionManager.instance.TotalShots++;
			Grow ();
		}
	}

	void Grow ()
	{
		ReactionManager manager = ReactionManager.instance;
		if (size < manager.ballPrefabs.Length - 1) {
			ReactionBall grown = Instantiate (manager.ballPrefabs[size + 1], transform.position, transform.rotation) as ReactionBall;
			grown.transform.parent = manager.ballSack;
			grown.transform.localPosition = transform.localPosition;
			// The old ball leaves the sack at once, so a particle arriving later in this frame
			// finds the grown one.
			transform.parent = null;
			Destroy (gameObject);
		} else {
			// Started by name so Destroy can stop it by name.
			StartCoroutine ("Burst");
		}
	}

	IEnumerator Burst ()
	{
		ReactionManager manager = ReactionManager.instance;
		float spacing = manager.Spacing;
		// Cells sit at (column * spacing, row * -spacing) in the ball sack, as LoadBoard puts them.
		int row = Mathf.RoundToInt (transform.localPosition.y / -spacing);
		int column = Mathf.RoundToInt (transform.localPosition.x / spacing);
		manager.BallCount--;
		transform.parent = manager.DropSack;
		transform.localPosition = Vector3.zero;

		// Up, down, left and right.
		int[] rowSteps = { -1, 1, 0, 0 };
		int[] columnSteps = { 0, 0, -1, 1 };
		particles = new Transform[4];
		for (int i = 0; i < 4; i++) {
			particles[i] = Instantiate (particlePrefab) as Transform;
			particles[i].parent = manager.ballSack;
			particles[i].localPosition = new Vector3 (column * spacing, row * -spacing, 0);
		}

		bool travelling = true;
		for (int step = 1; travelling; step++) {
			yield return new WaitForSeconds (stepTime);
			travelling = false;
			for (int i = 0; i < 4; i++) {
				if (particles[i] == null) {
					continue;
				}
				int r = row + rowSteps[i] * step;
				int c = column + columnSteps[i] * step;
				if (r < 0 || r >= ReactionLevelManager.boardSize || c < 0 || c >= ReactionLevelManager.boardSize) {
					Destroy (particles[i].gameObject);
					particles[i] = null;
					continue;
				}
				particles[i].localPosition = new Vector3 (c * spacing, r * -spacing, 0);
				ReactionBall ball = BallAt (particles[i].localPosition, spacing);
				if (ball) {
					Destroy (particles[i].gameObject);
					particles[i] = null;
					ball.Grow ();
				} else {
					travelling = true;
				}
			}
		}

		// Leaving the Drop Sack before the check lets the last of several bursts ending in one
		// frame see it empty.
		transform.parent = null;
		Destroy (gameObject);
		if (manager.BallCount == 0 && manager.DropSack.childCount == 0) {
			manager.StartCoroutine ("LevelComplete");
		}
	}

	ReactionBall BallAt (Vector3 position, float spacing)
	{
		foreach (Transform child in ReactionManager.instance.ballSack) {
			ReactionBall ball = child.GetComponent (typeof(ReactionBall)) as ReactionBall;
			if (ball && (child.localPosition - position).magnitude < spacing / 2) {
				return ball;
			}
		}
		return null;
	}

	/// <summary>
	/// Sent by ReactionManager to the Drop Sack's children: ends the burst and its particles at once.
	/// </summary>
	void Destroy ()
	{
		StopCoroutine ("Burst");
		if (particles != null) {
			foreach (Transform particle in particles) {
				if (particle) {
					Destroy (particle.gameObject);
				}
			}
		}
		Destroy (gameObject);
	}
}
