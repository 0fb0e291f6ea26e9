/// <summary>
/// Separates code as it stood before conversion from the converted code.
/// </summary>
internal enum CodeConversionStage {
    OriginalCode,
    ConvertedCode
}
