/// <summary>
/// How a use of a variable reaches one of its elements: through an array subscript, a list
/// subscript or ".get(...)", or the indexer of a class that has one.
/// </summary>
internal enum ElementAccessKind
{
	None,
	ArrayObjectType,
	ListElement,
	NonGenericTypeWithIndexer
}
