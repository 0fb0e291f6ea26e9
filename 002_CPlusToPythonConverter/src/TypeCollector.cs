using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Collects the names of the types a conversion refers to while it runs as a type scan
/// (App.IsTypeScan): namespaces turned into classes, caught and raised exception types, helper
/// classes, qualifiers and constructor calls of declared types, and the types of declarations.
/// </summary>
internal static class TypeCollector
{
	/// <summary>
	/// The names collected since the last Reset, in sorted order.
	/// </summary>
	public static readonly SortedSet<string> Types = new SortedSet<string>();

	private static readonly HashSet<string> NotTypeNames = new HashSet<string>
	{
		"auto", "bool", "break", "case", "char", "const", "continue", "default", "delete", "do", "double", "else", "float", "for", "goto",
		"if", "int", "long", "new", "return", "short", "signed", "sizeof", "static", "switch", "throw", "unsigned", "using", "void",
		"volatile", "while", "def", "elif", "except", "lambda", "pass", "raise", "self", "not", "and", "or", "in", "is", "None",
		"True", "False", "print", "range", "len", "str", "std", "this", "typedef", "typename", "template", "namespace", "struct",
		"class", "enum", "union", "public", "private", "protected", "virtual", "inline", "extern", "mutable", "register"
	};

	private static readonly Regex Qualifier = new Regex(@"(?<![\w.])([A-Za-z_]\w*)\s*::");

	private static readonly Regex Call = new Regex(@"(?<![\w.:])([A-Za-z_]\w*)\s*\(");

	private static readonly Regex Declaration = new Regex(@"^\s*(?:(?:const|static|constexpr|volatile|mutable|struct|class|enum)\s+)*([A-Za-z_][\w:]*)\s*(?:<[^;=()]*>)?[\s*&]+([A-Za-z_]\w*)\s*(?:[=;,(\[{]|$)");

	/// <summary>
	/// Adds one type name. A qualified name ("a::B") and a name with template arguments are added
	/// by their last part without the arguments; keywords and non-identifiers are ignored.
	/// </summary>
	public static void Add(string typeName)
	{
		string name = typeName.Trim();
		int templateStart = name.IndexOf('<');
		if (templateStart > -1)
		{
			name = name.Substring(0, templateStart).Trim();
		}
		int separator = name.LastIndexOf("::");
		if (separator > -1)
		{
			name = name.Substring(separator + 2);
		}
		separator = name.LastIndexOf('.');
		if (separator > -1)
		{
			name = name.Substring(separator + 1);
		}
		name = name.TrimEnd('*', '&', ' ');
		if (name.Length == 0 || !Regex.IsMatch(name, @"^[A-Za-z_]\w*$") || NotTypeNames.Contains(name))
		{
			return;
		}
		Types.Add(name);
	}

	/// <summary>
	/// Adds the types a statement refers to: every qualifier in front of "::" other than std, and
	/// every call of a type the file declares (a constructor call).
	/// </summary>
	public static void ScanLine(string line)
	{
		string code = line;
		string comment;
		Comments.Split(ref code, out comment);
		foreach (Match match in Qualifier.Matches(code))
		{
			Add(match.Groups[1].Value);
		}
		foreach (Match match in Call.Matches(code))
		{
			if (SourcePreparation.IsDeclaredType(match.Groups[1].Value))
			{
				Add(match.Groups[1].Value);
			}
		}
	}

	/// <summary>
	/// Adds the type of a declaration statement such as "Point* p = ...;" or "std::vector&lt;int&gt; v;".
	/// </summary>
	public static void ScanDeclaration(string line)
	{
		string code = line;
		string comment;
		Comments.Split(ref code, out comment);
		Match match = Declaration.Match(code);
		if (match.Success && !NotTypeNames.Contains(match.Groups[2].Value))
		{
			Add(match.Groups[1].Value);
		}
	}

	/// <summary>
	/// Forgets the collected names; run at the start of each conversion.
	/// </summary>
	public static void Reset()
	{
		Types.Clear();
	}
}
