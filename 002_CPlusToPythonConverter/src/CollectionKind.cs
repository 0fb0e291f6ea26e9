internal enum CollectionKind
{
    /// <summary>
    /// Three collection shapes: list, dictionary and array, each a separate value.
    /// </summary>
    ListType,
    DictionaryType,
    ArrayType
}
