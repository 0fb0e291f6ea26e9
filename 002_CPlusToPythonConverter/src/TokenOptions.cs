/// <summary>
/// Options for reading a type out of a line (Tokens.GetTypeBefore and GetTypeAfter).
/// </summary>
internal enum TokenOptions
{
	None
}
