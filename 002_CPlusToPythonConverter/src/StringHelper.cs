using System;
using System.Text;

/// <summary>
/// Text operations used by the declaration conversion that the line and text tools do not hold:
/// counting, repeating, replacing every occurrence and collapsing spaces.
/// </summary>
internal static class StringHelper
{
	/// <summary>
	/// Counts the non-overlapping occurrences of text in s.
	/// </summary>
	public static int CountOccurrences(string s, string text)
	{
		if (text.Length == 0)
		{
			return 0;
		}
		int count = 0;
		int index = 0;
		while ((index = s.IndexOf(text, index, StringComparison.Ordinal)) > -1)
		{
			count++;
			index += text.Length;
		}
		return count;
	}

	public static int CountChar(string s, char c)
	{
		int count = 0;
		foreach (char ch in s)
		{
			if (ch == c)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts how many times c repeats from start onward, for example 2 for "**p" at 0.
	/// </summary>
	public static int CountRun(string s, char c, int start)
	{
		int count = 0;
		for (int i = start; i < s.Length && s[i] == c; i++)
		{
			count++;
		}
		return count;
	}

	public static string Repeat(int count, string text)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < count; i++)
		{
			result.Append(text);
		}
		return result.ToString();
	}

	/// <summary>
	/// True when the whole text, trimmed, is one string literal such as "abc" or L"abc".
	/// </summary>
	public static bool IsStringLiteral(string s)
	{
		string text = s.Trim();
		int start = text.IndexOf('"');
		if (start < 0 || start > 2 || text.Length < start + 2 || text[text.Length - 1] != '"')
		{
			return false;
		}
		for (int i = 0; i < start; i++)
		{
			if (!char.IsLetterOrDigit(text[i]))
			{
				return false;
			}
		}
		for (int i = start + 1; i < text.Length - 1; i++)
		{
			if (text[i] == '\\')
			{
				i++;
			}
			else if (text[i] == '"')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Replaces every occurrence of oldText. codeOnly leaves string and char literals alone,
	/// wholeWord matches only where no identifier character touches the match, and
	/// caseSensitive chooses an ordinal or case-insensitive comparison.
	/// </summary>
	public static string Replace(string s, string oldText, string newText, bool codeOnly, bool wholeWord, bool caseSensitive)
	{
		if (oldText.Length == 0 || s.Length < oldText.Length)
		{
			return s;
		}
		StringBuilder result = new StringBuilder();
		char quote = '\0';
		int i = 0;
		while (i < s.Length)
		{
			char c = s[i];
			if (codeOnly && quote != '\0')
			{
				result.Append(c);
				if (c == '\\' && i + 1 < s.Length)
				{
					result.Append(s[i + 1]);
					i += 2;
					continue;
				}
				if (c == quote)
				{
					quote = '\0';
				}
				i++;
				continue;
			}
			if (LineTools.HasAt(s, i, oldText, false, !wholeWord, caseSensitive))
			{
				result.Append(newText);
				i += oldText.Length;
				continue;
			}
			if (codeOnly && (c == '"' || c == '\''))
			{
				quote = c;
			}
			result.Append(c);
			i++;
		}
		return result.ToString();
	}

	/// <summary>
	/// Collapses runs of spaces and tabs after the indentation into one space, outside string and
	/// char literals, drops a space directly before '[' and trims the end.
	/// </summary>
	public static void CollapseSpaces(ref string s)
	{
		int start = 0;
		while (start < s.Length && (s[start] == ' ' || s[start] == '\t'))
		{
			start++;
		}
		StringBuilder result = new StringBuilder(s.Substring(0, start));
		char quote = '\0';
		for (int i = start; i < s.Length; i++)
		{
			char c = s[i];
			if (quote != '\0')
			{
				result.Append(c);
				if (c == '\\' && i + 1 < s.Length)
				{
					result.Append(s[++i]);
				}
				else if (c == quote)
				{
					quote = '\0';
				}
				continue;
			}
			if (c == '"' || c == '\'')
			{
				quote = c;
				result.Append(c);
				continue;
			}
			if (c == ' ' || c == '\t')
			{
				int next = i;
				while (next < s.Length && (s[next] == ' ' || s[next] == '\t'))
				{
					next++;
				}
				if (next < s.Length && s[next] != '[')
				{
					result.Append(' ');
				}
				i = next - 1;
				continue;
			}
			result.Append(c);
		}
		s = result.ToString();
	}

	/// <summary>
	/// Removes the space at index, if there is one.
	/// </summary>
	public static void RemoveSpaceAt(ref string s, int index)
	{
		if (index > -1 && index < s.Length && s[index] == ' ')
		{
			s = s.Remove(index, 1);
		}
	}

	public static bool StartsWithChar(string s, char c)
	{
		return s.Length > 0 && s[0] == c;
	}
}
