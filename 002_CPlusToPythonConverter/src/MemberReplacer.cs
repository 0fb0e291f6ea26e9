using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Rewrites a member use that follows a variable ("v.push_back(x)", "p.first") with the member's
/// Python form from its type's replacement table.
/// </summary>
internal static class MemberReplacer
{
	/// <summary>
	/// Replaces the variable use spanning startIndex..endIndex together with the member use after
	/// it; endIndex then points past the new text. False, with nothing changed, when no listed
	/// member follows.
	/// </summary>
	public static bool TryReplace(ref string code, List<MemberReplacement> replacements, string expression, ref int startIndex, ref int endIndex, out MemberReplacement replacement)
	{
		replacement = null;
		int memberIndex = endIndex;
		while (memberIndex < code.Length && code[memberIndex] == ' ')
			memberIndex++;
		if (memberIndex < code.Length && code[memberIndex] == '.')
			memberIndex++;
		else if (memberIndex + 1 < code.Length && code[memberIndex] == '-' && code[memberIndex + 1] == '>')
			memberIndex += 2;
		else
			return false;
		string memberName = IdentifierTools.WordAfter(code, memberIndex);
		if (memberName.Length == 0)
			return false;
		foreach (MemberReplacement candidate in replacements)
		{
			if (candidate.MemberName != memberName)
				continue;
			int useEnd = memberIndex + memberName.Length;
			string arguments = "";
			if (!candidate.IsField)
			{
				int openParen = useEnd;
				while (openParen < code.Length && code[openParen] == ' ')
					openParen++;
				if (openParen >= code.Length || code[openParen] != '(')
					return false;
				int closeParen = Parentheses.FindClosing(code, openParen);
				if (closeParen == -1)
					return false;
				arguments = code.Substring(openParen + 1, closeParen - openParen - 1).Trim();
				// Iterator positions of the object itself are indexes: "v.begin() + i" is "i",
				// "v.begin()" is "0" and "v.end()" is "len(v)".
				string self = Regex.Escape(expression) + @"\s*\.\s*";
				arguments = Regex.Replace(arguments, self + @"begin\s*\(\s*\)\s*\+\s*", "");
				arguments = Regex.Replace(arguments, self + @"begin\s*\(\s*\)", "0");
				arguments = Regex.Replace(arguments, self + @"end\s*\(\s*\)", "len(" + expression + ")");
				useEnd = closeParen + 1;
			}
			string negation = "";
			if (candidate.Pattern.Contains("{2}"))
			{
				// Only "x.find(k) == x.end()" and "!=" have a Python form (a membership test).
				Match comparison = Regex.Match(code.Substring(useEnd), @"^\s*([=!])=\s*" + Regex.Escape(expression) + @"\s*(\.|->)\s*end\s*\(\s*\)");
				if (!comparison.Success)
					return false;
				negation = comparison.Groups[1].Value == "=" ? "not " : "";
				useEnd += comparison.Length;
			}
			string replacementText = string.Format(candidate.Pattern, expression, arguments, negation, PairItems(arguments), Slice(arguments));
			// As the whole condition of an if or while, "(1 if k in m else 0)" is the plain "k in m".
			if (replacementText.StartsWith("(1 if ") && Regex.IsMatch(code.Substring(0, startIndex), @"\b(if|elif|while)\s*\(?\s*$") && Regex.IsMatch(code.Substring(useEnd), @"^\s*\)?\s*:?\s*;?\s*$"))
				replacementText = replacementText.Substring(6, replacementText.Length - 6 - " else 0)".Length);
			code = code.Substring(0, startIndex) + replacementText + code.Substring(useEnd);
			endIndex = startIndex + replacementText.Length;
			replacement = candidate;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The arguments "pos, n" of substr as the slice "pos:pos + n"; "pos" alone gives "pos:".
	/// </summary>
	private static string Slice(string arguments)
	{
		string[] parts = LineTools.SplitOutsideBrackets(arguments, ',', false);
		string start = parts[0].Trim().Length > 0 ? parts[0].Trim() : "0";
		if (parts.Length < 2)
			return start + ":";
		return start + ":" + (start == "0" ? "" : start + " + ") + parts[1].Trim();
	}

	/// <summary>
	/// A pair argument as "key, value": the items of "make_pair(k, v)", "pair&lt;K, V&gt;(k, v)",
	/// "{k, v}" or "(k, v)", else "p[0], p[1]" for a pair object p.
	/// </summary>
	private static string PairItems(string argument)
	{
		Match pair = Regex.Match(argument, @"^(?:(?:std\s*::\s*)?(?:make_pair|pair\s*<.*>)\s*)?[({](.*)[)}]$");
		if (pair.Success && LineTools.SplitOutsideBrackets(pair.Groups[1].Value, ',', false).Length == 2)
			return pair.Groups[1].Value.Trim();
		return argument + "[0], " + argument + "[1]";
	}
}
