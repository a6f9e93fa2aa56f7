using UnityEngine;

public class PlanetRotation : MonoBehaviour {
	public Vector3 rotVector;
	public float magnitude;
	// Update is called once per frame
	void Update () {
		// rotVector times magnitude gives degrees per second per axis, scaled by frame time.
		transform.Rotate(rotVector * (magnitude * Time.deltaTime));
	}
}
