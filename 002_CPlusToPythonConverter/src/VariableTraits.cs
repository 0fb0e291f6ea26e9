/// <summary>
/// Flags that a variable's record carries beyond its type; no flag is set by default.
/// </summary>
[System.Flags]
internal enum VariableTraits
{
	None = 0
}
