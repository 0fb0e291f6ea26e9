using System;
using System.Text.RegularExpressions;

/// <summary>
/// Final-pass conversion of documentation comments into plain Python comments.
/// </summary>
internal static class CommentConversion
{
	/// <summary>
	/// Turns a "///" or "//!" documentation comment line into a plain "//" comment (the caller
	/// then writes '#' for the "//"), replacing the XML and Doxygen tags with readable text:
	/// "&lt;param name="x"&gt;text&lt;/param&gt;" and "@param x text" become "x: text",
	/// "&lt;returns&gt;" and "@return" become "Returns:", and summary tags are dropped. A
	/// trailing comment held in comment is joined to the line and cleared.
	/// </summary>
	public static void ConvertDocComment(ref string line, ref string comment)
	{
		Match marker = Regex.Match(line, @"^(\s*)//(/|!)(?!/)\s?");
		if (!marker.Success)
		{
			return;
		}
		string text = line.Substring(marker.Length);
		text = Regex.Replace(text, @"<param\s+name\s*=\s*""([^""]*)""\s*>", "$1: ");
		text = Regex.Replace(text, @"<returns>", "Returns: ");
		text = Regex.Replace(text, @"<see\s+cref\s*=\s*""([^""]*)""\s*/>", "$1");
		text = Regex.Replace(text, @"</?(summary|remarks|param|returns|para|c|code|example|value)\b[^>]*>", "");
		text = Regex.Replace(text, @"^[@\\]param(?:\[[a-z,]+\])?\s+(\w+)\s*", "$1: ");
		text = Regex.Replace(text, @"^[@\\]returns?\b\s*", "Returns: ");
		text = Regex.Replace(text, @"^[@\\](brief|details)\b\s*", "");
		text = text.TrimEnd();
		line = marker.Groups[1].Value + "//" + (text.Length > 0 ? " " + text : "");
		if (comment.Length > 0)
		{
			line += " " + comment.Trim();
			comment = "";
		}
	}
}
