using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Removes pointer and reference marks from declarations, noting where Python has no
/// equivalent.
/// </summary>
internal static class PointerConverter
{
	/// <summary>
	/// A variable declared with "**" or as an array of pointers: the marks are removed, since the
	/// Python variable holds a list.
	/// </summary>
	public static void ConvertArrayVariable(ref string line, string name, string type, string initValue)
	{
		line = RemoveMarks(line, name);
	}

	/// <summary>
	/// A pointer or reference variable: the marks are removed. A pointer to a value type (not a
	/// string or array) has no Python equivalent, and moving it through the data is noted.
	/// </summary>
	public static void ConvertReferenceVariable(ref string line, string name, string type, bool isString, bool isArrayLiteral, bool isArray, string arrayBrackets, List<string> lines, int lineIndex, bool isField)
	{
		line = RemoveMarks(line, name);
		if (!isString && !isArrayLiteral && !isArray && TypeNames.IsValueType(type))
		{
			Notes.Add(ConversionNote.NoEquivalentToPointersToValueTypes);
		}
		if (!isField && TypeAnalyzer.HasPointerArithmetic(name, lines, lineIndex, false))
		{
			Notes.Add(ConversionNote.PointerArithmeticDetectedOnVariable);
		}
	}

	/// <summary>
	/// Removes the '*' marks in front of name in a parameter; true when there were any.
	/// </summary>
	public static bool RemovePointer(ref string parameter, string name)
	{
		Match match = new Regex(@"\s*\*+\s*(?=" + Regex.Escape(name) + @"\b)").Match(parameter);
		if (!match.Success)
		{
			return false;
		}
		parameter = parameter.Remove(match.Index, match.Length).Insert(match.Index, " ");
		StringHelper.CollapseSpaces(ref parameter);
		return true;
	}

	private static string RemoveMarks(string line, string name)
	{
		return new Regex(@"[\s*&]*[*&][\s*&]*(?=" + Regex.Escape(name) + @"\b)").Replace(line, " ", 1);
	}
}
