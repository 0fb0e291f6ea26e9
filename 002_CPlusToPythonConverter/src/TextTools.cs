using System;
using System.Text;

/// <summary>
/// Plain ordinal text tests; unlike LineTools they do not look at literals or comments.
/// </summary>
internal static class TextTools
{
	public static bool StartsWith(string text, string value)
	{
		return text.StartsWith(value, StringComparison.Ordinal);
	}

	/// <summary>
	/// Whether the last character that is not whitespace is c.
	/// </summary>
	public static bool EndsWith(string text, char c)
	{
		for (int i = text.Length - 1; i >= 0; i--)
		{
			if (!char.IsWhiteSpace(text[i]))
			{
				return text[i] == c;
			}
		}
		return false;
	}

	public static bool EndsWithText(string text, string value)
	{
		return text.EndsWith(value, StringComparison.Ordinal);
	}

	public static int IndexOf(string text, string value)
	{
		return text.IndexOf(value, StringComparison.Ordinal);
	}

	public static int IndexOf(string text, string value, int start)
	{
		if (start >= text.Length)
		{
			return -1;
		}
		return text.IndexOf(value, Math.Max(start, 0), StringComparison.Ordinal);
	}

	/// <summary>
	/// The text with every whitespace character removed, so "catch ( ... )" gives "catch(...)".
	/// </summary>
	public static string RemoveSpaces(string text)
	{
		StringBuilder result = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (!char.IsWhiteSpace(c))
			{
				result.Append(c);
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Index of the last whole-word occurrence of word that ends at or before start.
	/// </summary>
	public static int LastIndexOfWord(string text, string word, int start)
	{
		if (string.IsNullOrEmpty(word))
		{
			return -1;
		}
		int last = Math.Min(start, text.Length - 1) - word.Length + 1;
		for (int i = last; i >= 0; i--)
		{
			if (string.CompareOrdinal(text, i, word, 0, word.Length) == 0
				&& (i == 0 || !LineTools.IsWordCharacter(text[i - 1]))
				&& (i + word.Length == text.Length || !LineTools.IsWordCharacter(text[i + word.Length])))
			{
				return i;
			}
		}
		return -1;
	}
}
