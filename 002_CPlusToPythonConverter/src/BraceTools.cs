using System;
using System.Collections.Generic;

/// <summary>
/// Brace matching across lines. Braces in literals and comments are not counted.
/// </summary>
internal static class BraceTools
{
	private static readonly HashSet<string> ControlKeywords = new HashSet<string> { "if", "else", "for", "while", "switch", "catch", "do", "try", "return", "case" };

	/// <summary>
	/// Whether the line is a function header whose body follows: it has a parameter list, does not
	/// end with ';', and a '{' follows the parameter list on the same line or opens the next code
	/// line (after any constructor initializer lines).
	/// </summary>
	public static bool IsMethodStart(string line, List<string> lines, int lineIndex)
	{
		// A closing brace in front, as in "} catch (...) {", belongs to the block before.
		string code = CodePart(line).TrimStart('}', ';', ' ', '\t');
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		if (open < 0 || code.EndsWith(";", StringComparison.Ordinal) || ControlKeywords.Contains(IdentifierTools.FirstWord(code, 0)))
		{
			return false;
		}
		// An '=' before the parameter list makes an initialization or a lambda, unless it is part
		// of an operator name.
		int equals = LineTools.IndexOfCode(code, "=", 0, true, true);
		if (equals > -1 && equals < open && LineTools.IndexOfWord(code, Keywords.Operator, 0, true) < 0)
		{
			return false;
		}
		// The body may start on the header line itself, as in "int f() { return 1; }".
		int close = Parentheses.FindClosing(code, open);
		if (close > -1 && LineTools.IndexOfCode(code, "{", close, true, true) > -1)
		{
			return true;
		}
		// The lines of a constructor initializer list may come between the header and the body.
		bool inInitializerList = false;
		for (int i = CodeTools.NextCodeLine(lines, lineIndex + 1, true); i > -1; i = CodeTools.NextCodeLine(lines, i + 1, true))
		{
			string next = CodePart(lines[i]);
			if (next.StartsWith("{", StringComparison.Ordinal))
			{
				return true;
			}
			if (next.StartsWith(":", StringComparison.Ordinal) || inInitializerList)
			{
				if (next.EndsWith("{", StringComparison.Ordinal))
				{
					return true;
				}
				if (next.EndsWith(";", StringComparison.Ordinal))
				{
					return false;
				}
				inInitializerList = true;
				continue;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Index of the line with the '}' that closes the first '{' found from lineIndex on, or -1.
	/// Closing braces before that first '{' are ignored.
	/// </summary>
	public static int FindClosingBrace(List<string> lines, int lineIndex)
	{
		int depth = 0;
		bool opened = false;
		bool inBlockComment = false;
		for (int i = Math.Max(lineIndex, 0); i < lines.Count; i++)
		{
			string line = lines[i];
			if (line == "ignore")
			{
				continue;
			}
			if (inBlockComment)
			{
				int end = line.IndexOf("*/", StringComparison.Ordinal);
				if (end < 0)
				{
					continue;
				}
				inBlockComment = false;
				line = new string(' ', end + 2) + line.Substring(end + 2);
			}
			int[] kinds = LineTools.CharacterKinds(line);
			int blockStart = line.LastIndexOf("/*", StringComparison.Ordinal);
			if (blockStart > -1 && kinds[blockStart] == LineTools.CommentCharacter && line.IndexOf("*/", blockStart + 2, StringComparison.Ordinal) < 0)
			{
				inBlockComment = true;
			}
			for (int j = 0; j < line.Length; j++)
			{
				if (kinds[j] != LineTools.CodeCharacter)
				{
					continue;
				}
				if (line[j] == '{')
				{
					depth++;
					opened = true;
				}
				else if (line[j] == '}' && opened && --depth == 0)
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Drops the body of the function whose header is at lineIndex by turning its lines, up to and
	/// including the closing brace, into "ignore" lines.
	/// </summary>
	public static void RemoveBody(List<string> lines, int lineIndex)
	{
		int closeBrace = FindClosingBrace(lines, lineIndex);
		for (int i = lineIndex + 1; i <= closeBrace; i++)
		{
			lines[i] = "ignore";
		}
	}

	/// <summary>
	/// Comments out the header line and every line of the block it opens, up to the closing brace.
	/// </summary>
	public static void CommentOutBlock(ref string line, List<string> lines, int lineIndex)
	{
		int closeBrace = FindClosingBrace(lines, lineIndex);
		line = Comments.CommentOut(line);
		for (int i = lineIndex + 1; i <= closeBrace; i++)
		{
			if (lines[i].Trim().Length > 0 && lines[i] != "ignore")
			{
				lines[i] = Comments.CommentOut(lines[i]);
			}
		}
	}

	private static string CodePart(string line)
	{
		string code = line;
		string comment;
		Comments.Split(ref code, out comment);
		return code.Trim();
	}
}
