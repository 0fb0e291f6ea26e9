using System;
using System.Collections.Generic;

/// <summary>
/// Tells ConversionPasses what kind of C++ line it is looking at: declarations, headers, block
/// lines and the constructs that are commented out or dropped. The members only read the line;
/// the few that change the source list say so.
/// </summary>
internal static class LineClassifier
{
	/// <summary>
	/// Name of the method that a copy assignment operator, operator=, becomes.
	/// </summary>
	public static string CopyFromName
	{
		get
		{
			return "copy_from";
		}
	}

	private static readonly string[] UnsupportedDeclarationWords = { "concept", "module", "requires", "co_await", "co_yield", "co_return" };

	private static readonly string[] TypeKeywords = { "class", "struct", "union" };

	private static readonly string[] AccessWords = { "public", "private", "protected", "internal" };

	private static readonly string[] JumpWords = { "break", "continue", "return", "throw" };

	private static readonly string[] ExitFunctions = { "exit", "_Exit", "quick_exit", "abort" };

	private static readonly string[] NonTypeWords = { "return", "else", "case", "throw", "delete", "new", "sizeof", "co_return", "goto", "using", "typedef" };

	/// <summary>
	/// C++20 concepts, requires-clauses, modules and coroutine statements, which have no Python
	/// counterpart and are commented out.
	/// </summary>
	public static bool IsUnsupportedDeclaration(string line)
	{
		string code = line.Trim();
		if (StartsWithWord(code, "export"))
		{
			code = code.Substring("export".Length).TrimStart();
			if (StartsWithWord(code, "module") || StartsWithWord(code, "import"))
			{
				return true;
			}
		}
		foreach (string word in UnsupportedDeclarationWords)
		{
			// The keyword must be followed by a name, a clause or the end of the statement, so a
			// variable of the same name ("module = 1;", "module.x") is not taken for it.
			char next = LineTools.NextNonSpaceChar(code, word.Length);
			if (StartsWithWord(code, word) && (LineTools.IsWordCharacter(next) || next == '(' || next == ';' || next == ':' || next == '<' || next == '\0'))
			{
				return true;
			}
		}
		// "import <iostream>;" or "import std;" is a module import; "import = 1;" is not.
		if (StartsWithWord(code, "import") && code.EndsWith(";") && LineTools.NextNonSpaceChar(code, "import".Length) != '=')
		{
			return true;
		}
		if (StartsWithTemplate(code))
		{
			int close = Parentheses.FindClosing(code, code.IndexOf('<'));
			if (close > -1 && StartsWithWord(code.Substring(close + 1).Trim(), "concept"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True for a line that holds only a template header such as "template &lt;typename T&gt;".
	/// A header followed by its declaration on the same line is left to the declaration, which
	/// drops the template prefix itself.
	/// </summary>
	public static bool IsTemplateHeader(string line)
	{
		string code = line.Trim();
		if (!StartsWithTemplate(code))
		{
			return false;
		}
		int close = Parentheses.FindClosing(code, code.IndexOf('<'));
		return close == -1 || code.Substring(close + 1).Trim().Length == 0;
	}

	/// <summary>
	/// Splits a template header into its text, the names of its parameters and whatever follows
	/// the closing bracket. Defaults, parameter packs and constraints are noted.
	/// </summary>
	public static void ParseTemplateHeader(string line, out string templateText, out List<string> parameters, out string declaration)
	{
		string code = line.Trim();
		parameters = new List<string>();
		templateText = code;
		declaration = "";
		int open = code.IndexOf('<');
		if (open == -1)
		{
			return;
		}
		int close = Parentheses.FindClosing(code, open);
		if (close == -1)
		{
			return;
		}
		templateText = code.Substring(0, close + 1);
		declaration = code.Substring(close + 1).Trim();
		if (StartsWithWord(declaration, "requires"))
		{
			Notes.Add(ConversionNote.ConstraintsNotConverted);
		}
		foreach (string part in LineTools.SplitOutsideBrackets(code.Substring(open + 1, close - open - 1), ',', true))
		{
			string parameter = part.Trim();
			if (parameter.Length == 0)
			{
				continue;
			}
			int equals = LineTools.IndexOfCode(parameter, "=", 0, true, true);
			if (equals > -1)
			{
				Notes.Add(ConversionNote.CPlusTemplateSpecifiersContainingDefaultsCannotBeConverted);
				parameter = parameter.Substring(0, equals).Trim();
			}
			if (parameter.Contains("..."))
			{
				Notes.Add(ConversionNote.NoEquivalentToVariadicTemplates);
				parameter = parameter.Replace("...", " ").Trim();
			}
			string name = IdentifierTools.LastWord(parameter, -1);
			if (name.Length > 0 && name != "typename" && name != "class")
			{
				parameters.Add(name);
			}
		}
	}

	public static bool IsUsingDirective(string line)
	{
		return StartsWithWord(line.Trim(), "using");
	}

	/// <summary>
	/// Lines that leave nothing in Python: forward declarations of types, friend declarations
	/// and one-line typedefs (their names are replaced where they are used).
	/// </summary>
	public static bool IsIgnorable(string line)
	{
		string code = line.Trim();
		if (!code.EndsWith(";") || code.IndexOf('{') > -1)
		{
			return false;
		}
		if (StartsWithWord(code, "typedef") || StartsWithWord(code, "friend"))
		{
			return true;
		}
		if (StartsWithTemplate(code))
		{
			int close = Parentheses.FindClosing(code, code.IndexOf('<'));
			if (close == -1)
			{
				return false;
			}
			code = code.Substring(close + 1).Trim();
		}
		string keyword = IdentifierTools.FirstWord(code, 0);
		if (keyword == "enum")
		{
			// "enum class Color;" or "enum Color : int;" declares an enum without its values.
			string rest = code.Substring(keyword.Length).Trim().TrimEnd(';').Trim();
			if (StartsWithWord(rest, "class") || StartsWithWord(rest, "struct"))
			{
				rest = rest.Substring(rest.IndexOf(' ') + 1).Trim();
			}
			int colon = rest.IndexOf(':');
			if (colon > -1)
			{
				rest = rest.Substring(0, colon).Trim();
			}
			return Options.IdentifierValidator.IsValidIdentifier(rest);
		}
		if (Array.IndexOf(TypeKeywords, keyword) > -1)
		{
			// "class Shape;" but not "struct Point origin;".
			return Options.IdentifierValidator.IsValidIdentifier(code.Substring(keyword.Length).Trim().TrimEnd(';').Trim());
		}
		return false;
	}

	/// <summary>
	/// An access label such as "public:" (Qt's "public slots:" too). access receives the keyword
	/// without the colon, or "" when the line is no access label.
	/// </summary>
	public static bool IsAccessSpecifier(string line, out string access)
	{
		access = "";
		string code = line.Trim();
		if (!code.EndsWith(":") || code.EndsWith("::"))
		{
			return false;
		}
		string label = code.TrimEnd(':').Trim();
		foreach (string word in AccessWords)
		{
			if (label == word || (StartsWithWord(label, word) && Options.IdentifierValidator.IsValidIdentifier(label.Substring(word.Length).Trim())))
			{
				access = word;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A declaration of a function pointer such as "int (*operation)(int, int);" or
	/// "void (*callback)(int) = handler;". Calls through a pointer, "(*fp)(1)", do not count.
	/// </summary>
	public static bool IsFunctionPointer(string line)
	{
		string code = line.Trim();
		int nameStart;
		int nameEnd;
		if (!FindFunctionPointerName(code, out nameStart, out nameEnd))
		{
			return false;
		}
		string typeText = code.Substring(0, code.LastIndexOf('(', nameStart)).Trim();
		if (typeText.Length == 0 || Array.IndexOf(NonTypeWords, IdentifierTools.FirstWord(typeText, 0)) > -1)
		{
			return false;
		}
		foreach (char c in typeText)
		{
			if (!LineTools.IsWordCharacter(c) && " :<>,*&".IndexOf(c) == -1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Classifies a line outside method bodies: namespaces, type headers, method headers,
	/// prototypes and fields. Anything else is Other. A type header whose body stands on the same
	/// line ("struct Point { int x; int y; };") has that body moved to lines of its own after it,
	/// so the members are read one by one; the header line keeps the text up to the brace.
	/// </summary>
	public static LineType Classify(string line, bool isMethodStart, string className, List<string> lines, int lineIndex, bool hasLastTypeName, string attributes)
	{
		string code = line.Trim();
		if (code.Length == 0)
		{
			return LineType.Other;
		}
		if (code.Contains("dllimport") || attributes.Contains("DllImport"))
		{
			return LineType.APIDeclaration;
		}
		if (TextTools.RemoveSpaces(code).Contains("__declspec(property("))
		{
			return LineType.DeclspecProperty;
		}
		string declaration = code;
		if (StartsWithWord(declaration, "inline") && declaration.Contains("namespace"))
		{
			declaration = declaration.Substring("inline".Length).Trim();
		}
		if (StartsWithWord(declaration, "namespace"))
		{
			return LineTools.IndexOfCode(declaration, "=", 0, true, true) > -1 ? LineType.NamespaceAlias : LineType.NamespaceStatement;
		}
		if (StartsWithWord(declaration, "typedef"))
		{
			declaration = declaration.Substring("typedef".Length).Trim();
		}
		string firstWord = IdentifierTools.FirstWord(declaration, 0);
		bool hasBody = isMethodStart || declaration.IndexOf('{') > -1 || NextCodeLineStartsWithBrace(lines, lineIndex);
		int bodyBrace = LineTools.IndexOfCode(declaration, "{", 0, true, true);
		string head = bodyBrace > -1 ? declaration.Substring(0, bodyBrace) : declaration;
		// "struct Point origin = {0, 0};" declares a variable, not a type.
		hasBody = hasBody && LineTools.IndexOfCode(head, "=", 0, true, true) == -1;
		if (firstWord == "enum" && hasBody)
		{
			MoveBodyToOwnLines(lines, lineIndex, true);
			return LineType.EnumHeader;
		}
		if (Array.IndexOf(TypeKeywords, firstWord) > -1 && hasBody && LineTools.IndexOfCode(head, "(", 0, true, true) == -1)
		{
			MoveBodyToOwnLines(lines, lineIndex, false);
			if (firstWord == "union")
			{
				return LineType.UnionHeader;
			}
			return firstWord == "struct" ? LineType.StructureHeader : LineType.ClassHeader;
		}
		// "Base::member;" re-declares the access of an inherited member.
		if (code.EndsWith(";") && IsQualifiedName(code.TrimEnd(';').Trim()))
		{
			return LineType.AccessRedeclaration;
		}
		if (hasLastTypeName && IsDeclaratorList(code))
		{
			return LineType.FieldDeclaration;
		}
		int parenthesis = LineTools.IndexOfCode(code, "(", 0, true, true);
		int equals = LineTools.IndexOfCode(code, "=", 0, true, true);
		bool isOperator = LineTools.IndexOfWord(code, Keywords.Operator, 0, true) > -1;
		if (parenthesis > -1 && (isOperator || equals == -1 || equals > parenthesis))
		{
			if (TextTools.RemoveSpaces(code).EndsWith("=0;") || TextTools.RemoveSpaces(code).EndsWith("=0"))
			{
				return LineType.AbstractMethodHeader;
			}
			if (isMethodStart || NextCodeLineStartsWithBrace(lines, lineIndex) || IsMethodHeaderText(code, className))
			{
				if (isMethodStart || !code.EndsWith(";"))
				{
					return LineType.MethodHeader;
				}
				return LineType.MethodHeaderDeclaration;
			}
			return LineType.FieldDeclaration;
		}
		if (code.EndsWith(";") && IsFieldText(code))
		{
			return LineType.FieldDeclaration;
		}
		return LineType.Other;
	}

	/// <summary>
	/// Name of the namespace a "namespace" line opens: "" for an anonymous namespace; a nested
	/// name keeps its "::".
	/// </summary>
	public static string GetNamespaceName(string line)
	{
		string code = line.Trim();
		if (StartsWithWord(code, "inline"))
		{
			Notes.Add(ConversionNote.InlineNamespaces);
			code = code.Substring("inline".Length).Trim();
		}
		if (!StartsWithWord(code, "namespace"))
		{
			return "";
		}
		code = code.Substring("namespace".Length);
		int brace = code.IndexOf('{');
		if (brace > -1)
		{
			code = code.Substring(0, brace);
		}
		return code.Replace(" ", "").Replace("\t", "");
	}

	/// <summary>
	/// Rewrites lines[lineIndex] so that the header of an if, else if, while or switch stands on
	/// its own line: a condition spread over several lines is joined, and a body or brace on the
	/// same line is moved to lines of its own (with braces). restart asks the caller to read the
	/// line again.
	/// </summary>
	public static void SplitSingleLineBlock(string line, List<string> lines, int lineIndex, BlockKind kind, out bool restart)
	{
		restart = false;
		string source = CodeBeforeComment(lines[lineIndex]);
		string comment = source.Length < lines[lineIndex].Length ? " " + lines[lineIndex].Substring(source.Length) : "";
		string indent = source.Substring(0, source.Length - source.TrimStart().Length);
		string code = source.Trim();
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		if (open == -1)
		{
			return;
		}
		int close = Parentheses.FindClosing(code, open);
		// A condition that goes on over the next lines is joined into this one first.
		if (close == -1)
		{
			int next = lineIndex + 1;
			while (close == -1 && next < lines.Count && next <= lineIndex + 20)
			{
				code = code + " " + CodeBeforeComment(lines[next]).Trim();
				lines.RemoveAt(next);
				close = Parentheses.FindClosing(code, open);
			}
			lines[lineIndex] = indent + code + comment;
			restart = true;
			return;
		}
		string header = code.Substring(0, close + 1);
		string rest = code.Substring(close + 1).Trim();
		// The case labels of a switch body stand on lines of their own, apart from their
		// statements ("case 1: x = 1; break;").
		if (kind == BlockKind.SwitchBlock && rest.Length == 0 && SplitCaseLines(lines, lineIndex))
		{
			restart = true;
			return;
		}
		// A lone brace after the condition is left to the brace handling of the caller, except
		// after a switch, whose header is not written and whose brace must stand alone.
		if (rest.Length == 0 || rest == "{" && kind != BlockKind.SwitchBlock || rest == ";" && kind == BlockKind.WhileBlock)
		{
			return;
		}
		List<string> newLines = new List<string>();
		newLines.Add(indent + header + comment);
		string bodyIndent = indent + OutputFormat.IndentUnit;
		string after = "";
		if (rest[0] == '{')
		{
			int braceClose = Parentheses.FindClosing(rest, 0);
			newLines.Add(indent + "{");
			if (braceClose == -1)
			{
				// "if (x) { a = 1;" keeps the rest of the body on the following lines.
				AddStatements(newLines, rest.Substring(1), bodyIndent);
			}
			else
			{
				AddStatements(newLines, rest.Substring(1, braceClose - 1), bodyIndent);
				newLines.Add(indent + "}");
				after = rest.Substring(braceClose + 1).Trim();
			}
		}
		else
		{
			int end = EndOfStatement(rest);
			newLines.Add(indent + "{");
			newLines.Add(bodyIndent + rest.Substring(0, end + 1).Trim());
			newLines.Add(indent + "}");
			after = rest.Substring(end + 1).Trim();
		}
		// "if (a) x = 1; else x = 2;" keeps its else branch, on its own lines as well.
		if (StartsWithWord(after, "else") && !StartsWithWord(after.Substring(4).Trim(), "if"))
		{
			string elseBody = after.Substring(4).Trim();
			newLines.Add(indent + "else");
			if (elseBody.Length > 0)
			{
				if (elseBody[0] == '{')
				{
					newLines.Add(indent + "{");
					int braceClose = Parentheses.FindClosing(elseBody, 0);
					AddStatements(newLines, braceClose == -1 ? elseBody.Substring(1) : elseBody.Substring(1, braceClose - 1), bodyIndent);
					if (braceClose > -1)
					{
						newLines.Add(indent + "}");
					}
				}
				else
				{
					newLines.Add(indent + "{");
					newLines.Add(bodyIndent + elseBody);
					newLines.Add(indent + "}");
				}
			}
		}
		else if (after.Length > 0 && after != ";")
		{
			newLines.Add(indent + after);
		}
		lines.RemoveAt(lineIndex);
		lines.InsertRange(lineIndex, newLines);
		restart = true;
	}

	/// <summary>
	/// Jumps that need more than the statement conversion: a break, continue, return or throw
	/// that shares its line with other statements ("x++; break;", "return x; }"), which has to be
	/// split, and the jumps with another Python form: exit(), _Exit(), quick_exit(), abort() and
	/// the rethrow "throw;". A jump without its ';' is already converted and does not count.
	/// </summary>
	public static bool IsSpecialJump(string line)
	{
		string code = line.Trim();
		List<string> statements = new List<string>();
		string rest = code;
		while (rest.Length > 0)
		{
			int end = EndOfStatement(rest);
			statements.Add(rest.Substring(0, end + 1).Trim());
			rest = rest.Substring(end + 1).Trim();
		}
		if (statements.Count > 1)
		{
			foreach (string statement in statements)
			{
				foreach (string jump in JumpWords)
				{
					if (StartsWithWord(statement, jump) && statement.EndsWith(";"))
					{
						return true;
					}
				}
			}
			return false;
		}
		string compact = TextTools.RemoveSpaces(code);
		if (compact == "throw;")
		{
			return true;
		}
		if (compact.StartsWith("std::"))
		{
			compact = compact.Substring(5);
		}
		foreach (string exit in ExitFunctions)
		{
			if (compact.StartsWith(exit + "(") && compact.EndsWith(");"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Queues notes for constructs on the line that the conversion leaves as they are.
	/// </summary>
	public static void CheckLine(string line)
	{
		if (LineTools.IndexOfWord(line, "decltype", 0, true) > -1)
		{
			Notes.Add(ConversionNote.NoEquivalentToDecltype);
		}
		if (LineTools.IndexOfCode(line, "<=>", 0, true, true) > -1)
		{
			Notes.Add(ConversionNote.SpaceshipOperator);
		}
		if (LineTools.IndexOfWord(line, "alignof", 0, true) > -1)
		{
			Notes.Add(ConversionNote.AlignOf);
		}
		if (LineTools.IndexOfWord(line, "typeid", 0, true) > -1)
		{
			Notes.Add(ConversionNote.ClassicTypeId);
		}
		string code = TextTools.RemoveSpaces(line);
		if (code.StartsWith("ifconstexpr"))
		{
			Notes.Add(ConversionNote.IfConstexpr);
		}
		if (code.StartsWith("ifconsteval") || code.StartsWith("if!consteval"))
		{
			Notes.Add(ConversionNote.IfConsteval);
		}
		// "[[name]]" or "[[a, ns::b(x)]]", not a nested list such as "[[1, 2], [3, 4]]".
		if (System.Text.RegularExpressions.Regex.IsMatch(line, @"\[\[\s*[A-Za-z_][\w:]*\s*(\([^\]]*\))?\s*(,\s*[A-Za-z_][\w:]*\s*(\([^\]]*\))?\s*)*\]\]"))
		{
			Notes.Add(ConversionNote.CPlus11AttributesIgnored);
		}
		if (line.Contains("\\?"))
		{
			Notes.Add(ConversionNote.NoEscapingQuestionMark);
		}
	}

	/// <summary>
	/// Line kinds whose text must not go through the type-name conversion: headers of types and
	/// namespaces and the lines that are commented out.
	/// </summary>
	public static bool SkipsTypeConversion(LineType lineType)
	{
		switch (lineType)
		{
		case LineType.APIDeclaration:
		case LineType.DeclspecProperty:
		case LineType.NamespaceAlias:
		case LineType.NamespaceStatement:
		case LineType.ClassHeader:
		case LineType.StructureHeader:
		case LineType.UnionHeader:
		case LineType.EnumHeader:
		case LineType.AccessRedeclaration:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Method headers that are commented out as they are: the memory operators, user-defined
	/// literals, pointer-to-member access and naked functions.
	/// </summary>
	public static bool IsUnsupportedMethod(string line)
	{
		string code = TextTools.RemoveSpaces(line);
		return code.Contains("operatornew") || code.Contains("operatordelete") || code.Contains("operator\"\"") || code.Contains("operator->*") || code.Contains("__declspec(naked)");
	}

	/// <summary>
	/// An out-of-class line such as "void Shape::draw();" that only declares a method: it ends
	/// with ';' and no body follows.
	/// </summary>
	public static bool IsMethodDeclarationOnly(string line, List<string> lines, int lineIndex)
	{
		string code = line.Trim();
		return code.EndsWith(";") && code.IndexOf('{') == -1 && !NextCodeLineStartsWithBrace(lines, lineIndex);
	}

	/// <summary>
	/// Name of the method a header declares, without class qualifier. Operators come back as
	/// "operator" + space + symbol, for example "operator =" or "operator ()".
	/// </summary>
	public static string GetMethodName(string line)
	{
		string code = line.Trim();
		int operatorIndex = LineTools.IndexOfWord(code, Keywords.Operator, 0, true);
		if (operatorIndex > -1)
		{
			string symbol = code.Substring(operatorIndex + Keywords.Operator.Length).TrimStart();
			if (symbol.StartsWith("()"))
			{
				return "operator ()";
			}
			int parenthesis = symbol.IndexOf('(');
			if (parenthesis > -1)
			{
				symbol = symbol.Substring(0, parenthesis);
			}
			return "operator " + symbol.Replace(" ", "");
		}
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		if (open == -1)
		{
			return "";
		}
		int end = open - 1;
		while (end >= 0 && char.IsWhiteSpace(code[end]))
		{
			end--;
		}
		int start = end;
		while (start >= 0 && LineTools.IsWordCharacter(code[start]))
		{
			start--;
		}
		string name = code.Substring(start + 1, end - start);
		if (start >= 0 && code[start] == '~')
		{
			name = "~" + name;
		}
		return name;
	}

	/// <summary>
	/// Name declared by a function-pointer declaration, "operation" in "int (*operation)(int)".
	/// </summary>
	public static bool GetFunctionPointerName(string line, out string name)
	{
		int nameStart;
		int nameEnd;
		if (FindFunctionPointerName(line, out nameStart, out nameEnd))
		{
			name = line.Substring(nameStart, nameEnd - nameStart);
			return true;
		}
		name = "";
		return false;
	}

	/// <summary>
	/// The header declares the indexer operator[], which becomes a pair of get/set methods.
	/// </summary>
	public static bool IsIndexerOperator(string line)
	{
		return TextTools.RemoveSpaces(line).Contains("operator[]");
	}

	/// <summary>
	/// Splits a class, struct or union header. isNested is set inside another class; hasModifiers
	/// when something (__declspec, alignas, an attribute) stands between the keyword and the name.
	/// </summary>
	public static void ParseTypeHeader(string line, LineType lineType, out bool isNested, out bool hasModifiers, out string typeKeyword, out string typeName)
	{
		isNested = TypeScope.Current.ClassDepth > 0;
		hasModifiers = false;
		typeName = "";
		string code = line.Trim();
		if (StartsWithWord(code, "typedef"))
		{
			code = code.Substring("typedef".Length).Trim();
		}
		typeKeyword = lineType == LineType.UnionHeader ? "union" : (lineType == LineType.StructureHeader ? "struct" : "class");
		int keywordIndex = LineTools.IndexOfWord(code, typeKeyword, 0, true);
		// A plain enum ("enum Color") has no class keyword; its name follows "enum".
		if (keywordIndex == -1 && lineType == LineType.EnumHeader)
		{
			typeKeyword = "enum";
			keywordIndex = LineTools.IndexOfWord(code, typeKeyword, 0, true);
		}
		if (keywordIndex == -1)
		{
			return;
		}
		string rest = code.Substring(keywordIndex + typeKeyword.Length);
		int end = rest.Length;
		foreach (char stop in new[] { '{', ':', ';' })
		{
			int index = LineTools.IndexOfCode(rest, stop.ToString(), 0, true, true);
			// "::" inside a qualified name does not end the name part.
			while (stop == ':' && index > -1 && index + 1 < rest.Length && rest[index + 1] == ':')
			{
				index = LineTools.IndexOfCode(rest, ":", index + 2, true, true);
			}
			if (index > -1 && index < end)
			{
				end = index;
			}
		}
		List<string> words = new List<string>();
		string namePart = rest.Substring(0, end);
		int position = 0;
		while (position < namePart.Length)
		{
			char c = namePart[position];
			if (LineTools.IsWordCharacter(c))
			{
				int start = position;
				while (position < namePart.Length && (LineTools.IsWordCharacter(namePart[position]) || namePart[position] == ':'))
				{
					position++;
				}
				words.Add(namePart.Substring(start, position - start));
			}
			else if (c == '(' || c == '[' || c == '<')
			{
				int close = Parentheses.FindClosing(namePart, position);
				hasModifiers = true;
				position = close == -1 ? namePart.Length : close + 1;
			}
			else
			{
				position++;
			}
		}
		// The name is the last word that is not a trailing specifier.
		for (int i = words.Count - 1; i >= 0; i--)
		{
			if (words[i] != "final" && words[i] != "sealed" && words[i] != "abstract")
			{
				typeName = words[i];
				if (i > 0)
				{
					hasModifiers = true;
				}
				break;
			}
		}
		if (typeName.Contains("::"))
		{
			typeName = typeName.Substring(typeName.LastIndexOf("::") + 2);
		}
	}

	/// <summary>
	/// Drops the bases that are template type parameters ("class Box : public T"), which a
	/// Python class cannot inherit from.
	/// </summary>
	public static void RemoveTemplateBases(List<BaseClass> bases, List<string> templateParameters)
	{
		if (templateParameters == null)
		{
			return;
		}
		for (int i = bases.Count - 1; i >= 0; i--)
		{
			if (templateParameters.Contains(bases[i].PythonName))
			{
				Notes.Add(ConversionNote.ClassCannotInheritFromTypeParameter);
				bases.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Recognises lines that only shape blocks: "{", "}" (also "};" and "} name;"), "else",
	/// "try", "do", and "break;", which ConvertBlockLine drops when it ends a case directly inside
	/// a switch (the isSwitchBreak slot). Inside an enum only the braces count.
	/// </summary>
	public static void ClassifyBlockLine(string line, bool inEnum, out bool isBlockLine, out bool isTry, out bool isElse, out bool isDo, out bool isSwitchBreak, out bool isOpeningBrace, out bool isClosingBrace)
	{
		string code = line.Trim();
		isOpeningBrace = code == "{";
		isClosingBrace = code.StartsWith("}") && (code.Length == 1 || IsDeclaratorList(code.Substring(1).Trim()) || code.Substring(1).Trim() == ";");
		isTry = !inEnum && (code == "try" || code == "__try");
		isElse = !inEnum && code == "else";
		isDo = !inEnum && code == "do";
		isSwitchBreak = !inEnum && TextTools.RemoveSpaces(code) == "break;";
		isBlockLine = isOpeningBrace || isClosingBrace || isTry || isElse || isDo || isSwitchBreak;
	}

	/// <summary>
	/// Moves the "{ ... }" of a type header in lines[lineIndex] to lines of its own: the brace,
	/// one line per member (for an enum, the enumerators on one line), and the closing brace with
	/// what follows it ("} origin;").
	/// </summary>
	private static void MoveBodyToOwnLines(List<string> lines, int lineIndex, bool isEnum)
	{
		if (lines == null || lineIndex < 0 || lineIndex >= lines.Count)
		{
			return;
		}
		string source = CodeBeforeComment(lines[lineIndex]);
		string comment = source.Length < lines[lineIndex].Length ? " " + lines[lineIndex].Substring(source.Length) : "";
		int open = LineTools.IndexOfCode(source, "{", 0, true, true);
		if (open == -1 || source.Substring(open + 1).Trim().Length == 0)
		{
			return;
		}
		string indent = source.Substring(0, source.Length - source.TrimStart().Length);
		string memberIndent = indent + OutputFormat.IndentUnit;
		List<string> newLines = new List<string>();
		newLines.Add(source.Substring(0, open).TrimEnd() + comment);
		newLines.Add(indent + "{");
		int close = Parentheses.FindClosing(source, open);
		string body = close == -1 ? source.Substring(open + 1) : source.Substring(open + 1, close - open - 1);
		if (isEnum)
		{
			if (body.Trim().Length > 0)
			{
				newLines.Add(memberIndent + body.Trim());
			}
		}
		else
		{
			// Access labels ("public:") stand on lines of their own.
			string rest = body.Trim();
			while (rest.Length > 0)
			{
				string word = IdentifierTools.FirstWord(rest, 0);
				if (Array.IndexOf(AccessWords, word) > -1 && LineTools.NextNonSpaceChar(rest, word.Length) == ':' && !rest.Substring(word.Length).TrimStart().StartsWith("::"))
				{
					newLines.Add(indent + word + ":");
					rest = rest.Substring(rest.IndexOf(':') + 1).Trim();
					continue;
				}
				int end = EndOfStatement(rest);
				newLines.Add(memberIndent + rest.Substring(0, end + 1).Trim());
				rest = rest.Substring(end + 1).Trim();
			}
		}
		if (close > -1)
		{
			newLines.Add(indent + "}" + source.Substring(close + 1).TrimEnd());
		}
		lines.RemoveAt(lineIndex);
		lines.InsertRange(lineIndex, newLines);
	}

	private static bool FindFunctionPointerName(string code, out int nameStart, out int nameEnd)
	{
		nameStart = -1;
		nameEnd = -1;
		int position = 0;
		while ((position = LineTools.IndexOfCode(code, "(", position, true, true)) > -1)
		{
			int star = position + 1;
			while (star < code.Length && char.IsWhiteSpace(code[star]))
			{
				star++;
			}
			if (star < code.Length && code[star] == '*')
			{
				int start = star + 1;
				while (start < code.Length && char.IsWhiteSpace(code[start]))
				{
					start++;
				}
				int end = start;
				while (end < code.Length && LineTools.IsWordCharacter(code[end]))
				{
					end++;
				}
				int close = Parentheses.FindClosing(code, position);
				if (end > start && close > -1 && LineTools.NextNonSpaceChar(code, close + 1) == '(' && code.Substring(end, close - end).Trim().Length == 0)
				{
					nameStart = start;
					nameEnd = end;
					return true;
				}
			}
			position++;
		}
		return false;
	}

	/// <summary>
	/// Header text that declares a method rather than constructing a variable: an empty or
	/// "void" list, or parameters that each have a type and a name, or the class's own name.
	/// </summary>
	private static bool IsMethodHeaderText(string code, string className)
	{
		string name = GetMethodName(code);
		if (name.StartsWith("~") || name.StartsWith(Keywords.Operator) || (className.Length > 0 && name == className))
		{
			return true;
		}
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		int close = Parentheses.FindClosing(code, open);
		if (close == -1)
		{
			return true;
		}
		string parameters = code.Substring(open + 1, close - open - 1).Trim();
		if (parameters.Length == 0 || parameters == "void")
		{
			return true;
		}
		foreach (string part in LineTools.SplitOutsideBrackets(parameters, ',', true))
		{
			string parameter = part.Trim();
			if (parameter.Length == 0 || parameter == "...")
			{
				continue;
			}
			// A default value may be any expression; the declaration before it may not.
			int equals = LineTools.IndexOfCode(parameter, "=", 0, true, true);
			if (equals > 0)
			{
				parameter = parameter.Substring(0, equals).Trim();
			}
			int nameStart;
			int nameEnd;
			if (FindFunctionPointerName(parameter, out nameStart, out nameEnd))
			{
				continue;
			}
			if (parameter.IndexOfAny(new[] { '+', '-', '/', '%', '(', '"', '\'', '!', '|', '^', '?' }) > -1)
			{
				return false;
			}
			char first = parameter[0];
			if (char.IsDigit(first) || first == '"' || first == '\'' || first == '-' || first == '(' || first == '&' || first == '{')
			{
				return false;
			}
			// "int a", "const Point& p", "int" and "std::string" read as parameters.
			if (!Options.IdentifierValidator.IsValidIdentifier(parameter.Replace("::", "")) && LineTools.IndexOfCode(parameter, " ", 0, true, true) == -1 && parameter.IndexOfAny(new[] { '*', '&', '<' }) == -1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// "int x;", "static const int N = 10;", "Point p{1, 2};": a type followed by a name.
	/// </summary>
	private static bool IsFieldText(string code)
	{
		string text = code.TrimEnd(';').Trim();
		int end = LineTools.IndexOfCode(text, "=", 0, true, true);
		int brace = LineTools.IndexOfCode(text, "{", 0, true, true);
		if (brace > -1 && (end == -1 || brace < end))
		{
			end = brace;
		}
		if (end > -1)
		{
			text = text.Substring(0, end).Trim();
		}
		int bracket = LineTools.IndexOfCode(text, "[", 0, true, true);
		if (bracket > -1)
		{
			text = text.Substring(0, bracket).Trim();
		}
		int lastSpace = text.LastIndexOfAny(new[] { ' ', '*', '&', '>' });
		return lastSpace > 0 && Options.IdentifierValidator.IsValidIdentifier(text.Substring(lastSpace + 1).Trim()) && Array.IndexOf(NonTypeWords, IdentifierTools.FirstWord(text, 0)) == -1;
	}

	/// <summary>
	/// "p1, p2;" or "origin = {0, 0};": declarators that follow a closing type brace.
	/// </summary>
	private static bool IsDeclaratorList(string code)
	{
		string text = code.TrimEnd(';').Trim();
		if (text.Length == 0 || !code.EndsWith(";"))
		{
			return false;
		}
		foreach (string part in LineTools.SplitOutsideBrackets(text, ',', true))
		{
			string declarator = part.Trim().TrimStart('*', '&').Trim();
			int equals = LineTools.IndexOfCode(declarator, "=", 0, true, true);
			if (equals > -1)
			{
				declarator = declarator.Substring(0, equals).Trim();
			}
			int bracket = declarator.IndexOf('[');
			if (bracket > -1)
			{
				declarator = declarator.Substring(0, bracket).Trim();
			}
			if (!Options.IdentifierValidator.IsValidIdentifier(declarator))
			{
				return false;
			}
		}
		return true;
	}

	private static bool IsQualifiedName(string text)
	{
		int separator = text.IndexOf("::");
		return separator > 0 && Options.IdentifierValidator.IsValidIdentifier(text.Replace("::", "")) && text.IndexOf(' ') == -1;
	}

	private static bool NextCodeLineStartsWithBrace(List<string> lines, int lineIndex)
	{
		if (lines == null)
		{
			return false;
		}
		for (int i = lineIndex + 1; i < lines.Count; i++)
		{
			string next = lines[i].Trim();
			if (next.Length == 0 || next.StartsWith("//") || next == "ignore")
			{
				continue;
			}
			return next.StartsWith("{");
		}
		return false;
	}

	/// <summary>
	/// In the body of the switch whose header is lines[switchIndex], puts the statements that
	/// follow a case or default label on the same line onto lines of their own (a braced block
	/// as "{", its statements, "}"). True when a line was split.
	/// </summary>
	private static bool SplitCaseLines(List<string> lines, int switchIndex)
	{
		int open = switchIndex + 1;
		while (open < lines.Count && (lines[open].Trim().Length == 0 || lines[open].Trim().StartsWith("//")))
		{
			open++;
		}
		if (open >= lines.Count || lines[open].Trim() != "{")
		{
			return false;
		}
		bool changed = false;
		int depth = 1;
		for (int i = open + 1; i < lines.Count && depth > 0; i++)
		{
			string source = lines[i];
			int commentStart = LineTools.IndexOfLineComment(source);
			string code = (commentStart > -1 ? source.Substring(0, commentStart) : source).Trim();
			int labelEnd = depth == 1 ? CaseLabelEnd(code) : -1;
			if (labelEnd > -1 && code.Substring(labelEnd + 1).Trim().Length > 0)
			{
				string indent = source.Substring(0, source.Length - source.TrimStart().Length);
				string bodyIndent = indent + OutputFormat.IndentUnit;
				List<string> newLines = new List<string>();
				newLines.Add(indent + code.Substring(0, labelEnd + 1) + (commentStart > -1 ? " " + source.Substring(commentStart).Trim() : ""));
				string rest = code.Substring(labelEnd + 1).Trim();
				// A further label on the same line stays on the next line, which is split in turn.
				while (rest.Length > 0 && CaseLabelEnd(rest) == -1)
				{
					int end = EndOfStatement(rest);
					string statement = rest.Substring(0, end + 1).Trim();
					if (statement.StartsWith("{") && Parentheses.FindClosing(statement, 0) == statement.Length - 1)
					{
						newLines.Add(bodyIndent + "{");
						AddStatements(newLines, statement.Substring(1, statement.Length - 2), bodyIndent + OutputFormat.IndentUnit);
						newLines.Add(bodyIndent + "}");
					}
					else
					{
						newLines.Add(bodyIndent + statement);
					}
					rest = rest.Substring(end + 1).Trim();
				}
				if (rest.Length > 0)
				{
					newLines.Add(indent + rest);
				}
				lines.RemoveAt(i);
				lines.InsertRange(i, newLines);
				changed = true;
				code = code.Substring(0, labelEnd + 1);
			}
			depth += StringHelper.CountChar(code, '{') - StringHelper.CountChar(code, '}');
		}
		return changed;
	}

	/// <summary>
	/// Index of the ':' that ends a "case X:" or "default:" label at the start of code, or -1.
	/// </summary>
	private static int CaseLabelEnd(string code)
	{
		if (!StartsWithWord(code, "case") && !StartsWithWord(code, "default"))
		{
			return -1;
		}
		for (int i = 4; i < code.Length; i++)
		{
			char c = code[i];
			if (c == '"' || c == '\'')
			{
				i = SkipLiteral(code, i);
				continue;
			}
			if (c == ':')
			{
				if (i + 1 < code.Length && code[i + 1] == ':')
				{
					i++;
					continue;
				}
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Adds the statements of body as lines; an empty body gets a lone ';', which the main pass
	/// turns into "pass".
	/// </summary>
	private static void AddStatements(List<string> target, string body, string indent)
	{
		string rest = body.Trim();
		if (rest.Length == 0)
		{
			target.Add(indent + ";");
		}
		while (rest.Length > 0)
		{
			int end = EndOfStatement(rest);
			target.Add(indent + rest.Substring(0, end + 1).Trim());
			rest = rest.Substring(end + 1).Trim();
		}
	}

	/// <summary>
	/// Index of the ';' that ends the first statement of text (outside brackets and literals),
	/// or the last index when there is none. A braced block counts as one statement.
	/// </summary>
	internal static int EndOfStatement(string text)
	{
		int depth = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				i = SkipLiteral(text, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{')
			{
				depth++;
			}
			else if (c == ')' || c == ']' || c == '}')
			{
				depth--;
				if (depth == 0 && c == '}')
				{
					return i;
				}
			}
			else if (c == ';' && depth == 0)
			{
				return i;
			}
		}
		return text.Length - 1;
	}

	private static bool StartsWithTemplate(string code)
	{
		return StartsWithWord(code, "template") && LineTools.NextNonSpaceChar(code, "template".Length) == '<';
	}

	/// <summary>
	/// The line without its trailing "//" comment.
	/// </summary>
	internal static string CodeBeforeComment(string line)
	{
		int commentStart = LineTools.IndexOfLineComment(line);
		return commentStart > -1 ? line.Substring(0, commentStart) : line;
	}

	internal static bool StartsWithWord(string text, string word)
	{
		return LineTools.HasAt(text, 0, word, false, false, true);
	}

	/// <summary>
	/// Index of the last character of the string or char literal that starts at start.
	/// </summary>
	internal static int SkipLiteral(string text, int start)
	{
		char quote = text[start];
		// A digit separator (1'000) is no char literal.
		if (quote == '\'' && start > 0 && char.IsLetterOrDigit(text[start - 1]))
		{
			return start;
		}
		for (int i = start + 1; i < text.Length; i++)
		{
			if (text[i] == '\\')
			{
				i++;
			}
			else if (text[i] == quote)
			{
				return i;
			}
		}
		return text.Length - 1;
	}
}
