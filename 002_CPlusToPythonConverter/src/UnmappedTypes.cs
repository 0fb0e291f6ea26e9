/// <summary>
/// Uses of variables whose type has no Python mapping (a class of the program itself).
/// </summary>
internal static class UnmappedTypes
{
	/// <summary>
	/// Taking the address of an object ("&amp;obj") gives the object itself in Python, where
	/// variables already refer to objects.
	/// </summary>
	public static void ConvertUsage(ref string code, string expression, ref int startIndex, ref int endIndex)
	{
		if (startIndex >= 1 && code[startIndex - 1] == '&' && VariableUsageConverter.IsUnaryAt(code, startIndex - 1) && (startIndex < 2 || code[startIndex - 2] != '&'))
		{
			code = code.Remove(startIndex - 1, 1);
			startIndex--;
			endIndex--;
		}
	}
}
