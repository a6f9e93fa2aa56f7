/// <summary>
/// What "MoveTo" asks of an InterpolatedMovement: go from the place named from (null: where the
/// object is) to the place named to, over time seconds after delay seconds, eased by
/// interpolation. movePosition and moveScale say whether the position and the scale follow.
/// </summary>
public class MovementData
{
	public string from;
	public string to;
	public float time;
	public InterpolationType interpolation;
	public float delay;
	public bool movePosition;
	public bool moveScale;

	public MovementData(string from, string to, float time, InterpolationType interpolation, float delay = 0, bool movePosition = true, bool moveScale = false)
	{
		this.from = from;
		this.to = to;
		this.time = time;
		this.interpolation = interpolation;
		this.delay = delay;
		this.movePosition = movePosition;
		this.moveScale = moveScale;
	}
}
