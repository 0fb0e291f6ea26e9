/// <summary>
/// Lists the kinds of comment: a note, a warning or a to-do.
/// </summary>
internal enum ConverterCommentKind
{
	Note,
	Warning,
	ToDo
}
