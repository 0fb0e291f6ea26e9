/// <summary>
/// Identifies STL container kinds; None, value zero, means no container type.
/// </summary>
internal enum STLContainerType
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
