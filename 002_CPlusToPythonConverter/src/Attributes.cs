using System.Collections.Generic;

/// <summary>
/// Cuts bracketed attributes off the start of a line.
/// </summary>
internal static class Attributes
{
	/// <summary>
	/// Removes each leading "[...]" (or "[[...]]") block from the line into attributeBlocks; the
	/// line keeps its indentation and the code after the attributes.
	/// </summary>
	public static void Extract(ref string line, out List<string> attributeBlocks)
	{
		attributeBlocks = new List<string>();
		string indent = LineTools.GetIndent(line);
		string rest = line.TrimStart();
		while (rest.StartsWith("["))
		{
			int close = Parentheses.FindClosing(rest, 0);
			if (close == -1)
			{
				break;
			}
			attributeBlocks.Add(rest.Substring(0, close + 1));
			rest = rest.Substring(close + 1).TrimStart();
		}
		line = indent + rest;
	}
}
