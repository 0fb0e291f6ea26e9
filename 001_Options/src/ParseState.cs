/// <summary>
/// Two parser states: reading a header, or waiting for a closing brace.
/// </summary>
internal enum ParseState
{
	HeaderState,
	WaitingForClosingBrace
}
