/// <summary>
/// Two states: no block pending, or a block waiting for its closing brace.
/// </summary>
internal enum BlockStatus
{
    None,
    WaitingForClosingBrace
}
