using System;
using System.Text.RegularExpressions;

/// <summary>
/// Converts property declarations (the C++/CLI "property" form) of the current class.
/// </summary>
internal static class PropertyConversion
{
	/// <summary>
	/// Converts the declaration "T Name" that follows the property keyword at position, if it
	/// declares the property called name. A trivial property ("property int Age;") becomes a plain
	/// field, "Age = None". A property with accessors becomes a Python property that calls the
	/// accessor methods getName + "_" + name and setName + "_" + name.
	/// </summary>
	public static void ConvertAccessor(ref string line, int position, string name, string getName, string setName)
	{
		if (position < 0 || position > line.Length || name.Length == 0)
		{
			return;
		}
		Match declaration = Regex.Match(line.Substring(position), @"^\s+(?:[A-Za-z_][\w:<>,\s\*&\^]*?\s+)?([A-Za-z_]\w*)\s*(;|\{.*)?\s*$");
		if (!declaration.Success || declaration.Groups[1].Value != name)
		{
			return;
		}
		int keywordStart = position;
		while (keywordStart > 0 && (char.IsLetter(line[keywordStart - 1]) || line[keywordStart - 1] == '_'))
		{
			keywordStart--;
		}
		string start = line.Substring(0, keywordStart);
		string getter = getName + "_" + name;
		string setter = setName + "_" + name;
		if (!declaration.Groups[2].Success || declaration.Groups[2].Value == ";")
		{
			line = start + name + " = None";
			return;
		}
		line = start + name + " = property(lambda self: self." + getter + "(), lambda self, value: self." + setter + "(value))";
	}
}
