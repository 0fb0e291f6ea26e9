/// <summary>
/// The last rewrite of each use of a variable: through a pointer, Python reaches the object
/// itself, so "*p" becomes "p" and "p-&gt;x" becomes "p.x".
/// </summary>
internal sealed class TypeUsageUpdater
{
	private readonly bool isPointer;

	public TypeUsageUpdater(string classType, string templateArguments, string arraySuffix, bool isPointer)
	{
		// Arrays and strings are indexed through the pointer, so only plain object pointers are
		// rewritten here.
		this.isPointer = isPointer && arraySuffix.Length == 0 && LibraryTypes.GetPrimitiveType(classType) == PrimitiveType.None;
	}

	/// <summary>
	/// Rewrites the use spanning startIndex..endIndex and keeps both indexes on it.
	/// </summary>
	public void Update(ref string code, ref int startIndex, ref int endIndex)
	{
		if (!isPointer)
			return;
		int arrow = endIndex;
		while (arrow < code.Length && code[arrow] == ' ')
			arrow++;
		if (arrow + 1 < code.Length && code[arrow] == '-' && code[arrow + 1] == '>')
			code = code.Substring(0, endIndex) + "." + code.Substring(arrow + 2).TrimStart();
		int star = startIndex - 1;
		if (star >= 0 && code[star] == '*' && VariableUsageConverter.IsUnaryAt(code, star))
		{
			code = code.Remove(star, 1);
			startIndex--;
			endIndex--;
		}
	}
}
