internal enum MemberKind
{
    /// <summary>
    /// Whether a name is a field, a method, a local, or none.
    /// </summary>
    Field,
    Method,
    Local,
    None
}
