public enum MessageSeverity
{
    /// <summary>
    /// Three message levels, declared in order from Note through Warning to Task.
    /// </summary>
    Note,
    Warning,
    Task
}
