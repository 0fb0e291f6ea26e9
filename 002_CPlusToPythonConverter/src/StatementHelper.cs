using System.Collections.Generic;
using System.Text;

/// <summary>
/// Statement-level helpers for rewriting a call's arguments: where the argument list starts, what
/// kind of statement holds the call, and putting extra statements before or after it.
/// </summary>
internal static class StatementHelper
{
	/// <summary>
	/// The index of the '(' that opens the argument list of the call whose name starts at
	/// nameStart, skipping explicit template arguments, which are given back ("" when none); -1
	/// when no argument list follows.
	/// </summary>
	public static int FindCallOpenParen(string code, int nameStart, string name, out string templateArguments)
	{
		string qualifier;
		int qualifierStart, callEnd;
		templateArguments = "";
		if (!CallMatcher.TryParseCall(code, name, nameStart, out qualifier, out qualifierStart, out callEnd, out templateArguments))
			return -1;
		int openParen = nameStart + name.Length;
		if (templateArguments.Length > 0)
			openParen = code.IndexOf(templateArguments, openParen, System.StringComparison.Ordinal) + templateArguments.Length;
		while (openParen < code.Length && code[openParen] == ' ')
			openParen++;
		return openParen < code.Length && code[openParen] == '(' ? openParen : -1;
	}

	/// <summary>
	/// The kind of statement the code is: the header of an if, else-if, for, while or switch, or a
	/// plain statement.
	/// </summary>
	public static BlockKind GetBlockType(string code)
	{
		string statement = code.TrimStart();
		if (LineTools.HasAt(statement, 0, "else if", false, false, true))
			return BlockKind.ElseIfBlock;
		if (LineTools.HasAt(statement, 0, "if", false, false, true))
			return BlockKind.IfBlock;
		if (LineTools.HasAt(statement, 0, "for", false, false, true))
			return BlockKind.ForBlock;
		if (LineTools.HasAt(statement, 0, "while", false, false, true))
			return BlockKind.WhileBlock;
		if (LineTools.HasAt(statement, 0, "switch", false, false, true))
			return BlockKind.SwitchBlock;
		return BlockKind.NoBlock;
	}

	/// <summary>
	/// Writes a statement to the output ahead of the statement being converted, at its indent plus
	/// extraIndent, so it runs first.
	/// </summary>
	public static void InsertBefore(string code, StringBuilder output, string statement, out bool inserted, string extraIndent)
	{
		output.Append((output.Length > 0 ? "\r\n" : "") + extraIndent + LineTools.GetIndent(code) + statement);
		inserted = true;
	}

	/// <summary>
	/// Puts a statement on the line after a plain statement, at its indent, so the pass converts it
	/// next. A statement heading a block gets nothing, because the line after it is already inside
	/// the block.
	/// </summary>
	public static void InsertAfter(string code, BlockKind blockType, List<string> lines, int lineIndex, string statement, ref bool inserted)
	{
		if (blockType != BlockKind.NoBlock || lineIndex < 0 || lineIndex >= lines.Count)
			return;
		lines.Insert(lineIndex + 1, LineTools.GetIndent(code) + statement);
		inserted = true;
	}

	/// <summary>
	/// A holder made for a while condition's call lives for the whole loop: the body uses its value
	/// field in place of the variable (a plain name), which is assigned from it after the loop.
	/// </summary>
	public static void KeepHolderForLoop(string code, List<string> lines, int lineIndex, string variable, string holderValue, string assignment)
	{
		if (lineIndex < 0 || lineIndex + 1 >= lines.Count || !System.Text.RegularExpressions.Regex.IsMatch(variable, @"^[A-Za-z_]\w*$"))
			return;
		int last = lineIndex + 1;
		if (lines[lineIndex].IndexOf('{') > -1 || lines[lineIndex + 1].TrimStart().StartsWith("{"))
			last = BraceTools.FindClosingBrace(lines, lineIndex);
		else if (!lines[last].TrimEnd().EndsWith(";") || GetBlockType(lines[last]) != BlockKind.NoBlock)
			return;
		if (last < 0)
			return;
		for (int j = lineIndex + 1; j <= last; j++)
			lines[j] = ExpressionConversion.ReplaceInCode(lines[j], @"(?<![\w.]|->|::)\b" + variable + @"\b", holderValue);
		lines.Insert(last + 1, LineTools.GetIndent(code) + assignment);
	}

	/// <summary>
	/// A number, character, string or boolean literal, or nullptr/NULL.
	/// </summary>
	public static bool IsLiteral(string expression)
	{
		string value = expression.Trim();
		if (value.Length == 0)
			return false;
		char first = value[0];
		if (char.IsDigit(first) || ((first == '-' || first == '+' || first == '.') && value.Length > 1 && char.IsDigit(value[1])))
			return true;
		if (first == '"' || first == '\'' || (value.Length > 1 && (first == 'L' || first == 'u' || first == 'U') && (value[1] == '"' || value[1] == '\'')))
			return true;
		return value == "true" || value == "false" || value == "nullptr" || value == "NULL";
	}

	/// <summary>
	/// An expression built only from literals, operators and parentheses, such as "2 * (3 + 1)";
	/// an all-capitals name (a constant or macro) counts as constant too.
	/// </summary>
	public static bool IsConstantExpression(string expression)
	{
		string value = expression.Trim();
		if (value.Length == 0)
			return false;
		foreach (string part in value.Split(' ', '+', '-', '*', '/', '%', '(', ')', '<', '>', '&', '|', '^', '~', '!'))
		{
			if (part.Length == 0 || IsLiteral(part))
				continue;
			if (part.ToUpperInvariant() != part || !(char.IsLetter(part[0]) || part[0] == '_'))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Whether an expression can be assigned to: a name, possibly qualified, dereferenced or
	/// subscripted ("x", "this-&gt;x", "a.b", "v[i + 1]", "*p"), but not a literal or a call.
	/// </summary>
	public static bool IsAssignable(string expression)
	{
		string value = System.Text.RegularExpressions.Regex.Replace(expression.Trim().TrimStart('*'), @"\[[^\[\]]*\]", "[]");
		if (value.Length == 0 || IsLiteral(value) || value.EndsWith(")"))
			return false;
		if (!(char.IsLetter(value[0]) || value[0] == '_'))
			return false;
		foreach (char c in value)
			if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ':' || c == '-' || c == '>' || c == '[' || c == ']' || c == ' '))
				return false;
		return value.IndexOf("->") > -1 || value.IndexOf('-') == -1;
	}
}
