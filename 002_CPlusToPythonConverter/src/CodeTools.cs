using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Helpers that look at statements and at the lines around them.
/// </summary>
internal static class CodeTools
{
	/// <summary>
	/// Words that start a statement but never a declaration.
	/// </summary>
	private static readonly HashSet<string> StatementKeywords = new HashSet<string>
	{
		"return", "delete", "throw", "goto", "break", "continue", "case", "default", "if", "else", "for", "while", "do", "switch",
		"try", "catch", "using", "typedef", "namespace", "template", "new", "sizeof", "co_return", "co_await", "co_yield", "operator",
		"this", "friend", "public", "private", "protected", "asm", "__asm", "static_assert", "true", "false", "nullptr"
	};

	/// <summary>
	/// Words that may stand in front of the type of a declaration.
	/// </summary>
	private static readonly HashSet<string> DeclarationModifiers = new HashSet<string>
	{
		"const", "volatile", "static", "constexpr", "constinit", "register", "mutable", "thread_local", "inline", "extern",
		"struct", "class", "enum", "union", "typename"
	};

	/// <summary>
	/// Words that make up a built-in type together with a following word, as in "unsigned long x".
	/// </summary>
	private static readonly HashSet<string> TypeWords = new HashSet<string> { "unsigned", "signed", "short", "long" };

	/// <summary>
	/// Storage and cv words that ParseType reports as modifiers.
	/// </summary>
	private static readonly HashSet<string> TypeModifiers = new HashSet<string>
	{
		"const", "volatile", "static", "constexpr", "constinit", "register", "mutable", "thread_local", "inline", "extern"
	};

	/// <summary>
	/// Python types that a C-style cast such as "(double)x" turns into a call of.
	/// </summary>
	private static readonly Dictionary<string, string> CastTypes = new Dictionary<string, string>
	{
		{ "int", "int" }, { "long", "int" }, { "short", "int" }, { "unsigned", "int" }, { "size_t", "int" },
		{ "float", "float" }, { "double", "float" }, { "bool", "bool" }, { "str", "str" }, { "string", "str" }
	};

	/// <summary>
	/// Words after which an opening parenthesis starts an expression rather than a call.
	/// </summary>
	private static readonly HashSet<string> KeywordsBeforeExpression = new HashSet<string>
	{
		"return", "and", "or", "not", "in", "is", "if", "elif", "else", "while", "yield", "lambda", "raise"
	};

	/// <summary>
	/// Index of the first line at or after start that holds code, or -1. Blank lines and "ignore"
	/// markers are passed over, and comment-only lines too when skipComments is set.
	/// </summary>
	public static int NextCodeLine(List<string> lines, int start, bool skipComments)
	{
		bool inBlockComment = false;
		for (int i = Math.Max(start, 0); i < lines.Count; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line == "ignore")
			{
				continue;
			}
			if (skipComments)
			{
				if (inBlockComment)
				{
					int end = line.IndexOf("*/", StringComparison.Ordinal);
					if (end < 0)
					{
						continue;
					}
					inBlockComment = false;
					line = line.Substring(end + 2).Trim();
				}
				if (line.StartsWith("/*", StringComparison.Ordinal) && line.IndexOf("*/", 2, StringComparison.Ordinal) < 0)
				{
					inBlockComment = true;
					continue;
				}
				int[] kinds = LineTools.CharacterKinds(line);
				if (Array.TrueForAll(kinds, kind => kind == LineTools.CommentCharacter) || IsBlank(line, kinds))
				{
					continue;
				}
			}
			return i;
		}
		return -1;
	}

	/// <summary>
	/// Index of the first non-blank line at or after start, or -1.
	/// </summary>
	public static int NextNonEmptyLine(List<string> lines, int start)
	{
		for (int i = Math.Max(start, 0); i < lines.Count; i++)
		{
			if (lines[i].Trim().Length > 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Whether a statement in a method body declares a local variable: optional modifiers, a type
	/// (possibly qualified, templated, pointer or reference) and a name followed by ';', '=', '(',
	/// '[', '{' or ','. "int Foo::*p" sets isDataMemberPointer and "T&amp;&amp; r" sets
	/// isRValueReference.
	/// </summary>
	public static bool IsLocalDeclaration(string line, out bool isDataMemberPointer, out bool isRValueReference)
	{
		isDataMemberPointer = false;
		isRValueReference = false;
		string text = line.Trim();
		int position = 0;
		string word = ReadWord(text, ref position);
		if (word.Length == 0 || StatementKeywords.Contains(word))
		{
			return false;
		}
		bool hasTypeWords = false;
		while (DeclarationModifiers.Contains(word) || TypeWords.Contains(word))
		{
			hasTypeWords |= TypeWords.Contains(word);
			int afterModifier = position;
			string next = ReadWord(text, ref position);
			if (next.Length == 0)
			{
				position = afterModifier;
				break;
			}
			word = next;
		}
		if (DeclarationModifiers.Contains(word) || TypeWords.Contains(word))
		{
			// "unsigned long" followed by a pointer mark or name: the type is made of these words alone.
			word = "";
		}
		if (word.Length > 0)
		{
			// A lone built-in word such as "long" may be followed directly by the variable name.
			if (hasTypeWords && IsDeclarationEnd(text, position))
			{
				return true;
			}
			// The rest of a qualified or templated type name.
			while (true)
			{
				SkipSpaces(text, ref position);
				if (position < text.Length && text[position] == '<')
				{
					int close = FindAngleClose(text, position);
					if (close < 0)
					{
						return false;
					}
					position = close + 1;
					continue;
				}
				if (position + 1 < text.Length && text[position] == ':' && text[position + 1] == ':')
				{
					position += 2;
					SkipSpaces(text, ref position);
					if (position < text.Length && text[position] == '*')
					{
						isDataMemberPointer = true;
						return true;
					}
					if (ReadWord(text, ref position).Length == 0)
					{
						return false;
					}
					continue;
				}
				break;
			}
		}
		// Pointer and reference marks, and cv words between them and the name.
		while (true)
		{
			SkipSpaces(text, ref position);
			if (position < text.Length && (text[position] == '*' || text[position] == '&'))
			{
				if (text[position] == '&' && position + 1 < text.Length && text[position + 1] == '&')
				{
					isRValueReference = true;
					position++;
				}
				position++;
				continue;
			}
			int beforeWord = position;
			string qualifier = ReadWord(text, ref position);
			if (qualifier == "const" || qualifier == "volatile")
			{
				continue;
			}
			position = beforeWord;
			break;
		}
		string name = ReadWord(text, ref position);
		if (name.Length == 0 || char.IsDigit(name[0]) || StatementKeywords.Contains(name))
		{
			isRValueReference = false;
			return false;
		}
		// "Type::*name" after a class-qualified type.
		if (position + 2 < text.Length && text.Substring(position, 2) == "::" && text.IndexOf('*', position) == position + 2)
		{
			isDataMemberPointer = true;
			return true;
		}
		if (!IsDeclarationEnd(text, position))
		{
			isRValueReference = false;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Splits a type such as "const std::vector&lt;int&gt;&amp;" into the type name
	/// ("std::vector&lt;int&gt;"), its modifiers ("const &amp;") and the original text.
	/// </summary>
	public static void ParseType(string type, out string typeName, out string modifiers, out string originalType)
	{
		originalType = type.Trim();
		List<string> modifierParts = new List<string>();
		StringBuilder name = new StringBuilder();
		int position = 0;
		string text = originalType;
		while (position < text.Length)
		{
			char c = text[position];
			if (char.IsWhiteSpace(c))
			{
				position++;
			}
			else if (c == '*' || c == '&')
			{
				modifierParts.Add(c.ToString());
				position++;
			}
			else if (c == '<')
			{
				int close = FindAngleClose(text, position);
				int end = close < 0 ? text.Length : close + 1;
				name.Append(text.Substring(position, end - position));
				position = end;
			}
			else if (LineTools.IsWordCharacter(c))
			{
				string word = ReadWord(text, ref position);
				if (TypeModifiers.Contains(word))
				{
					modifierParts.Add(word);
				}
				else if (word != "struct" && word != "class" && word != "typename" && word != "enum" && word != "union")
				{
					if (name.Length > 0 && LineTools.IsWordCharacter(name[name.Length - 1]))
					{
						name.Append(' ');
					}
					name.Append(word);
				}
			}
			else
			{
				name.Append(c);
				position++;
			}
		}
		typeName = name.ToString();
		modifiers = string.Join(" ", modifierParts);
	}

	/// <summary>
	/// Turns C-style casts to a built-in type that are still in the line into Python conversion
	/// calls: "(double)x" becomes "float(x)" and "(int)(a / b)" becomes "int(a / b)".
	/// </summary>
	public static void ConvertCastSyntax(ref string line)
	{
		int searchFrom = 0;
		while (true)
		{
			int[] kinds = LineTools.CharacterKinds(line);
			int open = -1;
			string pythonType = null;
			for (int i = searchFrom; i < line.Length; i++)
			{
				if (line[i] != '(' || kinds[i] != LineTools.CodeCharacter)
				{
					continue;
				}
				int close = line.IndexOf(')', i);
				if (close < 0)
				{
					break;
				}
				string inner = line.Substring(i + 1, close - i - 1).Trim();
				char before = LineTools.PreviousNonSpaceChar(line, i - 1);
				bool afterOperand = before == ')' || before == ']' || (LineTools.IsWordCharacter(before) && !KeywordsBeforeExpression.Contains(IdentifierTools.WordBefore(line, i - 1)));
				if (CastTypes.TryGetValue(inner, out pythonType) && !afterOperand)
				{
					open = i;
					break;
				}
				pythonType = null;
			}
			if (open < 0)
			{
				return;
			}
			int castEnd = line.IndexOf(')', open);
			int operandStart = castEnd + 1;
			while (operandStart < line.Length && line[operandStart] == ' ')
			{
				operandStart++;
			}
			int operandEnd = OperandEnd(line, operandStart);
			if (operandEnd <= operandStart)
			{
				searchFrom = castEnd + 1;
				continue;
			}
			string operand = line.Substring(operandStart, operandEnd - operandStart);
			if (operand.StartsWith("(", StringComparison.Ordinal) && Parentheses.FindClosing(operand, 0) == operand.Length - 1)
			{
				operand = operand.Substring(1, operand.Length - 2);
			}
			string call = pythonType + "(" + operand + ")";
			line = line.Substring(0, open) + call + line.Substring(operandEnd);
			searchFrom = open + call.Length;
		}
	}

	/// <summary>
	/// Joins a line that cannot end where it does with the line after it: a line ending in a binary
	/// operator or "\" outside brackets. The joined text replaces the next line, so it is
	/// converted again from there, and true tells the caller to drop the current line. A trailing
	/// comment of either line moves to the end of the joined line.
	/// </summary>
	public static bool MergeWithNextLine(string line, List<string> lines, ref int lineIndex, string comment)
	{
		string code = line.TrimEnd();
		if (code.Length == 0 || lineIndex + 1 >= lines.Count || !IsContinued(code))
		{
			return false;
		}
		string next = lines[lineIndex + 1].TrimEnd('\r');
		if (next.Trim().Length == 0 || next == "ignore" || LineTools.HasAt(next, 0, Comments.Marker, true, true, true))
		{
			return false;
		}
		string nextComment;
		Comments.Split(ref next, out nextComment);
		if (code.EndsWith("\\", StringComparison.Ordinal))
		{
			code = code.Substring(0, code.Length - 1).TrimEnd();
		}
		string joined = code + " " + next.Trim();
		string joinedComment = (comment + " " + nextComment).Trim();
		if (joinedComment.Length > 0)
		{
			joined = joined + " " + Comments.Marker + " " + joinedComment;
		}
		lines[lineIndex + 1] = joined;
		return true;
	}

	private static bool IsContinued(string code)
	{
		if (code.EndsWith("\\", StringComparison.Ordinal))
		{
			return true;
		}
		int[] kinds = LineTools.CharacterKinds(code);
		int last = code.Length - 1;
		if (kinds[last] != LineTools.CodeCharacter)
		{
			return false;
		}
		int depth = 0;
		for (int i = 0; i < code.Length; i++)
		{
			if (kinds[i] != LineTools.CodeCharacter)
			{
				continue;
			}
			if (code[i] == '(' || code[i] == '[' || code[i] == '{')
			{
				depth++;
			}
			else if (code[i] == ')' || code[i] == ']' || code[i] == '}')
			{
				depth--;
			}
		}
		// Inside open brackets Python continues the line by itself.
		if (depth != 0)
		{
			return false;
		}
		char c = code[last];
		if (c == '+' || c == '-' || c == '*' || c == '/' || c == '%' || c == '=' || c == '<' || c == '>' || c == '|' || c == '&' || c == '^')
		{
			// "x++" and "x--" are complete, and "->" cannot end a statement.
			return !(code.EndsWith("++", StringComparison.Ordinal) || code.EndsWith("--", StringComparison.Ordinal));
		}
		string lastWord = IdentifierTools.LastWord(code, -1);
		return (lastWord == "and" || lastWord == "or" || lastWord == "not" || lastWord == "in") && code.EndsWith(lastWord, StringComparison.Ordinal) && code.Trim() != lastWord;
	}

	private static int OperandEnd(string line, int start)
	{
		int i = start;
		if (i < line.Length && (line[i] == '-' || line[i] == '+'))
		{
			i++;
		}
		if (i < line.Length && line[i] == '(')
		{
			int close = Parentheses.FindClosing(line, i);
			return close < 0 ? start : close + 1;
		}
		while (i < line.Length && (LineTools.IsWordCharacter(line[i]) || line[i] == '.'))
		{
			i++;
			// A call or an index after a name belongs to the operand.
			while (i < line.Length && (line[i] == '(' || line[i] == '['))
			{
				int close = Parentheses.FindClosing(line, i);
				if (close < 0)
				{
					return i;
				}
				i = close + 1;
			}
		}
		return i;
	}

	private static string ReadWord(string text, ref int position)
	{
		SkipSpaces(text, ref position);
		int start = position;
		while (position < text.Length && LineTools.IsWordCharacter(text[position]))
		{
			position++;
		}
		return text.Substring(start, position - start);
	}

	private static void SkipSpaces(string text, ref int position)
	{
		while (position < text.Length && char.IsWhiteSpace(text[position]))
		{
			position++;
		}
	}

	private static bool IsDeclarationEnd(string text, int position)
	{
		SkipSpaces(text, ref position);
		if (position >= text.Length)
		{
			return false;
		}
		char c = text[position];
		if (c == '=')
		{
			// "x == y" compares; a declaration assigns.
			return position + 1 >= text.Length || text[position + 1] != '=';
		}
		return c == ';' || c == '(' || c == '[' || c == '{' || c == ',';
	}

	/// <summary>
	/// Index of the '&gt;' that closes the template argument list opened at open, or -1.
	/// </summary>
	private static int FindAngleClose(string text, int open)
	{
		int depth = 0;
		for (int i = open; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '<')
			{
				depth++;
			}
			else if (c == '>')
			{
				if (--depth == 0)
				{
					return i;
				}
			}
			else if (c == ';' || c == '{')
			{
				return -1;
			}
		}
		return -1;
	}

	private static bool IsBlank(string line, int[] kinds)
	{
		for (int i = 0; i < line.Length; i++)
		{
			if (kinds[i] != LineTools.CommentCharacter && !char.IsWhiteSpace(line[i]))
			{
				return false;
			}
		}
		return true;
	}
}
