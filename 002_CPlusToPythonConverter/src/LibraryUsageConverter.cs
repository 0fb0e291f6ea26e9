using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Rewrites uses of variables of standard-library types that are not member calls (those are
/// in the types' MemberReplacement tables): copies of containers, string parsing functions and
/// type names.
/// </summary>
internal static class LibraryUsageConverter
{
	/// <summary>
	/// "a = {1, 2};" for an array becomes "a = [1, 2];".
	/// </summary>
	public static bool TryConvertArrayAssignment(ref string code, string expression, int startIndex, int endIndex)
	{
		int equals = endIndex;
		while (equals < code.Length && code[equals] == ' ')
			equals++;
		if (equals + 1 >= code.Length || code[equals] != '=' || code[equals + 1] == '=')
			return false;
		int open = equals + 1;
		while (open < code.Length && code[open] == ' ')
			open++;
		if (open >= code.Length || code[open] != '{')
			return false;
		int close = code.LastIndexOf('}');
		if (close < open)
			return false;
		code = code.Substring(0, open) + "[" + code.Substring(open + 1, close - open - 1) + "]" + code.Substring(close + 1);
		return true;
	}

	/// <summary>
	/// Members of an "object" value that Python spells as functions or operators.
	/// </summary>
	public static void ConvertObjectUsage(ref string code, string expression, ref int startIndex, ref int endIndex)
	{
		if (LineTools.HasAt(code, endIndex, ".ToString()", false, false, true))
			code = code.Substring(0, startIndex) + "str(" + expression + ")" + code.Substring(endIndex + ".ToString()".Length);
	}

	/// <summary>
	/// A vector copied by assignment ("w = v;") is copied in Python too: "w = list(v);".
	/// </summary>
	public static void ConvertVectorUsage(ref string code, string expression, string templateArguments, ref int startIndex, ref int endIndex)
	{
		CopyOnAssignment(ref code, "list", ref startIndex, ref endIndex);
	}

	/// <summary>
	/// A map copied by assignment ("n = m;") becomes "n = dict(m);".
	/// </summary>
	public static void ConvertMapUsage(ref string code, string expression, ref int startIndex, ref int endIndex)
	{
		CopyOnAssignment(ref code, "dict", ref startIndex, ref endIndex);
	}

	/// <summary>
	/// A map element, which C++'s operator[] adds with the value type's default when the key is
	/// missing (Python raises KeyError): "m[k] += x" (also "m[k]++", by now "m[k] += 1") becomes
	/// "m[k] = m.get(k, 0) + x", and any other use but "m[k] = v" becomes "m.setdefault(k, 0)",
	/// which adds the key as C++ does; a member call on it is then the value type's
	/// ("m.setdefault(k, []).append(x)"), and a map value is subscripted the same way. Class
	/// values, which would be constructed on every use, stay "m[k]". Only a map named by a
	/// variable or member path is converted, so a later look at "m.setdefault(k, 0)" as a member
	/// use of m changes nothing.
	/// </summary>
	public static void ConvertMapElement(ref string code, string expression, string templateArguments, ref int startIndex, ref int endIndex)
	{
		if (Regex.IsMatch(expression, @"^[\w.]+$"))
			ConvertElement(ref code, expression, templateArguments, startIndex, ref endIndex);
	}

	private static void ConvertElement(ref string code, string expression, string templateArguments, int startIndex, ref int endIndex)
	{
		if (LineTools.NextNonSpaceChar(code, endIndex) != '[')
			return;
		int open = code.IndexOf('[', endIndex);
		int close = Parentheses.FindClosing(code, open);
		string valueType;
		string value = MapValueDefault(templateArguments, out valueType);
		if (close == -1 || value == null)
			return;
		string key = code.Substring(open + 1, close - open - 1).Trim();
		Match assignment = Regex.Match(code.Substring(close + 1), @"^\s*(<<|>>|[-+*/%&|^])?=(?!=)");
		if (assignment.Success)
		{
			// Only a compound assignment that is the whole statement is rewritten.
			Match statement = Regex.Match(code.Substring(close + 1 + assignment.Length), @"^\s*([^;]*?)\s*(;?)\s*$");
			Match statementStart = Regex.Match(code.Substring(0, startIndex), @"^\s*((?:[\w.]+\.)?)$");
			if (!assignment.Groups[1].Success || !statement.Success || !statementStart.Success || statement.Groups[1].Length == 0)
				return;
			string operand = statement.Groups[1].Value;
			if (!Regex.IsMatch(operand, @"^[\w.]+$|^""[^""]*""$"))
				operand = "(" + operand + ")";
			string owner = statementStart.Groups[1].Value + expression;
			code = code.Substring(0, close + 1) + " = " + owner + ".get(" + key + ", " + value + ") " + assignment.Groups[1].Value + " " + operand + statement.Groups[2].Value;
			endIndex = code.Length;
			return;
		}
		string element = expression + ".setdefault(" + key + ", " + value + ")";
		code = code.Substring(0, startIndex) + element + code.Substring(close + 1);
		endIndex = startIndex + element.Length;
		MemberReplacement replacement;
		StlContainerKind kind = LibraryTypes.GetContainerKind(valueType);
		if (kind == StlContainerKind.STLMap || kind == StlContainerKind.STLUnorderedMap)
		{
			string mapType = TemplateHelper.GetTypeArguments(templateArguments)[1];
			ConvertElement(ref code, element, mapType.Substring(System.Math.Max(0, mapType.IndexOf('<'))), startIndex, ref endIndex);
		}
		else
			MemberReplacer.TryReplace(ref code, MemberReplacement.For(valueType), element, ref startIndex, ref endIndex, out replacement);
	}

	/// <summary>
	/// The Python default of a map's value type ("&lt;string, int&gt;" gives "0"), and the type's
	/// name; null for a value type without a plain default.
	/// </summary>
	private static string MapValueDefault(string templateArguments, out string valueType)
	{
		List<string> arguments = TemplateHelper.GetTypeArguments(templateArguments);
		valueType = arguments.Count == 2 ? TypeAnalyzer.GetTypeName(arguments[1]) : "";
		PrimitiveType primitive = LibraryTypes.GetPrimitiveType(valueType);
		string value;
		if (valueType.Length == 0)
			return null;
		if (arguments[1].TrimEnd().EndsWith("*"))
			return "None";
		if (primitive == PrimitiveType.Boolean || primitive == PrimitiveType.Char)
			return primitive == PrimitiveType.Boolean ? "False" : "'\\0'";
		if (LibraryTypes.IsPrimitive(primitive))
			return "0";
		if (TypeAnalyzer.TryGetDefaultValue(valueType, "", false, false, false, false, out value) && (!value.EndsWith(")") || value == "set()"))
			return value;
		return null;
	}

	/// <summary>
	/// A pair copied by assignment becomes "q = list(p);", the form pairs take in the output.
	/// </summary>
	public static void ConvertPairUsage(ref string code, string expression, string templateArguments, ref int startIndex, ref int endIndex)
	{
		CopyOnAssignment(ref code, "list", ref startIndex, ref endIndex);
	}

	/// <summary>
	/// String parsing through the C++ library: "stoi(s)" becomes "int(s)", "stod(s)" and "stof(s)"
	/// become "float(s)".
	/// </summary>
	public static void ConvertStringUsage(ref string code, string expression, ref int startIndex, ref int endIndex)
	{
		foreach (string function in new string[] { "std::stoi(", "stoi(", "std::stol(", "stol(", "std::stod(", "stod(", "std::stof(", "stof(" })
		{
			int callStart = startIndex - function.Length;
			if (callStart >= 0 && string.CompareOrdinal(code, callStart, function, 0, function.Length) == 0 && LineTools.NextNonSpaceChar(code, endIndex) == ')')
			{
				string pythonFunction = function.Contains("stod") || function.Contains("stof") ? "float(" : "int(";
				code = code.Substring(0, callStart) + pythonFunction + code.Substring(startIndex);
				int shift = pythonFunction.Length - function.Length;
				startIndex += shift;
				endIndex += shift;
				return;
			}
		}
	}

	/// <summary>
	/// The name of a type_info: "t.name()" becomes "t.__name__".
	/// </summary>
	public static void ConvertTypeInfoUsage(ref string code, string expression, ref int startIndex, ref int endIndex)
	{
		if (LineTools.HasAt(code, endIndex, ".name()", false, false, true))
			code = code.Substring(0, endIndex) + ".__name__" + code.Substring(endIndex + ".name()".Length);
	}

	/// <summary>
	/// An &lt;algorithm&gt; call over the whole container, "sort(v.begin(), v.end())", in its Python
	/// form: "v.sort()" ("reverse = True" with a greater&lt;T&gt;() comparator), "v.reverse()",
	/// "*max_element(...)" and "*min_element(...)" give "max(v)" and "min(v)", "count(..., x)"
	/// gives "v.count(x)", "accumulate(..., init)" "sum(v, init)" and "find(..., x) != v.end()"
	/// "x in v". A string, immutable in Python, is sorted or reversed by assigning it anew.
	/// startIndex and endIndex then span the last use of the container in the new text.
	/// </summary>
	public static bool TryConvertAlgorithmCall(ref string code, string expression, bool isString, ref int startIndex, ref int endIndex)
	{
		Match call = Regex.Match(code.Substring(0, startIndex), @"(?:(\*)\s*)?(?<![\w.])(?:std\s*::\s*)?(sort|reverse|max_element|min_element|count|find|accumulate|count_if|any_of|all_of|none_of)\s*\(\s*$");
		if (!call.Success)
			return false;
		int open = code.LastIndexOf('(', startIndex - 1);
		int close = Parentheses.FindClosing(code, open);
		if (close == -1)
			return false;
		string[] arguments = LineTools.SplitOutsideBrackets(code.Substring(open + 1, close - open - 1), ',', false);
		string self = Regex.Escape(expression) + @"\s*(?:\.|->)\s*";
		if (arguments.Length < 2 || arguments.Length > 3 || !Regex.IsMatch(arguments[0].Trim(), "^" + self + @"begin\s*\(\s*\)$") || !Regex.IsMatch(arguments[1].Trim(), "^" + self + @"end\s*\(\s*\)$"))
			return false;
		string extra = arguments.Length == 3 ? arguments[2].Trim() : null;
		bool isDereferenced = call.Groups[1].Success && VariableUsageConverter.IsUnaryAt(code, call.Groups[1].Index);
		int start = isDereferenced ? call.Groups[1].Index : call.Index + call.Value.Length - call.Value.TrimStart('*', ' ').Length;
		int end = close + 1;
		string name = call.Groups[2].Value;
		string replacement = null;
		int containerAt = -1;
		if (name == "sort" && extra == null)
			replacement = isString ? expression + " = \"\".join(sorted(" + expression + "))" : expression + ".sort()";
		else if (name == "sort" && !isString && Regex.IsMatch(extra, @"^(?:std\s*::\s*)?greater\s*<.*>\s*\(\s*\)$"))
			replacement = expression + ".sort(reverse = True)";
		else if (name == "sort" && !isString && Regex.IsMatch(extra, @"^(?:std\s*::\s*)?less\s*<.*>\s*\(\s*\)$"))
			replacement = expression + ".sort()";
		else if (name == "sort" && !isString)
		{
			replacement = SortWithComparator(expression, extra);
			containerAt = 0;
		}
		else if (name == "count_if" || name == "any_of" || name == "all_of" || name == "none_of")
			replacement = PredicateOverContainer(name, expression, extra, out containerAt);
		else if (name == "reverse" && extra == null)
			replacement = isString ? expression + " = " + expression + "[::-1]" : expression + ".reverse()";
		else if ((name == "max_element" || name == "min_element") && extra == null && isDereferenced)
			replacement = name.Substring(0, 3) + "(" + expression + ")";
		else if (name == "count" && extra != null)
			replacement = expression + ".count(" + extra + ")";
		else if (name == "accumulate" && extra != null)
			replacement = "sum(" + expression + ", " + extra + ")";
		else if (name == "find" && extra != null)
		{
			Match comparison = Regex.Match(code.Substring(end), @"^\s*([=!])=\s*" + self + @"end\s*\(\s*\)");
			if (comparison.Success)
			{
				replacement = extra + (comparison.Groups[1].Value == "=" ? " not in " : " in ") + expression;
				end += comparison.Length;
			}
		}
		if (replacement == null)
			return false;
		code = code.Substring(0, start) + replacement + code.Substring(end);
		startIndex = start + (containerAt > -1 ? containerAt : replacement.LastIndexOf(expression, System.StringComparison.Ordinal));
		endIndex = startIndex + expression.Length;
		return true;
	}

	/// <summary>
	/// sort with a comparator: a lambda "(a, b) => a > b" (so far converted by ConvertLambdas)
	/// sorts descending, "(a, b) => a < b" ascending; any other comparator becomes a key through
	/// functools.cmp_to_key.
	/// </summary>
	private static string SortWithComparator(string expression, string comparator)
	{
		Match simple = Regex.Match(comparator, @"^\(\s*(\w+)\s*,\s*(\w+)\s*\)\s*=>\s*(\w+)\s*([<>])\s*(\w+)$");
		if (simple.Success && simple.Groups[1].Value != simple.Groups[2].Value && (simple.Groups[3].Value + " " + simple.Groups[5].Value == simple.Groups[1].Value + " " + simple.Groups[2].Value || simple.Groups[3].Value + " " + simple.Groups[5].Value == simple.Groups[2].Value + " " + simple.Groups[1].Value))
			return expression + ".sort(" + ((simple.Groups[3].Value == simple.Groups[1].Value) == (simple.Groups[4].Value == ">") ? "reverse = True" : "") + ")";
		string left = UnusedName("x", comparator), right = UnusedName("y", comparator);
		string compare = comparator.Contains("=>") ? "(" + comparator + ")" : comparator;
		return expression + ".sort(key = functools.cmp_to_key(lambda " + left + ", " + right + " : -1 if " + compare + "(" + left + ", " + right + ") else (1 if " + compare + "(" + right + ", " + left + ") else 0)))";
	}

	/// <summary>
	/// count_if, any_of, all_of and none_of over a whole container as a generator: a one-parameter
	/// lambda "(x) => body" gives "sum(1 for x in v if body)", another predicate "pred(x)".
	/// </summary>
	private static string PredicateOverContainer(string name, string expression, string predicate, out int containerAt)
	{
		containerAt = -1;
		if (predicate == null)
			return null;
		Match lambda = Regex.Match(predicate, @"^\(\s*(\w+)\s*\)\s*=>\s*(.+)$");
		string item = lambda.Success ? lambda.Groups[1].Value : UnusedName("x", predicate + " " + expression);
		string test = lambda.Success ? lambda.Groups[2].Value : predicate + "(" + item + ")";
		if (test.Contains("?") || test.Contains("=>"))
			test = "(" + test + ")";
		string loop = " for " + item + " in " + expression;
		string head = name == "count_if" ? "sum(1" : (name == "none_of" ? "(not any(" : name.Substring(0, 3) + "(") + test;
		containerAt = head.Length + loop.Length - expression.Length;
		return head + loop + (name == "count_if" ? " if " + test + ")" : name == "none_of" ? "))" : ")");
	}

	private static string UnusedName(string name, string text)
	{
		while (LineTools.IndexOfWord(text, name, 0, true) > -1)
			name += "_";
		return name;
	}

	/// <summary>
	/// Wraps the use in a copying call when it is the whole right side of an assignment.
	/// </summary>
	private static void CopyOnAssignment(ref string code, string copyFunction, ref int startIndex, ref int endIndex)
	{
		int before = startIndex - 1;
		while (before >= 0 && code[before] == ' ')
			before--;
		if (before < 1 || code[before] != '=' || "=!<>+-*/%&|^".IndexOf(code[before - 1]) > -1)
			return;
		char after = LineTools.NextNonSpaceChar(code, endIndex);
		// Only the container itself is copied, not a value read from it ("m.find(k)", "m[k]").
		if (after != ';' && after != '\0' && after != ' ' || !Regex.IsMatch(code.Substring(startIndex, endIndex - startIndex), @"^[\w.]+$"))
			return;
		code = code.Substring(0, startIndex) + copyFunction + "(" + code.Substring(startIndex, endIndex - startIndex) + ")" + code.Substring(endIndex);
		startIndex += copyFunction.Length + 1;
		endIndex += copyFunction.Length + 1;
	}
}
