using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Prepares C++ declarations for DeclarationConverter: strips modifiers, splits off template
/// arguments and array brackets, normalizes parameters, and converts initializers and casts.
/// </summary>
internal static class DeclarationHelper
{
	private static readonly Regex CallingConventions = new Regex(@"\b(__stdcall|__cdecl|__fastcall|__thiscall|__vectorcall|__clrcall|WINAPI|CALLBACK|APIENTRY|PASCAL)\b\s*");

	private static readonly Regex SmartPointers = new Regex(@"^((?:std::)?(unique_ptr|shared_ptr|weak_ptr|auto_ptr))\s*<\s*(.+)\s*>$");

	/// <summary>
	/// Reads a field declaration: its name and type, and whether it is static, a static constant
	/// (shared), a constant or volatile. The storage words are removed from the line.
	/// shouldSkip is set for lines that declare no convertible field (friend declarations,
	/// typedefs, using declarations or a missing name); they are written as they are.
	/// declarationRemainder receives further declarators of the same line ("b" in "int a, b;").
	/// </summary>
	public static void ParseField(ref string line, string className, string scopeName, List<string> lines, int lineIndex, out string fieldName, out string type, out string declarationRemainder, out bool isStatic, out bool isShared, out bool isConstant, out bool shouldSkip, out bool isVolatile)
	{
		fieldName = "";
		type = "";
		declarationRemainder = "";
		isStatic = false;
		isShared = false;
		isConstant = false;
		isVolatile = false;
		shouldSkip = false;

		string code = line.Trim();
		if (Regex.IsMatch(code, @"^(friend|typedef|using|template)\b"))
		{
			shouldSkip = true;
			return;
		}

		bool hasStatic = Regex.IsMatch(code, @"^([\w\s]*\s)?static\b");
		bool isConst;
		StripModifiers(ref line, out isConst, out isVolatile);
		isStatic = hasStatic && !isConst;
		isShared = hasStatic && isConst;
		isConstant = isConst && !hasStatic;

		bool isFunctionDeclaration;
		string typeText = TypeAnalyzer.GuessType(line, out isFunctionDeclaration);
		if (typeText.Length == 0)
		{
			shouldSkip = true;
			return;
		}
		string suffix;
		fieldName = TypeAnalyzer.GetVariableName(line, typeText, out suffix);
		type = isFunctionDeclaration ? typeText : TypeAnalyzer.GetTypeName(typeText);
		if (fieldName.Length == 0)
		{
			shouldSkip = true;
			return;
		}

		// Further declarators on the same line are reported here; NormalizeDeclaration moves them
		// to declarations of their own.
		string[] declarators = LineTools.SplitOutsideBrackets(suffix.TrimEnd(';'), ',', false);
		if (declarators.Length > 1)
		{
			declarationRemainder = string.Join(",", declarators, 1, declarators.Length - 1).Trim();
		}
	}

	/// <summary>
	/// A declaration followed by more statements on its line ("Item a{"x", 1}; Pos p{2, 3};")
	/// keeps only its own statement; the rest goes to a line of its own after it (also in lines),
	/// which the pass converts next.
	/// </summary>
	public static void SplitFollowingStatements(ref string line, List<string> lines, int lineIndex)
	{
		string[] parts = LineTools.SplitOutsideBrackets(line, ';', false);
		string rest = parts.Length > 1 ? line.Substring(parts[0].Length + 1).Trim() : "";
		if (rest.Length == 0 || rest.StartsWith("//") || rest.StartsWith("/*") || lines == null || lineIndex < 0 || lineIndex >= lines.Count)
		{
			return;
		}
		string source = lines[lineIndex].TrimEnd();
		if (source.EndsWith(rest))
		{
			lines[lineIndex] = source.Substring(0, source.Length - rest.Length).TrimEnd();
		}
		lines.Insert(lineIndex + 1, LineTools.GetIndent(line) + rest);
		line = parts[0].TrimEnd() + ";";
	}

	/// <summary>
	/// Removes storage and cv words (static, const, constexpr, volatile, register, mutable,
	/// inline, thread_local) from the type part of a declaration.
	/// </summary>
	public static void StripModifiers(ref string line, out bool isConstant, out bool isVolatile)
	{
		int end = IndexOfTypeEnd(line);
		string typePart = line.Substring(0, end);
		string rest = line.Substring(end);
		// "const T* p" points to constants but p itself can change: after a '*' (outside template
		// arguments) only a "const" that follows the last '*' ("T* const p") makes a constant.
		string declarator = typePart;
		while (Regex.IsMatch(declarator, "<[^<>]*>"))
		{
			declarator = Regex.Replace(declarator, "<[^<>]*>", "");
		}
		declarator = declarator.Split(',')[0];
		declarator = declarator.Substring(declarator.LastIndexOf('*') + 1);
		// constinit only fixes how a variable starts; the variable can change.
		isConstant = Regex.IsMatch(typePart, @"\bconstexpr\b") || Regex.IsMatch(declarator, @"\bconst\b");
		isVolatile = Regex.IsMatch(typePart, @"\bvolatile\b");
		string indent = LineTools.GetIndent(line);
		typePart = Regex.Replace(typePart, @"\b(static|const|constexpr|constinit|volatile|register|mutable|inline|thread_local|extern)\b\s*", "");
		line = indent + typePart.TrimStart() + rest;
	}

	/// <summary>
	/// Cuts the template arguments that follow type out of the line, into templateArguments.
	/// </summary>
	public static void ExtractTemplateArguments(ref string line, string type, out string templateArguments)
	{
		templateArguments = "";
		if (type.Length == 0)
		{
			return;
		}
		Match match = new Regex(@"(?<![\w:])" + Regex.Escape(type) + @"\s*<").Match(line);
		if (!match.Success)
		{
			return;
		}
		int open = match.Index + match.Length - 1;
		int close = Parentheses.FindClosing(line, open);
		if (close == -1)
		{
			return;
		}
		templateArguments = line.Substring(open, close - open + 1);
		line = line.Remove(open, close - open + 1).Insert(open, " ");
		StringHelper.CollapseSpaces(ref templateArguments);
	}

	/// <summary>
	/// Joins a declaration continued on the following lines (an initializer list spread over
	/// several lines) into one line, marking the joined lines "ignore", and tidies the spacing.
	/// A line that declares several names ("int a = 1, b;") keeps the first; each further one
	/// becomes a declaration of its own on a new line after it.
	/// </summary>
	public static void NormalizeDeclaration(ref string line, string type, string templateArguments, bool isStatic, bool isConstant, bool isVolatile, List<string> lines, ref int currentLineIndex)
	{
		string code = line.TrimEnd();
		int next = currentLineIndex + 1;
		while (!code.EndsWith(";") && Unbalanced(code) && next < lines.Count)
		{
			string continuation = lines[next].Trim();
			lines[next] = "ignore";
			code = code + " " + continuation;
			currentLineIndex = next;
			next++;
		}
		StringHelper.CollapseSpaces(ref code);

		int typeIndex = type.Length > 0 ? TypeAnalyzer.FindWord(code, type, 0) : -1;
		if (typeIndex > -1)
		{
			int declaratorStart = typeIndex + type.Length;
			bool hasSemicolon = code.EndsWith(";");
			string[] declarators = LineTools.SplitOutsideBrackets(code.Substring(declaratorStart).TrimEnd(';'), ',', false);
			if (declarators.Length > 1 && lines != null)
			{
				string indent = LineTools.GetIndent(code);
				string modifiers = (isStatic ? "static " : "") + (isConstant ? "const " : "") + (isVolatile ? "volatile " : "");
				for (int i = declarators.Length - 1; i >= 1; i--)
				{
					lines.Insert(currentLineIndex + 1, indent + modifiers + type + templateArguments + " " + declarators[i].Trim() + ";");
				}
				code = code.Substring(0, declaratorStart) + declarators[0].TrimEnd() + (hasSemicolon ? ";" : "");
			}
		}
		line = code;
	}

	/// <summary>
	/// Splits the array brackets written after the declared name: "[2][3]" goes to
	/// arrayDimensions and "[][]" to bracketPart, and the declaration keeps only the name and
	/// what follows the brackets.
	/// </summary>
	public static void ExtractArrayBrackets(ref string declaration, out string arrayDimensions, out string bracketPart)
	{
		arrayDimensions = "";
		bracketPart = "";
		Match name = Regex.Match(declaration, @"^\s*[\w:]+\s*\[");
		if (!name.Success)
		{
			name = Regex.Match(declaration, @"\b\w+\s*\[");
			if (!name.Success || declaration.IndexOf('=') > -1 && name.Index > declaration.IndexOf('='))
			{
				return;
			}
		}
		int open = name.Index + name.Length - 1;
		int close = Brackets.FindLastClosingSquare(declaration, open);
		if (close == -1)
		{
			return;
		}
		arrayDimensions = Regex.Replace(declaration.Substring(open, close - open + 1), @"\]\s*\[", "][");
		bracketPart = Regex.Replace(arrayDimensions, @"\[[^\]]*\]", "[]");
		declaration = declaration.Substring(0, open).TrimEnd() + declaration.Substring(close + 1);
	}

	/// <summary>
	/// Converts a braced initializer between braceOpen and braceClose: the elements of a
	/// one-dimensional array of a known class or struct, written as braced lists, become
	/// constructor calls. braceClose follows the change.
	/// </summary>
	public static void ConvertInitializer(ref string text, string type, InitializerKind kind, int dimensionCount, bool isReference, int braceOpen, ref int braceClose)
	{
		if (braceOpen < 0 || braceClose <= braceOpen || dimensionCount != 1)
		{
			return;
		}
		bool isClass = MemberRegistry.Current.IsStructType(type) || MemberRegistry.Current.IsClassType(type);
		if (!isClass)
		{
			return;
		}
		string converted = TypeAnalyzer.ConstructBracedElements(Parentheses.Inner(text, braceOpen, braceClose), type);
		text = text.Substring(0, braceOpen + 1) + converted + text.Substring(braceClose);
		braceClose = braceOpen + 1 + converted.Length;
	}

	/// <summary>
	/// Completes an array initializer to the declared size: "a = {0}" for "[4]" becomes
	/// "a = {0, 0, 0, 0}", and a shorter list is padded with the type's default value.
	/// </summary>
	public static void ConvertArrayInitializer(ref string declaration, string arrayDimensions, string type, string templateArguments, bool isReference)
	{
		int open = declaration.IndexOf('{');
		int close = Parentheses.FindClosing(declaration, open);
		Match size = Regex.Match(arrayDimensions, @"^\[\s*(\d+)\s*\]$");
		if (open == -1 || close == -1 || !size.Success)
		{
			return;
		}
		int count = int.Parse(size.Groups[1].Value);
		string inner = Parentheses.Inner(declaration, open, close).Trim();
		List<string> elements = new List<string>();
		if (inner.Length > 0)
		{
			foreach (string element in LineTools.SplitOutsideBrackets(inner, ',', false))
			{
				if (element.Trim().Length > 0)
				{
					elements.Add(element.Trim());
				}
			}
		}
		if (elements.Count >= count)
		{
			return;
		}
		string filler;
		if (elements.Count == 1 && inner.Trim() == "0")
		{
			filler = "0";
		}
		else if (isReference)
		{
			filler = "None";
		}
		else if (!TypeAnalyzer.TryGetDefaultValue(type, templateArguments, false, false, false, false, out filler))
		{
			filler = CPlusToPythonConverter.HelperMethodConverter.getDefaultValue(type);
		}
		while (elements.Count < count)
		{
			elements.Add(filler);
		}
		declaration = declaration.Substring(0, open) + "{" + string.Join(", ", elements) + "}" + declaration.Substring(close + 1);
	}

	/// <summary>
	/// Gives a string declaration a plain string value: "s = {\"x\"}" and "s(\"x\")" become
	/// "s = \"x\"", and wide or UTF prefixes are dropped from the literal.
	/// </summary>
	public static void ConvertStringInitializer(ref string declaration)
	{
		Match braced = Regex.Match(declaration, @"^(\s*\w+\s*=\s*)\{\s*(.*?)\s*\}\s*(;?)\s*$");
		if (braced.Success)
		{
			declaration = braced.Groups[1].Value + braced.Groups[2].Value + braced.Groups[3].Value;
		}
		Match constructed = Regex.Match(declaration, @"^(\s*\w+)\s*[\(\{]\s*(""(?:[^""\\]|\\.)*"")\s*[\)\}]\s*(;?)\s*$");
		if (constructed.Success)
		{
			declaration = constructed.Groups[1].Value + " = " + constructed.Groups[2].Value + constructed.Groups[3].Value;
		}
		HandleEncodingPrefix(ref declaration);
	}

	/// <summary>
	/// Converts castName&lt;T&gt;(x): to int(x), float(x), bool(x) or str(x) for those target types,
	/// and to (x) for any other type, since Python objects need no cast.
	/// </summary>
	public static void ConvertNamedCast(ref string line, string castName)
	{
		int index = -1;
		while ((index = LineTools.IndexOfCode(line, castName + "<", index + 1, false, true)) > -1)
		{
			if (App.CancelRequested)
			{
				return;
			}
			int angle = index + castName.Length;
			int angleClose = Parentheses.FindClosing(line, angle);
			if (angleClose == -1)
			{
				return;
			}
			int parenthesis = line.IndexOf('(', angleClose);
			if (parenthesis == -1 || line.Substring(angleClose + 1, parenthesis - angleClose - 1).Trim().Length > 0)
			{
				continue;
			}
			int parenthesisClose = Parentheses.FindClosing(line, parenthesis);
			if (parenthesisClose == -1)
			{
				return;
			}
			string target = Parentheses.Inner(line, angle, angleClose).Trim();
			string operand = Parentheses.Inner(line, parenthesis, parenthesisClose).Trim();
			line = line.Substring(0, index) + CastTo(target, operand) + line.Substring(parenthesisClose + 1);
		}
	}

	/// <summary>
	/// Converts C-style casts to a fundamental type, "(int)x" or "(double)(a + b)", to
	/// int(x) and float(a + b).
	/// </summary>
	public static void ConvertCStyleCasts(ref string line)
	{
		Regex cast = new Regex(@"\(\s*((?:unsigned\s+|signed\s+)?(?:long\s+long|long\s+double|int|long|short|char|float|double|bool|size_t|unsigned|u?int\d+_t))\s*\)\s*(?=[\w(""'.-])");
		Match match;
		int start = 0;
		while ((match = cast.Match(line, start)).Success)
		{
			if (App.CancelRequested)
			{
				return;
			}
			int operandStart = match.Index + match.Length;
			int operandEnd = OperandEnd(line, operandStart);
			if (operandEnd <= operandStart)
			{
				start = operandStart;
				continue;
			}
			string operand = line.Substring(operandStart, operandEnd - operandStart).Trim();
			if (operand.StartsWith("(") && Parentheses.FindClosing(operand, 0) == operand.Length - 1)
			{
				operand = Parentheses.Inner(operand, 0).Trim();
			}
			string converted = CastTo(match.Groups[1].Value, operand);
			line = line.Substring(0, match.Index) + converted + line.Substring(operandEnd);
			start = match.Index + converted.Length;
		}
	}

	/// <summary>
	/// A smart pointer parameter, such as "shared_ptr&lt;Foo&gt; p", is declared with the type it
	/// points to, since Python passes the object itself.
	/// </summary>
	public static void ConvertSmartPointerParameter(ref string parameter, out bool isTemplateReference, out string dereferencedExpression, ref string baseTypeName, string templatePart)
	{
		isTemplateReference = false;
		dereferencedExpression = "";
		Match match = SmartPointers.Match((baseTypeName + templatePart).Replace(" ", ""));
		if (!match.Success)
		{
			return;
		}
		string pointee = match.Groups[3].Value;
		isTemplateReference = true;
		if (match.Groups[2].Value == "weak_ptr")
		{
			dereferencedExpression = ".lock()";
		}
		int templateIndex = parameter.IndexOf(templatePart, StringComparison.Ordinal);
		if (templateIndex > -1)
		{
			int typeIndex = parameter.LastIndexOf(baseTypeName, templateIndex, StringComparison.Ordinal);
			if (typeIndex > -1)
			{
				parameter = parameter.Substring(0, typeIndex) + pointee + parameter.Substring(templateIndex + templatePart.Length);
			}
		}
		baseTypeName = pointee;
	}

	/// <summary>
	/// Moves index back onto the '(' of the parameter list after the line was rewritten, and
	/// joins a name written apart from its list ("f (a)").
	/// </summary>
	public static void FindParameterList(ref string line, ref int index)
	{
		line = Regex.Replace(line, @"(\w)\s+\(", "$1(");
		if (index < 0 || index >= line.Length || (line[index] != '(' && line[index] != '['))
		{
			index = line.IndexOf('(');
			if (index == -1)
			{
				index = Math.Max(line.Length - 1, 0);
			}
		}
	}

	/// <summary>
	/// Drops the L, u, U and u8 prefixes of string literals in an attribute argument.
	/// </summary>
	public static void HandleEncodingPrefix(ref string text)
	{
		text = Regex.Replace(text, @"(?<![\w""])(u8|L|u|U)(?="")", "");
	}

	/// <summary>
	/// Normalizes one parameter: drops elaborated keywords (struct, class, enum, typename) and
	/// register, and collapses the spacing.
	/// </summary>
	public static void NormalizeParameter(ref string parameter, bool convertDefaults, bool collapseSpaces)
	{
		parameter = Regex.Replace(parameter, @"\b(struct|class|enum|typename|register)\s+", "");
		if (convertDefaults)
		{
			parameter = Regex.Replace(parameter, @"=\s*(NULL|nullptr)\s*$", "= None");
		}
		if (collapseSpaces)
		{
			StringHelper.CollapseSpaces(ref parameter);
		}
		parameter = parameter.Trim();
	}

	/// <summary>
	/// Normalizes a function pointer declarator "type (*name)(parameters)" to the method form
	/// "type name(parameters)": calling conventions are removed and a declaration continued on
	/// the next lines is joined (those lines become "ignore").
	/// </summary>
	public static void NormalizeFunctionPointer(ref string declaration, List<string> lines, ref int lineIndex, bool isTypedef, bool isParameter, bool isMember, string accessModifier)
	{
		int next = lineIndex + 1;
		while (Unbalanced(declaration) && next < lines.Count && !isParameter)
		{
			declaration = declaration.TrimEnd() + " " + lines[next].Trim();
			lines[next] = "ignore";
			lineIndex = next;
			next++;
		}
		RemoveCallingConventions(ref declaration);
		declaration = Regex.Replace(declaration, @"\(\s*[*&^]\s*(\w+)\s*\)\s*\(", " $1(");
		StringHelper.CollapseSpaces(ref declaration);
	}

	public static void RemoveCallingConventions(ref string text)
	{
		text = CallingConventions.Replace(text, "");
	}

	public static void RemoveConst(ref string parameter)
	{
		parameter = Regex.Replace(parameter, @"\bconst\b\s*", "");
		StringHelper.CollapseSpaces(ref parameter);
		parameter = parameter.Trim();
	}

	/// <summary>
	/// Removes the method words that do not carry over (inline, explicit, constexpr, friend,
	/// extern and the trailing const, override, final and noexcept). isOverride reports
	/// "override".
	/// </summary>
	public static void RemoveMethodModifiers(ref string line, string methodName, bool isPrototype, bool isPreScan, out bool isOverride)
	{
		isOverride = Regex.IsMatch(line, @"\boverride\b");
		line = Regex.Replace(line, @"\b(inline|__inline|__forceinline|explicit|constexpr|consteval|friend|extern)\b\s*", "");
		int close = line.LastIndexOf(')');
		if (close > -1)
		{
			string tail = line.Substring(close + 1);
			tail = Regex.Replace(tail, @"\b(const|override|final|noexcept)\b(\s*\([^)]*\))?\s*", "");
			line = line.Substring(0, close + 1) + tail;
		}
	}

	/// <summary>
	/// Removes parentheses written around the method name, "int (f)(int a)". True when the line
	/// changed.
	/// </summary>
	public static bool RemoveReturnParentheses(ref string line, int parameterListIndex)
	{
		int close = Parentheses.FindClosing(line, parameterListIndex);
		if (close == -1)
		{
			return false;
		}
		string inner = Parentheses.Inner(line, parameterListIndex, close).Trim();
		if (!Regex.IsMatch(inner, @"^[\w:~]+$") || LineTools.NextNonSpaceChar(line, close + 1) != '(')
		{
			return false;
		}
		line = line.Substring(0, parameterListIndex) + inner + line.Substring(close + 1);
		return true;
	}

	/// <summary>
	/// Puts spaces around the '*' run at index, "int*p" becomes "int * p".
	/// </summary>
	public static void SeparatePointer(ref string parameter, int index)
	{
		int end = index;
		while (end < parameter.Length && parameter[end] == '*')
		{
			end++;
		}
		if (end < parameter.Length && parameter[end] != ' ')
		{
			parameter = parameter.Insert(end, " ");
		}
		if (index > 0 && parameter[index - 1] != ' ')
		{
			parameter = parameter.Insert(index, " ");
		}
	}

	private static string CastTo(string target, string operand)
	{
		string type = Regex.Replace(target.Trim(), @"\bconst\b\s*", "").Trim();
		if (type.EndsWith("*") || type.EndsWith("&"))
		{
			return "(" + operand + ")";
		}
		if (Regex.IsMatch(type, @"^(unsigned\s+|signed\s+)?(long\s+long|int|long|short|size_t|unsigned|u?int\d+_t)$"))
		{
			return "int(" + operand + ")";
		}
		if (Regex.IsMatch(type, @"^(float|double|long\s+double)$"))
		{
			return "float(" + operand + ")";
		}
		if (type == "bool")
		{
			return "bool(" + operand + ")";
		}
		if (Regex.IsMatch(type, @"^(std::)?(string|wstring)$"))
		{
			return "str(" + operand + ")";
		}
		return "(" + operand + ")";
	}

	/// <summary>
	/// End of the operand that starts at start: a parenthesized group, or a primary expression
	/// with its member accesses, calls and subscripts.
	/// </summary>
	private static int OperandEnd(string line, int start)
	{
		int i = start;
		while (i < line.Length && line[i] == ' ')
		{
			i++;
		}
		if (i < line.Length && line[i] == '-')
		{
			i++;
		}
		while (i < line.Length)
		{
			char c = line[i];
			if (c == '(' || c == '[')
			{
				int close = Parentheses.FindClosing(line, i);
				if (close == -1)
				{
					return line.Length;
				}
				i = close + 1;
			}
			else if (c == '"' || c == '\'')
			{
				int end = line.IndexOf(c, i + 1);
				while (end > 0 && line[end - 1] == '\\')
				{
					end = line.IndexOf(c, end + 1);
				}
				i = end == -1 ? line.Length : end + 1;
			}
			else if (char.IsLetterOrDigit(c) || c == '_' || c == '.' || (c == '-' && i + 1 < line.Length && line[i + 1] == '>'))
			{
				i += c == '-' ? 2 : 1;
			}
			else
			{
				break;
			}
		}
		return i;
	}

	private static int IndexOfTypeEnd(string line)
	{
		int equals = line.IndexOf('=');
		int parenthesis = line.IndexOf('(');
		int brace = line.IndexOf('{');
		int end = line.Length;
		foreach (int index in new int[] { equals, parenthesis, brace })
		{
			if (index > -1 && index < end)
			{
				end = index;
			}
		}
		return end;
	}

	private static bool Unbalanced(string text)
	{
		int depth = 0;
		foreach (char c in text)
		{
			if (c == '(' || c == '{' || c == '[')
			{
				depth++;
			}
			else if (c == ')' || c == '}' || c == ']')
			{
				depth--;
			}
		}
		return depth > 0;
	}
}
