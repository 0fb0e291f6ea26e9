/// <summary>
/// Bracket questions beyond single pairs: a run of adjacent square-bracket groups, and whether
/// a position lies inside a pair of a given kind.
/// </summary>
internal static class Brackets
{
	/// <summary>
	/// For adjacent groups such as "[2][3]", the index of the last ']' of the run that starts
	/// at open, or -1.
	/// </summary>
	public static int FindLastClosingSquare(string text, int open)
	{
		int close = Parentheses.FindClosing(text, open);
		while (close > -1)
		{
			int next = close + 1;
			while (next < text.Length && text[next] == ' ')
			{
				next++;
			}
			if (next >= text.Length || text[next] != '[')
			{
				break;
			}
			int nextClose = Parentheses.FindClosing(text, next);
			if (nextClose == -1)
			{
				break;
			}
			close = nextClose;
		}
		return close;
	}

	/// <summary>
	/// True when index lies inside a pair of brackets of the given kind.
	/// </summary>
	public static bool IsInside(string text, int index, BracketType type)
	{
		char opening = OpeningFor(type);
		if (opening == '\0')
		{
			return false;
		}
		for (int i = index - 1; i >= 0; i--)
		{
			if (text[i] == opening)
			{
				int close = Parentheses.FindClosing(text, i);
				if (close == -1 || close > index)
				{
					return true;
				}
			}
		}
		return false;
	}

	private static char OpeningFor(BracketType type)
	{
		switch (type)
		{
			case BracketType.Round:
				return '(';
			case BracketType.Square:
				return '[';
			case BracketType.Curly:
				return '{';
			case BracketType.Angle:
				return '<';
			default:
				return '\0';
		}
	}
}
