/// <summary>
/// Picks single identifiers (letters, digits and underscores) out of a line.
/// </summary>
internal static class IdentifierTools
{
	/// <summary>
	/// The identifier at the first non-space character at or after start, or "" if something other
	/// than an identifier stands there.
	/// </summary>
	public static string FirstWord(string text, int start)
	{
		int i = start < 0 ? 0 : start;
		while (i < text.Length && char.IsWhiteSpace(text[i]))
		{
			i++;
		}
		return WordFrom(text, i);
	}

	/// <summary>
	/// The last identifier that ends at or before end (-1 for the end of the text). Anything else
	/// after it, such as "&amp;", "[]" or spaces, is passed over: "A::B" gives "B", "int x[]" gives
	/// "x".
	/// </summary>
	public static string LastWord(string text, int end)
	{
		int i = (end < 0 || end >= text.Length) ? text.Length - 1 : end;
		while (i >= 0 && !LineTools.IsWordCharacter(text[i]))
		{
			i--;
		}
		return WordEndingAt(text, i);
	}

	/// <summary>
	/// The identifier at the first non-space character at or after start.
	/// </summary>
	public static string WordAfter(string text, int start)
	{
		return FirstWord(text, start);
	}

	/// <summary>
	/// The identifier that ends at the last non-space character at or before end, or "" if that
	/// character does not end an identifier.
	/// </summary>
	public static string WordBefore(string text, int end)
	{
		int i = end >= text.Length ? text.Length - 1 : end;
		while (i >= 0 && char.IsWhiteSpace(text[i]))
		{
			i--;
		}
		return WordEndingAt(text, i);
	}

	private static string WordFrom(string text, int start)
	{
		int end = start;
		while (end < text.Length && LineTools.IsWordCharacter(text[end]))
		{
			end++;
		}
		return text.Substring(start, end - start);
	}

	private static string WordEndingAt(string text, int end)
	{
		if (end < 0 || !LineTools.IsWordCharacter(text[end]))
		{
			return "";
		}
		int start = end;
		while (start > 0 && LineTools.IsWordCharacter(text[start - 1]))
		{
			start--;
		}
		return text.Substring(start, end - start + 1);
	}
}
