/// <summary>
/// Lists the search scopes, from none up to the members of base classes.
/// </summary>
internal enum SearchScope
{
	None_CPlusToCSharp,
	FieldInitializers_CPlusToCSharp,
	TypesAndStaticMembers,
	BaseClasses,
	Members,
	BaseClassMembers
}
