/// <summary>
/// Helper class the converted code may require.
/// </summary>
internal enum HelperClassType
{
    None,
    RefObject,
    ArrayHelper
}
