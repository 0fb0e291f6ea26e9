using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Recognises loop and condition headers and brings their bodies into the one shape the block
/// handling expects: every body between braces that stand on lines of their own, and a do-while
/// ending in a single "} while (...);" line.
/// </summary>
internal static class LoopConversion
{
	private static readonly Regex HeaderWithCondition = new Regex(@"^(if|else\s+if|for|while|switch)\s*\(");

	/// <summary>
	/// A closing brace with the ';' that ends a type definition ("};") is cut down to "}"; split
	/// tells that the statement ended there, so no declarator follows the brace.
	/// </summary>
	public static void SplitCombinedStatement(ref string line, out bool split)
	{
		split = false;
		string code = ControlFlowConversion.CodePart(line);
		string text = code.Trim();
		if (!text.StartsWith("}"))
		{
			return;
		}
		string rest = text.Substring(1).Trim();
		if (rest == ";")
		{
			line = LineTools.GetIndent(line) + "}" + line.Substring(code.Length);
			split = true;
		}
	}

	public static bool IsIf(string line)
	{
		return Regex.IsMatch(line, @"^\s*if\s*\(");
	}

	public static bool IsElseIf(string line)
	{
		return Regex.IsMatch(line, @"^\s*else\s+if\s*\(");
	}

	public static bool IsFor(string line)
	{
		return Regex.IsMatch(line, @"^\s*for\s*\(");
	}

	/// <summary>
	/// A "while (...)" header (isWhile), or the "} while (...);" tail of a do-while
	/// (isDoWhileEnd).
	/// </summary>
	public static bool IsWhile(string line, out bool isWhile, out bool isDoWhileEnd)
	{
		isWhile = false;
		isDoWhileEnd = false;
		string text = line.Trim();
		if (Regex.IsMatch(text, @"^\}\s*while\s*\("))
		{
			isDoWhileEnd = true;
		}
		else if (Regex.IsMatch(text, @"^while\s*\("))
		{
			isWhile = true;
		}
		return isWhile || isDoWhileEnd;
	}

	/// <summary>
	/// Normalises the body of the if, for, while or do header at lineIndex. The header's own
	/// brace moves to the next line, a body without braces gets them, a brace line that goes on
	/// with more code is split, and for an if the same is done along its else-if and else chain,
	/// splitting "} else {" lines. For a do, the closing brace and the "while (...);" tail are
	/// joined into one line. A for or while body on the header line moves to lines of its own; for
	/// an if that is left to LineClassifier.SplitSingleLineBlock.
	/// </summary>
	public static void PrepareBlock(List<string> lines, int lineIndex)
	{
		if (lineIndex < 0 || lineIndex >= lines.Count)
		{
			return;
		}
		string text = ControlFlowConversion.CodePart(lines[lineIndex]).Trim();
		bool isDo = Regex.IsMatch(text, @"^do\b");
		int closing = PrepareBody(lines, lineIndex);
		if (closing < 0)
		{
			return;
		}
		if (isDo)
		{
			JoinDoWhileTail(lines, closing);
			return;
		}
		if (!Regex.IsMatch(text, @"^if\b"))
		{
			return;
		}
		// Along the else-if and else chain that follows the if.
		while (true)
		{
			int next = CodeTools.NextCodeLine(lines, closing + 1, true);
			if (next < 0)
			{
				return;
			}
			string nextText = ControlFlowConversion.CodePart(lines[next]).Trim();
			if (!Regex.IsMatch(nextText, @"^else\b"))
			{
				return;
			}
			closing = PrepareBody(lines, next);
			if (closing < 0 || !Regex.IsMatch(nextText, @"^else\s+if\b"))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Writes a jump statement that shares its line with other statements, or needs another form,
	/// back into the source lines right after the current one, one statement per line; the caller
	/// drops the current line. exit() and abort() raise SystemExit, "throw;" re-raises, and
	/// break, continue and return are queued without their ';'.
	/// </summary>
	public static void ConvertSpecialJump(ref string line, List<string> lines, int lineIndex)
	{
		string indent = LineTools.GetIndent(line);
		string code = ControlFlowConversion.CodePart(line).Trim();
		List<string> statements = new List<string>();
		foreach (string part in Statements(code))
		{
			string statement = part.Trim();
			if (statement.Length == 0)
			{
				continue;
			}
			Match exit = Regex.Match(statement, @"^(?:std\s*::\s*)?(exit|_Exit|quick_exit|abort)\s*\((.*)\)$");
			if (exit.Success)
			{
				string status = exit.Groups[1].Value == "abort" ? "1" : exit.Groups[2].Value.Trim();
				statement = "raise SystemExit(" + status + ")";
			}
			else if (statement == "throw")
			{
				statement = "raise";
			}
			else if (!Regex.IsMatch(statement, @"^(break|continue|return\b.*|\{|\})$"))
			{
				// Jumps are queued in their Python form, without the ';', so they are not taken
				// for a special jump again when their line is read.
				statement = statement + ";";
			}
			statements.Add(statement);
		}
		line = indent + (statements.Count > 0 ? statements[0].TrimEnd(';') : "");
		for (int i = statements.Count - 1; i >= 0; i--)
		{
			lines.Insert(lineIndex + 1, indent + statements[i]);
		}
	}

	/// <summary>
	/// The statements of a line, split at ';' and around braces outside brackets and literals,
	/// without their ';'.
	/// </summary>
	private static List<string> Statements(string code)
	{
		List<string> statements = new List<string>();
		bool[] mask = ExpressionConversion.CodeMask(code);
		int depth = 0;
		int start = 0;
		for (int i = 0; i < code.Length; i++)
		{
			if (!mask[i])
			{
				continue;
			}
			char c = code[i];
			if (c == '(' || c == '[')
			{
				depth++;
			}
			else if (c == ')' || c == ']')
			{
				depth--;
			}
			else if (depth == 0 && (c == ';' || c == '{' || c == '}'))
			{
				statements.Add(code.Substring(start, i - start));
				if (c != ';')
				{
					statements.Add(c.ToString());
				}
				start = i + 1;
			}
		}
		statements.Add(code.Substring(start));
		return statements;
	}

	/// <summary>
	/// Puts the body of the header at headerIndex between braces on their own lines and returns
	/// the index of its closing brace, or -1 when the body is on the header line or not found.
	/// </summary>
	private static int PrepareBody(List<string> lines, int headerIndex)
	{
		string header = lines[headerIndex];
		string code = ControlFlowConversion.CodePart(header);
		string text = code.Trim();
		string indent = LineTools.GetIndent(header);
		int headerEnd = HeaderEnd(text);
		if (headerEnd < 0)
		{
			return -1;
		}
		string rest = text.Substring(headerEnd).Trim();
		if (rest.Length > 0 && rest != "{" && Regex.IsMatch(text, @"^else\b") && !Regex.IsMatch(rest, @"^(if\b|\{)"))
		{
			// "else x = 2;" and "else if (a) x = 2;" get their statement on a line of its own
			// between braces.
			string bodyIndent = indent + OutputFormat.IndentUnit;
			lines[headerIndex] = indent + text.Substring(0, headerEnd).TrimEnd() + (header.Length > code.Length ? " " + header.Substring(code.Length).Trim() : "");
			lines.Insert(headerIndex + 1, indent + "}");
			lines.Insert(headerIndex + 1, bodyIndent + rest);
			lines.Insert(headerIndex + 1, indent + "{");
			return headerIndex + 3;
		}
		if (rest.Length > 0 && rest != "{" && Regex.IsMatch(text, @"^(for|while)\b") && (rest.EndsWith(";") || rest.EndsWith("}")))
		{
			// "for (...) sum += i;" gets its body on lines of its own, as the loop header is
			// rebuilt without it.
			string bodyIndent = indent + OutputFormat.IndentUnit;
			string body = rest.StartsWith("{") && Parentheses.FindClosing(rest, 0) == rest.Length - 1 ? rest.Substring(1, rest.Length - 2).Trim() : rest;
			lines[headerIndex] = indent + text.Substring(0, headerEnd).TrimEnd() + (header.Length > code.Length ? " " + header.Substring(code.Length).Trim() : "");
			lines.Insert(headerIndex + 1, indent + "}");
			lines.Insert(headerIndex + 1, bodyIndent + body);
			lines.Insert(headerIndex + 1, indent + "{");
			return headerIndex + 3;
		}
		if (rest.Length > 0 && rest != "{")
		{
			return -1;
		}
		if (rest == "{")
		{
			// The header's own brace goes on the next line.
			string comment = header.Substring(code.Length).Trim();
			lines[headerIndex] = indent + text.Substring(0, headerEnd).TrimEnd() + (comment.Length > 0 ? " " + comment : "");
			lines.Insert(headerIndex + 1, indent + "{");
		}
		int bodyStart = CodeTools.NextCodeLine(lines, headerIndex + 1, true);
		if (bodyStart < 0)
		{
			return -1;
		}
		string bodyText = ControlFlowConversion.CodePart(lines[bodyStart]).Trim();
		if (bodyText.StartsWith("{"))
		{
			if (bodyText.Length > 1)
			{
				string bodyIndent = LineTools.GetIndent(lines[bodyStart]);
				lines[bodyStart] = bodyIndent + bodyText.Substring(1).TrimStart();
				lines.Insert(bodyStart, bodyIndent + "{");
			}
			return SplitClosingLine(lines, BraceTools.FindClosingBrace(lines, bodyStart));
		}
		// A single statement without braces gets them, one level in from the header.
		int end = StatementEnd(lines, bodyStart);
		if (end < 0)
		{
			return -1;
		}
		lines.Insert(end + 1, indent + "}");
		lines.Insert(bodyStart, indent + "{");
		return end + 2;
	}

	/// <summary>
	/// Length of the header part of a control line: the keyword and its parenthesized part, or
	/// just "do", "else" or "try"; -1 if the line is no such header.
	/// </summary>
	private static int HeaderEnd(string text)
	{
		Match header = HeaderWithCondition.Match(text);
		if (header.Success)
		{
			int close = Parentheses.FindClosing(text, header.Length - 1);
			return close < 0 ? -1 : close + 1;
		}
		Match keyword = Regex.Match(text, @"^(do|else|try)\b");
		return keyword.Success ? keyword.Length : -1;
	}

	/// <summary>
	/// Index of the last line of the statement starting at start, following nested control
	/// statements and their else branches.
	/// </summary>
	private static int StatementEnd(List<string> lines, int start)
	{
		string text = ControlFlowConversion.CodePart(lines[start]).Trim();
		int headerEnd = HeaderEnd(text);
		if (headerEnd < 0 || text.StartsWith("{"))
		{
			// A simple statement ends at the first line that ends with ';' or '}'.
			for (int i = start; i < lines.Count; i++)
			{
				string code = ControlFlowConversion.CodePart(lines[i]).TrimEnd();
				if (lines[i] != "ignore" && (code.EndsWith(";") || code.EndsWith("}")))
				{
					return text.StartsWith("{") ? BraceTools.FindClosingBrace(lines, start) : i;
				}
			}
			return -1;
		}
		bool isDo = Regex.IsMatch(text, @"^do\b");
		string rest = text.Substring(headerEnd).Trim();
		int end;
		if (rest.Length > 0 && rest != "{")
		{
			end = rest.EndsWith("{") ? BraceTools.FindClosingBrace(lines, start) : (rest.EndsWith(";") || rest.EndsWith("}") ? start : StatementEnd(lines, start));
			if (!rest.EndsWith("{") && !rest.EndsWith(";") && !rest.EndsWith("}"))
			{
				return -1;
			}
		}
		else if (rest == "{")
		{
			end = BraceTools.FindClosingBrace(lines, start);
		}
		else
		{
			int body = CodeTools.NextCodeLine(lines, start + 1, true);
			if (body < 0)
			{
				return -1;
			}
			end = ControlFlowConversion.CodePart(lines[body]).Trim().StartsWith("{") ? BraceTools.FindClosingBrace(lines, body) : StatementEnd(lines, body);
		}
		if (end < 0)
		{
			return -1;
		}
		int next = CodeTools.NextCodeLine(lines, end + 1, true);
		if (isDo)
		{
			if (Regex.IsMatch(ControlFlowConversion.CodePart(lines[end]), @"\bwhile\s*\(") || next < 0)
			{
				return end;
			}
			return next;
		}
		if (Regex.IsMatch(text, @"^(if|else\s+if)\b") && next > -1 && Regex.IsMatch(ControlFlowConversion.CodePart(lines[next]).Trim(), @"^else\b"))
		{
			return StatementEnd(lines, next);
		}
		return end;
	}

	/// <summary>
	/// A closing brace followed by more code on its line ("} else {") is split so that the brace
	/// stands alone; a do-while tail ("} while (...);") stays as it is.
	/// </summary>
	private static int SplitClosingLine(List<string> lines, int closing)
	{
		if (closing < 0)
		{
			return -1;
		}
		string code = ControlFlowConversion.CodePart(lines[closing]);
		string text = code.Trim();
		if (!text.StartsWith("}") || text.Length == 1 || Regex.IsMatch(text, @"^\}\s*(while\s*\(|;$)"))
		{
			return closing;
		}
		string indent = LineTools.GetIndent(lines[closing]);
		string comment = lines[closing].Substring(code.Length).Trim();
		lines[closing] = indent + "}";
		lines.Insert(closing + 1, indent + text.Substring(1).Trim() + (comment.Length > 0 ? " " + comment : ""));
		return closing;
	}

	/// <summary>
	/// Joins a do body's closing brace with a "while (...);" tail that stands on the next code
	/// line, so the tail is seen as one "} while (...);" line.
	/// </summary>
	private static void JoinDoWhileTail(List<string> lines, int closing)
	{
		string text = ControlFlowConversion.CodePart(lines[closing]).Trim();
		if (text != "}")
		{
			return;
		}
		int tail = CodeTools.NextCodeLine(lines, closing + 1, true);
		if (tail < 0 || !Regex.IsMatch(lines[tail].Trim(), @"^while\s*\("))
		{
			return;
		}
		lines[closing] = LineTools.GetIndent(lines[closing]) + "} " + lines[tail].Trim();
		lines.RemoveAt(tail);
	}
}
