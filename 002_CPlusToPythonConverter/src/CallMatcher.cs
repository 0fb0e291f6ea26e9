/// <summary>
/// Reads a call (or a property use) of a named method at a known position in a statement and
/// decides whether it reaches a given method record. The text is still C++ here, so a qualifier is
/// written "obj.", "obj-&gt;", "this-&gt;" or "Type::".
/// </summary>
internal static class CallMatcher
{
	/// <summary>
	/// Reads the call whose name starts at position: its qualifier ("obj" in "obj.f(x)", "" when
	/// none) and where it starts, any explicit template arguments ("&lt;int&gt;") and the index just
	/// past the call's closing parenthesis, or past the name when no parenthesis follows.
	/// </summary>
	public static bool TryParseCall(string code, string name, int position, out string qualifier, out int qualifierStart, out int callEnd, out string templateArguments)
	{
		qualifier = "";
		qualifierStart = position;
		callEnd = -1;
		templateArguments = "";
		if (position < 0 || position + name.Length > code.Length || string.CompareOrdinal(code, position, name, 0, name.Length) != 0)
			return false;

		int separatorEnd = position;
		while (separatorEnd > 0 && code[separatorEnd - 1] == ' ')
			separatorEnd--;
		int separatorStart = -1;
		if (separatorEnd > 0 && code[separatorEnd - 1] == '.')
			separatorStart = separatorEnd - 1;
		else if (separatorEnd > 1 && (code.Substring(separatorEnd - 2, 2) == "->" || code.Substring(separatorEnd - 2, 2) == "::"))
			separatorStart = separatorEnd - 2;
		if (separatorStart > -1)
		{
			int start = separatorStart;
			// The object may be an indexed or called expression ("v[i]->f()", "g(x).f()"), whose
			// brackets belong to the qualifier.
			while (start > 0)
			{
				char c = code[start - 1];
				if (char.IsLetterOrDigit(c) || c == '_' || c == ':' || c == '.')
					start--;
				else if ((c == ']' || c == ')') && Parentheses.FindOpening(code, start - 1) > -1)
					start = Parentheses.FindOpening(code, start - 1);
				else
					break;
			}
			qualifier = code.Substring(start, separatorStart - start);
			if (qualifier.Length > 0)
				qualifierStart = start;
		}

		callEnd = position + name.Length;
		int next = callEnd;
		while (next < code.Length && code[next] == ' ')
			next++;
		if (next < code.Length && code[next] == '<')
		{
			int close = FindTemplateEnd(code, next);
			if (close > -1 && LineTools.NextNonSpaceChar(code, close + 1) == '(')
			{
				templateArguments = code.Substring(next, close + 1 - next);
				next = close + 1;
				while (next < code.Length && code[next] == ' ')
					next++;
			}
		}
		if (next < code.Length && code[next] == '(')
		{
			int closeParen = Parentheses.FindClosing(code, next);
			if (closeParen == -1)
				return false;
			callEnd = closeParen + 1;
		}
		return true;
	}

	/// <summary>
	/// Whether the use of name at position reaches the method of the given class. A constructor
	/// ("new Type(...)", "this(...)") only needs an argument count it accepts. Otherwise an
	/// unqualified or "this"-qualified use must come from the owning class for a class-level
	/// method, and may come from anywhere for a free function; a use qualified by a class (or, for
	/// a free function, by the generated global-members class) must name the owner; an
	/// object-qualified use must go through a variable whose type is the owner.
	/// </summary>
	public static bool IsMatchingCall(string code, string name, int position, Scope scope, bool isStatic, string className, string classQualifiedName, string qualifier, string currentClassName, int minimumArgumentCount, int maximumArgumentCount)
	{
		int argumentCount;
		if (!TryCountArguments(code, position + name.Length, out argumentCount))
			argumentCount = -1;
		if (argumentCount > -1 && (argumentCount < minimumArgumentCount || argumentCount > maximumArgumentCount))
			return false;
		if (name == className || name == "this" || name == Keywords.Base)
			return argumentCount > -1;

		string owner = qualifier.Replace("::", ".");
		if (owner.Length == 0 || owner == "this")
		{
			if (scope == Scope.ClassLevel)
				return currentClassName == className || currentClassName.EndsWith("." + className);
			return true;
		}
		if (owner == className || classQualifiedName == owner || classQualifiedName.EndsWith("." + owner))
			return true;
		// The global-scope pass has already sent free functions through their generated class.
		if (owner == GlobalScope.GlobalMembersClassName)
			return className == "Globals" || !MemberRegistry.Current.IsClassType(classQualifiedName);
		VariableEntry variable;
		return !isStatic && MemberRegistry.Current.TryGetVariable(owner, out variable) && variable.TypeInfo.ClassType.Replace("::", ".").EndsWith(className);
	}

	/// <summary>
	/// Whether text ends with value at index (the end of text when index is -1), as "Outer.Inner"
	/// ends with "Inner"; the match must start a word.
	/// </summary>
	public static bool EndsWithAt(string text, int index, string value)
	{
		int end = index < 0 ? text.Length - 1 : index;
		int start = end - value.Length + 1;
		if (value.Length == 0 || start < 0 || end >= text.Length || string.CompareOrdinal(text, start, value, 0, value.Length) != 0)
			return false;
		return start == 0 || !(char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_') || !(char.IsLetterOrDigit(value[0]) || value[0] == '_');
	}

	/// <summary>
	/// Counts the arguments of the parenthesized list that follows index (after spaces and any
	/// template arguments); false when no list follows.
	/// </summary>
	private static bool TryCountArguments(string code, int index, out int count)
	{
		count = 0;
		int open = index;
		while (open < code.Length && code[open] == ' ')
			open++;
		if (open < code.Length && code[open] == '<')
		{
			int close = FindTemplateEnd(code, open);
			if (close == -1)
				return false;
			open = close + 1;
			while (open < code.Length && code[open] == ' ')
				open++;
		}
		if (open >= code.Length || code[open] != '(')
			return false;
		int closeParen = Parentheses.FindClosing(code, open);
		if (closeParen == -1)
			return false;
		string arguments = code.Substring(open + 1, closeParen - open - 1).Trim();
		count = arguments.Length == 0 ? 0 : LineTools.SplitOutsideBrackets(arguments, ',', false).Length;
		return true;
	}

	/// <summary>
	/// The index of the '&gt;' that closes the template argument list opened at open, or -1.
	/// </summary>
	private static int FindTemplateEnd(string code, int open)
	{
		int depth = 0;
		for (int i = open; i < code.Length; i++)
		{
			if (code[i] == '<')
				depth++;
			else if (code[i] == '>')
			{
				depth--;
				if (depth == 0)
					return i;
			}
			else if (code[i] == ';' || code[i] == '(' || code[i] == ')')
				return -1;
		}
		return -1;
	}
}
