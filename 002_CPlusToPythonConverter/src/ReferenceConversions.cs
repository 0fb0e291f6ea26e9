/// <summary>
/// Rewrites of pointer, array and string uses that Python writes differently: a dereferenced
/// pointer, a braced list stored into an array element, a character used as an index.
/// </summary>
internal static class ReferenceConversions
{
	/// <summary>
	/// "a[i] = {1, 2};" stores a list: "a[i] = [1, 2];".
	/// </summary>
	public static void HandleSubscriptAssignment(ref string output, string variableName, ref int startIndex, ref int endIndex)
	{
		if (endIndex >= output.Length || output[endIndex] != '[')
			return;
		int close = Brackets.FindLastClosingSquare(output, endIndex);
		if (close == -1)
			return;
		LibraryUsageConverter.TryConvertArrayAssignment(ref output, variableName, close + 1, close + 1);
	}

	/// <summary>
	/// A dereferenced pointer ("*p"): Python holds the object itself, so the '*' goes, or for a
	/// pointer into a string or array it reads the first element ("p[0]"). True when the use was
	/// such a dereference.
	/// </summary>
	public static bool UpdateIfClassReference(ref string output, string variableName, bool isStringOrArray, ref int startIndex, ref int endIndex)
	{
		if (startIndex < 1 || output[startIndex - 1] != '*' || !VariableUsageConverter.IsUnaryAt(output, startIndex - 1))
			return false;
		string replacement = isStringOrArray ? variableName + "[0]" : variableName;
		output = output.Substring(0, startIndex - 1) + replacement + output.Substring(endIndex);
		startIndex--;
		endIndex = startIndex + variableName.Length;
		return !isStringOrArray;
	}

	/// <summary>
	/// A character literal used as an index ("a['x']") becomes its code: "a[ord('x')]".
	/// </summary>
	public static void UpdateSubscriptIndex(ref string output, string variableName, ref int startIndex, ref int endIndex)
	{
		int open, close;
		if (!TryFindSubscript(output, endIndex, out open, out close))
			return;
		string index = output.Substring(open + 1, close - open - 1).Trim();
		if (index.Length >= 3 && index[0] == '\'' && index[index.Length - 1] == '\'')
			output = output.Substring(0, open + 1) + "ord(" + index + ")" + output.Substring(close);
	}

	/// <summary>
	/// The brackets of the subscript that starts at index (after spaces): false when no '[' stands
	/// there or it does not close.
	/// </summary>
	public static bool TryFindSubscript(string code, int index, out int open, out int close)
	{
		open = index;
		while (open < code.Length && code[open] == ' ')
			open++;
		close = open < code.Length && code[open] == '[' ? Parentheses.FindClosing(code, open) : -1;
		return close > -1;
	}
}
