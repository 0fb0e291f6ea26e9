/// <summary>
/// Finds the expression that wraps a use of a variable and has to be converted as a whole.
/// </summary>
internal static class ExpressionFinder
{
	/// <summary>
	/// A dereference or address-of in parentheses around the use, as "(*p)" in "(*p).x": gives
	/// the indexes of the two parentheses.
	/// </summary>
	public static bool TryGetEnclosingExpression(string code, int startIndex, int endIndex, out int enclosingStart, out int enclosingEnd)
	{
		enclosingStart = -1;
		enclosingEnd = -1;
		int before = startIndex - 1;
		if (before < 1 || (code[before] != '*' && code[before] != '&') || code[before - 1] != '(')
			return false;
		int close = endIndex;
		while (close < code.Length && code[close] == ' ')
			close++;
		if (close >= code.Length || code[close] != ')')
			return false;
		enclosingStart = before - 1;
		enclosingEnd = close;
		return true;
	}
}
