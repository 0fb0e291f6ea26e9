/// <summary>
/// Marks a type as array, single generic, non-generic with indexer, or none.
/// </summary>
internal enum GenericTypeKind {
    ArrayObjectType,
    SingleGenericType,
    NonGenericTypeWithIndexer,
    None
}
