using System.Text.RegularExpressions;

/// <summary>
/// Rewrites single uses of a variable whose C++ meaning differs in Python: pointer-style access to
/// arrays and strings, character arithmetic, copies of class values and the overloaded "*" and
/// "-&gt;" of a class (converted to its "indirection" and "dereference" methods).
/// </summary>
internal static class VariableUsageConverter
{
	private const string IndirectionMethod = "indirection";
	private const string DereferenceMethod = "dereference";

	/// <summary>
	/// Whether the '*' or '&amp;' at index is unary: it starts the code or follows an operator, an
	/// opening bracket, a comma or a keyword such as "return" or the "while"/"if" of a condition
	/// already written the Python way.
	/// </summary>
	public static bool IsUnaryAt(string code, int index)
	{
		int before = index - 1;
		while (before >= 0 && code[before] == ' ')
			before--;
		if (before < 0)
			return true;
		char previous = code[before];
		if (LineTools.IsWordCharacter(previous))
			return Regex.IsMatch(IdentifierTools.WordBefore(code, before), "^(" + Keywords.Return + "|while|if|elif|not|and|or|in)$");
		return previous != ')' && previous != ']';
	}

	/// <summary>
	/// Pointer-style element access to an array or string: "*(a + i)" becomes "a[i]" and "*a"
	/// becomes "a[0]".
	/// </summary>
	public static void ConvertIndexableUsage(ref string code, string expression, ref int startIndex, ref int endIndex)
	{
		if (startIndex >= 2 && code[startIndex - 1] == '(' && code[startIndex - 2] == '*' && IsUnaryAt(code, startIndex - 2))
		{
			int close = Parentheses.FindClosing(code, startIndex - 1);
			string rest = close == -1 ? "" : code.Substring(endIndex, close - endIndex).Trim();
			if (rest.StartsWith("+"))
			{
				string index = rest.Substring(1).Trim();
				code = code.Substring(0, startIndex - 2) + expression + "[" + index + "]" + code.Substring(close + 1);
				startIndex -= 2;
				endIndex = startIndex + expression.Length;
			}
		}
		else if (startIndex >= 1 && code[startIndex - 1] == '*' && IsUnaryAt(code, startIndex - 1))
		{
			code = code.Substring(0, startIndex - 1) + expression + "[0]" + code.Substring(endIndex);
			startIndex--;
			endIndex = startIndex + expression.Length;
		}
	}

	/// <summary>
	/// A character used in arithmetic ("c - 'a'", "c + 1") is a one-letter string in Python, so
	/// its code is taken with ord(), once: a use already inside ord() is left as it is.
	/// </summary>
	public static void ConvertPrimitiveUsage(ref string code, string classType, ref int startIndex, ref int endIndex)
	{
		if (LibraryTypes.GetPrimitiveType(classType) != PrimitiveType.Char || ConvertCharacterStep(ref code, ref startIndex, ref endIndex))
			return;
		char next = LineTools.NextNonSpaceChar(code, endIndex);
		int operatorIndex = code.IndexOf(next, endIndex);
		bool isArithmetic = (next == '+' || next == '-') && operatorIndex + 1 < code.Length && code[operatorIndex + 1] != next && code[operatorIndex + 1] != '=';
		if (!isArithmetic || Regex.IsMatch(code.Substring(0, startIndex), @"\bord\s*\(?$"))
			return;
		code = code.Substring(0, startIndex) + "ord(" + code.Substring(startIndex, endIndex - startIndex) + ")" + code.Substring(endIndex);
		startIndex += "ord(".Length;
		endIndex += "ord(".Length;
	}

	/// <summary>
	/// A character changed by arithmetic in a statement of its own, "c++", "--c", "c += 2" or
	/// "c = c + 1", gets a character back through chr(): "c = chr(ord(c) + 1)". The use then
	/// spans the assigned variable.
	/// </summary>
	private static bool ConvertCharacterStep(ref string code, ref int startIndex, ref int endIndex)
	{
		string before = code.Substring(0, startIndex);
		string indent = before.Substring(0, before.Length - before.TrimStart().Length);
		string prefix = before.Trim();
		string variable = code.Substring(startIndex, endIndex - startIndex);
		string statement = code.Substring(endIndex).Trim();
		bool hasSemicolon = statement.EndsWith(";");
		string rest = statement.TrimEnd(';').Trim();
		string value;
		if ((prefix == "++" || prefix == "--") && rest.Length == 0)
			value = "ord(" + variable + ") " + prefix[0] + " 1";
		else if (prefix.Length > 0)
			return false;
		else if (rest == "++" || rest == "--")
			value = "ord(" + variable + ") " + rest[0] + " 1";
		else if (Regex.IsMatch(rest, @"^[+-]=[^=]"))
			value = "ord(" + variable + ") " + rest[0] + " " + (rest[0] == '-' && HasArithmetic(rest.Substring(2)) ? "(" + rest.Substring(2).Trim() + ")" : rest.Substring(2).Trim());
		else if (Regex.IsMatch(rest, @"^=[^=]") && HasArithmetic(rest.Substring(1)))
			value = rest.Substring(1).Trim();
		else
			return false;
		code = indent + variable + " = chr(" + value + ")" + (hasSemicolon ? ";" : "");
		startIndex = indent.Length;
		endIndex = startIndex + variable.Length;
		return true;
	}

	/// <summary>
	/// Whether the expression adds or subtracts outside brackets and literals.
	/// </summary>
	private static bool HasArithmetic(string expression)
	{
		int depth = 0;
		for (int i = 0; i < expression.Length; i++)
		{
			char c = expression[i];
			if (c == '"' || c == '\'')
			{
				int close = i + 1;
				while (close < expression.Length && expression[close] != c)
					close += expression[close] == '\\' ? 2 : 1;
				i = close;
			}
			else if (c == '(' || c == '[')
				depth++;
			else if (c == ')' || c == ']')
				depth--;
			else if (depth == 0 && (c == '+' || c == '-') && !IsUnaryAt(expression, i))
				return true;
		}
		return false;
	}

	/// <summary>
	/// A struct assigned by value ("a = b;") is shared, not copied, in Python; the line gets the
	/// copy-constructor note so the reader can check it.
	/// </summary>
	public static void ConvertStructUsage(ref string code, int endIndex)
	{
		string statement = code.Trim();
		int equals = statement.IndexOf('=');
		if (equals > 0 && statement[equals - 1] != '=' && statement[equals - 1] != '!' && LineTools.NextNonSpaceChar(code, endIndex) == ';' && !statement.Substring(equals + 1).Contains("("))
			Notes.Add(ConversionNote.CopyConstructor);
	}

	/// <summary>
	/// "a = b;" for a class value becomes "a = new T(b);" so that a copy is made; a class with its
	/// own copy assignment operator is assigned through it: "a.copy_from(b);".
	/// </summary>
	public static void AddCopyConstructorCall(ref string output, string variableName, TypeCategory category, bool isPointer, string classType, string templateArguments, bool isClassReference)
	{
		if (isPointer && !isClassReference || category != TypeCategory.ClassicUserDefinedType)
			return;
		int equals = output.IndexOf('=', output.IndexOf(variableName, System.StringComparison.Ordinal) + variableName.Length);
		if (equals == -1)
			return;
		string value = output.Substring(equals + 1).Trim().TrimEnd(';').Trim();
		if (value.Length == 0 || !StatementHelper.IsAssignable(value) || LineTools.HasAt(value, 0, "new", false, false, true))
			return;
		if (MemberRegistry.Current.FindMethod(classType, Keywords.Operator + " =(" + value + ")") != null)
			output = output.Substring(0, equals).TrimEnd() + "." + LineClassifier.CopyFromName + "(" + value + ");";
		else
			output = output.Substring(0, equals + 1) + " new " + classType + templateArguments + "(" + value + ");";
	}

	/// <summary>
	/// Reading a C string through the C library: "strlen(s)" becomes "len(s)".
	/// </summary>
	public static void ConvertStringLikeRead(ref string code, string expression, int startIndex, int endIndex)
	{
		string call = "strlen(";
		int callStart = startIndex - call.Length;
		if (callStart >= 0 && code.Substring(callStart, call.Length) == call && LineTools.NextNonSpaceChar(code, endIndex) == ')')
			code = code.Substring(0, callStart) + "len(" + code.Substring(startIndex);
	}

	/// <summary>
	/// The first character of a C string read as "*s" becomes "s[0]". A pointer that walks the
	/// string in a statement of its own, "p++", "++p" or "p += n", drops the characters it passes:
	/// "p = p[1:]".
	/// </summary>
	public static void ConvertStringLikeAccess(ref string code, ref int startIndex, ref int endIndex)
	{
		string variable = code.Substring(startIndex, endIndex - startIndex);
		Match step = Regex.Match(code, @"^(\s*)(\+\+\s*" + Regex.Escape(variable) + @"|" + Regex.Escape(variable) + @"\s*(\+\+|\+=([^=].*?)))\s*(;?)\s*$");
		if (step.Success && step.Groups[1].Length + (step.Groups[2].Value.StartsWith("++") ? step.Groups[2].Length - variable.Length : 0) == startIndex)
		{
			string count = step.Groups[4].Success ? step.Groups[4].Value.Trim() : "1";
			code = step.Groups[1].Value + variable + " = " + variable + "[" + (HasArithmetic(count) ? "(" + count + ")" : count) + ":]" + step.Groups[5].Value;
			startIndex = step.Groups[1].Length;
			endIndex = startIndex + variable.Length;
			return;
		}
		if (startIndex >= 1 && code[startIndex - 1] == '*' && IsUnaryAt(code, startIndex - 1))
		{
			code = code.Substring(0, startIndex - 1) + code.Substring(startIndex, endIndex - startIndex) + "[0]" + code.Substring(endIndex);
			startIndex--;
			endIndex--;
		}
		ConvertTerminatorTest(ref code, ref startIndex, ref endIndex);
	}

	// What may stand before and after a test of a C string's character, so that the test is a
	// whole condition: "while", "if", "elif", "and", "or", "not", "&&", "||" or '!', then any
	// opening parentheses; after it the end, ':', ')', "and", "or", "else", "&&" or "||". A
	// comparison may also follow a call's '(', a comma, '=' or "return".
	private const string ConditionStart = @"(^|\b(while|if|elif|and|or|not)|&&|\|\||!)\s*(\(\s*)*$";
	private const string ComparisonStart = @"([(,]|[^=!<>]=|\breturn)\s*$";
	private const string ConditionEnd = @"^\s*($|:|\)|\b(and|or|else)\b|&&|\|\|)";

	/// <summary>
	/// A C string is a Python str without the terminating '\0', so a test of one of its
	/// characters against the terminator ("s[i] != '\0'", "s[i] == 0", or "s[i]" / "!s[i]" as a
	/// condition) becomes the length test it means: "i &lt; len(s)" or "i &gt;= len(s)". Only a
	/// single subscript that is the whole operand is rewritten.
	/// </summary>
	private static void ConvertTerminatorTest(ref string code, ref int startIndex, ref int endIndex)
	{
		if (endIndex >= code.Length || code[endIndex] != '[')
			return;
		int close = Parentheses.FindClosing(code, endIndex);
		if (close == -1)
			return;
		string name = code.Substring(startIndex, endIndex - startIndex);
		string index = code.Substring(endIndex + 1, close - endIndex - 1).Trim();
		if (index.Length == 0 || Regex.IsMatch(index, @"[:<>=!?,]|&&|\|\||\b(and|or|not|if|lambda)\b"))
			return;
		string before = code.Substring(0, startIndex);
		string after = code.Substring(close + 1);
		bool isEndTest;
		Match comparison = Regex.Match(after, @"^\s*([!=]=)\s*('\\0'|0)(?![\w.'])");
		if (comparison.Success && (Regex.IsMatch(before, ConditionStart) || Regex.IsMatch(before, ComparisonStart)) && Regex.IsMatch(after.Substring(comparison.Length), ConditionEnd + "|^\\s*[;,]"))
		{
			isEndTest = comparison.Groups[1].Value == "==";
			after = after.Substring(comparison.Length);
		}
		else if (!comparison.Success && Regex.IsMatch(after, ConditionEnd))
		{
			Match negation = Regex.Match(before, @"(!|\bnot\s)\s*$");
			isEndTest = negation.Success;
			if (isEndTest)
				before = before.Substring(0, negation.Index);
			if (!Regex.IsMatch(before, ConditionStart))
				return;
		}
		else
			return;
		string test = index == "0" ? "len(" + name + (isEndTest ? ") == 0" : ") > 0") : index + (isEndTest ? " >= len(" : " < len(") + name + ")";
		code = before + test + after;
		startIndex = before.Length + test.IndexOf("len(") + "len(".Length;
		endIndex = startIndex + name.Length;
	}

	/// <summary>
	/// "*obj" on a class that overloads unary "*" becomes "obj.indirection()".
	/// </summary>
	public static void ConvertIndirectionOperator(ref string output, string variableName, string classType, string returnType, bool isPointer, ref int startIndex, ref int endIndex)
	{
		if (startIndex < 1 || output[startIndex - 1] != '*' || !IsUnaryAt(output, startIndex - 1))
			return;
		string call = variableName + "." + IndirectionMethod + "()";
		output = output.Substring(0, startIndex - 1) + call + output.Substring(endIndex);
		startIndex--;
		endIndex = startIndex + call.Length;
	}

	/// <summary>
	/// "obj-&gt;member" on a class that overloads "-&gt;" becomes "obj.dereference().member".
	/// </summary>
	public static void ConvertDereferenceOperator(ref string output, string classType, string returnType, int endIndex)
	{
		int arrow = endIndex;
		while (arrow < output.Length && output[arrow] == ' ')
			arrow++;
		if (arrow + 1 < output.Length && output[arrow] == '-' && output[arrow + 1] == '>')
			output = output.Substring(0, endIndex) + "." + DereferenceMethod + "()." + output.Substring(arrow + 2).TrimStart();
	}
}
