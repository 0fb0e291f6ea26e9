using System.Collections.Generic;

/// <summary>
/// Per-conversion filter that the main pass applies to every line after its own macro expansion:
/// it replaces the uses of the macros that the engine recorded before the pass (Macros), for
/// example macros of an included header whose #define lines are not in the converted text.
/// </summary>
internal class LineFilter
{
	public LineFilter()
	{
	}

	/// <summary>
	/// The macros to replace; the engine sets it when it prepares the source. Without a table the
	/// filter leaves every line alone.
	/// </summary>
	public MacroTable Macros { get; set; }

	/// <summary>
	/// Returns true when the filter changed the line. keepConverting is false when the line was a
	/// statement made only of macros that expand to nothing; such a line is then dropped, and its
	/// original text is kept as a comment in pendingLines. "#undef" of a known macro forgets it,
	/// except inside a preprocessor conditional, where it would hold only for that branch.
	/// Directive lines are otherwise left to the main pass.
	/// </summary>
	public bool Filter(ref string line, List<string> pendingLines, bool inConditional, out bool keepConverting)
	{
		keepConverting = true;
		if (Macros == null || !Options.Preprocessor.ReplaceMacros)
		{
			return false;
		}
		string trimmed = line.TrimStart();
		if (trimmed.StartsWith("#"))
		{
			string directive = trimmed.Substring(1).TrimStart();
			if (directive.StartsWith("undef") && directive.Length > "undef".Length && char.IsWhiteSpace(directive["undef".Length]))
			{
				string name = IdentifierTools.FirstWord(directive.Substring("undef".Length).Trim(), 0);
				if (Macros.Contains(name))
				{
					if (inConditional)
					{
						Notes.Add(ConversionNote.DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced);
					}
					else
					{
						Macros.Undefine(name);
					}
				}
			}
			return false;
		}
		string original = line;
		if (!Macros.Expand(ref line))
		{
			return false;
		}
		string remaining = line.Trim();
		if (remaining.Length == 0 || remaining == ";")
		{
			keepConverting = false;
			pendingLines.Add(LineTools.GetIndent(original) + Comments.Marker + original.TrimStart());
		}
		return true;
	}
}
