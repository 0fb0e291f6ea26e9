/// <summary>
/// Names the one recognized conflict: a member named like a nested type.
/// </summary>
internal enum NameConflictKind
{
	None,
	MemberNamedSameAsNestedType
}
