using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Reads counting for loops for the range() form, and builds list initializers for sized
/// arrays.
/// </summary>
internal static class LoopConverter
{
	/// <summary>
	/// Reads the three parts of "for (int i = a; i &lt; b; i++)": the loop variable, its first
	/// value, the range limit (made exclusive) and the step. collectionName is set when the limit
	/// is "v.size()". isUnconvertible is set when the loop has another form, or when its body
	/// changes the loop variable.
	/// </summary>
	public static void AnalyzeForLoop(string initializer, string condition, string increment, List<string> lines, int lineIndex, out bool isUnconvertible, out string limitExpression, out string stepExpression, out string loopVariableName, out string initialValue, out string elementType, out string collectionName)
	{
		isUnconvertible = true;
		limitExpression = "";
		stepExpression = "";
		loopVariableName = "";
		initialValue = "";
		elementType = "";
		collectionName = "";

		Match init = Regex.Match(initializer, @"^(?:(.*?)\s+)?(\w+)\s*=\s*(.+)$");
		if (!init.Success || init.Groups[3].Value.Contains(",") && LineTools.SplitOutsideBrackets(init.Groups[3].Value, ',', false).Length > 1)
		{
			return;
		}
		loopVariableName = init.Groups[2].Value;
		elementType = init.Groups[1].Value.Trim();
		initialValue = init.Groups[3].Value.Trim();
		string name = Regex.Escape(loopVariableName);

		int step;
		string stepText = TextTools.RemoveSpaces(increment);
		if (stepText == loopVariableName + "++" || stepText == "++" + loopVariableName)
		{
			step = 1;
		}
		else if (stepText == loopVariableName + "--" || stepText == "--" + loopVariableName)
		{
			step = -1;
		}
		else
		{
			Match compound = Regex.Match(stepText, "^" + name + @"(\+|-)=(\d+)$");
			Match assigned = Regex.Match(stepText, "^" + name + "=" + name + @"(\+|-)(\d+)$");
			Match found = compound.Success ? compound : assigned;
			if (!found.Success)
			{
				return;
			}
			step = int.Parse(found.Groups[2].Value) * (found.Groups[1].Value == "-" ? -1 : 1);
			if (step == 0)
			{
				return;
			}
		}

		Match test = Regex.Match(condition.Trim(), "^" + name + @"\s*(<=|>=|<|>|!=)\s*(.+)$");
		string comparison;
		string limit;
		if (test.Success)
		{
			comparison = test.Groups[1].Value;
			limit = test.Groups[2].Value.Trim();
		}
		else
		{
			Match reversed = Regex.Match(condition.Trim(), @"^(.+?)\s*(<=|>=|<|>|!=)\s*" + name + "$");
			if (!reversed.Success)
			{
				return;
			}
			limit = reversed.Groups[1].Value.Trim();
			comparison = Mirror(reversed.Groups[2].Value);
		}
		if (limit.Contains("&&") || limit.Contains("||"))
		{
			return;
		}

		// A char loop counts the character codes; the caller maps them back with chr().
		if (LibraryTypes.GetPrimitiveType(elementType) == PrimitiveType.Char)
		{
			limit = "ord(" + limit + ")";
			initialValue = "ord(" + initialValue + ")";
		}
		if (step > 0 && (comparison == "<" || comparison == "!=") || step < 0 && (comparison == ">" || comparison == "!="))
		{
			limitExpression = limit;
		}
		else if (step > 0 && comparison == "<=")
		{
			limitExpression = OffsetByOne(limit, 1);
		}
		else if (step < 0 && comparison == ">=")
		{
			limitExpression = OffsetByOne(limit, -1);
		}
		else
		{
			return;
		}
		if (comparison == "!=" && step != 1 && step != -1)
		{
			return;
		}
		stepExpression = step == 1 ? "+1" : step.ToString();

		Match size = Regex.Match(limitExpression, @"^(\w+)\.size\(\)$");
		if (size.Success)
		{
			collectionName = size.Groups[1].Value;
		}

		isUnconvertible = ChangesVariable(loopVariableName, lines, lineIndex);
	}

	/// <summary>
	/// A list literal for a sized array, "[0] * 10" for "[10]", nesting one list per extra
	/// dimension: "[[0] * 3 for _ in range(2)]" for "[2][3]".
	/// </summary>
	public static string BuildArrayInitializer(string arrayBrackets, string defaultValue)
	{
		MatchCollection sizes = Regex.Matches(arrayBrackets, @"\[([^\]]*)\]");
		if (sizes.Count == 0)
		{
			return "[]";
		}
		string result = "[" + defaultValue + "] * " + Sized(sizes[sizes.Count - 1].Groups[1].Value);
		for (int i = sizes.Count - 2; i >= 0; i--)
		{
			result = "[" + result + " for _ in range(" + sizes[i].Groups[1].Value.Trim() + ")]";
		}
		return result;
	}

	/// <summary>
	/// The trimmed size, parenthesized unless it is a plain name or number, so it can follow "* ".
	/// </summary>
	public static string Sized(string size)
	{
		string text = size.Trim();
		return Regex.IsMatch(text, @"^[\w.]+$") ? text : "(" + text + ")";
	}

	private static string Mirror(string comparison)
	{
		switch (comparison)
		{
			case "<":
				return ">";
			case ">":
				return "<";
			case "<=":
				return ">=";
			case ">=":
				return "<=";
			default:
				return comparison;
		}
	}

	private static string OffsetByOne(string limit, int delta)
	{
		int number;
		if (int.TryParse(limit, out number))
		{
			return (number + delta).ToString();
		}
		return limit + (delta > 0 ? " + 1" : " - 1");
	}

	/// <summary>
	/// True when the loop body assigns to, increments or decrements the loop variable.
	/// </summary>
	private static bool ChangesVariable(string name, List<string> lines, int lineIndex)
	{
		// The body is the braced block that opens on the loop line or the next one, or else the
		// single statement on the next line.
		int open, close, first, last;
		if (CodeBlocks.FindBody(lines, lineIndex, out open, out close) && open <= lineIndex + 1)
		{
			first = open == lineIndex ? open + 1 : open;
			last = close;
		}
		else
		{
			first = lineIndex + 1;
			last = lineIndex + 1;
		}
		string word = Regex.Escape(name);
		Regex change = new Regex(@"(?<![\w.>])" + word + @"\s*(\+\+|--|[-+*/%&|^]?=(?!=))|(\+\+|--)\s*" + word + @"\b");
		for (int i = first; i <= last && i < lines.Count; i++)
		{
			if (change.IsMatch(lines[i]))
			{
				return true;
			}
		}
		return false;
	}
}
