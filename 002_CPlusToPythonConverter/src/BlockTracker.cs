/// <summary>
/// Follows the brace depth while lines of a body are read one by one.
/// </summary>
internal sealed class BlockTracker
{
	public int Depth { get; private set; }

	/// <summary>
	/// Counts the braces of a trimmed line. Returns true (and isBlockLine) when the line holds
	/// nothing but braces and a ';', so the caller can skip it.
	/// </summary>
	public bool Track(string trimmedLine, out bool isBlockLine)
	{
		foreach (char c in trimmedLine)
		{
			if (c == '{')
			{
				Depth++;
			}
			else if (c == '}')
			{
				Depth--;
			}
		}
		isBlockLine = trimmedLine.Length > 0 && trimmedLine.Trim('{', '}', ';', ' ').Length == 0;
		return isBlockLine;
	}
}
