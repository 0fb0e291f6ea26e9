/// <summary>
/// Separates array objects, class or generic types, and non-generic types with indexers.
/// </summary>
internal enum TypeCategory
{
	ArrayObjectType,
	ClassOrGenericTypeOrGenericTypeWithIndexer,
	NonGenericTypeWithIndexer,
	None
}
