internal enum MemberCategory
{
    /// <summary>
    /// Groups members as fields, methods or properties, with None for no group.
    /// </summary>
    None,
    Fields,
    Methods,
    Properties
}
