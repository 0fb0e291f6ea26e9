using System.Collections.Generic;

/// <summary>
/// Replacements made once on the whole converted text.
/// </summary>
internal static class StringReplacements
{
	/// <summary>
	/// C++ words that may still stand in the Python code, with their Python form. "null" is
	/// replaced line by line in the final pass; these spellings are not.
	/// </summary>
	private static readonly KeyValuePair<string, string>[] WordReplacements =
	{
		new KeyValuePair<string, string>("nullptr", "None"),
		new KeyValuePair<string, string>("NULL", "None"),
	};

	/// <summary>
	/// Applies the word replacements to the code of every line; string literals and "#" comments
	/// are left as they are.
	/// </summary>
	public static void Apply(ref string text)
	{
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			int[] kinds = LineTools.CharacterKinds(line);
			int commentStart = -1;
			for (int j = 0; j < line.Length; j++)
			{
				if (line[j] == '#' && kinds[j] == LineTools.CodeCharacter)
				{
					commentStart = j;
					break;
				}
			}
			string code = commentStart < 0 ? line : line.Substring(0, commentStart);
			foreach (KeyValuePair<string, string> replacement in WordReplacements)
			{
				code = LineTools.ReplaceWords(code, replacement.Key, replacement.Value, true, true);
			}
			lines[i] = commentStart < 0 ? code : code + line.Substring(commentStart);
		}
		text = string.Join("\n", lines);
	}
}
