using System;
using System.Text;

/// <summary>
/// Rewrites of C++ numeric literals into Python form.
/// </summary>
internal static class NumberLiterals
{
	/// <summary>
	/// Replaces the type suffix of every numeric literal in code whose suffix is exactly suffix
	/// (in any letter case): with "UL", "10ul" loses its suffix but "10ULL" and "10L" are kept. The
	/// digits of a hexadecimal literal are never taken for a suffix, so 0xFF keeps its "F".
	/// </summary>
	public static void RemoveSuffix(ref string line, string suffix, string replacement)
	{
		if (line.Length == 0)
		{
			return;
		}
		int[] kinds = LineTools.CharacterKinds(line);
		StringBuilder result = new StringBuilder(line.Length);
		int i = 0;
		while (i < line.Length)
		{
			bool startsNumber = kinds[i] == LineTools.CodeCharacter && (char.IsDigit(line[i]) || (line[i] == '.' && i + 1 < line.Length && char.IsDigit(line[i + 1])));
			if (!startsNumber || (i > 0 && (LineTools.IsWordCharacter(line[i - 1]) || line[i - 1] == '.')))
			{
				result.Append(line[i]);
				i++;
				continue;
			}
			int digitsEnd = NumberEnd(line, i);
			int suffixEnd = digitsEnd;
			while (suffixEnd < line.Length && char.IsLetter(line[suffixEnd]))
			{
				suffixEnd++;
			}
			string literalSuffix = line.Substring(digitsEnd, suffixEnd - digitsEnd);
			result.Append(line, i, digitsEnd - i);
			if (string.Compare(literalSuffix, suffix, System.StringComparison.OrdinalIgnoreCase) == 0 && (suffixEnd == line.Length || !LineTools.IsWordCharacter(line[suffixEnd])))
			{
				result.Append(replacement);
			}
			else
			{
				result.Append(literalSuffix);
			}
			i = suffixEnd;
		}
		line = result.ToString();
	}

	/// <summary>
	/// End of the digits of the literal starting at start: hexadecimal and binary digits after a
	/// 0x or 0b prefix, otherwise decimal digits with a point, an exponent and digit separators.
	/// </summary>
	private static int NumberEnd(string line, int start)
	{
		int i = start;
		if (line[i] == '0' && i + 1 < line.Length && (line[i + 1] == 'x' || line[i + 1] == 'X'))
		{
			i += 2;
			while (i < line.Length && (Uri.IsHexDigit(line[i]) || line[i] == '\'' || line[i] == '.'))
			{
				i++;
			}
			return i;
		}
		if (line[i] == '0' && i + 1 < line.Length && (line[i + 1] == 'b' || line[i + 1] == 'B') && i + 2 < line.Length && (line[i + 2] == '0' || line[i + 2] == '1'))
		{
			i += 2;
			while (i < line.Length && (line[i] == '0' || line[i] == '1' || line[i] == '\''))
			{
				i++;
			}
			return i;
		}
		while (i < line.Length && (char.IsDigit(line[i]) || line[i] == '.' || line[i] == '\''))
		{
			i++;
		}
		if (i < line.Length && (line[i] == 'e' || line[i] == 'E'))
		{
			int exponent = i + 1;
			if (exponent < line.Length && (line[exponent] == '+' || line[exponent] == '-'))
			{
				exponent++;
			}
			if (exponent < line.Length && char.IsDigit(line[exponent]))
			{
				i = exponent;
				while (i < line.Length && char.IsDigit(line[i]))
				{
					i++;
				}
			}
		}
		return i;
	}
}
