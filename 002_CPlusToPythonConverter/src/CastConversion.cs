using System;
using System.Text.RegularExpressions;

/// <summary>
/// Final-pass conversion of C++ casts into Python conversion calls.
/// </summary>
internal static class CastConversion
{
	private const string CastType = @"(?:const\s+)?(?:unsigned\s+|signed\s+)?(?:long\s+long|long\s+double|int|long|short|char|wchar_t|bool|float|double|size_t|str|string|std::string|u?int(?:8|16|32|64)_t)";

	/// <summary>
	/// "static_cast&lt;int&gt;(x)" and "(int)x" become "int(x)", the floating-point types
	/// "float(x)", bool "bool(x)", char "chr(x)" and strings "str(x)"; a cast to a pointer,
	/// reference or class type is dropped, leaving the operand. A char literal cast to a number
	/// becomes "ord('a')".
	/// </summary>
	public static void Convert(ref string line)
	{
		int position = 0;
		Match cast;
		while ((cast = Regex.Match(line.Substring(position), @"\b(static_cast|dynamic_cast|reinterpret_cast|const_cast|safe_cast)\s*<")).Success)
		{
			int start = position + cast.Index;
			int typeStart = start + cast.Length;
			int typeEnd = Parentheses.FindClosing(line, typeStart - 1);
			int open = typeEnd < 0 ? -1 : line.IndexOf('(', typeEnd);
			if (open < 0 || line.Substring(typeEnd + 1, open - typeEnd - 1).Trim().Length > 0 || !ExpressionConversion.IsCode(line, start))
			{
				position = typeStart;
				continue;
			}
			int close = Parentheses.FindClosing(line, open);
			if (close < 0)
			{
				position = typeStart;
				continue;
			}
			string replacement = Converted(line.Substring(typeStart, typeEnd - typeStart), line.Substring(open + 1, close - open - 1).Trim(), true);
			line = line.Substring(0, start) + replacement + line.Substring(close + 1);
			position = start + 1;
		}
		// C-style casts of the built-in types.
		position = 0;
		while ((cast = Regex.Match(line.Substring(position), @"(?<![\w\]\)])\(\s*(" + CastType + @")\s*\)\s*(?=[\w(\-'""])")).Success)
		{
			int start = position + cast.Index;
			int operandStart = start + cast.Length;
			int operandEnd = OperandEnd(line, operandStart);
			if (operandEnd <= operandStart || !ExpressionConversion.IsCode(line, start))
			{
				position = start + 1;
				continue;
			}
			string replacement = Converted(cast.Groups[1].Value, line.Substring(operandStart, operandEnd - operandStart), false);
			line = line.Substring(0, start) + replacement + line.Substring(operandEnd);
			position = start + 1;
		}
	}

	private static string Converted(string type, string operand, bool isNamedCast)
	{
		if (operand.StartsWith("(") && Parentheses.FindClosing(operand, 0) == operand.Length - 1)
		{
			operand = operand.Substring(1, operand.Length - 2).Trim();
		}
		string plain = Regex.Replace(type, @"\bconst\b|\bstd::", "").Trim();
		if (plain.EndsWith("*") || plain.EndsWith("&"))
		{
			return isNamedCast ? operand : "(" + operand + ")";
		}
		plain = Regex.Replace(plain, @"\s+", " ");
		bool isCharLiteral = Regex.IsMatch(operand, @"^'(\\.|[^'])'$") || TypeNameConversion.IsCharacterCall(operand);
		switch (plain)
		{
		case "float":
		case "double":
		case "long double":
			return (isCharLiteral ? "float(ord(" + operand + "))" : "float(" + operand + ")");
		case "bool":
			return "bool(" + operand + ")";
		case "char":
		case "wchar_t":
		case "signed char":
			return isCharLiteral ? operand : "chr(" + operand + ")";
		case "str":
		case "string":
			return "str(" + operand + ")";
		}
		if (Regex.IsMatch(plain, @"^(unsigned |signed )?(long long|int|long|short|size_t|char|u?int(8|16|32|64)_t)$"))
		{
			return isCharLiteral ? "ord(" + operand + ")" : "int(" + operand + ")";
		}
		// A class type: Python objects need no cast.
		return isNamedCast ? operand : "(" + operand + ")";
	}

	/// <summary>
	/// End of the operand of a C-style cast: a signed number, a literal, a parenthesized
	/// expression, or a name with member access, calls and subscripts.
	/// </summary>
	private static int OperandEnd(string line, int start)
	{
		int i = start;
		if (i < line.Length && line[i] == '-')
		{
			i++;
		}
		Match number = Regex.Match(line.Substring(i), @"^(0[xX][0-9a-fA-F]+|\d+\.?\d*(?:[eE][+-]?\d+)?)[fFlLuU]*");
		if (number.Success)
		{
			return i + number.Length;
		}
		if (i < line.Length && (line[i] == '\'' || line[i] == '"'))
		{
			bool[] mask = ExpressionConversion.CodeMask(line);
			int end = i + 1;
			while (end < line.Length && !mask[end])
			{
				end++;
			}
			return end;
		}
		if (i < line.Length && line[i] == '(')
		{
			int close = Parentheses.FindClosing(line, i);
			if (close < 0)
			{
				return start;
			}
			i = close + 1;
		}
		else
		{
			Match name = Regex.Match(line.Substring(i), @"^[A-Za-z_]\w*");
			if (!name.Success)
			{
				return start;
			}
			i += name.Length;
		}
		return ExpressionConversion.PostfixEnd(line, i);
	}
}
