using System.Collections.Generic;
using System.Text;

/// <summary>
/// The #define macros of one conversion: object-like ("#define N 10") and function-like
/// ("#define SQUARE(x) ((x) * (x))"). The engine fills one per conversion while it prepares the
/// source; the main pass asks it which macros are already known, and the line filter and the
/// macro expander replace their uses with the macro text.
/// </summary>
internal class MacroTable
{
	private readonly Dictionary<string, Macro> macros = new Dictionary<string, Macro>();

	public MacroTable()
	{
	}

	/// <summary>
	/// Records the macro of a "#define" line (leading whitespace and "# define" allowed). A macro
	/// defined again replaces the earlier one. Returns false for any other line and for a
	/// definition continued with a backslash, whose text is not complete on the line.
	/// </summary>
	public bool Define(string directive)
	{
		string text = directive.Trim();
		if (!text.StartsWith("#"))
		{
			return false;
		}
		text = text.Substring(1).TrimStart();
		if (!text.StartsWith("define") || text.Length == "define".Length || !char.IsWhiteSpace(text["define".Length]))
		{
			return false;
		}
		if (text.EndsWith("\\"))
		{
			return false;
		}
		text = RemoveComment(text.Substring("define".Length).Trim());
		int nameEnd = 0;
		while (nameEnd < text.Length && IsIdentifierChar(text[nameEnd]))
		{
			nameEnd++;
		}
		if (nameEnd == 0)
		{
			return false;
		}
		string name = text.Substring(0, nameEnd);
		List<string> parameters = null;
		string body;
		// Only a parenthesis right after the name, without a space, makes a function-like macro.
		if (nameEnd < text.Length && text[nameEnd] == '(')
		{
			int close = text.IndexOf(')', nameEnd);
			if (close == -1)
			{
				return false;
			}
			parameters = new List<string>();
			foreach (string parameter in text.Substring(nameEnd + 1, close - nameEnd - 1).Split(','))
			{
				if (parameter.Trim().Length > 0)
				{
					parameters.Add(parameter.Trim());
				}
			}
			body = text.Substring(close + 1).Trim();
		}
		else
		{
			body = text.Substring(nameEnd).Trim();
		}
		macros[name] = new Macro(parameters, body);
		return true;
	}

	/// <summary>
	/// Forgets a macro, as "#undef name" does.
	/// </summary>
	public void Undefine(string name)
	{
		macros.Remove(name);
	}

	public bool Contains(string name)
	{
		return macros.ContainsKey(name);
	}

	public void Clear()
	{
		macros.Clear();
	}

	/// <summary>
	/// Replaces the uses of the known macros in the code of a line, outside string and character
	/// literals and comments. A function-like macro is replaced only where its name is followed by
	/// an argument list. The result is scanned again, so macros that use other macros are expanded
	/// too; a macro is not expanded inside its own expansion. Returns whether the line changed.
	/// </summary>
	public bool Expand(ref string line)
	{
		if (macros.Count == 0 || line.TrimStart().StartsWith("#"))
		{
			return false;
		}
		string expanded = ExpandText(line, new HashSet<string>());
		if (expanded == line)
		{
			return false;
		}
		line = expanded;
		return true;
	}

	private string ExpandText(string text, HashSet<string> active)
	{
		StringBuilder result = new StringBuilder();
		int[] kinds = LineTools.CharacterKinds(text);
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			// Literals and comments are copied as they are.
			if (kinds[i] != LineTools.CodeCharacter || !IsIdentifierChar(c) || (i > 0 && IsIdentifierChar(text[i - 1])))
			{
				result.Append(c);
				i++;
				continue;
			}
			int wordEnd = i;
			while (wordEnd < text.Length && IsIdentifierChar(text[wordEnd]))
			{
				wordEnd++;
			}
			string word = text.Substring(i, wordEnd - i);
			Macro macro;
			if (char.IsDigit(c) || active.Contains(word) || !macros.TryGetValue(word, out macro))
			{
				result.Append(word);
				i = wordEnd;
				continue;
			}
			string replacement;
			int next = wordEnd;
			if (macro.Parameters == null)
			{
				replacement = macro.Body;
			}
			else
			{
				int open = wordEnd;
				while (open < text.Length && char.IsWhiteSpace(text[open]))
				{
					open++;
				}
				List<string> arguments;
				int close;
				if (open >= text.Length || text[open] != '(' || !ReadArguments(text, open, out arguments, out close))
				{
					result.Append(word);
					i = wordEnd;
					continue;
				}
				replacement = Substitute(macro, arguments);
				next = close + 1;
			}
			active.Add(word);
			result.Append(ExpandText(replacement, active));
			active.Remove(word);
			i = next;
		}
		return result.ToString();
	}

	/// <summary>
	/// Reads the comma-separated arguments of the list that opens at open, keeping commas inside
	/// nested brackets and literals within one argument.
	/// </summary>
	private static bool ReadArguments(string text, int open, out List<string> arguments, out int close)
	{
		arguments = new List<string>();
		close = Parentheses.FindClosing(text, open);
		if (close == -1)
		{
			return false;
		}
		string[] parts = LineTools.SplitOutsideBrackets(Parentheses.Inner(text, open, close), ',', false);
		if (parts.Length > 1 || parts[0].Trim().Length > 0)
		{
			foreach (string part in parts)
			{
				arguments.Add(part.Trim());
			}
		}
		return true;
	}

	/// <summary>
	/// The body of a function-like macro with its parameters replaced by the arguments; "#p" gives
	/// the argument as a string literal and "a ## b" joins the two tokens.
	/// </summary>
	private static string Substitute(Macro macro, List<string> arguments)
	{
		string body = macro.Body;
		StringBuilder result = new StringBuilder();
		int[] kinds = LineTools.CharacterKinds(body);
		int i = 0;
		while (i < body.Length)
		{
			char c = body[i];
			if (kinds[i] != LineTools.CodeCharacter)
			{
				result.Append(c);
				i++;
				continue;
			}
			bool stringize = false;
			if (c == '#' && i + 1 < body.Length && body[i + 1] == '#')
			{
				// Token pasting: the spaces around "##" are dropped.
				while (result.Length > 0 && char.IsWhiteSpace(result[result.Length - 1]))
				{
					result.Length--;
				}
				i += 2;
				while (i < body.Length && char.IsWhiteSpace(body[i]))
				{
					i++;
				}
				continue;
			}
			if (c == '#')
			{
				stringize = true;
				i++;
				while (i < body.Length && char.IsWhiteSpace(body[i]))
				{
					i++;
				}
				if (i >= body.Length)
				{
					break;
				}
				c = body[i];
			}
			if (!IsIdentifierChar(c) || (i > 0 && !stringize && IsIdentifierChar(body[i - 1])))
			{
				result.Append(c);
				i++;
				continue;
			}
			int wordEnd = i;
			while (wordEnd < body.Length && IsIdentifierChar(body[wordEnd]))
			{
				wordEnd++;
			}
			string word = body.Substring(i, wordEnd - i);
			int parameterIndex = macro.Parameters.IndexOf(word);
			if (parameterIndex > -1)
			{
				string argument = parameterIndex < arguments.Count ? arguments[parameterIndex] : "";
				result.Append(stringize ? "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" : argument);
			}
			else
			{
				result.Append((stringize ? "#" : "") + word);
			}
			i = wordEnd;
		}
		return result.ToString();
	}

	private static string RemoveComment(string text)
	{
		int comment = text.IndexOf("//");
		if (comment > -1 && text.LastIndexOf('"', comment) == -1)
		{
			text = text.Substring(0, comment);
		}
		int blockComment = text.IndexOf("/*");
		if (blockComment > -1 && text.LastIndexOf('"', blockComment) == -1)
		{
			int end = text.IndexOf("*/", blockComment);
			text = text.Substring(0, blockComment) + (end > -1 ? text.Substring(end + 2) : "");
		}
		return text.Trim();
	}

	private static bool IsIdentifierChar(char c)
	{
		return char.IsLetterOrDigit(c) || c == '_';
	}

	private sealed class Macro
	{
		public readonly List<string> Parameters;

		public readonly string Body;

		public Macro(List<string> parameters, string body)
		{
			Parameters = parameters;
			Body = body;
		}
	}
}
