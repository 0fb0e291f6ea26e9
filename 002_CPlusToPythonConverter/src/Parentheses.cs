/// <summary>
/// Matching of brackets within one line. The bracket at the given index decides the pair, so
/// "(", "[", "{" and "&lt;" all work; brackets in literals and comments are not counted.
/// </summary>
internal static class Parentheses
{
	/// <summary>
	/// The text between the bracket at open and its match, or "" when it has none.
	/// </summary>
	public static string Inner(string text, int open)
	{
		int close = FindClosing(text, open);
		if (close < 0)
		{
			return "";
		}
		return Inner(text, open, close);
	}

	public static string Inner(string text, int open, int close)
	{
		return text.Substring(open + 1, close - open - 1);
	}

	/// <summary>
	/// Index of the bracket that closes the one at open, or -1.
	/// </summary>
	public static int FindClosing(string text, int open)
	{
		if (open < 0 || open >= text.Length)
		{
			return -1;
		}
		char opening = text[open];
		char closing = Partner(opening);
		int[] kinds = LineTools.CharacterKinds(text);
		int depth = 0;
		for (int i = open; i < text.Length; i++)
		{
			if (kinds[i] != LineTools.CodeCharacter)
			{
				continue;
			}
			if (text[i] == opening)
			{
				depth++;
			}
			else if (text[i] == closing && --depth == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index of the bracket that opens the one at close, or -1.
	/// </summary>
	public static int FindOpening(string text, int close)
	{
		if (close < 0 || close >= text.Length)
		{
			return -1;
		}
		char closing = text[close];
		char opening = Partner(closing);
		int[] kinds = LineTools.CharacterKinds(text);
		int depth = 0;
		for (int i = close; i >= 0; i--)
		{
			if (kinds[i] != LineTools.CodeCharacter)
			{
				continue;
			}
			if (text[i] == closing)
			{
				depth++;
			}
			else if (text[i] == opening && --depth == 0)
			{
				return i;
			}
		}
		return -1;
	}

	private static char Partner(char bracket)
	{
		switch (bracket)
		{
		case '(':
			return ')';
		case ')':
			return '(';
		case '[':
			return ']';
		case ']':
			return '[';
		case '{':
			return '}';
		case '}':
			return '{';
		case '<':
			return '>';
		case '>':
			return '<';
		default:
			return bracket;
		}
	}
}
