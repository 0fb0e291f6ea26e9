/// <summary>
/// Expands the #define macros of the file being converted in each line, as the main pass reaches
/// them: a "#define" line records its macro for the lines after it and "#undef" forgets it, so a
/// macro is replaced only from its definition on. Works only while macro replacement is switched
/// on in the options.
/// </summary>
internal static class MacroExpander
{
	private static readonly MacroTable Macros = new MacroTable();

	/// <summary>
	/// Forgets the macros of the previous file; the main pass runs it before each file.
	/// </summary>
	public static void Reset()
	{
		Macros.Clear();
	}

	public static void Expand(ref string line)
	{
		if (!Options.Preprocessor.ReplaceMacros)
		{
			return;
		}
		string directive = line.TrimStart();
		if (directive.StartsWith("#"))
		{
			directive = directive.Substring(1).TrimStart();
			if (directive.StartsWith("define"))
			{
				Macros.Define(line);
			}
			else if (directive.StartsWith("undef") && directive.Length > "undef".Length && char.IsWhiteSpace(directive["undef".Length]))
			{
				Macros.Undefine(IdentifierTools.FirstWord(directive.Substring("undef".Length).Trim(), 0));
			}
			return;
		}
		Macros.Expand(ref line);
	}
}
