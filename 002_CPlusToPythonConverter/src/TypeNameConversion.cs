using System;
using System.Text.RegularExpressions;

/// <summary>
/// Converts the C++ expressions that are built on type names into Python ones: functional casts
/// and string/number conversions ("std::to_string(x)" becomes "str(x)", "stoi(s)" becomes
/// "int(s)"), and container size tests ("v.size()" becomes "len(v)").
/// </summary>
internal static class TypeNameConversion
{
	private const string Receiver = @"[A-Za-z_]\w*(?:\s*(?:\.|->|::)\s*[A-Za-z_]\w*|\[[^\[\]]*\])*";

	/// <summary>
	/// Converts the type-name expressions of a statement, a method header or a field. In a method
	/// header only the default values are touched. Inside the enum enumName, references to its
	/// own members lose the enum qualifier, because the Python class is not defined yet while its
	/// body runs; the same holds for the namespace class namespaceName.
	/// </summary>
	public static void Convert(ref string line, bool isMethodHeader, string namespaceName, string enumName)
	{
		if (enumName.Length > 0)
		{
			line = ExpressionConversion.ReplaceInCode(line, @"\b" + Regex.Escape(enumName) + @"\s*(?:::|\.)\s*(?=[A-Za-z_])", "");
		}
		MemberRegistry.Current.QualifyEnumMembers(ref line, enumName);
		if (!isMethodHeader)
		{
			ConvertExceptionTypes(ref line);
			ConvertSmartPointerCalls(ref line);
			RemoveClassTemplateArguments(ref line);
		}
		int open = line.IndexOf('(');
		if (open < 0)
		{
			return;
		}
		if (isMethodHeader)
		{
			// The method name and return type stay as they are; only the parameter list, where
			// default values are, is converted.
			string parameters = line.Substring(open + 1);
			ConvertConversionCalls(ref parameters);
			line = line.Substring(0, open + 1) + parameters;
			return;
		}
		ConvertConversionCalls(ref line);
		// Functional casts: "double(x)" is a float conversion, the integer types an int one.
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.>:])(?:double|float)\s*\((?!\s*\*)", "float(");
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.>:])(?:long|short|size_t|unsigned|int64_t|int32_t|uint64_t|uint32_t)\s*\((?!\s*\*)", "int(");
		line = ExpressionConversion.ReplaceInCode(line, @"(" + Receiver + @")\s*(?:\.|->)\s*(?:size|length)\s*\(\s*\)", delegate (Match m)
		{
			return IsOwnMethod(m) ? m.Value : "len(" + Regex.Replace(m.Groups[1].Value, @"\s*(?:->|::)\s*", ".") + ")";
		});
		line = ExpressionConversion.ReplaceInCode(line, @"(" + Receiver + @")\s*(?:\.|->)\s*what\s*\(\s*\)", delegate (Match m)
		{
			return IsOwnMethod(m) ? m.Value : "str(" + Regex.Replace(m.Groups[1].Value, @"\s*(?:->|::)\s*", ".") + ")";
		});
		line = ExpressionConversion.ReplaceInCode(line, @"(" + Receiver + @")\s*(?:\.|->)\s*empty\s*\(\s*\)", delegate (Match m)
		{
			return IsOwnMethod(m) ? m.Value : "(len(" + Regex.Replace(m.Groups[1].Value, @"\s*(?:->|::)\s*", ".") + ") == 0)";
		});
		if (namespaceName.Length > 0)
		{
			line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.])" + Regex.Escape(namespaceName) + @"\s*::\s*(?=[A-Za-z_])", namespaceName + ".");
		}
	}

	/// <summary>
	/// A Python class takes no template arguments: "Box&lt;int&gt;(4)" and "Box&lt;int&gt;::f()" on a
	/// class of the file become "Box(4)" and "Box::f()".
	/// </summary>
	public static void RemoveClassTemplateArguments(ref string line)
	{
		bool[] mask = ExpressionConversion.CodeMask(line);
		for (Match m = Regex.Match(line, @"(?<!\w)([A-Za-z_]\w*)\s*<"); m.Success; m = m.NextMatch())
		{
			int close = Parentheses.FindClosing(line, m.Index + m.Length - 1);
			if (mask[m.Index] && close > -1 && Regex.IsMatch(line.Substring(close + 1), @"^\s*(\(|\{|::|\.)") && MemberRegistry.Current.GetClass(m.Groups[1].Value) != null)
			{
				line = line.Remove(m.Index + m.Groups[1].Length, close + 1 - m.Index - m.Groups[1].Length);
				RemoveClassTemplateArguments(ref line);
				return;
			}
		}
	}

	/// <summary>
	/// In a method body a type nested in a class or namespace is reached through its enclosing
	/// Python classes: "return Vec(x, y);" inside geo::Vec becomes "return geo.Vec(x, y);".
	/// </summary>
	public static void QualifyNestedTypes(ref string line)
	{
		if (TypeScope.Current.CurrentTypePath.Length == 0)
		{
			return;
		}
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.]|::|->)\b[A-Za-z_]\w*\b(?!\s*=[^=])", delegate (Match m)
		{
			string path = MemberRegistry.Current.IsLocalName(m.Value) ? "" : MemberRegistry.Current.NestedTypePath(m.Value);
			return path.Length > 0 ? path : m.Value;
		});
	}

	/// <summary>
	/// Whether the matched "x.f()" calls a method of x's own class (a user "Stack" with its own
	/// empty() or size()), which is left as a call.
	/// </summary>
	private static bool IsOwnMethod(Match call)
	{
		VariableEntry variable;
		string method = Regex.Match(call.Value, @"(\w+)\s*\(\s*\)$").Groups[1].Value;
		return MemberRegistry.Current.TryGetVariable(call.Groups[1].Value.Trim(), out variable) && MemberRegistry.Current.FindMethod(variable.TypeInfo.ClassType, method + "()") != null;
	}

	/// <summary>
	/// String and number conversion functions as Python conversions.
	/// </summary>
	private static void ConvertConversionCalls(ref string text)
	{
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?to_w?string\s*\(", "str(");
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?(?:stoi|stol|stoll|stoul|stoull|atoi|atol|atoll)\s*\(", "int(");
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?(?:stof|stod|stold|atof)\s*\(", "float(");
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?w?string\s*\(", "str(");
		ConvertCharacterCalls(ref text);
		// A pair is a tuple: "make_pair(a, b)" and "pair<K, V>(a, b)" are "(a, b)".
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?(?:make_pair|pair\s*<[^;()]*?>)\s*\(", "(");
	}

	/// <summary>
	/// A smart pointer is a plain reference in Python: "make_unique&lt;T&gt;(a)" and
	/// "make_shared&lt;T&gt;(a)" construct "T(a)", "unique_ptr&lt;T&gt;(new T(a))" is its operand
	/// and "unique_ptr&lt;T&gt;()" is None.
	/// </summary>
	private static void ConvertSmartPointerCalls(ref string text)
	{
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?make_(?:unique|shared)\s*<\s*([A-Za-z_][\w:]*(?:\s*<[^<>;()]*>)?)\s*>\s*\(", "$1(");
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?(?:unique_ptr|shared_ptr)\s*<[^;()]*?>\s*\(\s*\)", "None");
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.>:])(?:std\s*::\s*)?(?:unique_ptr|shared_ptr)\s*<[^;()]*?>\s*\(", "(");
	}

	private const string CharacterCall = @"(?<![\w.>:])(?:std\s*::\s*)?(toupper|tolower|isdigit|isalpha|isalnum|isspace|isupper|islower)\s*\(";

	/// <summary>
	/// The &lt;cctype&gt; calls on a character as the Python string methods: "toupper(c)" becomes
	/// "c.upper()", "isdigit(s[i])" becomes "s[i].isdigit()".
	/// </summary>
	private static void ConvertCharacterCalls(ref string text)
	{
		Match call;
		int position = 0;
		while ((call = Regex.Match(text.Substring(position), CharacterCall)).Success)
		{
			int start = position + call.Index;
			int close = Parentheses.FindClosing(text, start + call.Length - 1);
			if (close < 0 || !ExpressionConversion.IsCode(text, start))
			{
				position = start + call.Length;
				continue;
			}
			string argument = text.Substring(start + call.Length, close - start - call.Length).Trim();
			if (!Regex.IsMatch(argument, @"^(?:[\w.]+(?:\[[^\[\]]*\])*|'(?:\\.|[^'])')$"))
			{
				argument = "(" + argument + ")";
			}
			string method = call.Groups[1].Value.StartsWith("to") ? call.Groups[1].Value.Substring(2) : call.Groups[1].Value;
			text = text.Substring(0, start) + argument + "." + method + "()" + text.Substring(close + 1);
			position = start + 1;
		}
	}

	/// <summary>
	/// Whether a cast operand is a character already, as Python sees it: a toupper or tolower call
	/// (or its converted "c.upper()"), so a cast to char keeps it without chr().
	/// </summary>
	public static bool IsCharacterCall(string operand)
	{
		Match call = Regex.Match(operand, @"^(?:std\s*::\s*)?to(?:upper|lower)\s*\(");
		return (call.Success && Parentheses.FindClosing(operand, call.Length - 1) == operand.Length - 1) || Regex.IsMatch(operand, @"\.(?:upper|lower)\(\)$");
	}

	/// <summary>
	/// A base class written as a standard exception ("runtime_error", "exception", its "std::"
	/// already removed) as the Python exception; any other name as it is.
	/// </summary>
	public static string ExceptionBaseName(string name)
	{
		string text = "std::" + name;
		ConvertExceptionTypes(ref text);
		return text.StartsWith("std::") ? name : text;
	}

	/// <summary>
	/// The standard exception classes as the Python exceptions that mean the same:
	/// runtime_error becomes RuntimeError, out_of_range IndexError, invalid_argument ValueError,
	/// and std::exception (or exception after catch or throw) Exception.
	/// </summary>
	private static void ConvertExceptionTypes(ref string text)
	{
		if (text.IndexOf("_error", StringComparison.Ordinal) < 0 && text.IndexOf("exception", StringComparison.Ordinal) < 0 && text.IndexOf("invalid_argument", StringComparison.Ordinal) < 0 && text.IndexOf("out_of_range", StringComparison.Ordinal) < 0 && text.IndexOf("bad_", StringComparison.Ordinal) < 0)
		{
			return;
		}
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.])(?:std\s*::\s*)?(runtime_error|logic_error|invalid_argument|out_of_range|overflow_error|underflow_error|domain_error|length_error|range_error|bad_alloc|bad_cast)\b", delegate (Match m)
		{
			switch (m.Groups[1].Value)
			{
			case "runtime_error": return "RuntimeError";
			case "out_of_range": return "IndexError";
			case "overflow_error": return "OverflowError";
			case "underflow_error": return "ArithmeticError";
			case "bad_alloc": return "MemoryError";
			case "bad_cast": return "TypeError";
			}
			return "ValueError";
		});
		text = ExpressionConversion.ReplaceInCode(text, @"(?<![\w.])std\s*::\s*exception\b", "Exception");
		text = ExpressionConversion.ReplaceInCode(text, @"\b(except|throw|raise|catch)(\s*\(?\s*(?:const\s+)?)exception\b", "$1$2Exception");
	}
}
