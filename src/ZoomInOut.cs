using UnityEngine;

/// <summary>
/// "Zoom" true scales the object from its out scale to its in scale over zoomTime, false scales
/// it back; m_IsZooming stays true until it is done.
/// </summary>
public class ZoomInOut : MonoBehaviour
{
	public Vector3 outScale;
	public Vector3 inScale = Vector3.one;
	public float zoomTime = 1.0f;
	public bool m_IsZooming = false;

	Vector3 from;
	Vector3 to;
	float elapsed;

	void Zoom(bool zoomIn)
	{
		from = zoomIn ? outScale : inScale;
		to = zoomIn ? inScale : outScale;
		transform.localScale = from;
		elapsed = 0;
		m_IsZooming = true;
	}

	void Update()
	{
		if (!m_IsZooming)
			return;
		elapsed += Time.deltaTime;
		if (elapsed >= zoomTime)
		{
			transform.localScale = to;
			m_IsZooming = false;
		}
		else
			transform.localScale = Vector3x.Sinerp(from, to, elapsed / zoomTime);
	}
}
