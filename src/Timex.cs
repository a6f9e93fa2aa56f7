/// <summary>
/// Time helpers.
/// </summary>
public static class Timex
{
	// Seconds as minutes and whole seconds, "mm:ss": 75.9 gives "01:15".
	public static string FormatTime(float time)
	{
		int seconds = (int)time;
		return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
	}
}
