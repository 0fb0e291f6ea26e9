using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Whole-file scans that run before the main pass walks the lines (the names of the types the
/// file declares, and its typedefs), and the per-line rewrite of C++ type names that are left in
/// expressions into their Python names.
/// </summary>
internal static class SourcePreparation
{
	private static readonly HashSet<string> DeclaredTypes = new HashSet<string>();

	/// <summary>
	/// File-level typedef and alias names with the type they stand for.
	/// </summary>
	private static readonly Dictionary<string, string> Typedefs = new Dictionary<string, string>();

	private static readonly HashSet<string> FunctionPointerTypes = new HashSet<string>();

	private static readonly Regex TypeDeclaration = new Regex(@"\b(?:class|struct|union|enum(?:\s+class|\s+struct)?)\s+([A-Za-z_]\w*)");

	private static readonly Regex FunctionPointerTypedef = new Regex(@"^typedef\b.*\(\s*\*\s*([A-Za-z_]\w*)\s*\)\s*\(");

	private static readonly Regex AliasDeclaration = new Regex(@"^using\s+([A-Za-z_]\w*)\s*=\s*(.+?)\s*;");

	private static readonly Regex ClosingTypedefName = new Regex(@"^\}\s*([A-Za-z_]\w*)\s*;");

	/// <summary>
	/// Python names of the C++ types that can stand in a cast or a constructor call, longest
	/// first so that "unsigned int" is matched before "int".
	/// </summary>
	private static readonly string[,] PythonTypeNames =
	{
		{ "unsigned long long", "int" }, { "long long", "int" }, { "unsigned long", "int" }, { "unsigned short", "int" },
		{ "unsigned char", "int" }, { "unsigned int", "int" }, { "long double", "float" }, { "std::string", "str" },
		{ "std::wstring", "str" }, { "unsigned", "int" }, { "long", "int" }, { "short", "int" }, { "size_t", "int" },
		{ "double", "float" }, { "float", "float" }, { "bool", "bool" }, { "char", "chr" }, { "string", "str" }
	};

	/// <summary>
	/// Records the names of the classes, structs, unions and enums the file declares. Earlier
	/// results are dropped first, so each file starts clean.
	/// </summary>
	public static void ScanDeclarations(List<string> lines)
	{
		DeclaredTypes.Clear();
		foreach (string line in lines)
		{
			string code = CodePart(line);
			if (code.TrimStart().StartsWith("#"))
			{
				continue;
			}
			foreach (Match match in TypeDeclaration.Matches(code))
			{
				DeclaredTypes.Add(match.Groups[1].Value);
			}
		}
	}

	/// <summary>
	/// Records the file's typedefs and alias declarations: "typedef unsigned int uint;",
	/// "using Names = std::vector&lt;std::string&gt;;", function-pointer typedefs such as
	/// "typedef int (*Operation)(int, int);", and the name given to a struct by
	/// "typedef struct { ... } Point;", which then counts as a declared type.
	/// </summary>
	public static void ScanTypedefs(List<string> lines)
	{
		Typedefs.Clear();
		FunctionPointerTypes.Clear();
		for (int i = 0; i < lines.Count; i++)
		{
			string code = CodePart(lines[i]).Trim();
			Match alias = AliasDeclaration.Match(code);
			if (alias.Success)
			{
				Typedefs[alias.Groups[1].Value] = alias.Groups[2].Value.Trim();
				continue;
			}
			if (!code.StartsWith("typedef ") && code != "typedef")
			{
				continue;
			}
			Match functionPointer = FunctionPointerTypedef.Match(code);
			if (functionPointer.Success)
			{
				FunctionPointerTypes.Add(functionPointer.Groups[1].Value);
				continue;
			}
			if (code.IndexOf('{') > -1 || !code.EndsWith(";"))
			{
				// "typedef struct ... {": the name follows the closing brace of the body.
				int depth = 0;
				for (int j = i; j < lines.Count; j++)
				{
					string bodyLine = CodePart(lines[j]);
					depth += LineTools.CountInCode(bodyLine, '{') - LineTools.CountInCode(bodyLine, '}');
					if (depth == 0 && bodyLine.IndexOf('}') > -1)
					{
						Match name = ClosingTypedefName.Match(bodyLine.Substring(bodyLine.LastIndexOf('}')).Trim());
						if (name.Success)
						{
							DeclaredTypes.Add(name.Groups[1].Value);
						}
						break;
					}
				}
				continue;
			}
			string definition = code.Substring("typedef".Length, code.Length - "typedef".Length - 1).Trim();
			int nameStart = definition.Length;
			while (nameStart > 0 && (char.IsLetterOrDigit(definition[nameStart - 1]) || definition[nameStart - 1] == '_'))
			{
				nameStart--;
			}
			string typedefName = definition.Substring(nameStart);
			string type = definition.Substring(0, nameStart).Trim();
			if (typedefName.Length == 0 || type.Length == 0)
			{
				continue;
			}
			foreach (string keyword in new string[] { "struct ", "class ", "union ", "enum " })
			{
				if (type.StartsWith(keyword))
				{
					type = type.Substring(keyword.Length).Trim();
				}
			}
			Typedefs[typedefName] = type;
		}
	}

	/// <summary>
	/// Rewrites the C++ type names still standing in the code of a line: function-style casts and
	/// constructor calls of built-in types ("double(x)" gives "float(x)", "std::string(s)" gives
	/// "str(s)", "char(65)" gives "chr(65)"), typedef names used that way (by the type they stand
	/// for), and "struct X" or "enum X" naming a declared type inside an expression. In a field
	/// declaration only the initializer after '=' is rewritten, since the name before it is the
	/// field's own.
	/// </summary>
	public static void ConvertTypeNames(ref string line, bool isField)
	{
		string code = line;
		string comment = "";
		int commentStart = CommentStart(line);
		if (commentStart > -1)
		{
			code = line.Substring(0, commentStart);
			comment = line.Substring(commentStart);
		}
		string prefix = "";
		if (isField)
		{
			int equals = code.IndexOf('=');
			if (equals == -1)
			{
				return;
			}
			prefix = code.Substring(0, equals + 1);
			code = code.Substring(equals + 1);
		}
		StringBuilder result = new StringBuilder();
		int segmentStart = 0;
		for (int i = 0; i <= code.Length; i++)
		{
			if (i == code.Length || code[i] == '"' || code[i] == '\'')
			{
				result.Append(ConvertCode(code.Substring(segmentStart, i - segmentStart)));
				if (i == code.Length)
				{
					break;
				}
				int end = i + 1;
				while (end < code.Length && code[end] != code[i])
				{
					end += code[end] == '\\' ? 2 : 1;
				}
				end = System.Math.Min(end + 1, code.Length);
				result.Append(code, i, end - i);
				segmentStart = end;
				i = end - 1;
			}
		}
		line = prefix + result.ToString() + comment;
	}

	/// <summary>
	/// True for the name of a class, struct, union or enum the file declares, or of a struct that
	/// a typedef names.
	/// </summary>
	public static bool IsDeclaredType(string name)
	{
		return DeclaredTypes.Contains(name.Trim());
	}

	/// <summary>
	/// True for a typedef name of a function-pointer type.
	/// </summary>
	public static bool IsFunctionPointerType(string name)
	{
		return FunctionPointerTypes.Contains(name.Trim());
	}

	/// <summary>
	/// Forgets what the scans found; run at the start of each conversion.
	/// </summary>
	public static void Reset()
	{
		DeclaredTypes.Clear();
		Typedefs.Clear();
		FunctionPointerTypes.Clear();
	}

	private static string ConvertCode(string code)
	{
		if (code.Trim().Length == 0)
		{
			return code;
		}
		for (int i = 0; i < PythonTypeNames.GetLength(0); i++)
		{
			code = Regex.Replace(code, @"(?<![\w.:])" + Regex.Escape(PythonTypeNames[i, 0]).Replace(@"\ ", @"\s+") + @"\s*\(", PythonTypeNames[i, 1] + "(");
		}
		foreach (KeyValuePair<string, string> typedef in Typedefs)
		{
			string target = PythonName(typedef.Value);
			if (target.Length > 0)
			{
				code = Regex.Replace(code, @"(?<![\w.:])" + Regex.Escape(typedef.Key) + @"\s*\(", target + "(");
			}
		}
		foreach (string typeName in DeclaredTypes)
		{
			code = Regex.Replace(code, @"(?<=[(,=\s])(?:struct|class|union|enum)\s+(" + Regex.Escape(typeName) + @")\b", "$1");
		}
		return code;
	}

	/// <summary>
	/// The name to call for a typedef's type: the Python name of a built-in type, or a declared
	/// type's own name; "" when the typedef stands for something else.
	/// </summary>
	private static string PythonName(string type)
	{
		string name = type.Replace("const ", "").Trim();
		for (int i = 0; i < PythonTypeNames.GetLength(0); i++)
		{
			if (Regex.IsMatch(name, "^" + Regex.Escape(PythonTypeNames[i, 0]).Replace(@"\ ", @"\s+") + "$"))
			{
				return PythonTypeNames[i, 1];
			}
		}
		if (name == "int")
		{
			return "int";
		}
		if (DeclaredTypes.Contains(name))
		{
			return name;
		}
		string nestedTarget;
		if (Typedefs.TryGetValue(name, out nestedTarget) && nestedTarget != type)
		{
			return PythonName(nestedTarget);
		}
		return "";
	}

	/// <summary>
	/// The text of a line before a "//" comment that is not inside a literal.
	/// </summary>
	private static string CodePart(string line)
	{
		int commentStart = CommentStart(line);
		return commentStart > -1 ? line.Substring(0, commentStart) : line;
	}

	private static int CommentStart(string line)
	{
		int[] kinds = LineTools.CharacterKinds(line);
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (kinds[i] != LineTools.LiteralCharacter && ((c == '/' && i + 1 < line.Length && line[i + 1] == '/') || c == '#'))
			{
				// '#' only starts a comment in text that was already converted to Python.
				if (c == '#' && line.Substring(0, i).Trim().Length == 0)
				{
					return -1;
				}
				return i;
			}
		}
		return -1;
	}
}
