using System.Collections.Generic;

/// <summary>
/// Finds the uses of a variable in a statement that really mean that variable: not a member of
/// some other object, not a local of the same name hiding a field, and not the name being
/// declared. The text is still C++ here, so a qualifier is written "obj.", "obj-&gt;",
/// "this-&gt;" or "Type::".
/// </summary>
internal static class ReferenceFinder
{
	/// <summary>
	/// Words that may stand right before a use of a variable; any other word there makes the
	/// identifier the name in a declaration ("int count").
	/// </summary>
	private static readonly HashSet<string> wordsBeforeUse = new HashSet<string>
	{
		"return", "case", "delete", "throw", "else", "do", "new", "sizeof", "co_return", "co_yield", "and", "or", "not",
		// The Python keywords a converted condition or loop header already starts with; the name
		// after "for" or "as" ("for x in", "except E as x") is a local bound there.
		"if", "elif", "while", "in", "is", "assert", "yield", "await", "for", "as"
	};

	/// <summary>
	/// Reads the use of identifier at identifierIndex and decides whether it is the variable owned
	/// by ownerClassName (a field, a static member, a global, or a local when scope is Local). The
	/// qualifier ("obj", "this", "Type", or "") and where it starts, and the end of the identifier,
	/// are given back.
	/// </summary>
	public static bool FindQualifiedReference(string statement, string identifier, int identifierIndex, Scope scope, bool isStatic, string ownerClassName, string ownerScope, out string qualifier, string currentScope, out int qualifierIndex, out int identifierEnd)
	{
		string ignoredTemplateArguments;
		if (!CallMatcher.TryParseCall(statement, identifier, identifierIndex, out qualifier, out qualifierIndex, out identifierEnd, out ignoredTemplateArguments))
			return false;
		identifierEnd = identifierIndex + identifier.Length;
		if (IsDeclaredName(statement, identifierIndex))
			return false;

		string owner = qualifier.Replace("::", ".").Replace("->", ".");
		if (owner.Length == 0)
		{
			// "len(" is the built-in a conversion wrote (s.length() gives "len(s)"), not a call
			// through a local named len.
			if (Options.Renames.IsBuiltin(identifier) && LineTools.NextNonSpaceChar(statement, identifierEnd) == '(')
				return false;
			if (scope == Scope.Local)
				return true;
			// A local or a parameter of the same name hides the field or the global.
			if (MemberRegistry.Current.IsLocalName(identifier))
				return false;
			if (scope == Scope.ClassLevel)
				return currentScope == ownerClassName || currentScope.EndsWith("." + ownerClassName) || ownerScope == currentScope;
			return true;
		}
		if (scope == Scope.Local)
			return false;
		// "self." is what QualifyMembers put in front of a member used without "this->".
		if (owner == "this" || owner == "self")
			return scope == Scope.ClassLevel && !isStatic;
		// A global reached through the global-scope class ("DorbevoGlobalScope.v") is this variable.
		if (ownerClassName == "Globals" && owner == GlobalScope.GlobalMembersClassName)
			return true;
		return isStatic && (owner == ownerClassName || ownerScope == owner || ownerScope.EndsWith("." + owner));
	}

	/// <summary>
	/// Reads a member access through the variable at identifierIndex ("v.size()", "p-&gt;x"): the
	/// qualifier in front of the variable, the member's name, and the span from the start of the
	/// variable (or its qualifier) to the end of the member (or of its argument list).
	/// </summary>
	public static bool FindMemberAccessReference(string statement, string identifier, int identifierIndex, out string qualifier, out string memberName, out int referenceStart, out int referenceEnd)
	{
		string ignoredTemplateArguments;
		memberName = "";
		referenceEnd = -1;
		int variableEnd;
		if (!CallMatcher.TryParseCall(statement, identifier, identifierIndex, out qualifier, out referenceStart, out variableEnd, out ignoredTemplateArguments))
			return false;
		int accessIndex = identifierIndex + identifier.Length;
		while (accessIndex < statement.Length && statement[accessIndex] == ' ')
			accessIndex++;
		int memberIndex;
		if (accessIndex < statement.Length && statement[accessIndex] == '.')
			memberIndex = accessIndex + 1;
		else if (accessIndex + 1 < statement.Length && statement.Substring(accessIndex, 2) == "->")
			memberIndex = accessIndex + 2;
		else
			return false;
		while (memberIndex < statement.Length && statement[memberIndex] == ' ')
			memberIndex++;
		memberName = IdentifierTools.WordAfter(statement, memberIndex);
		if (memberName.Length == 0)
			return false;
		string memberQualifier;
		int memberQualifierStart;
		return CallMatcher.TryParseCall(statement, memberName, memberIndex, out memberQualifier, out memberQualifierStart, out referenceEnd, out ignoredTemplateArguments);
	}

	/// <summary>
	/// Whether the identifier at index is the name in a declaration: a type name or a '*', '&amp;'
	/// or '&gt;' of one stands right before it ("int x", "Node* next", "vector&lt;int&gt; v").
	/// </summary>
	private static bool IsDeclaredName(string statement, int index)
	{
		int before = index - 1;
		while (before >= 0 && statement[before] == ' ')
			before--;
		if (before < 0)
			return false;
		char previous = statement[before];
		if (previous == '*' || previous == '&')
		{
			// "a * b" and "a & b" are expressions; "int* p" and "T& r" are declarations.
			int typeEnd = before;
			while (typeEnd > 0 && (statement[typeEnd - 1] == '*' || statement[typeEnd - 1] == '&'))
				typeEnd--;
			return typeEnd > 0 && statement[typeEnd - 1] != ' ' && (char.IsLetterOrDigit(statement[typeEnd - 1]) || statement[typeEnd - 1] == '_' || statement[typeEnd - 1] == '>');
		}
		if (previous == '>')
			return before > 0 && statement[before - 1] != '-' && statement.LastIndexOf('<', before) > -1;
		if (!(char.IsLetterOrDigit(previous) || previous == '_'))
			return false;
		string word = IdentifierTools.WordBefore(statement, before);
		return word.Length > 0 && !wordsBeforeUse.Contains(word);
	}
}
