/// <summary>
/// Whether a note tells what was done (Note) or what the user still has to do (ToDo).
/// </summary>
internal enum CConversionNote
{
	Note,
	ToDo
}

/// <summary>
/// The text of one note, its kind, and whether it is written only at its first occurrence in a
/// converted text. That flag is set for notes that state a general fact, which would only repeat
/// itself on every line it applies to.
/// </summary>
internal sealed class CResourceProperties
{
	public string Text { get; private set; }
	public CConversionNote Kind { get; private set; }
	public bool OnlyFirstOccurrence { get; private set; }

	public CResourceProperties(string text, CConversionNote kind, bool onlyFirstOccurrence)
	{
		Text = text;
		Kind = kind;
		OnlyFirstOccurrence = onlyFirstOccurrence;
	}
}
