using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// C arrays as Python lists: declarations, allocation with new[], multi-index subscripts and
/// pointer-style element access.
/// </summary>
internal static class ArrayConversion
{
	private static readonly Regex ArrayDeclaration = new Regex(@"^(?:(?:const|static|constexpr|volatile|register)\s+)*((?:unsigned\s+|signed\s+)?(?:long\s+long|long\s+double|[A-Za-z_][\w:]*(?:<[^<>]*>)?))\s+([A-Za-z_]\w*)\s*((?:\[[^\[\]]*\])+)\s*(?:=(?!=)\s*(.+?))?\s*;?$");

	private static readonly Regex ArrayAllocation = new Regex(@"\bnew\s+((?:unsigned\s+|signed\s+)?[A-Za-z_][\w:]*(?:<[^<>]*>)?)\s*\[([^\[\]]+)\](\s*\(\s*\)|\s*\{\s*\})?");

	/// <summary>
	/// "int a[5];" becomes "a = [0] * 5", "int m[3][4];" becomes
	/// "m = [[0] * 4 for _ in range(3)]", "int a[] = {1, 2};" becomes "a = [1, 2]" (padded with
	/// the default when the size is larger), "char s[] = \"abc\";" becomes "s = \"abc\"", and
	/// "new int[n]" becomes "[0] * (n)". The sizes of each declared array are recorded in
	/// arraySizes under its name (0 for a size that is not a number).
	/// </summary>
	public static void ConvertArrayDeclarations(ref string line, Dictionary<string, List<int>> arraySizes)
	{
		if (line.IndexOf('[') < 0)
		{
			return;
		}
		string indent = LineTools.GetIndent(line);
		string code = ControlFlowConversion.CodePart(line);
		string comment = line.Substring(code.Length);
		Match declaration = ArrayDeclaration.Match(code.Trim());
		if (declaration.Success && !Regex.IsMatch(declaration.Groups[1].Value, @"^(return|delete|new|throw|else|case|goto|if|elif|while|for|not|and|or|in|is|raise|del|print|lambda)$"))
		{
			string type = declaration.Groups[1].Value;
			string name = declaration.Groups[2].Value;
			List<string> dimensions = new List<string>();
			foreach (Match dimension in Regex.Matches(declaration.Groups[3].Value, @"\[([^\[\]]*)\]"))
			{
				dimensions.Add(dimension.Groups[1].Value.Trim());
			}
			List<int> sizes = new List<int>();
			foreach (string dimension in dimensions)
			{
				int size;
				sizes.Add(int.TryParse(dimension, out size) ? size : 0);
			}
			if (arraySizes != null)
			{
				arraySizes[name] = sizes;
			}
			string initializer = declaration.Groups[4].Success ? declaration.Groups[4].Value.Trim() : "";
			line = indent + name + " = " + ArrayValue(type, dimensions, initializer) + comment;
			return;
		}
		if (line.IndexOf("new", StringComparison.Ordinal) > -1)
		{
			line = ExpressionConversion.ReplaceInCode(line, ArrayAllocation.ToString(), delegate (Match m)
			{
				return "[" + DefaultValue(m.Groups[1].Value) + "] * (" + m.Groups[2].Value.Trim() + ")";
			});
		}
	}

	/// <summary>
	/// A subscript with several indexes, "a[i, j]", becomes "a[i][j]". Lines that hold the given
	/// keyword are left alone: there the brackets declare the parameters of an indexed property.
	/// </summary>
	public static void ConvertSubscripts(ref string line, string keyword)
	{
		if (line.IndexOf('[') < 0 || line.IndexOf(',') < 0 || (keyword.Length > 0 && Regex.IsMatch(line, @"\b" + Regex.Escape(keyword) + @"\b")))
		{
			return;
		}
		bool[] mask = ExpressionConversion.CodeMask(line);
		for (int open = line.Length - 1; open > 0; open--)
		{
			if (line[open] != '[' || !mask[open] || !(char.IsLetterOrDigit(line[open - 1]) || line[open - 1] == '_' || line[open - 1] == ']' || line[open - 1] == ')'))
			{
				continue;
			}
			int close = Parentheses.FindClosing(line, open);
			if (close < 0)
			{
				continue;
			}
			string[] indexes = ExpressionConversion.SplitTopLevel(line.Substring(open + 1, close - open - 1), ',');
			if (indexes.Length < 2)
			{
				continue;
			}
			StringBuilder subscripts = new StringBuilder();
			foreach (string index in indexes)
			{
				subscripts.Append("[" + index.Trim() + "]");
			}
			line = line.Substring(0, open) + subscripts + line.Substring(close + 1);
			mask = ExpressionConversion.CodeMask(line);
		}
	}

	/// <summary>
	/// Pointer-style element access as a subscript: "*(p + i)" becomes "p[i]" and "v.at(i)"
	/// becomes "v[i]".
	/// </summary>
	public static void ConvertArrayAccess(ref string line)
	{
		if (line.IndexOf("*(", StringComparison.Ordinal) > -1 || line.IndexOf("* (", StringComparison.Ordinal) > -1)
		{
			line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w\)\]]\s*)\*\s*\(\s*([A-Za-z_][\w.]*)\s*\+\s*([^()]+?)\s*\)", "$1[$2]");
		}
		if (line.IndexOf("at", StringComparison.Ordinal) > -1)
		{
			int position = 0;
			Match call;
			while ((call = Regex.Match(line.Substring(position), @"(?:\.|->)\s*at\s*\(")).Success)
			{
				int start = position + call.Index;
				int open = start + call.Length - 1;
				int close = Parentheses.FindClosing(line, open);
				// An object of a class of the program calls its own "at" method.
				Match receiver = Regex.Match(line.Substring(0, start), @"\b(\w+)\s*$");
				VariableEntry variable;
				string receiverClass = !receiver.Success ? "" : receiver.Groups[1].Value == "this" ? TypeScope.Current.CurrentClassName() : MemberRegistry.Current.TryGetVariable(receiver.Groups[1].Value, out variable) ? variable.TypeInfo.ClassType : "";
				if (close < 0 || !ExpressionConversion.IsCode(line, start) || receiverClass.Length > 0 && (MemberRegistry.Current.IsClassType(receiverClass) || MemberRegistry.Current.IsStructType(receiverClass)))
				{
					position = open + 1;
					continue;
				}
				line = line.Substring(0, start) + "[" + line.Substring(open + 1, close - open - 1).Trim() + "]" + line.Substring(close + 1);
				position = start + 1;
			}
		}
	}

	/// <summary>
	/// Notes a statement that assigns to the result of a call, "m.at(0, 1) = 2": the call returns a
	/// reference to a value, which Python has no equivalent for.
	/// </summary>
	public static void NoteAssignmentToCall(string line)
	{
		foreach (Match call in Regex.Matches(line, @"\b(?!(?:if|while|for|switch|catch|return|sizeof|decltype|operator)\b)(\w+)\s*\("))
		{
			int close = Parentheses.FindClosing(line, call.Index + call.Length - 1);
			if (close > -1 && ExpressionConversion.IsCode(line, call.Index) && Regex.IsMatch(line.Substring(close + 1), @"^\s*(?:[-+*/%&|^]|<<|>>)?=(?!=)"))
			{
				Notes.Add(ConversionNote.NoEquivalentToReferencesToValueTypes);
				return;
			}
		}
	}

	private static string ArrayValue(string type, List<string> dimensions, string initializer)
	{
		string value = DefaultValue(type);
		if (initializer.StartsWith("\"") && Regex.IsMatch(type, @"\b(char|wchar_t)$"))
		{
			return initializer;
		}
		if (initializer.StartsWith("{"))
		{
			string list = BracesToList(initializer);
			int size;
			// C++ fills the elements left out of a shorter initializer with the default value.
			if (dimensions.Count == 1 && int.TryParse(dimensions[0], out size))
			{
				string inner = initializer.Substring(1, initializer.Length - 2).Trim();
				int count = inner.Length == 0 ? 0 : ExpressionConversion.SplitTopLevel(inner, ',').Length;
				if (count == 1 && size > 1 && (inner == "0" || inner == value))
				{
					return "[" + value + "] * " + size;
				}
				if (count < size)
				{
					return (count == 0 ? "" : list + " + ") + "[" + value + "] * " + (size - count);
				}
			}
			return list;
		}
		if (initializer.Length > 0)
		{
			return initializer;
		}
		string result = "[" + value + "] * " + SizeText(dimensions[dimensions.Count - 1]);
		for (int i = dimensions.Count - 2; i >= 0; i--)
		{
			result = "[" + result + " for _ in range(" + dimensions[i] + ")]";
		}
		return result;
	}

	private static string SizeText(string dimension)
	{
		return Regex.IsMatch(dimension, @"^\w+$") ? dimension : "(" + dimension + ")";
	}

	/// <summary>
	/// "{1, {2, 3}}" as "[1, [2, 3]]", leaving braces inside literals alone.
	/// </summary>
	private static string BracesToList(string initializer)
	{
		bool[] mask = ExpressionConversion.CodeMask(initializer);
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < initializer.Length; i++)
		{
			char c = initializer[i];
			if (mask[i] && c == '{')
			{
				result.Append('[');
			}
			else if (mask[i] && c == '}')
			{
				result.Append(']');
			}
			else
			{
				result.Append(c);
			}
		}
		return result.ToString();
	}

	private static string DefaultValue(string type)
	{
		string plain = Regex.Replace(type, @"\bstd::|\bconst\b", "").Trim();
		if (Regex.IsMatch(plain, @"^(unsigned\s+|signed\s+)?(int|long|short|long long|size_t|u?int(8|16|32|64)_t|byte)$"))
		{
			return "0";
		}
		if (Regex.IsMatch(plain, @"^(float|double|long double)$"))
		{
			return "0.0";
		}
		if (plain == "bool")
		{
			return "false";
		}
		if (Regex.IsMatch(plain, @"^(unsigned\s+|signed\s+)?(char|wchar_t)$"))
		{
			return "'\\0'";
		}
		if (Regex.IsMatch(plain, @"^w?string$"))
		{
			return "\"\"";
		}
		return "None";
	}
}
