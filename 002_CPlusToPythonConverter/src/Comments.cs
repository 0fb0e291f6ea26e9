/// <summary>
/// The comment marker of the converted lines. The main pass keeps C++ "//" comments; the final
/// pass turns the marker into Python's "#".
/// </summary>
internal static class Comments
{
	public const string Marker = "//";

	/// <summary>
	/// Cuts a trailing "//" comment (one outside string and char literals) off the line. comment
	/// gets the text after the marker and the line keeps the code before it, without trailing
	/// whitespace; without a comment, comment is "" and the line is unchanged.
	/// </summary>
	public static void Split(ref string line, out string comment)
	{
		comment = "";
		if (line.IndexOf(Marker, System.StringComparison.Ordinal) < 0)
		{
			return;
		}
		int commentStart = LineTools.IndexOfLineComment(line);
		if (commentStart > -1)
		{
			comment = line.Substring(commentStart + Marker.Length);
			line = line.Substring(0, commentStart).TrimEnd();
		}
	}

	/// <summary>
	/// The line as a comment: its indentation, then the marker, then the rest of the line.
	/// </summary>
	public static string CommentOut(string line)
	{
		if (line.Trim().Length == 0)
		{
			return line;
		}
		return LineTools.GetIndent(line) + Marker + line.TrimStart();
	}
}
