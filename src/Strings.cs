using System.Text;

public static class Strings
{
	/// Wraps text at word boundaries into lines of at most width characters (longer words stay whole).
	public static string AlignText(string text, int width, out int lines)
	{
		StringBuilder result = new StringBuilder();
		lines = 1;
		int lineLength = 0;
		foreach (string paragraph in text.Split('\n'))
		{
			if (result.Length > 0)
			{
				result.Append('\n');
				lines++;
				lineLength = 0;
			}
			foreach (string word in paragraph.Split(' '))
			{
				if (lineLength > 0 && lineLength + 1 + word.Length > width)
				{
					result.Append('\n');
					lines++;
					lineLength = 0;
				}
				else if (lineLength > 0)
				{
					result.Append(' ');
					lineLength++;
				}
				result.Append(word);
				lineLength += word.Length;
			}
		}
		return result.ToString();
	}
}
