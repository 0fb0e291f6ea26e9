using System.Collections.Generic;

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
				useEnd = closeParen + 1;
			}
			string replacementText = string.Format(candidate.Pattern, expression, arguments);
			code = code.Substring(0, startIndex) + replacementText + code.Substring(useEnd);
			endIndex = startIndex + replacementText.Length;
			replacement = candidate;
			return true;
		}
		return false;
	}
}
