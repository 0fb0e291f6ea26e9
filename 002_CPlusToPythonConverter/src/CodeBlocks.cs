using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Works on the brace blocks of the source lines: finding a body, searching lines inside it and
/// removing its braces.
/// </summary>
internal static class CodeBlocks
{
	/// <summary>
	/// Whether the body of the function whose header is on line start uses the name; a header
	/// with no body (a prototype) counts as using it.
	/// </summary>
	public static bool BodyUses(List<string> lines, int start, string name)
	{
		int open, close;
		if (!FindBody(lines, start, out open, out close))
		{
			return true;
		}
		for (int i = open; i <= close; i++)
		{
			string code = CodeOf(lines[i]);
			if (Regex.IsMatch(i == open ? code.Substring(code.IndexOf('{')) : code, @"\b" + Regex.Escape(name) + @"\b"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds the body that starts at the first '{' on or after line start: open is the line with
	/// that brace and close the line with the matching '}'.
	/// </summary>
	public static bool FindBody(List<string> lines, int start, out int open, out int close)
	{
		open = -1;
		close = -1;
		int depth = 0;
		for (int i = start; i < lines.Count; i++)
		{
			string code = CodeOf(lines[i]);
			foreach (char c in code)
			{
				if (c == '{')
				{
					if (open == -1)
					{
						open = i;
					}
					depth++;
				}
				else if (c == '}' && open > -1)
				{
					depth--;
					if (depth == 0)
					{
						close = i;
						return true;
					}
				}
			}
			// A statement that ends before any brace opens means there is no body to look in.
			if (open == -1 && code.TrimEnd().EndsWith(";"))
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks for the first line from start that holds text: at its start (after indentation) when
	/// atLineStart is true, otherwise anywhere. The search stays in the block it starts in and
	/// stops early at a line starting with stopText when one is given. Trailing comments are
	/// searched only when searchComments is true.
	/// </summary>
	public static bool FindLine(List<string> lines, string text, int start, bool atLineStart, bool wholeWord, out int foundIndex, string stopText, bool searchComments)
	{
		return FindLine(lines, new string[] { text }, start, atLineStart, wholeWord, out foundIndex, searchComments, stopText);
	}

	/// <summary>
	/// Looks for the first line from start that holds any of the texts, within the block that
	/// begins at start: the search ends at the '}' that closes it.
	/// </summary>
	public static bool FindLine(List<string> lines, string[] texts, int start, bool atLineStart, bool wholeWord, out int foundIndex, bool searchComments)
	{
		return FindLine(lines, texts, start, atLineStart, wholeWord, out foundIndex, searchComments, "");
	}

	public static bool IsBlockEnd(string trimmedLine)
	{
		return trimmedLine.StartsWith("}");
	}

	/// <summary>
	/// Removes the braces of the block that opens on or after line start. A brace that stands
	/// alone on its line leaves an "ignore" line behind.
	/// </summary>
	public static void RemoveBraces(List<string> lines, int start)
	{
		int open, close;
		if (!FindBody(lines, start, out open, out close))
		{
			return;
		}
		RemoveBrace(lines, close, '}', true);
		RemoveBrace(lines, open, '{', false);
	}

	/// <summary>
	/// A lambda with a statement body cannot stay an expression. A lambda that initializes a
	/// variable, as in "auto f = (int a)", becomes a local function "def f(a):" whose body is the
	/// block that follows; the braces of that block are then plain block braces.
	/// </summary>
	public static void ConvertBlockLambda(ref string line, List<string> lines, int lineIndex)
	{
		Match declaration = Regex.Match(line, @"^(\s*)(?:[\w:<>,\s]+?\s+)?(\w+)\s*=\s*\(([^)]*)\)\s*(?:mutable\s*)?;?\s*$");
		if (!declaration.Success)
		{
			return;
		}
		List<string> names = new List<string>();
		foreach (string parameter in LineTools.SplitOutsideBrackets(declaration.Groups[3].Value, ',', false))
		{
			string name = IdentifierTools.LastWord(parameter.Trim(), -1);
			if (name.Length > 0)
			{
				names.Add(name);
			}
		}
		line = declaration.Groups[1].Value + "def " + declaration.Groups[2].Value + "(" + string.Join(", ", names) + "):";
	}

	public static bool IsLocalDef(string line)
	{
		return Regex.IsMatch(line, @"^\s*def \w+\([\w, ]*\):$");
	}

	private static bool FindLine(List<string> lines, string[] texts, int start, bool atLineStart, bool wholeWord, out int foundIndex, bool searchComments, string stopText)
	{
		int depth = 0;
		for (int i = start; i < lines.Count; i++)
		{
			string code = CodeOf(lines[i]);
			string trimmed = searchComments ? lines[i].Trim() : code.Trim();
			if (stopText.Length > 0 && trimmed.StartsWith(stopText))
			{
				break;
			}
			foreach (string text in texts)
			{
				if (Matches(trimmed, text, atLineStart, wholeWord))
				{
					foundIndex = i;
					return true;
				}
			}
			foreach (char c in code)
			{
				if (c == '{')
				{
					depth++;
				}
				else if (c == '}')
				{
					depth--;
				}
			}
			if (depth <= 0 && code.IndexOf('}') > -1)
			{
				break;
			}
		}
		foundIndex = -1;
		return false;
	}

	private static bool Matches(string code, string text, bool atLineStart, bool wholeWord)
	{
		int index = 0;
		while ((index = code.IndexOf(text, index, System.StringComparison.Ordinal)) > -1)
		{
			bool startOk = !wholeWord || index == 0 || !(LineTools.IsWordCharacter(code[index - 1]) || code[index - 1] == '.' || code[index - 1] == '>');
			int after = index + text.Length;
			// "x =" must not match the comparison "x ==".
			bool endOk = !text.EndsWith("=") || after >= code.Length || code[after] != '=';
			if (startOk && endOk && (!atLineStart || index == 0))
			{
				return true;
			}
			if (atLineStart)
			{
				return false;
			}
			index++;
		}
		return false;
	}

	private static void RemoveBrace(List<string> lines, int lineIndex, char brace, bool last)
	{
		string line = lines[lineIndex];
		int index = last ? line.LastIndexOf(brace) : line.IndexOf(brace);
		if (index < 0)
		{
			return;
		}
		string rest = line.Remove(index, 1);
		lines[lineIndex] = rest.Trim().Length == 0 ? "ignore" : rest;
	}

	/// <summary>
	/// The code part of a line: string and char literals and comments are blanked, so braces
	/// inside them are not counted.
	/// </summary>
	private static string CodeOf(string line)
	{
		int[] kinds = LineTools.CharacterKinds(line);
		char[] code = line.ToCharArray();
		for (int i = 0; i < code.Length; i++)
		{
			if (kinds[i] != LineTools.CodeCharacter)
			{
				code[i] = ' ';
			}
		}
		return new string(code);
	}
}
