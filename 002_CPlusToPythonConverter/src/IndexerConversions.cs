/// <summary>
/// Turns subscripts of a class whose operator[] became get/set methods into calls of them.
/// </summary>
internal static class IndexerConversions
{
	/// <summary>
	/// "obj[i] = v" becomes "obj.setter(i, v)" and any other "obj[i]" becomes "obj.getter(i)",
	/// for the subscript that starts at index (after spaces). Compound assignments ("+=") are read
	/// through the getter.
	/// </summary>
	public static void ReplaceAccessors(ref string code, int index, string indexerName, string getterName, string setterName)
	{
		int open, close;
		if (!ReferenceConversions.TryFindSubscript(code, index, out open, out close))
			return;
		string argument = code.Substring(open + 1, close - open - 1).Trim();
		int after = close + 1;
		while (after < code.Length && code[after] == ' ')
			after++;
		if (after < code.Length && code[after] == '=' && (after + 1 >= code.Length || code[after + 1] != '='))
		{
			string value = code.Substring(after + 1).Trim();
			string ending = "";
			if (value.EndsWith(";"))
			{
				value = value.Substring(0, value.Length - 1).TrimEnd();
				ending = ";";
			}
			code = code.Substring(0, open) + "." + setterName + "(" + argument + ", " + value + ")" + ending;
		}
		else
			code = code.Substring(0, open) + "." + getterName + "(" + argument + ")" + code.Substring(close + 1);
	}
}
