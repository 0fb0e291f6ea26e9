internal enum CodeVersion
{
    /// <summary>
    /// Tells the code before conversion apart from the converted result.
    /// </summary>
    OriginalCode,
    ConvertedCode
}
