/*
 * Declares the helper class kinds: none, a reference object, or an array helper.
 */
namespace CPlusToPythonConverter
{
	internal enum HelperClassKind
	{
		None,
		RefObject,
		ArrayHelper
	}
}
