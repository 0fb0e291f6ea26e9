/// <summary>
/// Says how a second scope relates to a first: same, outside, or nested within.
/// </summary>
internal enum ScopeRelation
{
	SameScope,
	SecondIsOutsideOfFirst,
	SecondIsNestedWithinFirst
}
