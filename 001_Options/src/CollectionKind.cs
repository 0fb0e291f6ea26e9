/// <summary>
/// Names three collection shapes: list, dictionary and array types.
/// </summary>
internal enum CollectionKind
{
    ListType,
    DictionaryType,
    ArrayType
}
