using System.Collections.Generic;

/// <summary>
/// Reads type expressions out of a line of C++ code, and finds lines by their start.
/// </summary>
internal static class Tokens
{
	private static readonly string[] TypePrefixWords = { "unsigned", "signed", "long", "short", "const", "struct", "class", "enum", "typename" };

	/// <summary>
	/// The type that starts after index, with its qualifiers, template arguments and a
	/// following argument list, for example "Foo&lt;int&gt;(1, 2)" in "new Foo&lt;int&gt;(1, 2);".
	/// </summary>
	public static string GetTypeAfter(string line, int index, TokenOptions options)
	{
		int start = index;
		while (start < line.Length && char.IsWhiteSpace(line[start]))
		{
			start++;
		}
		int end = start;
		while (end < line.Length)
		{
			char c = line[end];
			if (LineTools.IsWordCharacter(c) || c == '.' || (c == ':' && end + 1 < line.Length && line[end + 1] == ':'))
			{
				end += (c == ':') ? 2 : 1;
			}
			else if (c == '<' || c == '(')
			{
				int close = Parentheses.FindClosing(line, end);
				if (close == -1)
				{
					break;
				}
				end = close + 1;
				if (c == '(')
				{
					break;
				}
			}
			else if (c == ' ' && end + 1 < line.Length && (line[end + 1] == '<' || line[end + 1] == '('))
			{
				end++;
			}
			else
			{
				break;
			}
		}
		return line.Substring(start, end - start).Trim();
	}

	/// <summary>
	/// The type that ends just before index, such as "unsigned int" or "vector&lt;int&gt;" before a
	/// method name.
	/// </summary>
	public static string GetTypeBefore(string line, int index, TokenOptions options)
	{
		int end = index - 1;
		while (end >= 0 && char.IsWhiteSpace(line[end]))
		{
			end--;
		}
		int start = ReadTypeBackward(line, end);
		if (start > end)
		{
			return "";
		}
		// Words such as "unsigned" or "long" in front of the type belong to it.
		while (true)
		{
			string previousWord = IdentifierTools.WordBefore(line, start - 1);
			if (previousWord.Length == 0 || System.Array.IndexOf(TypePrefixWords, previousWord) < 0)
			{
				break;
			}
			start = line.LastIndexOf(previousWord, start - 1, System.StringComparison.Ordinal);
		}
		return line.Substring(start, end - start + 1);
	}

	/// <summary>
	/// Splits "Foo&lt;int&gt;*" into "Foo", "&lt;int&gt;" and "*".
	/// </summary>
	public static void SplitType(string type, out string baseType, out string templateArguments, out string pointerType)
	{
		string text = type.Trim();
		int pointerStart = text.Length;
		while (pointerStart > 0 && (text[pointerStart - 1] == '*' || text[pointerStart - 1] == '&' || text[pointerStart - 1] == ' ' || text[pointerStart - 1] == ']' || text[pointerStart - 1] == '['))
		{
			pointerStart--;
		}
		pointerType = text.Substring(pointerStart).Replace(" ", "");
		text = text.Substring(0, pointerStart).TrimEnd();
		int angle = text.IndexOf('<');
		if (angle > -1)
		{
			templateArguments = text.Substring(angle);
			baseType = text.Substring(0, angle).TrimEnd();
		}
		else
		{
			templateArguments = "";
			baseType = text;
		}
	}

	/// <summary>
	/// Looks for a line that starts with text (after its indentation when skipIndent is true, or
	/// equals it when wholeLine is true) among count lines from start.
	/// </summary>
	public static bool FindLine(List<string> lines, string text, int start, int count, bool skipIndent, bool wholeLine, out int foundIndex)
	{
		for (int i = start; i < lines.Count && i < start + count; i++)
		{
			string candidate = skipIndent ? lines[i].TrimStart() : lines[i];
			if (wholeLine ? candidate.TrimEnd() == text : candidate.StartsWith(text, System.StringComparison.Ordinal))
			{
				foundIndex = i;
				return true;
			}
		}
		foundIndex = -1;
		return false;
	}

	private static int ReadTypeBackward(string line, int end)
	{
		int i = end;
		while (i >= 0)
		{
			char c = line[i];
			if (c == '>')
			{
				int open = Parentheses.FindOpening(line, i);
				if (open == -1)
				{
					break;
				}
				i = open - 1;
				while (i >= 0 && line[i] == ' ')
				{
					i--;
				}
			}
			else if (LineTools.IsWordCharacter(c) || c == '.' || c == ':' || c == '*' || c == '&')
			{
				i--;
			}
			else
			{
				break;
			}
		}
		return i + 1;
	}
}
