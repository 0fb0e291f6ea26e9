internal enum HelperClass
{
    /// <summary>
    /// Names RefObject and ArrayHelper as helper classes, with None for neither.
    /// </summary>
    None,
    RefObject,
    ArrayHelper
}
