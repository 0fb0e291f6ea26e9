using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Reads C++ types out of declarations and method bodies: the declared type and name, default
/// values, the type an initializer gives an auto variable, and how pointers are used.
/// </summary>
internal static class TypeAnalyzer
{
	/// <summary>
	/// The element type of a C string; "char*" and "char[]" become Python strings.
	/// </summary>
	public const string CharPointer = "char";

	private static readonly string[] BasicTypes = { "bool", "char", "wchar_t", "char8_t", "char16_t", "char32_t", "short", "int", "long", "float", "double", "unsigned", "signed", "size_t", "ssize_t", "ptrdiff_t", "int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t", "uint32_t", "uint64_t", "byte", "BYTE", "WORD", "DWORD", "BOOL", "UINT", "INT", "LONG", "ULONG", "FLOAT", "DOUBLE" };

	private static readonly string[] StringTypes = { "string", "wstring", "u16string", "u32string", "String", "string_view", "wstring_view" };

	private static readonly string[] ListTypes = { "vector", "list", "deque", "array", "forward_list", "stack", "queue", "priority_queue" };

	private static readonly string[] DictionaryTypes = { "map", "unordered_map", "multimap", "unordered_multimap" };

	private static readonly string[] SetTypes = { "set", "unordered_set", "multiset", "unordered_multiset" };

	private static readonly Regex FunctionPointerPattern = new Regex(@"\(\s*[*&^]\s*(\w*)\s*\)\s*\(");

	private static readonly Regex StdFunctionPattern = new Regex(@"^(?:std::)?function\s*<\s*(.+?)\s*\((.*)\)\s*>\s*(\w+)$");

	public static bool IsCharType(string type)
	{
		string name = WithoutStd(type.Trim());
		return name == "char" || name == "wchar_t" || name == "char8_t" || name == "char16_t" || name == "char32_t";
	}

	/// <summary>
	/// True for the types whose arrays hold text, including the Windows TCHAR names.
	/// </summary>
	public static bool IsCharArrayType(string type)
	{
		string name = type.Trim();
		return IsCharType(name) || name == "TCHAR" || name == "WCHAR" || name == "CHAR";
	}

	/// <summary>
	/// True for fundamental value types such as int, unsigned long or double.
	/// </summary>
	public static bool IsBasicType(string type)
	{
		string name = WithoutStd(type.Trim());
		if (name.Length == 0)
		{
			return false;
		}
		foreach (string word in name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
		{
			if (Array.IndexOf(BasicTypes, word) < 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A parameter that names only an elaborated struct type, such as "struct tm".
	/// </summary>
	public static bool IsForwardStructDeclaration(string parameter)
	{
		return Regex.IsMatch(parameter.Trim(), @"^struct\s+\w+$");
	}

	/// <summary>
	/// True for a function pointer such as "int (*f)(int)". A std::function parameter is also
	/// recognized when allowed, and functionPointerDeclaration then receives it in pointer form.
	/// </summary>
	public static bool IsFunctionPointer(string parameter, bool allowStdFunction, out string functionPointerDeclaration)
	{
		functionPointerDeclaration = "";
		string text = parameter.Trim();
		if (FunctionPointerPattern.IsMatch(text))
		{
			return true;
		}
		if (allowStdFunction)
		{
			Match match = StdFunctionPattern.Match(text);
			if (match.Success)
			{
				functionPointerDeclaration = match.Groups[1].Value + " (*" + match.Groups[3].Value + ")(" + match.Groups[2].Value + ")";
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The name in a function pointer declarator: "f" in "int (*f)(int)", or in its method form
	/// "int f(int)".
	/// </summary>
	public static string GetFunctionPointerName(string declaration)
	{
		Match match = FunctionPointerPattern.Match(declaration);
		if (match.Success && match.Groups[1].Value.Length > 0)
		{
			return match.Groups[1].Value;
		}
		int parameterList = declaration.IndexOf('(');
		if (parameterList > 0)
		{
			return IdentifierTools.WordBefore(declaration, parameterList - 1);
		}
		return IdentifierTools.LastWord(declaration, -1);
	}

	public static bool IsLockGuard(string line)
	{
		return Regex.IsMatch(line, @"\b(lock_guard|unique_lock|scoped_lock)\b");
	}

	/// <summary>
	/// The type written at the start of a declaration, with template arguments and pointer marks,
	/// for example "vector&lt;int&gt;" in "vector&lt;int&gt; v;". Empty when no declared name follows.
	/// A function pointer declaration gives "Callable" and sets matchedFunctionDeclaration.
	/// </summary>
	public static string GuessType(string line, out bool matchedFunctionDeclaration)
	{
		matchedFunctionDeclaration = false;
		string text = RemoveStorageWords(line.Trim().TrimEnd(';').Trim());
		if (Regex.IsMatch(text, @"^[\w:]+(\s*<.*>)?[\s*&]*\(\s*\*\s*\w+\s*\)\s*\("))
		{
			matchedFunctionDeclaration = true;
			return "Callable";
		}
		int nameStart = FindDeclaredName(text);
		if (nameStart <= 0)
		{
			return "";
		}
		return text.Substring(0, nameStart).Trim();
	}

	/// <summary>
	/// The declared name after the type typeText, and in suffix what follows it.
	/// </summary>
	public static string GetVariableName(string line, string typeText, out string suffix)
	{
		suffix = "";
		string text = RemoveStorageWords(line.Trim().TrimEnd(';').Trim());
		if (typeText == "Callable" && FunctionPointerPattern.IsMatch(text))
		{
			return GetFunctionPointerName(text);
		}
		int nameStart = FindDeclaredName(text);
		if (nameStart < 0)
		{
			return "";
		}
		int nameEnd = nameStart;
		while (nameEnd < text.Length && LineTools.IsWordCharacter(text[nameEnd]))
		{
			nameEnd++;
		}
		suffix = text.Substring(nameEnd).Trim();
		return text.Substring(nameStart, nameEnd - nameStart);
	}

	/// <summary>
	/// The type name without template arguments, pointer marks and const: "vector" for
	/// "const vector&lt;int&gt;&amp;".
	/// </summary>
	public static string GetTypeName(string typeText)
	{
		string text = typeText;
		int angle = text.IndexOf('<');
		if (angle > -1)
		{
			int close = Parentheses.FindClosing(text, angle);
			text = close > -1 ? text.Remove(angle, close - angle + 1) : text.Substring(0, angle);
		}
		text = text.Replace("*", " ").Replace("&", " ");
		text = Regex.Replace(text, @"\bconst\b", " ");
		StringHelper.CollapseSpaces(ref text);
		return text.Trim();
	}

	/// <summary>
	/// Splits a declaration whose type is already known into the declarator ("x = 5", with the
	/// pointer and reference marks removed) and those marks (declarationPrefix). equalsIndex is
	/// the position of the top-level '=' in the returned text, or -1.
	/// </summary>
	public static string ConvertFieldDeclaration(string line, string variableName, string type, bool isClassField, List<string> lines, int lineIndex, TypeCategory typeCategory, string templateArguments, out string declarationPrefix, bool isConstant, bool isStatic, bool isVolatile, out bool isReference, out bool isReferenceToConst, out bool isPointerArray, out int equalsIndex)
	{
		declarationPrefix = "";
		isReference = false;
		isReferenceToConst = false;
		isPointerArray = false;

		string text = line.Trim().TrimEnd(';').TrimEnd();
		string declarator;
		Match functionPointer = FunctionPointerPattern.Match(text);
		if (functionPointer.Success && functionPointer.Groups[1].Value == variableName)
		{
			// "int (*f)(int) = g" keeps only the name and the initializer.
			int parameterList = text.IndexOf('(', functionPointer.Index + functionPointer.Length - 1);
			int parameterListEnd = Parentheses.FindClosing(text, parameterList);
			declarator = variableName + (parameterListEnd > -1 ? text.Substring(parameterListEnd + 1) : "");
		}
		else
		{
			int nameIndex = FindWord(text, variableName, 0);
			int typeIndex = type.Length > 0 ? FindWord(text, type, 0) : -1;
			int start = typeIndex > -1 && (nameIndex == -1 || typeIndex < nameIndex) ? typeIndex + type.Length : Math.Max(nameIndex, 0);
			string marks = "";
			while (start < text.Length && (text[start] == '*' || text[start] == '&' || text[start] == ' ' || text[start] == '\t'))
			{
				if (text[start] == '*' || text[start] == '&')
				{
					marks += text[start];
				}
				start++;
			}
			declarator = ConvertContainerInitializer(text.Substring(start), variableName, type, templateArguments);
			declarationPrefix = marks;
			isReference = marks.Length > 0;
			isReferenceToConst = marks.IndexOf('&') > -1 && isConstant;
			int nameEnd = variableName.Length;
			isPointerArray = marks.Contains("**") || (marks.Contains("*") && nameEnd < declarator.Length && declarator.Substring(nameEnd).TrimStart().StartsWith("["));
		}
		equalsIndex = IndexOfAssignment(declarator);
		return declarator;
	}

	/// <summary>
	/// The Python value a declaration of the given type starts with when it has no initializer,
	/// for types whose value differs from the general default: strings, containers, floating
	/// point, bool, pointers and default-constructed class objects.
	/// </summary>
	public static bool TryGetDefaultValue(string type, string templateArguments, bool isArray, bool isPointerArray, bool isReference, bool isParameter, out string value)
	{
		string name = WithoutStd(type.Trim());
		if (isReference || isPointerArray)
		{
			value = "None";
			return true;
		}
		if (Array.IndexOf(StringTypes, name) > -1)
		{
			value = "\"\"";
			return true;
		}
		if (Array.IndexOf(ListTypes, name) > -1)
		{
			value = "[]";
			return true;
		}
		if (Array.IndexOf(DictionaryTypes, name) > -1)
		{
			value = "{}";
			return true;
		}
		if (Array.IndexOf(SetTypes, name) > -1)
		{
			value = "set()";
			return true;
		}
		if (name == "bool")
		{
			value = "False";
			return true;
		}
		if (name == "float" || name == "double" || name == "long double")
		{
			value = "0.0";
			return true;
		}
		// A C++ object declared without an initializer is default-constructed.
		if (MemberRegistry.Current.IsClassType(name) || MemberRegistry.Current.IsStructType(name))
		{
			value = name + "()";
			return true;
		}
		value = "";
		return false;
	}

	/// <summary>
	/// The type an initializer gives an auto variable: a literal's type, the type after "new"
	/// (with pointerType "*"), or the type whose constructor is called. Empty when unknown.
	/// </summary>
	public static void GetTypeFromInitializer(string value, out string type, out string templateArguments, out string pointerType)
	{
		type = "";
		templateArguments = "";
		pointerType = "";
		string text = value.Trim().TrimEnd(';').Trim();
		if (text.Length == 0)
		{
			return;
		}
		if (text[0] == '"' || text.StartsWith("L\"") || text.StartsWith("u8\""))
		{
			type = "string";
		}
		else if (text[0] == '\'')
		{
			type = "char";
		}
		else if (text == "true" || text == "false")
		{
			type = "bool";
		}
		else if (Regex.IsMatch(text, @"^-?\d+[uUlL]*$") || Regex.IsMatch(text, @"^0[xX][0-9a-fA-F]+[uUlL]*$"))
		{
			type = text.EndsWith("ll") || text.EndsWith("LL") ? "long long" : "int";
		}
		else if (Regex.IsMatch(text, @"^-?(\d+\.\d*|\.\d+|\d+)([eE][-+]?\d+)?[fFlL]?$"))
		{
			type = text.EndsWith("f") || text.EndsWith("F") ? "float" : "double";
		}
		else
		{
			Match construction = Regex.Match(text, @"^(new\s+)?((?:std::)?[A-Za-z_][\w:]*)\s*(<.*>)?\s*([\(\{\[])");
			if (!construction.Success)
			{
				return;
			}
			string name = construction.Groups[2].Value;
			string arguments = construction.Groups[3].Value;
			bool isNew = construction.Groups[1].Success;
			string shortName = WithoutStd(name);
			if (shortName == "make_shared" || shortName == "make_unique")
			{
				type = shortName == "make_shared" ? "shared_ptr" : "unique_ptr";
				templateArguments = arguments;
				return;
			}
			int open = construction.Groups[4].Index;
			if (!isNew && Parentheses.FindClosing(text, open) != text.Length - 1)
			{
				return;
			}
			if (isNew || IsKnownType(shortName))
			{
				type = shortName;
				templateArguments = arguments;
				if (isNew)
				{
					pointerType = construction.Groups[4].Value == "[" ? "[]" : "*";
				}
			}
		}
	}

	/// <summary>
	/// The return type of an auto method, taken from its first return statement.
	/// </summary>
	public static void GetAutoReturnType(List<string> lines, int lineIndex, out string baseType, out string templateArguments, out string pointerType)
	{
		baseType = "";
		templateArguments = "";
		pointerType = "";
		int open, close;
		if (!CodeBlocks.FindBody(lines, lineIndex, out open, out close))
		{
			return;
		}
		for (int i = open; i <= close; i++)
		{
			Match match = Regex.Match(lines[i], @"\breturn\s+(.+?);?\s*$");
			if (match.Success)
			{
				GetTypeFromInitializer(match.Groups[1].Value, out baseType, out templateArguments, out pointerType);
				if (baseType.Length > 0)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Position of a call-like specifier before the parameter list, such as __declspec(...),
	/// __attribute__((...)) or alignas(...), or -1.
	/// </summary>
	public static int GetInitializerCallIndex(string line)
	{
		Match match = Regex.Match(line, @"\b(__declspec|__attribute__|alignas)\s*\(");
		return match.Success ? match.Index : -1;
	}

	/// <summary>
	/// The array brackets for a return type with the given number of '*', "[][]" for two.
	/// </summary>
	public static string GetArraySuffix(int pointerCount)
	{
		return StringHelper.Repeat(pointerCount, "[]");
	}

	/// <summary>
	/// True when the method starting at lineIndex returns an array: "return new T[...]", or a
	/// name declared in the body as an array.
	/// </summary>
	public static bool ReturnsArray(List<string> lines, int lineIndex)
	{
		int open, close;
		if (!CodeBlocks.FindBody(lines, lineIndex, out open, out close))
		{
			return false;
		}
		List<string> arrayNames = new List<string>();
		for (int i = open; i <= close; i++)
		{
			foreach (Match declaration in Regex.Matches(lines[i], @"\b(\w+)\s*(\[[^\]]*\]\s*=|\[[^\]]*\]\s*;|=\s*new\s+[\w:]+\s*\[)"))
			{
				arrayNames.Add(declaration.Groups[1].Value);
			}
			Match returned = Regex.Match(lines[i], @"\breturn\s+(.+?)\s*;");
			if (returned.Success)
			{
				string value = returned.Groups[1].Value;
				if (Regex.IsMatch(value, @"^new\s+[\w:]+\s*\[") || arrayNames.Contains(value))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when name is indexed in the body of the method that starts at lineIndex.
	/// indirectionCount receives the most subscripts used together, 2 for "m[i][j]".
	/// </summary>
	public static bool IsUsedAsArray(string name, List<string> lines, int lineIndex, string baseTypeName, string line, bool includeHeader, out int indirectionCount)
	{
		indirectionCount = 0;
		if (name.Length == 0)
		{
			return false;
		}
		int open, close;
		if (!CodeBlocks.FindBody(lines, lineIndex, out open, out close))
		{
			return false;
		}
		Regex subscripts = new Regex(@"(?<![\w.>])" + Regex.Escape(name) + @"\s*((?:\[[^\]]*\]\s*)+)");
		for (int i = open; i <= close; i++)
		{
			foreach (Match match in subscripts.Matches(lines[i]))
			{
				int count = StringHelper.CountChar(match.Groups[1].Value, '[');
				indirectionCount = Math.Max(indirectionCount, count);
			}
		}
		return indirectionCount > 0;
	}

	/// <summary>
	/// Reduces the '*' run at the start of indirection ("**m") to the number of subscripts the
	/// body uses, keeping at least one.
	/// </summary>
	public static string ConvertIndirection(string indirection, string baseTypeName, int indirectionCount)
	{
		int stars = StringHelper.CountRun(indirection, '*', 0);
		int kept = indirectionCount > 0 ? Math.Min(indirectionCount, stars) : 1;
		return new string('*', kept) + indirection.Substring(stars);
	}

	/// <summary>
	/// True when the body from start on moves the pointer name: ++, --, += or -= on it, or
	/// "*(name + n)". "*name += n" changes the pointed-to value, not the pointer.
	/// </summary>
	public static bool HasPointerArithmetic(string name, List<string> lines, int start, bool includeHeader)
	{
		int open, close;
		if (name.Length == 0 || !CodeBlocks.FindBody(lines, start, out open, out close))
		{
			return false;
		}
		string word = Regex.Escape(name);
		Regex arithmetic = new Regex(@"(?<![\w.>])" + word + @"\s*(\+\+|--)|(?<![\w.>]|\*\s*)" + word + @"\s*(\+=|-=)|(\+\+|--)\s*" + word + @"\b|\*\s*\(\s*" + word + @"\s*[-+]");
		for (int i = open; i <= close; i++)
		{
			if (arithmetic.IsMatch(lines[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Recognizes an iterator loop such as "for (auto it = v.begin(); it != v.end(); ++it)".
	/// When it has that plain form, isSpecialLoop is set and specialLoopText is the Python loop
	/// over the collection. Any other iterator loop returns true with isSpecialLoop false, so
	/// it is converted as a while loop.
	/// </summary>
	public static bool TryConvertIteratorLoop(string line, string[] headerParts, int depth, List<string> lines, int lineIndex, out bool isSpecialLoop, out string specialLoopText, out string loopType)
	{
		isSpecialLoop = false;
		specialLoopText = "";
		loopType = "";
		if (headerParts.Length != 3)
		{
			return false;
		}
		Match init = Regex.Match(headerParts[0].Trim(), @"^(.*?)\b(\w+)\s*=\s*(.+?)\s*\.\s*(c?r?begin)\s*\(\s*\)$");
		if (!init.Success)
		{
			init = Regex.Match(headerParts[0].Trim(), @"^(.*?)\b(\w+)\s*=\s*(?:std::)?(c?r?begin)\s*\(\s*(.+?)\s*\)$");
			if (!init.Success)
			{
				return false;
			}
		}
		loopType = "iterator";
		string iterator = init.Groups[2].Value;
		bool isMemberForm = init.Groups[4].Value.EndsWith("begin");
		string collection = isMemberForm ? init.Groups[3].Value : init.Groups[4].Value;
		string begin = isMemberForm ? init.Groups[4].Value : init.Groups[3].Value;
		bool isReverse = begin.Contains("r");
		string end = isReverse ? "rend" : "end";
		string condition = TextTools.RemoveSpaces(headerParts[1]);
		string step = TextTools.RemoveSpaces(headerParts[2]);
		string collectionWithoutSpaces = TextTools.RemoveSpaces(collection);
		bool plainCondition = condition == iterator + "!=" + collectionWithoutSpaces + "." + (begin.StartsWith("c") ? "c" : "") + end + "()" || condition == iterator + "!=" + collectionWithoutSpaces + "." + end + "()" || condition == iterator + "!=std::" + end + "(" + collectionWithoutSpaces + ")" || condition == iterator + "!=" + end + "(" + collectionWithoutSpaces + ")";
		bool plainStep = step == "++" + iterator || step == iterator + "++";
		if (plainCondition && plainStep)
		{
			isSpecialLoop = true;
			// A map iterator is recorded as a pair: "it->first" is "it[0]".
			string pairArguments;
			collection = GetMapItems(collection, out pairArguments);
			if (pairArguments.Length > 0)
			{
				MemberRegistry.Current.AddLocal(iterator, "std::pair", depth, false, false, TypeCategory.None, false, pairArguments, "", false, false);
			}
			specialLoopText = LineTools.GetIndent(line) + "for " + iterator + " in " + (isReverse ? "reversed(" + collection + ")" : collection) + ":";
		}
		return true;
	}

	/// <summary>
	/// A loop over a map variable walks its key-value pairs, in key order for std::map: gives
	/// "sorted(m.items())" or "m.items()" and the map's template arguments, which are those of
	/// its pairs. Any other collection is given back as it is, with pairArguments empty.
	/// </summary>
	public static string GetMapItems(string collection, out string pairArguments)
	{
		pairArguments = "";
		VariableEntry variable;
		if (!MemberRegistry.Current.TryGetVariable(collection.Trim(), out variable))
		{
			return collection;
		}
		StlContainerKind kind = LibraryTypes.GetContainerKind(variable.TypeInfo.ClassType);
		if (kind != StlContainerKind.STLMap && kind != StlContainerKind.STLUnorderedMap)
		{
			return collection;
		}
		pairArguments = variable.TypeInfo.TemplateArguments;
		return kind == StlContainerKind.STLMap ? "sorted(" + collection + ".items())" : collection + ".items()";
	}

	/// <summary>
	/// In a braced list of a class of the file ("vector&lt;Player&gt; v = {{"ann", 30}}") each braced
	/// element constructs one: "{Player("ann", 30)}".
	/// </summary>
	private static string ConstructClassElements(string value, string templateArguments)
	{
		string element = WithoutStd(templateArguments.Trim().TrimStart('<').TrimEnd('>').Trim());
		if (!Regex.IsMatch(element, @"^[A-Za-z_]\w*$") || MemberRegistry.Current.GetClass(element) == null)
		{
			return value;
		}
		return "{" + ConstructBracedElements(Parentheses.Inner(value, 0), element) + "}";
	}

	/// <summary>
	/// The elements of a braced list's inner text, trimmed and joined with ", ", each braced
	/// element ("{"ann", 30}") made a construction of type: "type("ann", 30)".
	/// </summary>
	public static string ConstructBracedElements(string inner, string type)
	{
		List<string> items = new List<string>();
		foreach (string entry in LineTools.SplitOutsideBrackets(inner, ',', false))
		{
			string item = entry.Trim();
			items.Add(item.StartsWith("{") && Parentheses.FindClosing(item, 0) == item.Length - 1 ? type + "(" + Parentheses.Inner(item, 0).Trim() + ")" : item);
		}
		return string.Join(", ", items);
	}

	/// <summary>
	/// Gives a declarator its Python initializer where the type decides it: a braced list for a
	/// vector, list or similar becomes a list, pairs for a map become a dict, "v(n)" or "v(n, x)"
	/// for a list type becomes "[x] * n", and "x{...}" for any other type becomes the
	/// constructor form "x(...)".
	/// </summary>
	private static string ConvertContainerInitializer(string declarator, string variableName, string type, string templateArguments)
	{
		string name = WithoutStd(type.Trim());
		bool isList = Array.IndexOf(ListTypes, name) > -1;
		bool isDictionary = Array.IndexOf(DictionaryTypes, name) > -1;
		bool isSet = Array.IndexOf(SetTypes, name) > -1;
		string text = declarator.Trim();
		if (!text.StartsWith(variableName) || variableName.Length == 0)
		{
			return declarator;
		}
		string rest = text.Substring(variableName.Length).TrimStart();
		if (rest.StartsWith("{") && Parentheses.FindClosing(rest, 0) == rest.Length - 1)
		{
			if (!isList && !isDictionary && !isSet)
			{
				return variableName + "(" + Parentheses.Inner(rest, 0) + ")";
			}
			rest = "= " + rest;
		}
		if (isList && rest.StartsWith("(") && Parentheses.FindClosing(rest, 0) == rest.Length - 1)
		{
			string[] arguments = LineTools.SplitOutsideBrackets(Parentheses.Inner(rest, 0), ',', false);
			// "v(w)" with w a list is a copy, not a size.
			VariableEntry source;
			if (arguments.Length == 1 && MemberRegistry.Current.TryGetVariable(arguments[0].Trim(), out source) && Array.IndexOf(ListTypes, WithoutStd(source.TypeInfo.ClassType)) > -1)
			{
				return variableName + " = list(" + arguments[0].Trim() + ")";
			}
			if (arguments.Length == 1 && arguments[0].Trim().Length > 0 || arguments.Length == 2)
			{
				string element = arguments.Length == 2 ? arguments[1].Trim() : ElementDefault(templateArguments);
				return variableName + " = " + SizedList(element, arguments[0].Trim());
			}
			return declarator;
		}
		if (!rest.StartsWith("="))
		{
			return declarator;
		}
		string value = rest.Substring(1).Trim();
		if (!value.StartsWith("{") || Parentheses.FindClosing(value, 0) != value.Length - 1)
		{
			return declarator;
		}
		if (isList)
		{
			return variableName + " = " + ConstructClassElements(value, templateArguments).Replace('{', '[').Replace('}', ']');
		}
		if (isSet)
		{
			return variableName + " = " + (Parentheses.Inner(value, 0).Trim().Length == 0 ? "set()" : value);
		}
		if (isDictionary)
		{
			List<string> entries = new List<string>();
			foreach (string entry in LineTools.SplitOutsideBrackets(Parentheses.Inner(value, 0), ',', false))
			{
				string pair = entry.Trim();
				if (pair.Length == 0)
				{
					continue;
				}
				string[] keyAndValue = pair.StartsWith("{") ? LineTools.SplitOutsideBrackets(Parentheses.Inner(pair, 0), ',', false) : new string[0];
				if (keyAndValue.Length != 2)
				{
					return declarator;
				}
				entries.Add(keyAndValue[0].Trim() + ": " + keyAndValue[1].Trim());
			}
			return variableName + " = {" + string.Join(", ", entries) + "}";
		}
		// "T x = {a, b}" for a class or struct is its aggregate or list initialization, built like
		// "T x{a, b}"; "T x = {}" is default construction.
		if (MemberRegistry.Current.IsClassType(name) || MemberRegistry.Current.IsStructType(name))
		{
			string arguments = Parentheses.Inner(value, 0).Trim();
			return arguments.Length == 0 ? variableName : variableName + "(" + arguments + ")";
		}
		return declarator;
	}

	/// <summary>
	/// The Python value of a list, dict or set member set up in a constructor initializer list,
	/// "cells(n, 0)" or "cells{1, 2}", built as for the same declaration of a local; null for
	/// other member types and for initializers that are not converted there.
	/// </summary>
	public static string ConvertMemberContainerInitializer(string memberName, string type, string templateArguments, string initializer)
	{
		string name = WithoutStd(type.Trim());
		if (Array.IndexOf(ListTypes, name) == -1 && Array.IndexOf(DictionaryTypes, name) == -1 && Array.IndexOf(SetTypes, name) == -1)
		{
			return null;
		}
		string converted = ConvertContainerInitializer(memberName + initializer, memberName, type, templateArguments);
		return converted.StartsWith(memberName + " = ") ? converted.Substring(memberName.Length + 3) : null;
	}

	/// <summary>
	/// "[x] * n" for n copies of x; a list element such as "vector&lt;int&gt;(m, 0)" becomes its own list,
	/// made anew for each copy: "[[0] * m for _ in range(n)]".
	/// </summary>
	private static string SizedList(string element, string count)
	{
		Match temporary = Regex.Match(element, @"^(?:std::)?(\w+)\s*<");
		int close = temporary.Success && Array.IndexOf(ListTypes, temporary.Groups[1].Value) > -1 ? Parentheses.FindClosing(element, temporary.Length - 1) : -1;
		int open = close > -1 ? element.IndexOf('(', close) : -1;
		if (open == -1 || element.Substring(close + 1, open - close - 1).Trim().Length > 0 || Parentheses.FindClosing(element, open) != element.Length - 1)
		{
			// A default that is itself a list, dict or set must not be shared by the copies.
			bool mutable = element.StartsWith("[") || element.StartsWith("{") || element == "set()" || element == "dict()";
			return mutable ? "[" + element + " for _ in range(" + count + ")]" : "[" + element + "] * " + LoopConverter.Sized(count);
		}
		string[] arguments = LineTools.SplitOutsideBrackets(Parentheses.Inner(element, open), ',', false);
		string inner = arguments.Length == 2 ? SizedList(arguments[1].Trim(), arguments[0].Trim()) : arguments[0].Trim().Length > 0 ? SizedList(ElementDefault(element.Substring(temporary.Length - 1, close - temporary.Length + 2)), arguments[0].Trim()) : "[]";
		return "[" + inner + " for _ in range(" + count + ")]";
	}

	/// <summary>
	/// The default value of the element type named by template arguments such as "&lt;int&gt;".
	/// </summary>
	private static string ElementDefault(string templateArguments)
	{
		string element = templateArguments.Trim().TrimStart('<').TrimEnd('>').Trim();
		string value;
		if (TryGetDefaultValue(GetTypeName(element), "", false, false, element.EndsWith("*"), false, out value))
		{
			return value;
		}
		return CPlusToPythonConverter.HelperMethodConverter.getDefaultValue(GetTypeName(element));
	}

	private static bool IsKnownType(string name)
	{
		return Array.IndexOf(StringTypes, name) > -1 || Array.IndexOf(ListTypes, name) > -1 || Array.IndexOf(DictionaryTypes, name) > -1 || Array.IndexOf(SetTypes, name) > -1 || name == "pair" || name == "tuple" || MemberRegistry.Current.IsClassType(name) || MemberRegistry.Current.IsStructType(name);
	}

	/// <summary>
	/// Start of the declared name in "type name ...": the first identifier after at least one
	/// type word that is followed by '=', ';', '(', '[', '{', ',' or the end. -1 if none.
	/// </summary>
	private static int FindDeclaredName(string text)
	{
		int i = 0;
		bool hasType = false;
		while (i < text.Length)
		{
			char c = text[i];
			if (char.IsWhiteSpace(c) || c == '*' || c == '&')
			{
				i++;
				continue;
			}
			if (c == '<' && hasType)
			{
				int close = Parentheses.FindClosing(text, i);
				if (close == -1)
				{
					return -1;
				}
				i = close + 1;
				continue;
			}
			if (!LineTools.IsWordCharacter(c) || char.IsDigit(c))
			{
				return -1;
			}
			int start = i;
			while (i < text.Length && (LineTools.IsWordCharacter(text[i]) || (text[i] == ':' && i + 1 < text.Length && text[i + 1] == ':')))
			{
				i += text[i] == ':' ? 2 : 1;
			}
			int next = i;
			while (next < text.Length && char.IsWhiteSpace(text[next]))
			{
				next++;
			}
			bool endsDeclarator = next >= text.Length || "=;([{,:".IndexOf(text[next]) > -1;
			if (hasType && endsDeclarator && text.IndexOf(':', start, i - start) == -1)
			{
				return start;
			}
			hasType = true;
		}
		return -1;
	}

	private static string RemoveStorageWords(string text)
	{
		return Regex.Replace(text, @"^(\s*\b(static|extern|register|mutable|inline|thread_local|constexpr|const|volatile|typename)\b\s*)+", "");
	}

	private static int IndexOfAssignment(string text)
	{
		int depth = 0;
		int[] kinds = LineTools.CharacterKinds(text);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (kinds[i] != LineTools.CodeCharacter)
			{
				continue;
			}
			if (c == '(' || c == '[' || c == '{' || c == '<')
			{
				depth++;
			}
			else if (c == ')' || c == ']' || c == '}' || c == '>')
			{
				depth--;
			}
			else if (c == '=' && depth <= 0 && (i + 1 >= text.Length || text[i + 1] != '=') && (i == 0 || "=!<>".IndexOf(text[i - 1]) < 0))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index of word at or after start where no identifier character or ':' comes before it and
	/// no identifier character after it, or -1.
	/// </summary>
	public static int FindWord(string text, string word, int start)
	{
		Match match = new Regex(@"(?<![\w:])" + Regex.Escape(word) + @"(?![\w])").Match(text, start);
		return match.Success ? match.Index : -1;
	}

	private static string WithoutStd(string type)
	{
		return type.StartsWith("std::") ? type.Substring(5) : type;
	}
}
