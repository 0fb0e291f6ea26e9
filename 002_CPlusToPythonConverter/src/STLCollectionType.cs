/// <summary>
/// STL containers that are recognised for conversion.
/// </summary>
internal enum STLCollectionType
{
    None,
    STLVector,
    STLMap,
    STLUnorderedMap,
    STLLinkedList,
    STLStack,
    STLQueue,
    STLDeque,
    STLSet,
    STLUnorderedSet
}
