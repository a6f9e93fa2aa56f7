/// <summary>
/// String helpers.
/// </summary>
public static class Stringx
{
	// Wraps text into lines of at most width characters, breaking at the last space that fits,
	// or inside a word longer than a line.
	public static string FormatString(string text, int width)
	{
		string result = "";
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string rest = lines[i];
			while (rest.Length > width)
			{
				int cut = rest.LastIndexOf(' ', width);
				if (cut <= 0)
					cut = width;
				result += rest.Substring(0, cut) + "\n";
				rest = rest.Substring(cut).TrimStart(' ');
			}
			result += rest + (i < lines.Length - 1 ? "\n" : "");
		}
		return result;
	}
}
