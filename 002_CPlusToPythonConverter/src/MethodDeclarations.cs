using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Forward declarations (prototypes) of free and static functions. Python needs none, so the
/// main pass drops them; the names are kept for the statements that follow, where a repeated
/// block-scope declaration of the same function is dropped as well.
/// </summary>
internal static class MethodDeclarations
{
	/// <summary>
	/// True when the header at lineIndex is a prototype of a static or free function: its text
	/// reaches ';' before any '{', as in "int add(int a, int b);" or "void f() = delete;". The
	/// prototype's lines are then removed from lines, so the caller resumes at the same index with
	/// the line that followed, and methodName is recorded in declarations. A member function's
	/// prototype is kept (false), because its definition outside the class is matched to it later.
	/// </summary>
	public static bool IsPrototype(List<string> lines, int lineIndex, bool isStaticOrGlobal, List<string> declarations, string methodName, string access)
	{
		if (!isStaticOrGlobal || lineIndex < 0 || lineIndex >= lines.Count)
		{
			return false;
		}
		int depth = 0;
		for (int i = lineIndex; i < lines.Count; i++)
		{
			string code = lines[i];
			string comment;
			Comments.Split(ref code, out comment);
			foreach (char c in code)
			{
				if (c == '(')
				{
					depth++;
				}
				else if (c == ')')
				{
					depth--;
				}
				else if (c == '{' && depth == 0)
				{
					return false;
				}
				else if (c == ';' && depth == 0)
				{
					if (methodName.Length > 0 && !declarations.Contains(methodName))
					{
						declarations.Add(methodName);
					}
					lines.RemoveRange(lineIndex, i - lineIndex + 1);
					return true;
				}
			}
			// A header line without ';' or '{' continues on the next line only while its
			// parameter list is open.
			if (depth <= 0 && i > lineIndex)
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Drops a statement that declares again a function recorded by IsPrototype, such as
	/// "int add(int, int);" inside a function body: the line becomes empty. Calls of the function
	/// and any other statement are left alone.
	/// </summary>
	public static void DropRedeclaration(ref string line, string methodName, List<string> declarations)
	{
		if (declarations.Count == 0)
		{
			return;
		}
		string code = line;
		string comment;
		Comments.Split(ref code, out comment);
		foreach (string name in declarations)
		{
			// A type word must stand before the name, and the list must hold parameters (types
			// with optional names) or nothing.
			Match match = Regex.Match(code, @"^\s*(?:(?:static|extern|inline|const|unsigned|signed)\s+)*[A-Za-z_][\w:<>,\s]*?[\s*&]+" + Regex.Escape(name) + @"\s*\(([^()]*)\)\s*;?\s*$");
			if (match.Success && (match.Groups[1].Value.Trim().Length == 0 || Regex.IsMatch(match.Groups[1].Value, @"^\s*(?:[A-Za-z_][\w:<>]*[\s*&]+[\w\s*&\[\]=]*|[A-Za-z_][\w:<>]*)(?:,\s*(?:[A-Za-z_][\w:<>]*[\s*&]+[\w\s*&\[\]=]*|[A-Za-z_][\w:<>]*))*\s*$")) && !Regex.IsMatch(code, @"^\s*return\b"))
			{
				line = "";
				return;
			}
		}
	}
}
