internal enum NameConflict
{
    /// <summary>
    /// Either no conflict, or a member named the same as a nested type.
    /// </summary>
    None,
    MemberNamedSameAsNestedType
}
