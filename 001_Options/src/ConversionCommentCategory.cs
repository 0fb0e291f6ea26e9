/// <summary>
/// Grades a conversion comment as a note, a warning or a task.
/// </summary>
public enum ConversionCommentCategory
{
    Note,
    Warning,
    Task
}
