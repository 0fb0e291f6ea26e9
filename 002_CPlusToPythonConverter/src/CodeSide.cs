/// <summary>
/// Distinguishes whether something refers to the original code or the converted code.
/// </summary>
internal enum CodeSide
{
	OriginalCode,
	ConvertedCode
}
