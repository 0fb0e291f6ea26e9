/// <summary>
/// Rewrites whole-array idioms that have a direct Python form.
/// </summary>
internal static class ArrayConversions
{
	/// <summary>
	/// The element count written as "sizeof(a) / sizeof(a[0])", "sizeof(a) / sizeof(*a)" or
	/// "sizeof(a) / sizeof(T)" becomes "len(a)" when the use at startIndex is the first sizeof's
	/// operand.
	/// </summary>
	public static bool TryConvertArrayCall(ref string code, string expression, string elementType, int startIndex)
	{
		int sizeofStart = code.LastIndexOf("sizeof", startIndex, System.StringComparison.Ordinal);
		if (sizeofStart == -1 || code.Substring(sizeofStart + "sizeof".Length, startIndex - sizeofStart - "sizeof".Length).Replace(" ", "") != "(")
			return false;
		int open = code.IndexOf('(', sizeofStart);
		int close = Parentheses.FindClosing(code, open);
		if (close == -1 || code.Substring(open + 1, close - open - 1).Trim() != expression)
			return false;
		int slash = close + 1;
		while (slash < code.Length && code[slash] == ' ')
			slash++;
		if (slash >= code.Length || code[slash] != '/')
			return false;
		int divisorStart = slash + 1;
		while (divisorStart < code.Length && code[divisorStart] == ' ')
			divisorStart++;
		if (!LineTools.HasAt(code, divisorStart, "sizeof", false, false, true))
			return false;
		int divisorOpen = code.IndexOf('(', divisorStart);
		int divisorClose = divisorOpen == -1 ? -1 : Parentheses.FindClosing(code, divisorOpen);
		if (divisorClose == -1)
			return false;
		string operand = code.Substring(divisorOpen + 1, divisorClose - divisorOpen - 1).Replace(" ", "");
		if (operand != expression + "[0]" && operand != "*" + expression && operand != elementType.Replace(" ", ""))
			return false;
		code = code.Substring(0, sizeofStart) + "len(" + expression + ")" + code.Substring(divisorClose + 1);
		return true;
	}
}
