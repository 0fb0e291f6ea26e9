/// <summary>
/// Lists the STL container kinds, plus None for anything that is not one of them.
/// </summary>
internal enum StlContainerKind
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
