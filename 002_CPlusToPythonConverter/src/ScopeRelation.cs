/// <summary>
/// How a second scope relates to a first one.
/// </summary>
internal enum ScopeRelation
{
    SameScope,
    SecondIsOutsideOfFirst,
    SecondIsNestedWithinFirst
}
