using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Line and word helpers for the conversion passes. Searches that say "code" skip string and char
/// literals and comments. Where a flag allows a partial word, false means the match must be a whole
/// word: an identifier at either end of the searched text may not run on into the line.
/// </summary>
internal static class LineTools
{
	/// <summary>
	/// Values in the array that CharacterKinds returns.
	/// </summary>
	internal const int CodeCharacter = 0;
	internal const int LiteralCharacter = 1;
	internal const int CommentCharacter = 2;

	/// <summary>
	/// Leading whitespace of the source line being converted.
	/// </summary>
	public static string CurrentIndent { get; set; } = "";

	public static IEnumerable<string> SplitLines(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return new string[] { "" };
		}
		return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
	}

	public static string GetIndent(string line)
	{
		if (line == null)
		{
			return "";
		}
		int length = 0;
		while (length < line.Length && (line[length] == ' ' || line[length] == '\t'))
		{
			length++;
		}
		return line.Substring(0, length);
	}

	/// <summary>
	/// One indent unit per block level.
	/// </summary>
	public static string Indentation(int depth)
	{
		StringBuilder indent = new StringBuilder();
		string unit = OutputFormat.IndentUnit;
		for (int i = 0; i < depth; i++)
		{
			indent.Append(unit);
		}
		return indent.ToString();
	}

	/// <summary>
	/// Whether the character at position (or, with skipSpace, at the first non-space character from
	/// there) is c.
	/// </summary>
	public static bool HasAt(string text, int position, char c, bool skipSpace)
	{
		int index = StartOfMatch(text, position, skipSpace);
		return index < text.Length && text[index] == c;
	}

	/// <summary>
	/// Whether value stands at position (or, with skipSpace, at the first non-space character from
	/// there). With allowPartialWord false, "case" does not match "caseCount".
	/// </summary>
	public static bool HasAt(string text, int position, string value, bool skipSpace, bool allowPartialWord, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(value) || text == null)
		{
			return false;
		}
		int index = StartOfMatch(text, position, skipSpace);
		return MatchesAt(text, index, value, allowPartialWord, caseSensitive);
	}

	/// <summary>
	/// First index of value at or after start where value begins in code (it may run on into a
	/// literal, as "R\"" does).
	/// </summary>
	public static int IndexOfCode(string text, string value, int start, bool allowPartialWord, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
		{
			return -1;
		}
		int[] kinds = CharacterKinds(text);
		for (int i = Math.Max(start, 0); i + value.Length <= text.Length; i++)
		{
			if (kinds[i] == CodeCharacter && MatchesAt(text, i, value, allowPartialWord, caseSensitive))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// First index of word as a whole word in code, at or after start.
	/// </summary>
	public static int IndexOfWord(string text, string word, int start, bool caseSensitive)
	{
		return IndexOfCode(text, word, start, false, caseSensitive);
	}

	public static string ReplaceAt(string text, int index, int length, string replacement)
	{
		return text.Substring(0, index) + replacement + text.Substring(index + length);
	}

	/// <summary>
	/// Replaces the first occurrence of oldValue. With codeOnly, occurrences in literals and comments
	/// are passed over.
	/// </summary>
	public static string ReplaceOnce(string text, string oldValue, string newValue, bool allowPartialWord, bool codeOnly, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(oldValue))
		{
			return text;
		}
		int[] kinds = codeOnly ? CharacterKinds(text) : null;
		for (int i = 0; i + oldValue.Length <= text.Length; i++)
		{
			if ((!codeOnly || kinds[i] == CodeCharacter) && MatchesAt(text, i, oldValue, allowPartialWord, caseSensitive))
			{
				return ReplaceAt(text, i, oldValue.Length, newValue);
			}
		}
		return text;
	}

	/// <summary>
	/// Replaces every whole-word occurrence of oldWord. With codeOnly, occurrences in literals and
	/// comments are left alone. The replacement text is not searched again.
	/// </summary>
	public static string ReplaceWords(string text, string oldWord, string newWord, bool codeOnly, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(oldWord))
		{
			return text;
		}
		int[] kinds = codeOnly ? CharacterKinds(text) : null;
		StringBuilder result = new StringBuilder();
		int i = 0;
		while (i < text.Length)
		{
			if (i + oldWord.Length <= text.Length && (!codeOnly || kinds[i] == CodeCharacter) && MatchesAt(text, i, oldWord, false, caseSensitive))
			{
				result.Append(newWord);
				i += oldWord.Length;
			}
			else
			{
				result.Append(text[i]);
				i++;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Replaces every whole-word use of name in code by newName, except a member access or a
	/// qualified name (".name", "-&gt;name", "::name"), which names something else.
	/// </summary>
	public static string ReplaceUnqualifiedWords(string text, string name, string newName)
	{
		int index = -1;
		while ((index = IndexOfWord(text, name, index + 1, true)) > -1)
		{
			if (!IsQualifiedAt(text, index))
			{
				text = ReplaceAt(text, index, name.Length, newName);
				index += newName.Length - 1;
			}
		}
		return text;
	}

	/// <summary>
	/// Whether the identifier at index follows a "::", "." or "-&gt;" qualifier.
	/// </summary>
	public static bool IsQualifiedAt(string text, int index)
	{
		string before = text.Substring(0, index).TrimEnd();
		return before.EndsWith("::", StringComparison.Ordinal) || before.EndsWith("->", StringComparison.Ordinal) || before.EndsWith(".", StringComparison.Ordinal);
	}

	/// <summary>
	/// Whether the code part of the text up to position (-1 for the whole text) ends with c. A
	/// trailing comment never counts; with skipSpace, trailing whitespace does not either.
	/// </summary>
	public static bool EndsWithCode(string text, int position, char c, bool skipSpace)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		int[] kinds = CharacterKinds(text);
		int i = (position < 0 || position >= text.Length) ? text.Length - 1 : position;
		while (i >= 0 && (kinds[i] == CommentCharacter || (skipSpace && char.IsWhiteSpace(text[i]))))
		{
			i--;
		}
		return i >= 0 && kinds[i] == CodeCharacter && text[i] == c;
	}

	/// <summary>
	/// The first non-whitespace character at or after index, or '\0'.
	/// </summary>
	public static char NextNonSpaceChar(string text, int index)
	{
		for (int i = Math.Max(index, 0); i < text.Length; i++)
		{
			if (!char.IsWhiteSpace(text[i]))
			{
				return text[i];
			}
		}
		return '\0';
	}

	/// <summary>
	/// The last non-whitespace character at or before index, or '\0'.
	/// </summary>
	public static char PreviousNonSpaceChar(string text, int index)
	{
		for (int i = Math.Min(index, text.Length - 1); i >= 0; i--)
		{
			if (!char.IsWhiteSpace(text[i]))
			{
				return text[i];
			}
		}
		return '\0';
	}

	/// <summary>
	/// Splits at separators that are outside brackets and literals, so "int a, map&lt;K, V&gt; b"
	/// keeps its template argument list together when angle brackets count. The parts are not
	/// trimmed.
	/// </summary>
	public static string[] SplitOutsideBrackets(string text, char separator, bool includeAngleBrackets)
	{
		List<string> parts = new List<string>();
		int[] kinds = CharacterKinds(text);
		int depth = 0;
		int partStart = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (kinds[i] != CodeCharacter)
			{
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{' || (includeAngleBrackets && c == '<'))
			{
				depth++;
			}
			else if ((c == ')' || c == ']' || c == '}' || (includeAngleBrackets && c == '>')) && depth > 0)
			{
				depth--;
			}
			else if (c == separator && depth == 0)
			{
				parts.Add(text.Substring(partStart, i - partStart));
				partStart = i + 1;
			}
		}
		parts.Add(text.Substring(partStart));
		return parts.ToArray();
	}

	/// <summary>
	/// Rebuilds the leading whitespace in the configured style: tabs when Options.Common.UseTabs is
	/// set, otherwise spaces. A tab counts as one indent level of Options.Common.NumberOfSpaces
	/// columns, so a mix of tabs and spaces comes out uniform.
	/// </summary>
	public static string NormalizeIndentation(string line)
	{
		string indent = GetIndent(line);
		if (indent.Length == 0)
		{
			return line;
		}
		int size = Math.Max(1, Options.Common.NumberOfSpaces);
		int width = 0;
		foreach (char c in indent)
		{
			width = (c == '\t') ? width + size - width % size : width + 1;
		}
		string newIndent;
		if (Options.Common.UseTabs)
		{
			newIndent = new string('\t', width / size) + new string(' ', width % size);
		}
		else
		{
			newIndent = new string(' ', width);
		}
		return newIndent + line.Substring(indent.Length);
	}

	/// <summary>
	/// Tells for each character whether it is code, part of a string or char literal (quotes
	/// included), or part of a // or /* */ comment. Raw strings R"x(...)x" and digit separators
	/// such as 1'000 are recognised.
	/// </summary>
	internal static int[] CharacterKinds(string text)
	{
		int[] kinds = new int[text.Length];
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
			{
				for (; i < text.Length; i++)
				{
					kinds[i] = CommentCharacter;
				}
			}
			else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
			{
				int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
				end = (end < 0) ? text.Length : end + 2;
				for (; i < end; i++)
				{
					kinds[i] = CommentCharacter;
				}
			}
			else if (c == '"' && i > 0 && text[i - 1] == 'R' && text.IndexOf('(', i) > -1)
			{
				int open = text.IndexOf('(', i);
				string closing = ")" + text.Substring(i + 1, open - i - 1) + "\"";
				int end = text.IndexOf(closing, open, StringComparison.Ordinal);
				end = (end < 0) ? text.Length : end + closing.Length;
				for (; i < end; i++)
				{
					kinds[i] = LiteralCharacter;
				}
			}
			else if (c == '\'' && i > 0 && char.IsLetterOrDigit(text[i - 1]) && i + 1 < text.Length && char.IsLetterOrDigit(text[i + 1]) && IsInNumber(text, i))
			{
				i++;
			}
			else if (c == '"' || c == '\'')
			{
				kinds[i] = LiteralCharacter;
				i++;
				while (i < text.Length)
				{
					kinds[i] = LiteralCharacter;
					if (text[i] == '\\' && i + 1 < text.Length)
					{
						kinds[i + 1] = LiteralCharacter;
						i += 2;
						continue;
					}
					i++;
					if (text[i - 1] == c)
					{
						break;
					}
				}
			}
			else
			{
				i++;
			}
		}
		return kinds;
	}

	/// <summary>
	/// How often c stands in the code of the text, outside literals and comments.
	/// </summary>
	internal static int CountInCode(string text, char c)
	{
		int[] kinds = CharacterKinds(text);
		int count = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (kinds[i] == CodeCharacter && text[i] == c)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Index of the "//" that begins a line comment outside literals, or -1.
	/// </summary>
	internal static int IndexOfLineComment(string text)
	{
		int[] kinds = CharacterKinds(text);
		for (int i = 0; i + 1 < text.Length; i++)
		{
			if (kinds[i] == CommentCharacter && text[i] == '/' && text[i + 1] == '/' && (i == 0 || kinds[i - 1] != CommentCharacter))
			{
				return i;
			}
		}
		return -1;
	}

	internal static bool IsWordCharacter(char c)
	{
		return char.IsLetterOrDigit(c) || c == '_';
	}

	private static int StartOfMatch(string text, int position, bool skipSpace)
	{
		int index = Math.Max(position, 0);
		if (skipSpace)
		{
			while (index < text.Length && char.IsWhiteSpace(text[index]))
			{
				index++;
			}
		}
		return index;
	}

	private static bool MatchesAt(string text, int index, string value, bool allowPartialWord, bool caseSensitive)
	{
		if (index < 0 || index + value.Length > text.Length)
		{
			return false;
		}
		if (string.Compare(text, index, value, 0, value.Length, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) != 0)
		{
			return false;
		}
		if (allowPartialWord)
		{
			return true;
		}
		if (IsWordCharacter(value[0]) && index > 0 && IsWordCharacter(text[index - 1]))
		{
			return false;
		}
		int after = index + value.Length;
		return !(IsWordCharacter(value[value.Length - 1]) && after < text.Length && IsWordCharacter(text[after]));
	}

	/// <summary>
	/// Whether the apostrophe at index sits inside a number, as a C++14 digit separator does.
	/// </summary>
	private static bool IsInNumber(string text, int index)
	{
		int start = index;
		while (start > 0 && (IsWordCharacter(text[start - 1]) || text[start - 1] == '\''))
		{
			start--;
		}
		return start < text.Length && char.IsDigit(text[start]);
	}
}
