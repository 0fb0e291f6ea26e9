using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Expression-level rewrites of one statement: embedded increments, comparisons, member access,
/// address-of and dereference, and console output. It also holds the literal-aware scanning
/// helpers that the other statement converters share.
/// </summary>
internal static class ExpressionConversion
{
	/// <summary>
	/// Python name of the method that replaces operator().
	/// </summary>
	public const string CallOperatorName = "__call__";

	private const string Identifier = @"[A-Za-z_]\w*";

	/// <summary>
	/// A variable reference that an increment can apply to: a name, optionally followed by member
	/// access and subscripts, such as p.count or values[i].
	/// </summary>
	private const string Target = Identifier + @"(?:\s*(?:\.|->)\s*" + Identifier + @"|\[[^\[\]]*\])*";

	/// <summary>
	/// Words after which '&amp;' and '*' are unary operators, not binary ones.
	/// </summary>
	private static readonly HashSet<string> OperandKeywords = new HashSet<string> { "return", "if", "elif", "while", "not", "and", "or", "in", "else", "case", "throw", "raise", "yield" };

	/// <summary>
	/// Splits embedded increments and decrements off an assignment or call statement: "x = y++"
	/// becomes "x = y" followed by a queued "y += 1", and "x = ++y" writes "y += 1" first. The tail
	/// line of a do-while keeps them inside its condition through assignment expressions.
	/// </summary>
	public static void ConvertAssignments(ref string line, StringBuilder output, List<string> lines, int lineIndex, bool isLocalDeclaration, bool closesDoWhile, ref int originalIndex, out bool handled)
	{
		handled = false;
		string statement = line.Trim();
		if (statement.IndexOf("++", StringComparison.Ordinal) < 0 && statement.IndexOf("--", StringComparison.Ordinal) < 0)
		{
			return;
		}
		if (closesDoWhile)
		{
			line = ConvertIncrementsToExpressions(line);
			return;
		}
		if (Regex.IsMatch(statement, @"^(if|elif|while|for|else|def|class|switch)\b") || statement.EndsWith(":"))
		{
			return;
		}
		// Nothing runs after a return, so there "x++" increments first and yields "(x - 1)".
		bool isReturn = Regex.IsMatch(statement, @"^return\b");
		string indent = LineTools.GetIndent(line);
		List<string> before = new List<string>();
		List<string> after = new List<string>();
		string code = statement.TrimEnd(';').TrimEnd();
		string converted = ReplaceInCode(code, @"(?<![\w\]\)+-])(\+\+|--)\s*(" + Target + ")|(" + Target + @")\s*(\+\+|--)(?![\w(\[])", delegate (Match m)
		{
			if (m.Groups[2].Success)
			{
				before.Add(m.Groups[2].Value + (m.Groups[1].Value == "++" ? " += 1" : " -= 1"));
				return m.Groups[2].Value;
			}
			(isReturn ? before : after).Add(m.Groups[3].Value + (m.Groups[4].Value == "++" ? " += 1" : " -= 1"));
			return isReturn ? "(" + m.Groups[3].Value + (m.Groups[4].Value == "++" ? " - 1)" : " + 1)") : m.Groups[3].Value;
		});
		if (before.Count + after.Count == 0)
		{
			return;
		}
		// A statement that was only the increment itself ("i++") keeps its converted form.
		if (Regex.IsMatch(converted.Trim(), "^" + Target + "$"))
		{
			line = indent + (before.Count > 0 ? before[0] : after[0]);
			return;
		}
		// A return keeps its first increment on this line and queues the others and itself, so that
		// each gets the whole conversion of a line.
		if (isReturn)
		{
			line = indent + before[0];
			lines.Insert(lineIndex + 1, indent + converted + ";");
			for (int i = before.Count - 1; i >= 1; i--)
			{
				lines.Insert(lineIndex + 1, indent + before[i] + ";");
			}
			return;
		}
		// The global-code buffer is nested one level deeper, as MainPass indents the lines it writes there.
		string outputIndent = GlobalScope.IsGlobalOutput(output) && TypeScope.Current.OuterClassName.Length == 0 ? OutputFormat.IndentUnit : "";
		foreach (string increment in before)
		{
			// Written straight out, so it takes the member qualification the line gets later ("self.n += 1").
			string qualified = increment;
			ConvertMemberAccess(ref qualified);
			StatementConversion.QualifyMembers(ref qualified, TypeScope.Current.BaseClasses, false, "", false);
			StatementConversion.QualifyStaticMembers(ref qualified, false);
			output.Append((output.Length > 0 ? "\r\n" : "") + outputIndent + indent + qualified);
		}
		line = indent + converted;
		for (int i = after.Count - 1; i >= 0; i--)
		{
			lines.Insert(lineIndex + 1, indent + after[i] + ";");
		}
	}

	/// <summary>
	/// Rewrites string comparisons through strcmp or compare into plain comparison operators, for
	/// example "strcmp(a, b) == 0" becomes "a == b" and "s.compare(t) &lt; 0" becomes "s &lt; t".
	/// </summary>
	public static void ConvertComparisons(ref string line)
	{
		int position = 0;
		Match call;
		while ((call = Regex.Match(line.Substring(position), @"\b(?:std::)?(strcmp|strncmp|wcscmp)\s*\(")).Success)
		{
			int start = position + call.Index;
			int open = start + call.Length - 1;
			int close = Parentheses.FindClosing(line, open);
			string[] arguments = close > -1 ? SplitTopLevel(line.Substring(open + 1, close - open - 1), ',') : new string[0];
			Match comparison = close > -1 ? Regex.Match(line.Substring(close + 1), @"^\s*(==|!=|<=|>=|<|>)\s*0\b") : Match.Empty;
			if (!comparison.Success || arguments.Length < 2 || !IsCode(line, start))
			{
				position = open + 1;
				continue;
			}
			string left = arguments[0].Trim();
			string right = arguments[1].Trim();
			if (call.Groups[1].Value == "strncmp" && arguments.Length == 3)
			{
				left = left + "[:" + arguments[2].Trim() + "]";
				right = right + "[:" + arguments[2].Trim() + "]";
			}
			string replacement = left + " " + comparison.Groups[1].Value + " " + right;
			line = line.Substring(0, start) + replacement + line.Substring(close + 1 + comparison.Length);
			position = start + replacement.Length;
		}
		line = ReplaceInCode(line, @"(" + Target + @")\s*\.\s*compare\s*\(([^()]*)\)\s*(==|!=|<=|>=|<|>)\s*0\b", "$1 $3 $2");
	}

	/// <summary>
	/// Scope and pointer member access in Python form: "Color::Red" becomes "Color.Red", "p-&gt;x"
	/// becomes "p.x", and the std qualifier and a leading global "::" are dropped.
	/// </summary>
	public static void ConvertMemberAccess(ref string line)
	{
		if (line.IndexOf("::", StringComparison.Ordinal) < 0 && line.IndexOf("->", StringComparison.Ordinal) < 0)
		{
			return;
		}
		line = ReplaceInCode(line, @"\bstd\s*::\s*", "");
		line = ReplaceInCode(line, @"(?<![\w)\]>])::\s*(?=[A-Za-z_~])", "");
		line = ReplaceInCode(line, @"\s*::\s*", ".");
		line = ReplaceInCode(line, @"\s*->\s*(?=[A-Za-z_~])", ".");
	}

	/// <summary>
	/// Drops the unary address-of operator, since Python passes object references: "f(&amp;x)"
	/// becomes "f(x)". Binary '&amp;' and '&amp;&amp;' are left alone.
	/// </summary>
	public static void ConvertAddressOf(ref string line)
	{
		RemoveUnaryOperator(ref line, '&');
	}

	/// <summary>
	/// Drops the unary dereference operator, for example "*p = 5" becomes "p = 5" and "(*it).x"
	/// becomes "(it).x". Multiplication is left alone, and so is the star of a converted
	/// header's variable-arguments parameter ("def f(n, *args):").
	/// </summary>
	public static void ConvertDereference(ref string line)
	{
		if (line.TrimStart().StartsWith("def "))
		{
			return;
		}
		RemoveUnaryOperator(ref line, '*');
	}

	/// <summary>
	/// Whether a printed item is a floating-point value: a literal, a variable or field, or a call
	/// of a function or method declared to return float or double. C++ streams write these with
	/// six significant digits and no trailing ".0" (as "%g" does), so 7.0 prints "7".
	/// </summary>
	private static bool IsFloatingValue(string item)
	{
		// A cast to float or double is "float(...)" by now.
		string text = item.Trim();
		if (Regex.IsMatch(text, @"^float\s*\(") && Parentheses.FindClosing(text, text.IndexOf('(')) == text.Length - 1)
		{
			return true;
		}
		return Regex.IsMatch(DeclaredType(item), @"^(float|double|long\s+double)$") || IsFloatingArithmetic(item);
	}

	/// <summary>
	/// Whether an arithmetic item, made of '+', '-', '*', '/' and '%', parentheses and unary signs,
	/// has a floating-point operand: C++ then computes it, and prints it, as a double. Operands of
	/// unknown type do not count; an operand of a class, string or char type, and any other
	/// operator, make the item not count.
	/// </summary>
	private static bool IsFloatingArithmetic(string item)
	{
		string text = item.Trim();
		while (text.StartsWith("(") && Parentheses.FindClosing(text, 0) == text.Length - 1)
		{
			text = text.Substring(1, text.Length - 2).Trim();
		}
		bool[] code = CodeMask(text);
		List<string> operands = new List<string>();
		int depth = 0;
		int start = 0;
		for (int i = 0; i <= text.Length; i++)
		{
			char c = i < text.Length ? text[i] : '+';
			char next = i + 1 < text.Length ? text[i + 1] : ' ';
			if (i < text.Length && !code[i])
			{
				continue;
			}
			if ("([{".IndexOf(c) > -1)
			{
				depth++;
			}
			else if (")]}".IndexOf(c) > -1)
			{
				depth--;
			}
			else if (depth > 0 || (c == '-' && next == '>') || (c == ':' && (next == ':' || (i > 0 && text[i - 1] == ':'))) || ((c == '+' || c == '-') && Regex.IsMatch(text.Substring(0, i), @"(?<![\w.])\d+\.?\d*[eE]$")))
			{
				continue;
			}
			else if ("+-*/%".IndexOf(c) > -1)
			{
				string operand = text.Substring(start, i - start).Trim();
				start = i + 1;
				if (next == c || next == '=' || (operand.Length == 0 && c != '-' && c != '+'))
				{
					return false;
				}
				if (operand.Length > 0)
				{
					operands.Add(operand);
				}
			}
			else if ("?:<>=!&|^~,".IndexOf(c) > -1)
			{
				return false;
			}
		}
		if (operands.Count == 0 || (operands.Count == 1 && operands[0] == text))
		{
			return false;
		}
		bool floating = false;
		foreach (string operand in operands)
		{
			string type = DeclaredType(operand);
			PrimitiveType primitive = LibraryTypes.GetPrimitiveType(type);
			if (IsFloatingValue(operand))
			{
				floating = true;
			}
			else if (type.Length > 0 && (primitive == PrimitiveType.None ? !Regex.IsMatch(type, @"^(?:(?:unsigned|signed|long|short)\s+)*(?:int|long|short|\w+_t)$") : !LibraryTypes.IsPrimitive(primitive) || primitive == PrimitiveType.Char))
			{
				return false;
			}
		}
		return floating;
	}

	/// <summary>
	/// The type a printed item is known to have: a literal's type, the declared type of a variable
	/// or field, or the return type of a function or method call; "" when it is not known.
	/// </summary>
	private static string DeclaredType(string item)
	{
		string text = item.Trim();
		if (TypeNames.GetExpressionType(text, false).Length > 0)
		{
			return TypeNames.GetExpressionType(text, false);
		}
		string type = "";
		VariableEntry variable = null;
		Match name = Regex.Match(text, @"^(?:(\w+)\s*(?:->|\.)\s*)?(\w+)$");
		Match call = Regex.Match(text, @"^(?:(\w+)\s*(?:->|\.)\s*)?(\w+\s*\()");
		string owner = name.Groups[1].Value;
		// "obj.field" is looked up among the fields of obj's class.
		bool found = name.Success && (owner.Length == 0 || owner == "this" || owner == "self" ? MemberRegistry.Current.TryGetVariable(name.Groups[2].Value, out variable) : MemberRegistry.Current.TryGetVariable(owner, out variable) && (variable = MemberRegistry.Current.FindField(variable.TypeInfo.ClassType, name.Groups[2].Value)) != null);
		if (found && !variable.TypeInfo.IsPointer && variable.TypeInfo.ArraySuffix.Length == 0)
		{
			type = variable.TypeInfo.ClassType;
		}
		else if (MapOrListElement(text, out variable) != null)
		{
			type = TypeAnalyzer.GetTypeName(MapOrListElement(text, out variable));
		}
		else if (call.Success && Parentheses.FindClosing(text, call.Length - 1) == text.Length - 1)
		{
			string callText = text.Substring(call.Groups[2].Index);
			MethodEntry method = null;
			if (call.Groups[1].Length > 0 && call.Groups[1].Value != "this" && call.Groups[1].Value != "self")
			{
				if (MemberRegistry.Current.TryGetVariable(call.Groups[1].Value, out variable))
				{
					method = MemberRegistry.Current.FindMethod(variable.TypeInfo.ClassType, callText);
				}
			}
			else
			{
				method = MemberRegistry.Current.FindMethod(TypeScope.Current.CurrentClassName(), callText) ?? MemberRegistry.Current.FindMethod("Globals", callText);
			}
			if (method != null && method.DataType != null && !method.DataType.IsPointer)
			{
				type = method.ReturnType;
			}
			else if (method != null)
			{
				// A method recorded without its data type still has its header line.
				Match header = Regex.Match(method.SourceLine, @"^(?:(?:static|inline|virtual|constexpr|extern)\s+)*((?:long\s+)?\w+)\s+(?:\w+\s*::\s*)*" + Regex.Escape(method.Name) + @"\s*\(");
				type = header.Groups[1].Value;
			}
		}
		return type.Trim();
	}

	/// <summary>
	/// The declared element type of "v[i]" for a vector or list variable v, or of "m[k]" (by now
	/// perhaps "m.setdefault(k, 0)") for a map m; null for anything else.
	/// </summary>
	private static string MapOrListElement(string text, out VariableEntry variable)
	{
		variable = null;
		Match element = Regex.Match(text, @"^(?:(?:this|self)\s*(?:->|\.)\s*)?(\w+)\s*(\[|\.setdefault\s*\()");
		int open = element.Success ? element.Length - 1 : -1;
		if (open < 0 || (text[open] == '[' ? Parentheses.FindClosing(text, open) : Parentheses.FindClosing(text, open)) != text.Length - 1 || !MemberRegistry.Current.TryGetVariable(element.Groups[1].Value, out variable) || variable.TypeInfo.IsPointer)
		{
			return null;
		}
		// An element of a one-dimensional C array "T a[N]" has type T.
		if (variable.TypeInfo.ArraySuffix.Length > 0)
		{
			return text[open] == '[' && Regex.IsMatch(variable.TypeInfo.ArraySuffix.Trim(), @"^\[[^\[\]]*\]$") && Regex.IsMatch(text, @"^[^\[]*\[[^\[\]]*\]$") ? variable.TypeInfo.ClassType : null;
		}
		StlContainerKind kind = LibraryTypes.GetContainerKind(variable.TypeInfo.ClassType);
		List<string> arguments = variable.TypeInfo.TypeArguments;
		if ((kind == StlContainerKind.STLMap || kind == StlContainerKind.STLUnorderedMap) && arguments.Count == 2)
		{
			return arguments[1];
		}
		return kind == StlContainerKind.STLVector && text[open] == '[' && arguments.Count == 1 ? arguments[0] : null;
	}

	/// <summary>
	/// Whether a printed item is a bool, which C++ streams write as 1 or 0 (unless boolalpha is set):
	/// a bool literal, variable or call, a negation, or a comparison or logical expression in
	/// parentheses. logical tells that the value is that of an "and"/"or", which Python gives as
	/// one of the operands.
	/// </summary>
	private static bool IsBooleanValue(string item, out bool logical)
	{
		string text = item.Trim();
		logical = false;
		Match negation = Regex.Match(text, @"^(?:!(?!=)|not\b)\s*(\w+|(?=\())");
		if (DeclaredType(text) == "bool" || (negation.Success && PostfixEnd(text, negation.Length) == text.Length))
		{
			return true;
		}
		if (!text.StartsWith("(") || Parentheses.FindClosing(text, 0) != text.Length - 1)
		{
			return false;
		}
		string inner = text.Substring(1, text.Length - 2).Trim();
		if (inner.StartsWith("(") && Parentheses.FindClosing(inner, 0) == inner.Length - 1)
		{
			return IsBooleanValue(inner, out logical);
		}
		// The operators outside nested brackets and literals decide; template arguments such as
		// "static_cast<int>(" are not comparisons.
		bool[] mask = CodeMask(inner);
		StringBuilder flat = new StringBuilder();
		int depth = 0;
		for (int i = 0; i < inner.Length; i++)
		{
			char c = inner[i];
			depth -= c == ')' || c == ']' || c == '}' ? 1 : 0;
			flat.Append(mask[i] && depth == 0 ? c : ' ');
			depth += c == '(' || c == '[' || c == '{' ? 1 : 0;
		}
		string top = Regex.Replace(flat.ToString(), @"<[\w\s:,.*&]*>(?=\s*[({:])", " ");
		if (Regex.IsMatch(top, @"\?|\b(if|lambda)\b"))
		{
			return false;
		}
		logical = Regex.IsMatch(top, @"&&|\|\||\b(and|or)\b");
		return logical || Regex.IsMatch(top, @"==|!=|<=|>=|(?<![<-])<(?![<=])|(?<![>-])>(?![>=])");
	}

	/// <summary>
	/// Whether a printed item is a value of a plain enum, which C++ streams write as its number: a
	/// variable, field or call of the enum's type, or one of its items ("Color.RED").
	/// </summary>
	private static bool IsPlainEnumValue(string item)
	{
		string text = item.Trim();
		string type = DeclaredType(text);
		Match member = Regex.Match(text, @"^(\w+(?:\.\w+)*)\.\w+$");
		return (type.Length > 0 && MemberRegistry.Current.IsUnscopedEnum(type)) || (member.Success && MemberRegistry.Current.IsUnscopedEnum(member.Groups[1].Value));
	}

	/// <summary>
	/// Streams of converted output stream operators (StatementConversion.ConvertStreamOperators),
	/// io.StringIO objects that print writes into.
	/// </summary>
	internal static readonly HashSet<string> FileStreams = new HashSet<string>();

	/// <summary>
	/// Converts a "cout &lt;&lt; a &lt;&lt; b &lt;&lt; endl" statement (also cerr and clog) into a
	/// print call. Returns true when the statement prints nothing, such as "cout &lt;&lt; flush",
	/// so the caller drops the line. A bool is printed as 1 or 0 and a plain enum value as its
	/// number, as C++ streams do; boolAlpha tells that boolalpha is set, so bools are left alone.
	/// formats holds each stream's float format, which stays set for later statements as in C++.
	/// </summary>
	public static bool ConvertOutput(ref string line, StringBuilder output, bool boolAlpha = false, Dictionary<string, StreamFormat> formats = null)
	{
		string indent = LineTools.GetIndent(line);
		Match stream = Regex.Match(line.Trim(), @"^(?:std\s*(?:::|\.)\s*)?(cout|cerr|clog|wcout|wcerr|\w+)\s*<<");
		if (!stream.Success || !Regex.IsMatch(stream.Groups[1].Value, "^w?c(out|err|log)$") && !FileStreams.Contains(stream.Groups[1].Value))
		{
			return false;
		}
		string chain = line.Trim().Substring(stream.Length).TrimEnd(';').Trim();
		List<string> items = new List<string>();
		bool endsWithNewline = false;
		StreamFormat format;
		if (formats == null || !formats.TryGetValue(stream.Groups[1].Value, out format))
		{
			format = new StreamFormat();
			if (formats != null)
			{
				formats[stream.Groups[1].Value] = format;
			}
		}
		bool formatSetHere = false;
		string width = "";
		string[] parts = SplitTopLevel(chain, "<<");
		for (int i = 0; i < parts.Length; i++)
		{
			string item = parts[i].Trim();
			string plain = Regex.Replace(item, @"^std\s*(?:::|\.)\s*", "");
			bool isLast = i == parts.Length - 1;
			if (plain == "endl" || item == "'\\n'" || item == "\"\\n\"")
			{
				if (isLast)
				{
					endsWithNewline = true;
				}
				else
				{
					items.Add("\"\\n\"");
				}
				continue;
			}
			if (plain == "flush" || plain == "ends" || plain == "boolalpha" || plain == "noboolalpha")
			{
				continue;
			}
			if (plain == "left" || plain == "right")
			{
				format.Left = plain == "left";
				continue;
			}
			if (plain == "fixed" || plain == "scientific" || plain == "defaultfloat")
			{
				format.Notation = plain == "fixed" ? "f" : plain == "scientific" ? "e" : "";
				formatSetHere = true;
				continue;
			}
			Match manipulator = Regex.Match(plain, @"^(setprecision|setw)\s*\((.*)\)$");
			if (manipulator.Success)
			{
				if (manipulator.Groups[1].Value == "setw")
				{
					width = manipulator.Groups[2].Value.Trim();
				}
				else
				{
					format.Precision = manipulator.Groups[2].Value.Trim();
					formatSetHere = true;
				}
				continue;
			}
			if (isLast && item.Length > 3 && item.StartsWith("\"") && item.EndsWith("\\n\"") && !item.EndsWith("\\\\n\""))
			{
				item = item.Substring(0, item.Length - 3) + "\"";
				endsWithNewline = true;
				if (item == "\"\"")
				{
					continue;
				}
			}
			bool logical;
			if (!boolAlpha && IsBooleanValue(item, out logical))
			{
				string value = item.StartsWith("(") && Parentheses.FindClosing(item, 0) == item.Length - 1 ? item.Substring(1, item.Length - 2).Trim() : item;
				item = logical ? "int(bool(" + value + "))" : "int(" + value + ")";
			}
			else if (IsPlainEnumValue(item))
			{
				item = item + ".value";
			}
			// Floats follow the stream's format; an item of unknown type is formatted only when this
			// statement sets the format, as integers and strings ignore it.
			if (IsFloatingValue(item) || (formatSetHere && DeclaredType(item).Length == 0 && !item.StartsWith("\"") && !item.StartsWith("'")))
			{
				string digits = format.Precision.Length > 0 ? format.Precision : format.Notation.Length > 0 ? "6" : "";
				string spec = (digits.Length > 0 ? "." + digits : "") + (format.Notation.Length > 0 ? format.Notation : "g");
				item = "format(" + item + ", " + (Regex.IsMatch(digits, @"^\d*$") ? "\"" + spec + "\"" : "\".\" + str(" + digits + ") + \"" + spec.Substring(spec.Length - 1) + "\"") + ")";
			}
			if (width.Length > 0)
			{
				item = "str(" + item + ")." + (format.Left ? "ljust(" : "rjust(") + width + ")";
				width = "";
			}
			items.Add(item);
		}
		if (items.Count == 0 && !endsWithNewline)
		{
			return true;
		}
		List<string> arguments = new List<string>(items);
		if (items.Count > 1)
		{
			arguments.Add("sep=\"\"");
		}
		if (!endsWithNewline)
		{
			arguments.Add("end=\"\"");
		}
		if (FileStreams.Contains(stream.Groups[1].Value))
		{
			arguments.Add("file=" + stream.Groups[1].Value);
		}
		else if (stream.Groups[1].Value != "cout" && stream.Groups[1].Value != "wcout")
		{
			arguments.Add("file=__import__(\"sys\").stderr");
		}
		line = indent + "print(" + string.Join(", ", arguments.ToArray()) + ")";
		return false;
	}

	/// <summary>
	/// The float format of an output stream: Notation is "f" (fixed), "e" (scientific) or "" (default),
	/// Precision the setprecision value or "", Left whether setw pads on the right.
	/// </summary>
	internal sealed class StreamFormat
	{
		public string Notation = "";
		public string Precision = "";
		public bool Left;
	}

	/// <summary>
	/// Turns increments inside an expression into assignment expressions: "++i" becomes
	/// "(i := i + 1)" and "i++" becomes "(i := i + 1) - 1", which keeps the value the C++ operator
	/// yields. Only plain names can be assigned this way.
	/// </summary>
	internal static string ConvertIncrementsToExpressions(string code)
	{
		code = ReplaceInCode(code, @"(?<![\w\]\)+-])(\+\+|--)\s*(" + Identifier + @")\b(?!\s*[.\[(])", delegate (Match m)
		{
			string op = m.Groups[1].Value == "++" ? "+" : "-";
			return "(" + m.Groups[2].Value + " := " + m.Groups[2].Value + " " + op + " 1)";
		});
		return ReplaceInCode(code, @"(?<![\w.])(" + Identifier + @")\s*(\+\+|--)(?![\w(\[])", delegate (Match m)
		{
			bool increment = m.Groups[2].Value == "++";
			return "(" + m.Groups[1].Value + " := " + m.Groups[1].Value + (increment ? " + 1) - 1" : " - 1) + 1");
		});
	}

	/// <summary>
	/// Marks the characters of a line that are code rather than the inside of a string or
	/// character literal, or a trailing // comment.
	/// </summary>
	internal static bool[] CodeMask(string line)
	{
		int[] kinds = LineTools.CharacterKinds(line);
		bool[] mask = new bool[line.Length];
		for (int i = 0; i < line.Length; i++)
		{
			mask[i] = kinds[i] == LineTools.CodeCharacter;
		}
		return mask;
	}

	/// <summary>
	/// Index of the // that starts a trailing comment, or -1.
	/// </summary>
	internal static int CommentStart(string line)
	{
		return LineTools.IndexOfLineComment(line);
	}

	internal static bool IsCode(string line, int index)
	{
		return index >= 0 && index < line.Length && CodeMask(line)[index];
	}

	/// <summary>
	/// Regex.Replace that only replaces matches which start in code, never inside a literal.
	/// </summary>
	internal static string ReplaceInCode(string line, string pattern, MatchEvaluator evaluator)
	{
		bool[] mask = CodeMask(line);
		return Regex.Replace(line, pattern, delegate (Match m)
		{
			if (m.Index < mask.Length && mask[m.Index])
			{
				return evaluator(m);
			}
			return m.Value;
		});
	}

	internal static string ReplaceInCode(string line, string pattern, string replacement)
	{
		return ReplaceInCode(line, pattern, delegate (Match m)
		{
			return m.Result(replacement);
		});
	}

	/// <summary>
	/// End of the calls, subscripts and member accesses (".name", "-&gt;name") that follow an
	/// operand from i on.
	/// </summary>
	internal static int PostfixEnd(string line, int i)
	{
		while (i < line.Length)
		{
			if (line[i] == '(' || line[i] == '[')
			{
				int close = Parentheses.FindClosing(line, i);
				if (close < 0)
				{
					break;
				}
				i = close + 1;
				continue;
			}
			Match member = Regex.Match(line.Substring(i), @"^(\.|->)[A-Za-z_]\w*");
			if (!member.Success)
			{
				break;
			}
			i += member.Length;
		}
		return i;
	}

	/// <summary>
	/// Splits on a separator that is outside brackets and literals.
	/// </summary>
	internal static string[] SplitTopLevel(string text, string separator)
	{
		List<string> parts = new List<string>();
		bool[] mask = CodeMask(text);
		int depth = 0;
		int start = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (!mask[i])
			{
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{')
			{
				depth++;
			}
			else if (c == ')' || c == ']' || c == '}')
			{
				depth--;
			}
			else if (depth == 0 && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
			{
				parts.Add(text.Substring(start, i - start));
				i += separator.Length - 1;
				start = i + 1;
			}
		}
		parts.Add(text.Substring(start));
		return parts.ToArray();
	}

	internal static string[] SplitTopLevel(string text, char separator)
	{
		return LineTools.SplitOutsideBrackets(text, separator, false);
	}

	/// <summary>
	/// Removes every unary use of '&amp;' or '*'. The operator is unary when nothing, an opening
	/// bracket, a comma, another operator or a keyword such as return comes before it.
	/// </summary>
	private static void RemoveUnaryOperator(ref string line, char op)
	{
		if (line.IndexOf(op) < 0)
		{
			return;
		}
		bool[] mask = CodeMask(line);
		StringBuilder result = new StringBuilder(line.Length);
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == op && mask[i] && IsUnary(line, i, op))
			{
				continue;
			}
			result.Append(line[i]);
		}
		line = result.ToString();
	}

	private static bool IsUnary(string line, int index, char op)
	{
		char next = index + 1 < line.Length ? line[index + 1] : '\0';
		char previous = index > 0 ? line[index - 1] : '\0';
		// "&&", "&=", "*=" and a doubled '&' are binary or logical operators.
		if (next == '=' || (op == '&' && (next == '&' || previous == '&')))
		{
			return false;
		}
		int operand = index + 1;
		while (operand < line.Length && (line[operand] == ' ' || line[operand] == op))
		{
			operand++;
		}
		if (operand >= line.Length || !(char.IsLetter(line[operand]) || line[operand] == '_' || line[operand] == '(' || line[operand] == ':'))
		{
			return false;
		}
		int before = index - 1;
		while (before >= 0 && char.IsWhiteSpace(line[before]))
		{
			before--;
		}
		if (before < 0)
		{
			return true;
		}
		char last = line[before];
		if (char.IsLetterOrDigit(last) || last == '_')
		{
			int wordStart = before;
			while (wordStart > 0 && (char.IsLetterOrDigit(line[wordStart - 1]) || line[wordStart - 1] == '_'))
			{
				wordStart--;
			}
			return OperandKeywords.Contains(line.Substring(wordStart, before - wordStart + 1));
		}
		return last != ')' && last != ']' && last != '"' && last != '\'';
	}
}
