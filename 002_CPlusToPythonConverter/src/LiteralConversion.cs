using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Normalises C++ literals right after macro expansion, before any statement conversion, so that
/// the later steps see one spelling of each literal.
/// </summary>
internal static class LiteralConversion
{
	/// <summary>
	/// nullptr and NULL become None; raw strings become ordinary string literals; the L, u, U and
	/// u8 prefixes are dropped from string and character literals; digit separators become '_'
	/// ("1'000'000" becomes "1_000_000"); and octal literals get Python's "0o" prefix ("017"
	/// becomes "0o17"). Number suffixes stay for the final pass.
	/// </summary>
	public static void Convert(ref string line)
	{
		if (line.IndexOf("R\"", StringComparison.Ordinal) > -1)
		{
			line = Regex.Replace(line, @"(?<![\w""])(?:u8|u|U|L)?R""([^(\s\\]{0,16})\((.*?)\)\1""", delegate (Match m)
			{
				string text = m.Groups[2].Value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\t", "\\t");
				return "\"" + text + "\"";
			});
		}
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w""'])(?:u8|u|U|L)(?=[""'])", "");
		line = ExpressionConversion.ReplaceInCode(line, @"\b(?:nullptr|NULL)\b", "None");
		if (line.IndexOf('\'') > -1)
		{
			line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.])\d[0-9a-fA-FxXbB.']*", delegate (Match m)
			{
				return Regex.Replace(m.Value, @"(?<=[0-9a-fA-F])'(?=[0-9a-fA-F])", "_");
			});
		}
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.])0([0-7]+)(?=[uUlL]*(?![\w.]))", "0o$1");
	}
}
