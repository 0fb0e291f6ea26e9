using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Statement-level rewrites of the main pass: special and preprocessor lines, method and type
/// headers, and the C++-only syntax inside statements (increments, casts, new/delete, streams,
/// logical operators, the conditional operator). Each member changes the line in place; the
/// order in which ConversionPasses calls them matters.
/// </summary>
internal static class StatementConversion
{
	private const string InactiveRegion = "#if 0";

	private const string ActiveElseOfInactiveRegion = "#if 0 #else";

	private const string ActiveRegion = "#if 1";

	private const string InactiveElseOfActiveRegion = "#if 1 #else";

	private const string VariableArgumentsName = "LegacyParamArray";

	private static readonly string[] QualifierWords = { "register", "volatile", "mutable", "constexpr", "consteval", "constinit", "explicit", "thread_local", "__inline", "__forceinline" };

	private static readonly string[] CallingConventions = { "__cdecl", "_cdecl", "__stdcall", "_stdcall", "__fastcall", "_fastcall", "CALLBACK", "WINAPI", "APIENTRY", "EXPORT", "EXAPI", "__saveregs", "__checkReturn", "__interrupt", "__far", "__huge" };

	private static readonly string[] NumericTypes = { "int", "long", "short", "unsigned", "signed", "size_t", "int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t", "uint32_t", "uint64_t", "long long", "unsigned int", "unsigned long", "unsigned short", "unsigned char", "long long int", "unsigned long long" };

	private static readonly string[] FloatTypes = { "double", "float", "long double" };

	private static readonly string[] OutputStreams = { "cout", "cerr", "clog", "wcout", "wcerr" };

	private static readonly string[] InputStreams = { "cin", "wcin" };

	/// <summary>
	/// Fields and methods of the class whose method is being converted, collected from the source
	/// when its header is parsed; static members are kept apart because they are qualified with the
	/// class name instead of self.
	/// </summary>
	private static string memberClassName = "";

	private static HashSet<string> instanceMembers = new HashSet<string>();

	private static HashSet<string> staticMembers = new HashSet<string>();

	/// <summary>
	/// Parameters and locals of the current method, which hide members of the same name.
	/// </summary>
	private static HashSet<string> localNames = new HashSet<string>();

	/// <summary>
	/// Whether the line being converted lies in a code block (a method body), as PreprocessLine
	/// last saw it; outside one there is nothing to qualify.
	/// </summary>
	private static bool lineInCodeBlock;

	/// <summary>
	/// Follows #if/#ifdef/#ifndef/#elif/#else/#endif on conditionalStack and reports the lines of a
	/// region that can never be compiled ("#if 0", or the #else of "#if 1"). Those regions lose
	/// their directives as well, so the conditional handling never sees them.
	/// </summary>
	public static void CheckConditionalSkip(string line, Stack<string> conditionalStack, out bool skip)
	{
		string code = line.Trim();
		bool inactive = IsInInactiveRegion(conditionalStack);
		skip = inactive;
		if (!code.StartsWith("#"))
		{
			return;
		}
		string directive = "#" + code.Substring(1).TrimStart();
		Comments.Split(ref directive, out _);
		if (LineClassifier.StartsWithWord(directive, "#if") || LineClassifier.StartsWithWord(directive, "#ifdef") || LineClassifier.StartsWithWord(directive, "#ifndef"))
		{
			string condition = LineClassifier.StartsWithWord(directive, "#if") ? directive.Substring(3).Trim() : "";
			if (inactive)
			{
				conditionalStack.Push(InactiveRegion);
			}
			else if (condition == "0" || condition == "false")
			{
				conditionalStack.Push(InactiveRegion);
				skip = true;
			}
			else if (condition == "1" || condition == "true")
			{
				conditionalStack.Push(ActiveRegion);
				skip = true;
			}
			else
			{
				conditionalStack.Push(directive);
			}
		}
		else if (LineClassifier.StartsWithWord(directive, "#else") || LineClassifier.StartsWithWord(directive, "#elif"))
		{
			if (conditionalStack.Count == 0)
			{
				return;
			}
			string top = conditionalStack.Pop();
			bool outerInactive = IsInInactiveRegion(conditionalStack);
			if (top == InactiveRegion && !outerInactive)
			{
				// An #elif after "#if 0" starts a real condition; it becomes the region's #if.
				if (LineClassifier.StartsWithWord(directive, "#elif"))
				{
					conditionalStack.Push("#if" + directive.Substring(5));
					skip = false;
					return;
				}
				conditionalStack.Push(ActiveElseOfInactiveRegion);
			}
			else if (top == ActiveRegion || top == InactiveElseOfActiveRegion)
			{
				conditionalStack.Push(InactiveElseOfActiveRegion);
			}
			else
			{
				conditionalStack.Push(top);
			}
			skip = top == InactiveRegion || top == ActiveRegion || top == ActiveElseOfInactiveRegion || top == InactiveElseOfActiveRegion || outerInactive;
		}
		else if (LineClassifier.StartsWithWord(directive, "#endif"))
		{
			if (conditionalStack.Count == 0)
			{
				return;
			}
			string top = conditionalStack.Pop();
			skip = top == InactiveRegion || top == ActiveRegion || top == ActiveElseOfInactiveRegion || top == InactiveElseOfActiveRegion || IsInInactiveRegion(conditionalStack);
		}
	}

	/// <summary>
	/// Pre-check before statement conversion. Blank lines and whole-line comments are already
	/// target code (the final pass turns "//" into "#"), so they are written unchanged; with
	/// dropComments comment lines are dropped instead. A blank line right after a queued
	/// directive is dropped, so directives stay together.
	/// </summary>
	public static void PreprocessLine(string line, bool inCodeBlock, bool dropComments, bool inEnum, int lineIndex, List<string> pendingLines, out bool skip, out bool alreadyHandled)
	{
		skip = false;
		alreadyHandled = false;
		lineInCodeBlock = inCodeBlock;
		string code = line.Trim();
		// A new file conversion starts at line 0 outside any block; the member tables of the
		// previous conversion do not carry over.
		if (lineIndex == 0 && !inCodeBlock && !inEnum)
		{
			memberClassName = "";
			instanceMembers.Clear();
			staticMembers.Clear();
			localNames.Clear();
		}
		if (code.Length == 0)
		{
			if (pendingLines.Count > 0)
			{
				skip = true;
			}
			else
			{
				alreadyHandled = true;
			}
			return;
		}
		if (code.StartsWith(Comments.Marker))
		{
			if (dropComments)
			{
				skip = true;
			}
			else
			{
				alreadyHandled = true;
			}
		}
	}

	/// <summary>
	/// Writes the queued lines (commented directives and their notes) from pendingIndex on, one
	/// indent unit deeper in the global-code buffer, and empties the queue.
	/// </summary>
	public static void FlushPendingLines(List<string> pendingLines, StringBuilder output, bool isGlobalOutput, ref int pendingIndex)
	{
		for (int i = Math.Max(pendingIndex, 0); i < pendingLines.Count; i++)
		{
			string pendingLine = pendingLines[i];
			if (isGlobalOutput)
			{
				pendingLine = OutputFormat.IndentUnit + pendingLine;
			}
			output.Append((output.Length > 0 ? "\r\n" : "") + pendingLine);
		}
		pendingLines.Clear();
		pendingIndex = 0;
	}

	/// <summary>
	/// Whole-line cases that need no statement conversion. Standard headers, "using namespace std"
	/// and "#pragma once" are dropped (proceed false). An include of a project header is written
	/// commented out with a note (writeNow), and its file name is added to includedFiles when one
	/// is given. Returns true when the line was one of these.
	/// </summary>
	public static bool ConvertSpecialLine(ref string line, List<string> pendingLines, StringBuilder headerOutput, string comment, out bool writeNow, out bool proceed, ref int pendingIndex, ref string templateText, List<string> includedFiles)
	{
		writeNow = false;
		proceed = true;
		string code = line.Trim();
		string compact = TextTools.RemoveSpaces(code);
		if (compact.StartsWith("#include<") || compact.StartsWith("#include\""))
		{
			if (compact.StartsWith("#include\""))
			{
				string fileName = code.Substring(code.IndexOf('"')).Trim().Trim('"');
				if (includedFiles != null)
				{
					includedFiles.Add(fileName);
				}
				Notes.Add(ConversionNote.FollowingIncludeDirectiveIgnored);
				line = Comments.CommentOut(line) + (comment.Length > 0 ? " " + Comments.Marker + comment : "");
				writeNow = true;
			}
			else
			{
				proceed = false;
			}
			templateText = "";
			return true;
		}
		if (compact == "#pragmaonce" || compact == "usingnamespacestd;")
		{
			proceed = false;
			templateText = "";
			return true;
		}
		return false;
	}

	/// <summary>
	/// "using namespace X;" and "using X::name;" are dropped (handled). A type alias
	/// "using Name = Type;" is dropped too, after Name is replaced by Type in the lines that follow.
	/// "using enum" and a using-declaration inside a class are commented out with a note.
	/// </summary>
	public static void ConvertUsingDirective(ref string line, List<string> lines, int lineIndex, string namespaceName, out bool handled)
	{
		handled = false;
		string code = line.Trim().TrimEnd(';').Trim();
		string rest = code.Substring("using".Length).Trim();
		if (LineClassifier.StartsWithWord(rest, "enum"))
		{
			Notes.Add(ConversionNote.UsingEnum);
			line = Comments.CommentOut(line);
			return;
		}
		if (LineClassifier.StartsWithWord(rest, "namespace"))
		{
			handled = true;
			return;
		}
		int equals = LineTools.IndexOfCode(rest, "=", 0, true, true);
		if (equals > -1)
		{
			string alias = rest.Substring(0, equals).Trim();
			string target = rest.Substring(equals + 1).Trim();
			if (LineClassifier.StartsWithWord(target, "typename"))
			{
				target = target.Substring("typename".Length).Trim();
			}
			if (!Options.IdentifierValidator.IsValidIdentifier(alias))
			{
				return;
			}
			for (int i = lineIndex + 1; i < lines.Count; i++)
			{
				lines[i] = LineTools.ReplaceWords(lines[i], alias, target, true, true);
			}
			handled = true;
			return;
		}
		// "using Base::method;" inside a class changes what the class exposes; Python has no such
		// declaration. Elsewhere "using std::cout;" only imports a name and is dropped.
		string qualifier = rest.Contains("::") ? rest.Substring(0, rest.LastIndexOf("::")) : "";
		if (TypeScope.Current.ClassDepth > 0 && qualifier.Length > 0 && qualifier != namespaceName && qualifier != "std")
		{
			Notes.Add(ConversionNote.NoEquivalentToUsingDeclarationsWhichOperateOnBaseClassMembers);
			line = Comments.CommentOut(line);
			return;
		}
		handled = true;
	}

	/// <summary>
	/// For a line that held only attributes: they are put in front of the next declaration, which
	/// extracts them again, and this line is left empty. With no declaration left, the attributes
	/// are written as they are.
	/// </summary>
	public static void MergeAttributeLine(ref string line, ref string attributes, List<string> lines, int lineIndex)
	{
		for (int i = lineIndex + 1; i < lines.Count; i++)
		{
			string next = lines[i];
			string trimmed = next.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith("//") || trimmed == "ignore")
			{
				continue;
			}
			if (trimmed.StartsWith("#"))
			{
				break;
			}
			string indent = next.Substring(0, next.Length - next.TrimStart().Length);
			lines[i] = indent + attributes.Trim() + " " + trimmed;
			attributes = "";
			line = "";
			return;
		}
		Notes.Add(ConversionNote.AttributesNotConverted);
		line = LineTools.GetIndent(line) + attributes.Trim();
		attributes = "";
	}

	/// <summary>
	/// Strips qualifiers, calling conventions, the "std::" prefix and a leading global "::", none
	/// of which mean anything in Python, and a template prefix that shares its line with the
	/// declaration. Other "::" stay (declarations are recognised by them; the member access
	/// conversion turns them into "." later). Outside code blocks the definition of a static
	/// data member becomes an assignment to the class attribute.
	/// </summary>
	public static void RemoveQualifiers(ref string line, bool inCodeBlock)
	{
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		if (LineClassifier.StartsWithWord(code, "template") && LineTools.NextNonSpaceChar(code, "template".Length) == '<')
		{
			int close = Parentheses.FindClosing(code, code.IndexOf('<'));
			if (close > -1 && code.Substring(close + 1).Trim().Length > 0)
			{
				code = code.Substring(close + 1).Trim();
			}
		}
		code = ReplaceInCode(code, "std::", "");
		if (code.StartsWith("::"))
		{
			code = code.Substring(2);
		}
		code = ReplaceInCode(code, "(::", "(");
		code = ReplaceInCode(code, " ::", " ");
		foreach (string convention in CallingConventions)
		{
			if (LineTools.IndexOfWord(code, convention, 0, true) > -1)
			{
				Notes.Add(CallingConventionNote(convention));
				code = RemoveWord(code, convention);
			}
		}
		foreach (string qualifier in QualifierWords)
		{
			if (LineTools.IndexOfWord(code, qualifier, 0, true) > -1)
			{
				if (qualifier == "register")
				{
					Notes.Add(ConversionNote.RegisterVariables);
				}
				else if (qualifier == "volatile")
				{
					Notes.Add(ConversionNote.NoEquivalentToVolatileVariables);
				}
				// A constexpr variable (its initializer comes before any '(') is a constant, as
				// "const" tells the declaration conversion; constexpr functions just lose the word.
				if (qualifier == "constexpr")
				{
					code = Regex.Replace(code, @"\bconstexpr\b(?![^;=({]*\bconst\b)(?=[^;=({]*[={])", "const");
				}
				code = RemoveWord(code, qualifier);
			}
		}
		if (!inCodeBlock)
		{
			code = ConvertStaticMemberDefinition(code);
		}
		line = indent + code;
	}

	/// <summary>
	/// An output stream operator "ostream&amp; operator&lt;&lt;(ostream&amp; out, const T&amp; t) {...}", a
	/// friend in T or a free function, becomes the method "std::string __str__() const" of T (a free
	/// one is declared in T, so its definition is moved there): the stream becomes an io.StringIO
	/// that the "out &lt;&lt; ..." statements print into (ConvertOutput adds file=out), t becomes this,
	/// and "return out" returns the text.
	/// </summary>
	public static void ConvertStreamOperators(List<string> lines)
	{
		ExpressionConversion.FileStreams.Clear();
		Regex header = new Regex(@"^(\s*)(friend\s+)?(?:std\s*::\s*)?ostream\s*&\s*operator\s*<<\s*\(\s*(?:std\s*::\s*)?ostream\s*&\s*(\w+)\s*,\s*(?:const\s+)?(\w+)\s*&?\s*(\w+)\s*\)\s*(\{?)\s*$");
		for (int i = 0; i < lines.Count; i++)
		{
			Match headerMatch = header.Match(lines[i]);
			int open = headerMatch.Success && headerMatch.Groups[6].Length == 0 ? i + 1 : i;
			if (!headerMatch.Success || open >= lines.Count || !lines[open].Contains("{"))
			{
				continue;
			}
			string stream = headerMatch.Groups[3].Value, type = headerMatch.Groups[4].Value, self = headerMatch.Groups[5].Value;
			bool free = headerMatch.Groups[2].Length == 0;
			if (free)
			{
				int classLine = lines.FindIndex(l => Regex.IsMatch(l, @"^\s*(class|struct)\s+" + type + @"\b[^;]*$"));
				int classEnd = classLine > -1 && classLine < i ? FindBlockEnd(lines, classLine) : -1;
				if (classEnd < 0 || classEnd > i)
				{
					continue;
				}
				lines.Insert(classEnd, "std::string __str__() const;");
				i++;
				open++;
			}
			int close = FindBlockEnd(lines, open);
			if (close < 0)
			{
				continue;
			}
			ExpressionConversion.FileStreams.Add(stream);
			lines[i] = headerMatch.Groups[1].Value + "std::string " + (free ? type + "::" : "") + "__str__() const" + (headerMatch.Groups[6].Length > 0 ? " {" : "");
			for (int j = open + 1; j < close; j++)
			{
				lines[j] = ExpressionConversion.ReplaceInCode(lines[j], @"\b" + self + @"\s*\.\s*", "this->");
				lines[j] = ExpressionConversion.ReplaceInCode(lines[j], @"\b" + self + @"\b", "(*this)");
				lines[j] = ExpressionConversion.ReplaceInCode(lines[j], @"\breturn\s+" + stream + @"\s*;", "return " + stream + ".getvalue();");
			}
			lines.Insert(open + 1, stream + " = __import__(\"io\").StringIO();");
		}
	}

	/// <summary>
	/// Index of the line that closes the brace block opened on line start (or on a later line), or -1.
	/// </summary>
	private static int FindBlockEnd(List<string> lines, int start)
	{
		int depth = 0;
		bool opened = false;
		for (int j = start; j < lines.Count; j++)
		{
			bool[] mask = ExpressionConversion.CodeMask(lines[j]);
			for (int k = 0; k < lines[j].Length; k++)
			{
				if (mask[k] && lines[j][k] == '{')
				{
					depth++;
					opened = true;
				}
				else if (mask[k] && lines[j][k] == '}' && --depth == 0 && opened)
				{
					return j;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Method headers that are written without conversion: "= delete" and "= default" members
	/// are commented out, and a friend function is commented out with its body.
	/// </summary>
	public static bool SkipMethodHeader(ref string line, List<string> lines, int lineIndex)
	{
		string compact = TextTools.RemoveSpaces(line);
		if (compact.EndsWith("=delete;") || compact.EndsWith("=delete"))
		{
			Notes.Add(ConversionNote.NoEquivalentToEqualsDelete);
			line = Comments.CommentOut(line);
			return true;
		}
		if (compact.EndsWith("=default;") || compact.EndsWith("=default"))
		{
			Notes.Add(ConversionNote.NoEquivalentToEqualsDefault);
			line = Comments.CommentOut(line);
			return true;
		}
		if (LineClassifier.StartsWithWord(line.Trim(), "friend"))
		{
			Notes.Add(ConversionNote.TargetLanguageHasNoConceptOfFriendFunction);
			int next = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
			if (line.IndexOf('{') > -1 || next > -1 && lines[next].Trim().StartsWith("{"))
			{
				CommentOutBody(ref line, lines, lineIndex);
			}
			else
			{
				line = Comments.CommentOut(line);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Statements with a fixed conversion, written at once (true): static_assert becomes a
	/// run-time assert (or a comment when its condition is about types or sizes), inline assembly
	/// and a lock guard are commented out with a note, and a structured binding
	/// "auto [a, b] = pair;" becomes "a, b = pair".
	/// </summary>
	public static bool ConvertSpecialStatement(ref string line, bool inCodeBlock, List<string> lines, int lineIndex, int depth = 0)
	{
		string code = line.Trim();
		if (LineClassifier.StartsWithWord(code, "static_assert") || LineClassifier.StartsWithWord(code, "_Static_assert"))
		{
			int open = code.IndexOf('(');
			int close = open > -1 ? Parentheses.FindClosing(code, open) : -1;
			string[] arguments = close > -1 ? LineTools.SplitOutsideBrackets(code.Substring(open + 1, close - open - 1), ',', true) : null;
			string condition = arguments != null ? arguments[0].Trim() : "";
			// A condition on types or sizes has no run-time value in Python; it stays a comment.
			if (condition.Length == 0 || LineTools.IndexOfWord(condition, "sizeof", 0, true) > -1 || LineTools.IndexOfWord(condition, "alignof", 0, true) > -1 || LineTools.IndexOfWord(condition, "decltype", 0, true) > -1 || LineTools.IndexOfCode(condition, "::", 0, true, true) > -1 || LineTools.IndexOfCode(condition, "<", 0, true, true) > -1 && LineTools.IndexOfCode(condition, ">", 0, true, true) > -1)
			{
				Notes.Add(ConversionNote.UnconvertedConstruct);
				line = Comments.CommentOut(line);
				return true;
			}
			Notes.Add(ConversionNote.StaticAssert);
			line = LineTools.GetIndent(line) + "assert " + condition + (arguments.Length > 1 ? ", " + arguments[1].Trim() : "");
			return true;
		}
		if (LineClassifier.StartsWithWord(code, "asm") || LineClassifier.StartsWithWord(code, "__asm") || LineClassifier.StartsWithWord(code, "_asm"))
		{
			Notes.Add(ConversionNote.TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions);
			line = Comments.CommentOut(line);
			return true;
		}
		if (LineClassifier.StartsWithWord(code, "lock_guard") || LineClassifier.StartsWithWord(code, "scoped_lock") || LineClassifier.StartsWithWord(code, "unique_lock"))
		{
			Notes.Add(ConversionNote.LockGuardBlock);
			line = Comments.CommentOut(line);
			return true;
		}
		if (inCodeBlock)
		{
			string declaration = code;
			if (LineClassifier.StartsWithWord(declaration, "const"))
			{
				declaration = declaration.Substring("const".Length).Trim();
			}
			if (LineClassifier.StartsWithWord(declaration, "auto"))
			{
				string rest = declaration.Substring("auto".Length).TrimStart('&', ' ', '\t');
				int close = rest.StartsWith("[") ? Parentheses.FindClosing(rest, 0) : -1;
				if (close > -1)
				{
					string names = rest.Substring(1, close - 1).Trim();
					string initializer = rest.Substring(close + 1).Trim().TrimEnd(';').Trim();
					if (initializer.StartsWith("="))
					{
						initializer = initializer.Substring(1).Trim();
					}
					else if (initializer.StartsWith("{") || initializer.StartsWith("("))
					{
						initializer = initializer.Substring(1, initializer.Length - 2).Trim();
					}
					line = LineTools.GetIndent(line) + DeclareBindings(names, depth) + " = " + initializer;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Records the names of a structured binding ("a, b" of "auto [a, b]") as locals, so that they
	/// are renamed like any other local. Gives back the names as renamed.
	/// </summary>
	public static string DeclareBindings(string names, int depth)
	{
		List<string> declared = new List<string>();
		foreach (string part in names.Split(','))
		{
			string name = part.Trim();
			VariableEntry local = MemberRegistry.Current.AddLocal(name, "", depth, false, false, TypeCategory.None, false, "", "", false, false);
			declared.Add(local.RenamedName.Length > 0 ? local.RenamedName : name);
		}
		return string.Join(", ", declared);
	}

	/// <summary>
	/// Replaces each typedef or alias name in the table by the type it stands for.
	/// </summary>
	public static void ReplaceTypedefs(ref string line, Dictionary<string, string> typedefs)
	{
		if (typedefs == null || typedefs.Count == 0)
		{
			return;
		}
		foreach (KeyValuePair<string, string> typedef in typedefs)
		{
			if (LineTools.IndexOfWord(line, typedef.Key, 0, true) > -1)
			{
				line = LineTools.ReplaceWords(line, typedef.Key, typedef.Value, true, true);
			}
		}
	}

	/// <summary>
	/// Named casts become Python conversions: static_cast&lt;int&gt;(x) gives int(x), a floating
	/// type float(x), char chr(x), and a char literal cast to an integer ord('a'). dynamic_cast
	/// checks the type with isinstance; const_cast and reinterpret_cast keep the bare operand and
	/// are noted. Unless namedCastsOnly is set, C-style casts to basic types, "(int)x", are
	/// converted the same way.
	/// </summary>
	public static void ConvertCasts(ref string line, bool namedCastsOnly)
	{
		foreach (string cast in new[] { "static_cast", "dynamic_cast", "const_cast", "reinterpret_cast" })
		{
			int position;
			while ((position = LineTools.IndexOfWord(line, cast, 0, true)) > -1)
			{
				int open = IndexOfNonSpace(line, position + cast.Length);
				if (open == -1 || line[open] != '<')
				{
					break;
				}
				int close = Parentheses.FindClosing(line, open);
				int argumentOpen = close == -1 ? -1 : IndexOfNonSpace(line, close + 1);
				if (argumentOpen == -1 || line[argumentOpen] != '(')
				{
					break;
				}
				int argumentClose = Parentheses.FindClosing(line, argumentOpen);
				if (argumentClose == -1)
				{
					break;
				}
				string type = line.Substring(open + 1, close - open - 1).Trim();
				string operand = line.Substring(argumentOpen + 1, argumentClose - argumentOpen - 1).Trim();
				string replacement;
				if (cast == "dynamic_cast")
				{
					string className = type.TrimEnd('*', '&', ' ');
					replacement = type.EndsWith("&") ? operand : "(" + operand + " if isinstance(" + operand + ", " + className + ") else None)";
				}
				else if (cast == "static_cast")
				{
					replacement = ConvertToType(type, operand);
				}
				else
				{
					Notes.Add(cast == "const_cast" ? ConversionNote.NoEquivalentToConstCast : ConversionNote.NoEquivalentToReinterpretCast);
					replacement = "(" + operand + ")";
				}
				line = line.Substring(0, position) + replacement + line.Substring(argumentClose + 1);
			}
		}
		if (namedCastsOnly)
		{
			return;
		}
		int start = 0;
		int castOpen;
		while ((castOpen = LineTools.IndexOfCode(line, "(", start, true, true)) > -1)
		{
			start = castOpen + 1;
			int castClose = Parentheses.FindClosing(line, castOpen);
			if (castClose == -1)
			{
				break;
			}
			string type = NormalizeSpaces(line.Substring(castOpen + 1, castClose - castOpen - 1).Trim());
			if (!IsBasicType(type) || (castOpen > 0 && LineTools.IsWordCharacter(LineTools.PreviousNonSpaceChar(line, castOpen - 1))))
			{
				continue;
			}
			int operandStart = IndexOfNonSpace(line, castClose + 1);
			if (operandStart == -1)
			{
				continue;
			}
			int operandEnd = EndOfOperand(line, operandStart);
			if (operandEnd < operandStart)
			{
				continue;
			}
			string operand = line.Substring(operandStart, operandEnd - operandStart + 1);
			string replacement = ConvertToType(type, operand);
			line = line.Substring(0, castOpen) + replacement + line.Substring(operandEnd + 1);
		}
	}

	/// <summary>
	/// A temporary of a class of the program built from a braced list, "Point{1, 2}", is the
	/// constructor call "Point(1, 2)". Type declaration lines are left alone.
	/// </summary>
	private static void ConvertBracedTemporaries(ref string line)
	{
		if (line.IndexOf('{') < 0 || Regex.IsMatch(line, @"\b(class|struct|union|enum|template)\b"))
		{
			return;
		}
		Match temporary;
		int from = 0;
		while (from < line.Length && (temporary = Regex.Match(line.Substring(from), @"(?<![\w.:>]|\bnew\s+)([A-Za-z_]\w*)\s*\{")).Success)
		{
			int open = from + temporary.Index + temporary.Length - 1;
			int close = Parentheses.FindClosing(line, open);
			string name = temporary.Groups[1].Value;
			if (close > -1 && ExpressionConversion.IsCode(line, open) && (MemberRegistry.Current.IsClassType(name) || MemberRegistry.Current.IsStructType(name)))
			{
				line = line.Substring(0, from + temporary.Index) + name + "(" + line.Substring(open + 1, close - open - 1) + ")" + line.Substring(close + 1);
			}
			from = open + 1;
		}
	}

	/// <summary>
	/// "new T(args)" and "new T{args}" become "T(args)", "new T" becomes "T()", and an array
	/// "new T[n]" a list of n default values.
	/// </summary>
	public static void ConvertNew(ref string line)
	{
		ConvertBracedTemporaries(ref line);
		int position;
		int searchFrom = 0;
		while ((position = LineTools.IndexOfWord(line, "new", searchFrom, true)) > -1)
		{
			int typeStart = IndexOfNonSpace(line, position + 3);
			if (typeStart == -1 || !LineTools.IsWordCharacter(line[typeStart]))
			{
				searchFrom = position + 3;
				continue;
			}
			int typeEnd = typeStart;
			while (typeEnd < line.Length && (LineTools.IsWordCharacter(line[typeEnd]) || line[typeEnd] == ':' || line[typeEnd] == '.' || line[typeEnd] == ' ' && IsTypeContinuation(line, typeEnd)))
			{
				typeEnd++;
			}
			if (typeEnd < line.Length && line[typeEnd] == '<')
			{
				int close = Parentheses.FindClosing(line, typeEnd);
				if (close > -1)
				{
					typeEnd = close + 1;
				}
			}
			string type = line.Substring(typeStart, typeEnd - typeStart).Trim();
			int next = IndexOfNonSpace(line, typeEnd);
			// "new Node*[n]" is an array of pointers, which start as None.
			bool isPointerArray = false;
			while (next > -1 && line[next] == '*')
			{
				isPointerArray = true;
				next = IndexOfNonSpace(line, next + 1);
			}
			if (isPointerArray && (next == -1 || line[next] != '['))
			{
				searchFrom = position + 3;
				continue;
			}
			string replacement;
			int end;
			if (next > -1 && line[next] == '[')
			{
				int close = Parentheses.FindClosing(line, next);
				if (close == -1)
				{
					break;
				}
				string size = line.Substring(next + 1, close - next - 1).Trim();
				end = close;
				// "new T[n][m]": each further dimension nests a list made anew for each element.
				int last = close;
				int more;
				while ((more = IndexOfNonSpace(line, last + 1)) > -1 && line[more] == '[' && Parentheses.FindClosing(line, more) > -1)
				{
					last = Parentheses.FindClosing(line, more);
				}
				int initializer = IndexOfNonSpace(line, last + 1);
				if (last > close && (initializer == -1 || line[initializer] != '{' && line[initializer] != '('))
				{
					end = last;
					replacement = LoopConverter.BuildArrayInitializer(line.Substring(next, last - next + 1), isPointerArray ? "None" : DefaultValue(type));
				}
				else if (initializer > -1 && (line[initializer] == '{' || line[initializer] == '(') && Parentheses.FindClosing(line, initializer) > -1)
				{
					int initializerClose = Parentheses.FindClosing(line, initializer);
					string values = line.Substring(initializer + 1, initializerClose - initializer - 1).Trim();
					end = initializerClose;
					replacement = values.Length == 0 ? "[" + (isPointerArray ? "None" : DefaultValue(type)) + "] * (" + size + ")" : "[" + values + "]";
				}
				else
				{
					replacement = "[" + (isPointerArray ? "None" : DefaultValue(type)) + "] * (" + size + ")";
				}
			}
			else if (next > -1 && (line[next] == '(' || line[next] == '{'))
			{
				int close = Parentheses.FindClosing(line, next);
				if (close == -1)
				{
					break;
				}
				end = close;
				string arguments = line.Substring(next + 1, close - next - 1).Trim();
				replacement = IsBasicType(type) ? (arguments.Length > 0 ? arguments : DefaultValue(type)) : type + "(" + arguments + ")";
			}
			else
			{
				end = typeEnd - 1;
				replacement = IsBasicType(type) ? DefaultValue(type) : type + "()";
			}
			line = line.Substring(0, position) + replacement + line.Substring(end + 1);
			searchFrom = position + replacement.Length;
		}
	}

	/// <summary>
	/// Statements that do nothing in Python and are dropped: casts to void, stream
	/// synchronisation and tie calls, flushes, srand (Python seeds its generator itself) and
	/// system("pause").
	/// </summary>
	public static bool IsRedundantLine(string line, List<string> lines, int lineIndex)
	{
		string compact = TextTools.RemoveSpaces(line);
		if (compact.Length == 0 || !compact.EndsWith(";"))
		{
			return false;
		}
		if (compact.StartsWith("(void)"))
		{
			return true;
		}
		string[] redundantStarts = { "ios::sync_with_stdio(", "ios_base::sync_with_stdio(", "ios.sync_with_stdio(", "ios_base.sync_with_stdio(", "cin.tie(", "cout.tie(", "cout.flush()", "fflush(stdout)", "srand(", "system(\"pause\")", "system(\"PAUSE\")" };
		foreach (string start in redundantStarts)
		{
			if (compact.StartsWith(start) || compact.StartsWith("std::" + start))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A statement that only increments or decrements, "i++;", "++count;", "p->n--;", becomes
	/// "i += 1" or "... -= 1".
	/// </summary>
	public static void ConvertIncrements(ref string line)
	{
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		bool hasSemicolon = code.EndsWith(";");
		string statement = code.TrimEnd(';').Trim();
		string target = "";
		string operation = "";
		if (statement.EndsWith("++") || statement.EndsWith("--"))
		{
			target = statement.Substring(0, statement.Length - 2).Trim();
			operation = statement.EndsWith("++") ? " += 1" : " -= 1";
		}
		else if (statement.StartsWith("++") || statement.StartsWith("--"))
		{
			target = statement.Substring(2).Trim();
			operation = statement.StartsWith("++") ? " += 1" : " -= 1";
		}
		// "(*p)++": the parentheses around the whole target are not needed.
		while (target.StartsWith("(") && Parentheses.FindClosing(target, 0) == target.Length - 1)
		{
			target = target.Substring(1, target.Length - 2).Trim();
		}
		if (target.Length == 0 || !IsAssignable(target))
		{
			return;
		}
		line = indent + target + operation + (hasSemicolon ? ";" : "");
	}

	/// <summary>
	/// Remaining C++-only operator syntax: the alternative tokens (not_eq, bitand, xor, ...),
	/// digit separators (1'000 gives 1_000) and octal literals (017 gives 0o17).
	/// </summary>
	public static void ConvertOperators(ref string line)
	{
		string[,] alternativeTokens = { { "not_eq", "!=" }, { "bitand", "&" }, { "bitor", "|" }, { "xor_eq", "^=" }, { "xor", "^" }, { "compl", "~" }, { "and_eq", "&=" }, { "or_eq", "|=" } };
		for (int i = 0; i < alternativeTokens.GetLength(0); i++)
		{
			if (LineTools.IndexOfWord(line, alternativeTokens[i, 0], 0, true) > -1)
			{
				line = LineTools.ReplaceWords(line, alternativeTokens[i, 0], alternativeTokens[i, 1], true, true);
			}
		}
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || (c == '\'' && !(i > 0 && char.IsDigit(line[i - 1]))))
			{
				int end = LineClassifier.SkipLiteral(line, i);
				result.Append(line, i, end - i + 1);
				i = end;
				continue;
			}
			if (char.IsDigit(c) && (i == 0 || !LineTools.IsWordCharacter(line[i - 1]) && line[i - 1] != '.'))
			{
				int end = i;
				while (end < line.Length && (char.IsLetterOrDigit(line[end]) || line[end] == '\'' || line[end] == '.' || line[end] == '_'))
				{
					end++;
				}
				string number = line.Substring(i, end - i).Replace('\'', '_');
				if (number.Length > 1 && number[0] == '0' && char.IsDigit(number[1]) && number.IndexOf('.') == -1 && number.IndexOfAny(new[] { 'e', 'E' }) == -1)
				{
					number = "0o" + number.Substring(1).TrimStart('0').PadLeft(1, '0');
				}
				result.Append(number);
				i = end - 1;
				continue;
			}
			result.Append(c);
		}
		line = result.ToString();
	}

	/// <summary>
	/// "&amp;&amp;" and "||" become "and" and "or".
	/// </summary>
	public static void ConvertLogicalOperators(ref string line)
	{
		line = ReplaceOperator(line, "&&", "and");
		line = ReplaceOperator(line, "||", "or");
	}

	/// <summary>
	/// "c ? a : b" becomes "(a if c else b)"; nested conditionals are converted one by one.
	/// </summary>
	public static void ConvertTernary(ref string line)
	{
		int question;
		int guard = 0;
		while ((question = FindTernaryQuestion(line)) > -1 && guard++ < 20)
		{
			int colon = FindTernaryColon(line, question);
			if (colon == -1)
			{
				return;
			}
			int start = ExpressionStart(line, question);
			int end = ScanConditional(line, colon, true);
			string condition = line.Substring(start, question - start).Trim();
			string whenTrue = line.Substring(question + 1, colon - question - 1).Trim();
			string whenFalse = line.Substring(colon + 1, end - colon - 1).Trim();
			if (condition.StartsWith("(") && Parentheses.FindClosing(condition, 0) == condition.Length - 1)
			{
				condition = condition.Substring(1, condition.Length - 2).Trim();
			}
			string replacement = "(" + whenTrue + " if " + condition + " else " + whenFalse + ")";
			string before = line.Substring(0, start);
			if (before.Length > 0 && !char.IsWhiteSpace(before[before.Length - 1]) && before[before.Length - 1] != '(' && before[before.Length - 1] != '[')
			{
				before += " ";
			}
			line = before + replacement + line.Substring(end);
		}
	}

	/// <summary>
	/// For a method with C variable arguments ("...", which the parameter conversion names
	/// LegacyParamArray): the "va_list ap;" line becomes an iterator over those arguments and is
	/// written at once (only once per method); "va_start(ap, last)" (re)starts that iterator, as a
	/// va_list declaration usually reaches here already converted to "ap = None"; va_arg(ap, T)
	/// takes the next value; va_end lines become empty.
	/// </summary>
	public static void ConvertVariableArguments(ref string line, StringBuilder output, ref bool alreadyWritten, out bool writeNow)
	{
		writeNow = false;
		string code = line.Trim();
		string indent = LineTools.GetIndent(line);
		if (LineClassifier.StartsWithWord(code, "va_list"))
		{
			string name = code.Substring("va_list".Length).Trim().TrimEnd(';').Trim();
			if (!alreadyWritten && Options.IdentifierValidator.IsValidIdentifier(name))
			{
				line = indent + name + " = iter(" + VariableArgumentsName + ")";
				alreadyWritten = true;
				writeNow = true;
			}
			return;
		}
		if (LineClassifier.StartsWithWord(code, "va_start") || LineClassifier.StartsWithWord(code, "va_end"))
		{
			int open = code.IndexOf('(');
			int comma = open > -1 ? LineTools.IndexOfCode(code, ",", open, true, true) : -1;
			string name = comma > -1 ? code.Substring(open + 1, comma - open - 1).Trim() : "";
			line = LineClassifier.StartsWithWord(code, "va_start") && Options.IdentifierValidator.IsValidIdentifier(name) ? indent + name + " = iter(" + VariableArgumentsName + ")" : "";
			writeNow = true;
			return;
		}
		int position;
		while ((position = LineTools.IndexOfWord(line, "va_arg", 0, true)) > -1)
		{
			int open = IndexOfNonSpace(line, position + "va_arg".Length);
			int close = open > -1 && line[open] == '(' ? Parentheses.FindClosing(line, open) : -1;
			if (close == -1)
			{
				return;
			}
			string arguments = line.Substring(open + 1, close - open - 1);
			int comma = LineTools.IndexOfCode(arguments, ",", 0, true, true);
			string list = comma > -1 ? arguments.Substring(0, comma).Trim() : arguments.Trim();
			line = line.Substring(0, position) + "next(" + list + ")" + line.Substring(close + 1);
		}
	}

	/// <summary>
	/// Drops the encoding prefixes of string and char literals (L"", u8"", u"", U"") and the
	/// escape "\?", which Python does not know.
	/// </summary>
	public static void ConvertStringLiterals(ref string line)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				if (c == '\'' && i > 0 && char.IsDigit(line[i - 1]))
				{
					result.Append(c);
					continue;
				}
				int end = LineClassifier.SkipLiteral(line, i);
				string literal = line.Substring(i, end - i + 1).Replace("\\?", "?");
				// The prefix is the identifier text just written before the quote.
				string written = result.ToString();
				foreach (string prefix in new[] { "u8", "L", "u", "U" })
				{
					if (written.EndsWith(prefix) && (written.Length == prefix.Length || !LineTools.IsWordCharacter(written[written.Length - prefix.Length - 1])))
					{
						result.Length -= prefix.Length;
						break;
					}
				}
				result.Append(literal);
				i = end;
				continue;
			}
			result.Append(c);
		}
		line = result.ToString();
	}

	/// <summary>
	/// Puts "self." (or qualifier when one is given) in front of the instance fields and methods of
	/// the current class and its bases that the line uses without "this->". Parameters and locals
	/// of the same name hide them; in a declaration the declared name itself is left alone. Static
	/// methods have no self. baseClasses are the bases of the current class.
	/// </summary>
	public static void QualifyMembers(ref string line, List<BaseClass> baseClasses, bool isStatic, string qualifier, bool isDeclaration)
	{
		if (!IsMemberScopeCurrent())
		{
			return;
		}
		// At class level there is no self: outside a code block, or on the declaration of one of
		// the members themselves (a converted initializer may have run in a code block since).
		if (!lineInCodeBlock)
		{
			return;
		}
		if (isDeclaration)
		{
			string declared = DeclaredName(line);
			if (instanceMembers.Contains(declared) || staticMembers.Contains(declared))
			{
				return;
			}
			localNames.Add(declared);
		}
		// The variable of a converted for loop ("for i in range(...):") is a local as well.
		string code = line.Trim();
		int inKeyword = LineTools.IndexOfWord(code, "in", 0, true);
		if (LineClassifier.StartsWithWord(code, "for") && inKeyword > -1)
		{
			foreach (string name in code.Substring(3, inKeyword - 3).Split(','))
			{
				if (Options.IdentifierValidator.IsValidIdentifier(name.Trim()))
				{
					localNames.Add(name.Trim());
				}
			}
		}
		if (isStatic || instanceMembers.Count == 0)
		{
			return;
		}
		line = QualifyNames(line, instanceMembers, qualifier.Length > 0 ? qualifier : "self", isDeclaration);
	}

	/// <summary>
	/// Puts the class name in front of the static fields and methods of the current class that a
	/// method body uses unqualified.
	/// </summary>
	public static void QualifyStaticMembers(ref string line, bool isStaticMethod)
	{
		if (!lineInCodeBlock || !IsMemberScopeCurrent() || staticMembers.Count == 0)
		{
			return;
		}
		// A nested class is reached through its enclosing classes, and the classes that replace
		// namespaces ("ns.Outer.Inner.count").
		string typeName = TypeScope.Current.CurrentTypePath;
		line = QualifyNames(line, staticMembers, typeName.EndsWith("." + memberClassName) ? typeName : memberClassName, false);
	}

	/// <summary>
	/// "->" and "(*p)." become ".", and the null pointer constants nullptr and NULL become None.
	/// </summary>
	public static void ConvertPointerAccess(ref string line)
	{
		line = ReplaceInCode(line, "->", ".");
		int position = 0;
		while ((position = LineTools.IndexOfCode(line, "(*", position, true, true)) > -1)
		{
			int close = Parentheses.FindClosing(line, position);
			string inner = close > -1 ? line.Substring(position + 2, close - position - 2).Trim() : "";
			if (close > -1 && close + 1 < line.Length && line[close + 1] == '.' && Options.IdentifierValidator.IsValidIdentifier(inner.Replace(".", "")))
			{
				line = line.Substring(0, position) + inner + line.Substring(close + 1);
			}
			else
			{
				position++;
			}
		}
		if (LineTools.IndexOfWord(line, "nullptr", 0, true) > -1)
		{
			line = LineTools.ReplaceWords(line, "nullptr", "None", true, true);
		}
		if (LineTools.IndexOfWord(line, "NULL", 0, true) > -1)
		{
			line = LineTools.ReplaceWords(line, "NULL", "None", true, true);
		}
	}

	/// <summary>
	/// Array idioms: sizeof(a) / sizeof(a[0]) (or / sizeof(*a), / sizeof(T)) and std::size(a)
	/// become len(a); "memset(a, v, sizeof(a));" refills the list.
	/// </summary>
	public static void ConvertArrays(ref string line)
	{
		int position = 0;
		while ((position = LineTools.IndexOfWord(line, "sizeof", position, true)) > -1)
		{
			int open = IndexOfNonSpace(line, position + "sizeof".Length);
			int close = open > -1 && line[open] == '(' ? Parentheses.FindClosing(line, open) : -1;
			if (close == -1)
			{
				break;
			}
			string array = line.Substring(open + 1, close - open - 1).Trim();
			int slash = IndexOfNonSpace(line, close + 1);
			if (slash > -1 && line[slash] == '/' && Options.IdentifierValidator.IsValidIdentifier(array))
			{
				int divisor = IndexOfNonSpace(line, slash + 1);
				if (divisor > -1 && string.CompareOrdinal(line, divisor, "sizeof", 0, 6) == 0)
				{
					int divisorOpen = IndexOfNonSpace(line, divisor + 6);
					int divisorClose = divisorOpen > -1 && line[divisorOpen] == '(' ? Parentheses.FindClosing(line, divisorOpen) : -1;
					if (divisorClose > -1)
					{
						line = line.Substring(0, position) + "len(" + array + ")" + line.Substring(divisorClose + 1);
						position += 4;
						continue;
					}
				}
			}
			position = close;
		}
		position = 0;
		while ((position = LineTools.IndexOfWord(line, "size", position, true)) > -1)
		{
			bool isQualified = position >= 5 && line.Substring(position - 5, 5) == "std::";
			bool isMember = position > 0 && line[position - 1] == '.';
			int open = IndexOfNonSpace(line, position + 4);
			if (!isMember && open > -1 && line[open] == '(' && (isQualified || position == 0 || !LineTools.IsWordCharacter(line[position - 1])))
			{
				int close = Parentheses.FindClosing(line, open);
				string argument = close > -1 ? line.Substring(open + 1, close - open - 1).Trim() : "";
				if (argument.Length > 0 && LineTools.IndexOfCode(argument, ",", 0, true, true) == -1)
				{
					int start = isQualified ? position - 5 : position;
					line = line.Substring(0, start) + "len(" + argument + ")" + line.Substring(close + 1);
					position = start + 4;
					continue;
				}
			}
			position += 4;
		}
		string code = line.Trim();
		if (LineClassifier.StartsWithWord(code, "memset") && code.EndsWith(";"))
		{
			int open = code.IndexOf('(');
			int close = Parentheses.FindClosing(code, open);
			if (close > -1)
			{
				string[] arguments = LineTools.SplitOutsideBrackets(code.Substring(open + 1, close - open - 1), ',', true);
				if (arguments.Length == 3)
				{
					string array = arguments[0].Trim();
					line = LineTools.GetIndent(line) + array + "[:] = [" + arguments[1].Trim() + "] * len(" + array + ")";
				}
			}
		}
	}

	/// <summary>
	/// Char literals in arithmetic use their code: "c - '0'" becomes "ord(c) - ord('0')" and
	/// "'a' + i" becomes "ord('a') + i". Elsewhere a char literal stays a one-character string.
	/// </summary>
	public static void ConvertCharLiterals(ref string line)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"')
			{
				int end = LineClassifier.SkipLiteral(line, i);
				result.Append(line, i, end - i + 1);
				i = end;
				continue;
			}
			if (c == '\'' && !(i > 0 && char.IsLetterOrDigit(line[i - 1])))
			{
				int end = LineClassifier.SkipLiteral(line, i);
				string literal = line.Substring(i, end - i + 1);
				char before = LineTools.PreviousNonSpaceChar(line, i - 1);
				char after = end + 1 < line.Length ? LineTools.NextNonSpaceChar(line, end + 1) : '\0';
				bool afterIsArithmetic = (after == '+' || after == '-') && !(end + 2 < line.Length && (line[IndexOfNonSpace(line, end + 1) + 1] == '=' || line[IndexOfNonSpace(line, end + 1) + 1] == after));
				bool beforeIsArithmetic = (before == '+' || before == '-') && IndexOfNonSpace(line, 0) < i && !IsAssignmentOperatorBefore(line, i);
				if (beforeIsArithmetic || afterIsArithmetic)
				{
					if (before == '-' && beforeIsArithmetic)
					{
						WrapPreviousOperandInOrd(result);
					}
					result.Append("ord(" + literal + ")");
				}
				else
				{
					result.Append(literal);
				}
				i = end;
				continue;
			}
			result.Append(c);
		}
		line = result.ToString();
	}

	/// <summary>
	/// "delete p;" and "delete[] a;" release the object by dropping the reference: "p = None".
	/// A class destructor runs then as __del__ once no other reference is left.
	/// </summary>
	public static void ConvertDelete(ref string line)
	{
		string code = line.Trim();
		if (!LineClassifier.StartsWithWord(code, "delete"))
		{
			return;
		}
		string target = code.Substring("delete".Length).Trim();
		if (target.StartsWith("[]"))
		{
			target = target.Substring(2).Trim();
		}
		target = target.TrimEnd(';').Trim();
		if (target.Length == 0)
		{
			return;
		}
		line = LineTools.GetIndent(line) + target + " = None";
	}

	/// <summary>
	/// In a method with by-reference parameters, a parameter that is passed on by address keeps
	/// its wrapper ("&amp;x.arg_value" gives "x"), and a value read twice through the wrapper is
	/// read once.
	/// </summary>
	public static void ConvertRefArgumentUse(ref string line, bool hasByRefParameters)
	{
		if (!hasByRefParameters)
		{
			return;
		}
		string valueField = "." + HelperClassesCPlusToPython.RefArgValueFieldName;
		while (line.Contains(valueField + valueField))
		{
			line = line.Replace(valueField + valueField, valueField);
		}
		int position = 0;
		while ((position = LineTools.IndexOfCode(line, "&", position, true, true)) > -1)
		{
			bool isOperator = position + 1 < line.Length && line[position + 1] == '&' || position > 0 && line[position - 1] == '&';
			int nameEnd = position + 1;
			while (nameEnd < line.Length && LineTools.IsWordCharacter(line[nameEnd]))
			{
				nameEnd++;
			}
			if (!isOperator && nameEnd > position + 1 && string.CompareOrdinal(line, nameEnd, valueField, 0, valueField.Length) == 0 && !LineTools.IsWordCharacter(LineTools.PreviousNonSpaceChar(line, position - 1)))
			{
				line = line.Substring(0, position) + line.Substring(position + 1, nameEnd - position - 1) + line.Substring(nameEnd + valueField.Length);
			}
			position++;
		}
	}

	/// <summary>
	/// Prepares stream statements for the output conversion that follows. In a "cout &lt;&lt; ..."
	/// chain (also cerr, clog, with or without std::) the manipulators that print has no
	/// counterpart for (hex, showpos, setfill, flush, boolalpha, ...) are removed with their note;
	/// endl, fixed, setprecision, setw, left and right stay for the output conversion. A chain left
	/// with nothing becomes empty. In a "cin &gt;&gt; ..." chain the base and boolalpha
	/// manipulators are removed with their note and the targets are assigned the console-input
	/// helper's reads (ConvertInputChain); "getline(cin, s);" becomes "s = read_line()".
	/// </summary>
	public static void ConvertStreams(ref string line)
	{
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		if (!code.EndsWith(";"))
		{
			return;
		}
		string statement = code.TrimEnd(';').Trim();
		string plainStatement = statement.StartsWith("std::") ? statement.Substring(5) : statement;
		if (LineClassifier.StartsWithWord(plainStatement, "getline"))
		{
			int open = plainStatement.IndexOf('(');
			int close = Parentheses.FindClosing(plainStatement, open);
			string[] arguments = close > -1 ? LineTools.SplitOutsideBrackets(plainStatement.Substring(open + 1, close - open - 1), ',', true) : null;
			if (arguments != null && arguments.Length == 2 && Array.IndexOf(InputStreams, StripStd(arguments[0].Trim())) > -1 && close == plainStatement.Length - 1)
			{
				line = indent + arguments[1].Trim() + " = read_line()";
				CPlusToPythonConverter.HelperCode.Require(CPlusToPythonConverter.HelperCode.ConsoleInput);
			}
			return;
		}
		string stream = IdentifierTools.FirstWord(plainStatement, 0);
		bool isOutput = Array.IndexOf(OutputStreams, stream) > -1;
		bool isInput = Array.IndexOf(InputStreams, stream) > -1;
		if (!isOutput && !isInput)
		{
			return;
		}
		string chain = plainStatement.Substring(stream.Length);
		List<string> items = SplitOnShift(chain, isOutput ? '<' : '>');
		if (items == null)
		{
			return;
		}
		List<string> kept = new List<string>();
		foreach (string item in items)
		{
			string name = StripStd(item.Trim());
			ConversionNote note;
			if (isOutput ? IsUnsupportedOutputManipulator(name, out note) : IsUnsupportedInputManipulator(name, out note))
			{
				Notes.Add(note);
				continue;
			}
			kept.Add(item.Trim());
		}
		if (isInput && kept.Count > 0 && ConvertInputChain(ref line, indent, kept))
		{
			return;
		}
		if (kept.Count == items.Count)
		{
			return;
		}
		if (kept.Count == 0)
		{
			line = "";
			return;
		}
		string shift = isOutput ? " << " : " >> ";
		line = indent + statement.Substring(0, statement.Length - chain.Length).TrimEnd() + shift + string.Join(shift, kept.ToArray()) + ";";
	}

	/// <summary>
	/// "cin &gt;&gt; a &gt;&gt; b;" becomes "a, b = read_token(int), read_token(int)" with the reads that the
	/// targets' declared types ask for (true); false when a target is not a plain variable,
	/// field or element.
	/// </summary>
	private static bool ConvertInputChain(ref string line, string indent, List<string> targets)
	{
		List<string> reads = new List<string>();
		foreach (string target in targets)
		{
			string read = InputRead(target, false);
			if (read == null)
			{
				return false;
			}
			reads.Add(read);
		}
		line = indent + string.Join(", ", targets.ToArray()) + " = " + string.Join(", ", reads.ToArray());
		return true;
	}

	/// <summary>
	/// "while (cin &gt;&gt; a &gt;&gt; b)", after its parentheses are removed, becomes
	/// "while (a := read_token(int)) is not None and (b := read_token(int)) is not None", a loop that
	/// ends with the input. Left as it is when assignment expressions are turned off.
	/// </summary>
	public static void ConvertInputCondition(ref string line)
	{
		Match loop = Regex.Match(line, @"^(\s*while\s+)\(?\s*(?:std\s*::\s*)?w?cin\s*(>>.*?)\)?\s*$");
		List<string> items = loop.Success && Options.PythonOptions.UseWalrusOperator ? SplitOnShift(loop.Groups[2].Value, '>') : null;
		if (items == null || items.Count == 0)
		{
			return;
		}
		List<string> tests = new List<string>();
		foreach (string item in items)
		{
			string read = InputRead(item.Trim(), true);
			if (read == null || item.Contains("."))
			{
				return;
			}
			tests.Add("(" + item.Trim() + " := " + read + ") is not None");
		}
		line = loop.Groups[1].Value + string.Join(" and ", tests.ToArray());
	}

	/// <summary>
	/// The read for one input target by its declared type: read_token(int) for integers,
	/// read_token(float) for floating point, read_token(None) for one char, read_token() for
	/// strings and unknown types; null when the target is not a variable, field or element.
	/// A bool reads a number, made a bool outside a loop condition.
	/// </summary>
	private static string InputRead(string target, bool inCondition)
	{
		Match parts = Regex.Match(target, @"^(?:(?:this|self)\s*(?:\.|->)\s*)?([A-Za-z_]\w*)((?:\s*\[[^\[\]]*\])*)$");
		if (!parts.Success)
		{
			return null;
		}
		CPlusToPythonConverter.HelperCode.Require(CPlusToPythonConverter.HelperCode.ConsoleInput);
		VariableEntry variable;
		if (!MemberRegistry.Current.TryGetVariable(parts.Groups[1].Value, out variable) || variable.TypeInfo.IsPointer)
		{
			return "read_token()";
		}
		int subscripts = Regex.Matches(parts.Groups[2].Value, @"\[").Count - variable.TypeInfo.ArrayRank;
		string type = variable.TypeInfo.ClassType;
		List<string> arguments = variable.TypeInfo.TypeArguments;
		// Each further subscript steps into a vector or deque's element type.
		while (subscripts > 0 && arguments.Count == 1 && Regex.IsMatch(type, @"^(?:std\s*::\s*)?(?:vector|deque|array)$"))
		{
			Match element = Regex.Match(arguments[0], @"^([^<]*?)\s*(<.*>)?$");
			type = element.Groups[1].Value;
			arguments = TemplateHelper.GetTypeArguments(element.Groups[2].Value);
			subscripts--;
		}
		if (subscripts != 0)
		{
			return "read_token()";
		}
		switch (LibraryTypes.GetPrimitiveType(type))
		{
			case PrimitiveType.Double:
			case PrimitiveType.Float:
				return "read_token(float)";
			case PrimitiveType.Char:
				return "read_token(None)";
			case PrimitiveType.Boolean:
				return inCondition ? "read_token(int)" : "bool(read_token(int))";
			case PrimitiveType.String:
			case PrimitiveType.None:
			case PrimitiveType.Object:
				return "read_token()";
			default:
				return "read_token(int)";
		}
	}

	/// <summary>
	/// A statement that became empty, or only ';', is written at once as "pass" (true).
	/// </summary>
	public static bool ConvertEmptyStatement(ref string line)
	{
		string code = line.Trim();
		if (code.Length > 0 && code != ";" && code != "{}" && code != "{ }")
		{
			return false;
		}
		line = LineTools.GetIndent(line) + "pass";
		return true;
	}

	/// <summary>
	/// "!expr" becomes "not expr"; "!=" is left alone.
	/// </summary>
	public static void ConvertNegation(ref string line)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				int end = LineClassifier.SkipLiteral(line, i);
				result.Append(line, i, end - i + 1);
				i = end;
				continue;
			}
			if (c == '!' && (i + 1 >= line.Length || line[i + 1] != '='))
			{
				if (result.Length > 0 && !char.IsWhiteSpace(result[result.Length - 1]) && result[result.Length - 1] != '(' && result[result.Length - 1] != '[')
				{
					result.Append(' ');
				}
				result.Append("not ");
				while (i + 1 < line.Length && char.IsWhiteSpace(line[i + 1]))
				{
					i++;
				}
				continue;
			}
			result.Append(c);
		}
		line = result.ToString();
	}

	/// <summary>
	/// Refines a header's classification and normalises it: a header spread over several lines is
	/// joined, a body on the header line ("int get() { return n; }") is moved to lines of its own,
	/// an operator is spelled "operator =" / "operator ()" (one space, as the operator handling
	/// matches it), and a header followed by a body is a MethodHeader, one ending with ';' a
	/// MethodHeaderDeclaration.
	/// </summary>
	public static void AdjustLineType(ref string line, ref LineType lineType, List<string> lines, int lineIndex)
	{
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		if (open > -1 && Parentheses.FindClosing(code, open) == -1)
		{
			// The parameter list goes on over the next lines.
			int next = lineIndex + 1;
			while (next < lines.Count && next <= lineIndex + 30 && Parentheses.FindClosing(code, open) == -1)
			{
				code = code + " " + LineClassifier.CodeBeforeComment(lines[next]).Trim();
				lines.RemoveAt(next);
			}
		}
		int brace = FindBodyBrace(code);
		if (brace > -1)
		{
			string body = code.Substring(brace);
			code = code.Substring(0, brace).TrimEnd();
			int close = Parentheses.FindClosing(body, 0);
			List<string> bodyLines = new List<string>();
			bodyLines.Add(indent + "{");
			if (close > -1)
			{
				string rest = body.Substring(1, close - 1).Trim();
				// An empty body gets a lone ';', which the main pass turns into "pass".
				if (rest.Length == 0)
				{
					bodyLines.Add(indent + OutputFormat.IndentUnit + ";");
				}
				while (rest.Length > 0)
				{
					int end = LineClassifier.EndOfStatement(rest);
					bodyLines.Add(indent + OutputFormat.IndentUnit + rest.Substring(0, end + 1).Trim());
					rest = rest.Substring(end + 1).Trim();
				}
				bodyLines.Add(indent + "}" + body.Substring(close + 1).Trim());
			}
			else if (body.Substring(1).Trim().Length > 0)
			{
				bodyLines.Add(indent + OutputFormat.IndentUnit + body.Substring(1).Trim());
			}
			lines.InsertRange(lineIndex + 1, bodyLines);
		}
		// A function pointer keeps its spacing; "int (*f)(int)" is recognised by it.
		if (lineType != LineType.FunctionPointer)
		{
			code = NormalizeSpaces(code);
			code = code.Replace(" (", "(").Replace("( ", "(").Replace(" )", ")");
			code = NormalizeOperatorName(code);
		}
		line = indent + code;
		if (brace > -1 || lines[lineIndex].Trim() != code && Parentheses.FindClosing(lines[lineIndex], lines[lineIndex].IndexOf('(')) == -1)
		{
			lines[lineIndex] = line;
		}
		// An empty body on lines of its own ("{" then "}") gets a lone ';' as well.
		int bodyOpen = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
		if (bodyOpen > -1 && lines[bodyOpen].Trim() == "{" && !code.EndsWith(";"))
		{
			int bodyClose = CodeTools.NextCodeLine(lines, bodyOpen + 1, true);
			if (bodyClose > -1 && lines[bodyClose].Trim().StartsWith("}"))
			{
				lines.Insert(bodyOpen + 1, LineTools.GetIndent(lines[bodyOpen]) + OutputFormat.IndentUnit + ";");
			}
		}
		if (lineType == LineType.MethodHeader || lineType == LineType.MethodHeaderDeclaration)
		{
			int nextCode = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
			bool hasBody = nextCode > -1 && lines[nextCode].Trim().StartsWith("{") && !code.EndsWith(";");
			lineType = hasBody ? LineType.MethodHeader : (code.EndsWith(";") ? LineType.MethodHeaderDeclaration : lineType);
		}
	}

	/// <summary>
	/// "operator==(" and "operator ( )(" are written "operator ==(" and "operator ()(". Conversion
	/// operators ("operator int()") and operator new/delete are left as they are.
	/// </summary>
	private static string NormalizeOperatorName(string code)
	{
		int position = LineTools.IndexOfWord(code, "operator", 0, true);
		int symbolStart = position == -1 ? -1 : IndexOfNonSpace(code, position + "operator".Length);
		if (symbolStart == -1 || LineTools.IsWordCharacter(code[symbolStart]))
		{
			return code;
		}
		string rest = code.Substring(symbolStart);
		string compact = TextTools.RemoveSpaces(rest);
		string symbol;
		int symbolEnd;
		if (compact.StartsWith("()") || compact.StartsWith("[]"))
		{
			symbol = compact.Substring(0, 2);
			symbolEnd = code.IndexOf(symbol[1], symbolStart) + 1;
		}
		else
		{
			symbolEnd = code.IndexOf('(', symbolStart);
			if (symbolEnd == -1)
			{
				return code;
			}
			symbol = TextTools.RemoveSpaces(code.Substring(symbolStart, symbolEnd - symbolStart));
		}
		return code.Substring(0, position) + "operator " + symbol + code.Substring(symbolEnd);
	}

	/// <summary>
	/// Parses a method header. A prototype of a free function is dropped (handled); Python needs
	/// no forward declaration. A prototype inside a class whose definition stands outside the
	/// class ("void Counter::add() {...}") brings that definition in: its lines go to
	/// insertedLines (header without the class qualifier, with the declaration's "static" and
	/// default arguments) and the originals become "ignore"; when
	/// the definition lies in an #if region, wrapInConditional asks for the closing #endif. A
	/// prototype with no definition in the file is a declaration whose implementation was not
	/// found. For other headers methodName is set and the member tables of the class are read.
	/// </summary>
	public static void ParseMethodHeader(ref string line, ref LineType lineType, bool collectMembers, List<string> lines, ref int lineIndex, StringBuilder output, ref int originalIndex, bool isMethodStart, string className, string lastTypeName, string attributes, string namespaceLastWord, out bool handled, out bool isPrototype, out string methodName, out bool implementationNotFound, out bool isDeclaration, List<string> insertedLines, out bool wrapInConditional, Stack<string> conditionalStack)
	{
		handled = false;
		isPrototype = false;
		implementationNotFound = false;
		isDeclaration = false;
		wrapInConditional = false;
		string code = line.Trim();
		// A function-pointer declaration ends with ';' but is no prototype.
		if (lineType == LineType.FunctionPointer)
		{
			LineClassifier.GetFunctionPointerName(code, out methodName);
			return;
		}
		methodName = LineClassifier.GetMethodName(code);
		if (methodName.Contains("::"))
		{
			methodName = methodName.Substring(methodName.LastIndexOf("::") + 2);
		}
		if (collectMembers)
		{
			ReadClassMembers(className, lines, lineIndex);
		}
		localNames.Clear();
		bool isAbstract = lineType == LineType.AbstractMethodHeader || TextTools.RemoveSpaces(code).EndsWith("=0;");
		bool isBodyless = code.EndsWith(";") && !isMethodStart && !isAbstract;
		if (!isBodyless)
		{
			return;
		}
		if (className.Length == 0)
		{
			// A free function declared ahead of its definition.
			handled = true;
			return;
		}
		int definition = FindOutOfClassDefinition(lines, className, methodName, lineIndex);
		if (definition == -1)
		{
			isPrototype = true;
			isDeclaration = true;
			implementationNotFound = true;
			return;
		}
		int bodyOpen = CodeTools.NextCodeLine(lines, definition + 1, true);
		string definitionLine = lines[definition];
		bool braceOnHeader = FindBodyBrace(definitionLine.Trim()) > -1;
		int bodyClose = braceOnHeader ? BraceTools.FindClosingBrace(lines, definition) : bodyOpen < 0 ? -1 : BraceTools.FindClosingBrace(lines, bodyOpen);
		if (bodyClose == -1)
		{
			isPrototype = true;
			isDeclaration = true;
			implementationNotFound = true;
			return;
		}
		string indent = LineTools.GetIndent(line);
		string directive = EnclosingDirective(lines, definition);
		if (directive.Length > 0 && !conditionalStack.Contains(directive))
		{
			insertedLines.Add(directive);
			wrapInConditional = true;
		}
		string sourceIndent = LineTools.GetIndent(definitionLine);
		for (int i = definition; i <= bodyClose; i++)
		{
			string definitionText = lines[i];
			if (i == definition)
			{
				definitionText = MergeDeclarationIntoDefinition(code, RemoveClassQualifier(definitionText.Trim(), className));
			}
			else if (definitionText.StartsWith(sourceIndent))
			{
				definitionText = definitionText.Substring(sourceIndent.Length);
			}
			insertedLines.Add(definitionText.Trim().Length == 0 ? "" : indent + definitionText);
			lines[i] = "ignore";
		}
	}

	/// <summary>
	/// What only the in-class declaration says is carried to the definition that replaces it:
	/// "static" and default arguments ("void set(int v = 0);" with "void set(int v) {").
	/// </summary>
	private static string MergeDeclarationIntoDefinition(string declaration, string definition)
	{
		if (LineTools.IndexOfWord(declaration, "static", 0, true) > -1 && LineTools.IndexOfWord(definition, "static", 0, true) == -1)
		{
			definition = "static " + definition;
		}
		int declarationOpen = LineTools.IndexOfCode(declaration, "(", 0, true, true);
		int declarationClose = declarationOpen > -1 ? Parentheses.FindClosing(declaration, declarationOpen) : -1;
		int definitionOpen = LineTools.IndexOfCode(definition, "(", 0, true, true);
		int definitionClose = definitionOpen > -1 ? Parentheses.FindClosing(definition, definitionOpen) : -1;
		if (declarationClose == -1 || definitionClose == -1 || LineTools.IndexOfCode(declaration.Substring(declarationOpen, declarationClose - declarationOpen), "=", 0, true, true) == -1)
		{
			return definition;
		}
		string[] declared = LineTools.SplitOutsideBrackets(declaration.Substring(declarationOpen + 1, declarationClose - declarationOpen - 1), ',', true);
		string[] defined = LineTools.SplitOutsideBrackets(definition.Substring(definitionOpen + 1, definitionClose - definitionOpen - 1), ',', true);
		if (declared.Length != defined.Length)
		{
			return definition;
		}
		for (int i = 0; i < declared.Length; i++)
		{
			int equals = LineTools.IndexOfCode(declared[i], "=", 0, true, true);
			if (equals > -1 && LineTools.IndexOfCode(defined[i], "=", 0, true, true) == -1)
			{
				defined[i] = defined[i].TrimEnd() + " = " + declared[i].Substring(equals + 1).Trim();
			}
		}
		return definition.Substring(0, definitionOpen + 1) + string.Join(",", defined) + definition.Substring(definitionClose);
	}

	/// <summary>
	/// Normalises a function-pointer declaration before it is converted: the spacing of "(*name)"
	/// and an address-of on the initial value ("= &amp;add" gives "= add"). A function-pointer
	/// typedef has no Python form and is commented out; a parameter keeps no ';'.
	/// </summary>
	public static void ConvertFunctionPointerHeader(ref string line, List<string> lines, ref int originalIndex, bool inCodeBlock, bool isParameter, bool isTypedef, string access)
	{
		if (isTypedef)
		{
			line = Comments.CommentOut(line);
			return;
		}
		string indent = LineTools.GetIndent(line);
		string code = NormalizeSpaces(line.Trim());
		code = code.Replace("( *", "(*").Replace("(* ", "(*").Replace(" )", ")");
		int equals = LineTools.IndexOfCode(code, "=", 0, true, true);
		if (equals > -1)
		{
			string value = code.Substring(equals + 1).Trim();
			if (value.StartsWith("&"))
			{
				code = code.Substring(0, equals + 1) + " " + value.Substring(1).TrimStart();
			}
		}
		if (isParameter)
		{
			code = code.TrimEnd(';');
		}
		line = indent + code;
	}

	/// <summary>
	/// The value a function-pointer variable starts with, "add" in "int (*op)(int) = add;", or ""
	/// when the declaration has none (the '=' is the first one outside parentheses).
	/// </summary>
	public static string FunctionPointerInitialValue(string line)
	{
		int depth = 0;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				i = LineClassifier.SkipLiteral(line, i);
			}
			else if (c == '(')
			{
				depth++;
			}
			else if (c == ')')
			{
				depth--;
			}
			else if (c == '=' && depth == 0)
			{
				return line.Substring(i + 1).Trim().TrimEnd(';').Trim();
			}
		}
		return "";
	}

	/// <summary>
	/// Reads a method header: name, prototype, abstract (pure virtual), constructor, const and
	/// virtual, and whether a parameter is a non-const reference. A destructor becomes __del__, and
	/// a class qualifier left on an out-of-class definition is removed.
	/// </summary>
	public static void ParseMethodSignature(ref string line, LineType lineType, bool recordParameters, List<string> lines, int lineIndex, string className, out bool isPrototype, out string methodName, out bool isAbstract, out bool isConstructor, bool implementationNotFound, out bool isConst, out bool isVirtual, out bool hasByRefParameters)
	{
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		isConst = false;
		isVirtual = false;
		hasByRefParameters = false;
		// A function-pointer declaration only names its pointer.
		if (lineType == LineType.FunctionPointer)
		{
			LineClassifier.GetFunctionPointerName(code, out methodName);
			isPrototype = false;
			isAbstract = false;
			isConstructor = false;
			return;
		}
		methodName = LineClassifier.GetMethodName(code);
		string qualifier = "";
		int parameterListOpen = LineTools.IndexOfCode(code, "(", 0, true, true);
		if (methodName.Length > 0 && !methodName.StartsWith("operator") && parameterListOpen > -1)
		{
			string beforeParameters = code.Substring(0, parameterListOpen).TrimEnd();
			int separator = beforeParameters.LastIndexOf("::");
			if (separator > -1 && beforeParameters.EndsWith(methodName.TrimStart('~')) && separator + 2 >= beforeParameters.Length - methodName.Length)
			{
				int qualifierStart = separator;
				while (qualifierStart > 0 && (LineTools.IsWordCharacter(beforeParameters[qualifierStart - 1]) || beforeParameters[qualifierStart - 1] == ':'))
				{
					qualifierStart--;
				}
				qualifier = beforeParameters.Substring(qualifierStart, separator - qualifierStart);
				code = code.Substring(0, qualifierStart) + code.Substring(separator + 2);
			}
		}
		string ownerName = qualifier.Length > 0 ? LastSegment(qualifier) : className;
		isAbstract = lineType == LineType.AbstractMethodHeader || TextTools.RemoveSpaces(code).EndsWith("=0;") || TextTools.RemoveSpaces(code).EndsWith("=0");
		isConstructor = methodName.Length > 0 && methodName == ownerName;
		int next = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
		isPrototype = code.EndsWith(";") && !isAbstract && next > -1 && !lines[next].Trim().StartsWith("{");
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		int close = open > -1 ? Parentheses.FindClosing(code, open) : -1;
		if (methodName == "operator ()" && close > -1)
		{
			open = LineTools.IndexOfCode(code, "(", close + 1, true, true);
			close = open > -1 ? Parentheses.FindClosing(code, open) : -1;
		}
		string afterParameters = close > -1 ? code.Substring(close + 1) : "";
		isConst = LineTools.IndexOfWord(afterParameters, "const", 0, true) > -1;
		isVirtual = LineTools.IndexOfWord(code, "virtual", 0, true) > -1 || LineTools.IndexOfWord(afterParameters, "override", 0, true) > -1;
		if (close > -1)
		{
			foreach (string part in LineTools.SplitOutsideBrackets(code.Substring(open + 1, close - open - 1), ',', true))
			{
				string parameter = part.Trim();
				int equals = LineTools.IndexOfCode(parameter, "=", 0, true, true);
				if (equals > -1)
				{
					parameter = parameter.Substring(0, equals).Trim();
				}
				if (recordParameters)
				{
					string name = IdentifierTools.LastWord(parameter, -1);
					if (name.Length > 0 && name != parameter)
					{
						localNames.Add(name);
					}
				}
				int ampersand = LineTools.IndexOfCode(parameter, "&", 0, true, true);
				bool isReference = ampersand > -1 && !parameter.Contains("&&");
				if (isReference && LineTools.IndexOfWord(parameter, "const", 0, true) == -1)
				{
					hasByRefParameters = true;
				}
			}
		}
		if (methodName.StartsWith("~"))
		{
			code = ReplaceInCode(code, methodName + "(", "__del__(");
			code = ReplaceInCode(code, methodName + " (", "__del__(");
			methodName = "__del__";
		}
		line = indent + code;
	}

	/// <summary>
	/// True when a header that is no prototype (it does not end with ';', which the prototype
	/// check handles) has no body after it. The header line is then marked "ignore", because the
	/// caller steps back to read the same list position again.
	/// </summary>
	public static bool IsMethodBodyMissing(List<string> lines, int lineIndex)
	{
		if (lineIndex < 0 || lineIndex >= lines.Count)
		{
			return false;
		}
		string header = LineClassifier.CodeBeforeComment(lines[lineIndex]).Trim();
		if (header.EndsWith(";") || FindBodyBrace(header) > -1 || header.EndsWith("{"))
		{
			return false;
		}
		// The parameters or an initializer list may go on over the next lines before the '{'.
		for (int i = lineIndex + 1; i < lines.Count && i <= lineIndex + 30; i++)
		{
			string text = lines[i].Trim();
			if (text.Length == 0 || text.StartsWith("//") || text == "ignore" || text.StartsWith("#"))
			{
				continue;
			}
			if (text.StartsWith("{") || text.EndsWith("{"))
			{
				return false;
			}
			if (text.EndsWith(";") || text.EndsWith("}"))
			{
				break;
			}
		}
		lines[lineIndex] = "ignore";
		return true;
	}

	/// <summary>
	/// Removes the pure specifier "= 0" of a pure virtual method.
	/// </summary>
	public static void RemovePureSpecifier(ref string line)
	{
		string code = line.TrimEnd();
		bool hasSemicolon = code.EndsWith(";");
		code = code.TrimEnd(';').TrimEnd();
		if (code.EndsWith("0"))
		{
			string withoutZero = code.Substring(0, code.Length - 1).TrimEnd();
			if (withoutZero.EndsWith("="))
			{
				code = withoutZero.Substring(0, withoutZero.Length - 1).TrimEnd();
			}
		}
		line = code + (hasSemicolon ? ";" : "");
	}

	/// <summary>
	/// Removes what stands between the type keyword and the name of a class header: __declspec,
	/// alignas and attributes. A leading typedef goes too. None of these can be kept, so
	/// hadUnconvertedModifiers reports any of them.
	/// </summary>
	public static void RemoveTypeModifiers(ref string line, string typeKeyword, string typeName, out bool hadUnconvertedModifiers)
	{
		hadUnconvertedModifiers = false;
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		if (LineClassifier.StartsWithWord(code, "typedef"))
		{
			code = code.Substring("typedef".Length).Trim();
		}
		int keyword = LineTools.IndexOfWord(code, typeKeyword, 0, true);
		if (keyword == -1)
		{
			line = indent + code;
			return;
		}
		int afterKeyword = keyword + typeKeyword.Length;
		int nameIndex = typeName.Length > 0 ? LineTools.IndexOfWord(code, typeName, afterKeyword, true) : -1;
		if (nameIndex == -1)
		{
			int stop = code.IndexOfAny(new[] { '{', ':', ';' }, afterKeyword);
			nameIndex = stop == -1 ? code.Length : stop;
		}
		string modifiers = code.Substring(afterKeyword, nameIndex - afterKeyword).Trim();
		if (modifiers.Length > 0)
		{
			hadUnconvertedModifiers = true;
			if (modifiers.Contains("alignas"))
			{
				Notes.Add(ConversionNote.AlignAs);
			}
			if (modifiers.Contains("__declspec"))
			{
				Notes.Add(ConversionNote.MostDeclSpecModifiersCannotBeConverted);
			}
			if (modifiers.Contains("[["))
			{
				Notes.Add(ConversionNote.CPlus11AttributesIgnored);
			}
			code = code.Substring(0, afterKeyword) + " " + code.Substring(nameIndex).TrimStart();
		}
		line = indent + code.TrimEnd();
	}

	/// <summary>
	/// Records the type for the type scan and normalises its header to "keyword Name ...": a
	/// leading access word (C++/CLI "public ref class"), the opening brace with anything after it
	/// and spacing left by removed modifiers go.
	/// </summary>
	public static void RegisterTypeHeader(ref string line, string typeName, int templateParameterCount, string typeKeyword, bool hasAccessSpecifier, string currentAccess, bool hasModifiers)
	{
		if (App.IsTypeScan && typeName.Length > 0)
		{
			TypeCollector.Add(typeName);
		}
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		int keyword = LineTools.IndexOfWord(code, typeKeyword, 0, true);
		if (keyword > 0 && (hasAccessSpecifier || Options.IdentifierValidator.IsValidIdentifier(code.Substring(0, keyword).Replace(" ", ""))))
		{
			code = code.Substring(keyword);
		}
		code = LineTools.ReplaceWords(code, "ref", "", true, true);
		code = LineTools.ReplaceWords(code, "value", "", true, true);
		// The header ends before its opening brace: a brace at the end is put on a line of its
		// own by the brace handling of the caller, and a body on the same line was moved to lines
		// of its own when the header was classified.
		int brace = LineTools.IndexOfCode(code, "{", 0, true, true);
		if (brace > -1)
		{
			code = code.Substring(0, brace).TrimEnd();
		}
		if (hasModifiers || code.Contains("  "))
		{
			code = NormalizeSpaces(code);
		}
		line = indent + code.Trim();
	}

	/// <summary>
	/// A constructor gets the initializers of the fields converted before its header, so the
	/// one-line instance field declarations of the class body whose header is at headerIndex are
	/// moved in front of its first other member, each behind its access specifier, and the
	/// default access is restored after them. Nothing moves when the fields already come first
	/// or when the body has preprocessor lines.
	/// </summary>
	public static void HoistFieldDeclarations(List<string> lines, int headerIndex, string className, bool isStruct)
	{
		int open = CodeTools.NextNonEmptyLine(lines, headerIndex + 1);
		if (open < 0 || lines[open].Trim() != "{")
		{
			return;
		}
		string access = isStruct ? "public" : "private";
		List<int> fields = new List<int>();
		List<string> accesses = new List<string>();
		bool memberSeen = false;
		bool needsMove = false;
		int depth = 1;
		for (int i = open + 1; i < lines.Count && depth > 0; i++)
		{
			string code = lines[i];
			string comment;
			Comments.Split(ref code, out comment);
			code = code.Trim();
			string specifier;
			if (code.StartsWith("#"))
			{
				return;
			}
			if (depth == 1 && code.Length > 0)
			{
				if (LineClassifier.IsAccessSpecifier(code, out specifier))
				{
					access = specifier;
				}
				else if (code.EndsWith(";") && code.IndexOfAny(new[] { '{', '}' }) < 0 && !System.Text.RegularExpressions.Regex.IsMatch(code, @"^(static|typedef|using|friend|enum|class|struct|template)\b") && LineClassifier.Classify(code, false, className, lines, i, false, "") == LineType.FieldDeclaration)
				{
					fields.Add(i);
					accesses.Add(access);
					needsMove |= memberSeen;
				}
				else if (code != "}")
				{
					memberSeen = true;
				}
			}
			depth += Count(lines[i], '{') - Count(lines[i], '}');
		}
		if (!needsMove)
		{
			return;
		}
		string indent = LineTools.GetIndent(lines[fields[0]]);
		List<string> moved = new List<string>();
		for (int f = 0; f < fields.Count; f++)
		{
			moved.Add(indent + accesses[f] + ":");
			moved.Add(lines[fields[f]]);
		}
		moved.Add(indent + (isStruct ? "public" : "private") + ":");
		for (int f = fields.Count - 1; f >= 0; f--)
		{
			lines.RemoveAt(fields[f]);
		}
		lines.InsertRange(open + 1, moved);
	}

	private static int Count(string line, char c)
	{
		int count = 0;
		for (int index = LineTools.IndexOfCode(line, c.ToString(), 0, true, true); index > -1; index = LineTools.IndexOfCode(line, c.ToString(), index + 1, true, true))
		{
			count++;
		}
		return count;
	}

	/// <summary>
	/// Whether a type is thrown or caught in lines ("throw T(...)", "catch (const T&amp; e)", or their
	/// converted forms), itself or through a class derived from it. Python raises and catches
	/// only classes derived from BaseException, so such a class without bases gets Exception.
	/// </summary>
	public static bool IsExceptionType(string typeName, List<string> lines)
	{
		return IsExceptionType(typeName, lines, new HashSet<string>());
	}

	private static bool IsExceptionType(string typeName, List<string> lines, HashSet<string> seen)
	{
		if (typeName.Length == 0 || !seen.Add(typeName))
		{
			return false;
		}
		string name = System.Text.RegularExpressions.Regex.Escape(typeName);
		System.Text.RegularExpressions.Regex use = new System.Text.RegularExpressions.Regex(@"\b(?:(?:throw|raise)\s+(?:new\s+)?|(?:catch|except)\s*\(?\s*(?:const\s+)?)(?:\w+\s*(?:::|\.)\s*)*" + name + @"\b(?!\s*(?:::|\.))");
		System.Text.RegularExpressions.Regex derived = new System.Text.RegularExpressions.Regex(@"\b(?:class|struct)\s+(\w+)[^;{(:]*:(?!:)[^;{]*\b" + name + @"\b");
		foreach (string line in lines)
		{
			if (use.IsMatch(line))
			{
				return true;
			}
			System.Text.RegularExpressions.Match match = derived.Match(line);
			if (match.Success && IsExceptionType(match.Groups[1].Value, lines, seen))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// C++ throws values of any type; Python raises only BaseException objects. A thrown literal,
	/// string or number construction (C++ or already Python: "str(...)"), or variable of a fundamental or string type ("raise 5;") is wrapped:
	/// "raise Exception(5);". CatchThrownValue takes the value back out.
	/// </summary>
	public static void WrapThrownValue(ref string line)
	{
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(line, @"^(\s*raise\s+)(.+?)\s*;?\s*$");
		if (!match.Success)
		{
			return;
		}
		string value = match.Groups[2].Value;
		System.Text.RegularExpressions.Match call = System.Text.RegularExpressions.Regex.Match(value, @"^([\w:]+)\s*[({]");
		VariableEntry variable;
		if (TypeNames.GetExpressionType(value, false).Length > 0 || (call.Success && (TypeNames.IsPrimitive(call.Groups[1].Value) || System.Text.RegularExpressions.Regex.IsMatch(call.Groups[1].Value, "^(str|float|bool)$"))) || (Options.IdentifierValidator.IsValidIdentifier(value) && MemberRegistry.Current.TryGetVariable(value, out variable) && TypeNames.IsPrimitive(variable.TypeInfo.ClassType)))
		{
			line = match.Groups[1].Value + "Exception(" + value + ");";
		}
	}

	/// <summary>
	/// A catch of a fundamental or string type ("except int as e:") catches the Exception that
	/// WrapThrownValue made, and its body starts by taking the value out of it.
	/// </summary>
	public static void CatchThrownValue(ref string line, string typeName, string variableName, List<string> lines, int lineIndex)
	{
		if (!TypeNames.IsPrimitive(typeName))
		{
			return;
		}
		line = LineTools.GetIndent(line) + "except Exception" + (variableName != null ? " as " + variableName : "") + ":";
		ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
		int brace = lines.FindIndex(lineIndex + 1, l => l.Trim() == "{");
		if (variableName != null && brace > -1)
		{
			lines.Insert(brace + 1, LineTools.GetIndent(lines[brace]) + OutputFormat.IndentUnit + variableName + " = " + variableName + ".args[0];");
		}
	}

	/// <summary>
	/// The constructor written for a class without one, when all its instance fields are of
	/// fundamental or string types with literal initial values, or pointers (nullptr): "Point(int x = 0, int y = 0) :
	/// x(x), y(y)", so that aggregate initialization ("Point p = {1, 2};", "Point{1, 2}") can
	/// pass the field values in order. "" for other classes, which get "Name()".
	/// </summary>
	public static string AggregateConstructorHeader(string className, ClassDefinition owner)
	{
		List<string> parameters = new List<string>();
		List<string> initializers = new List<string>();
		foreach (string field in owner.InstanceFields)
		{
			System.Text.RegularExpressions.Match initializer = System.Text.RegularExpressions.Regex.Match(field, @"^this\.(\w+) = (-?\d+(?:\.\d*)?|""""|True|False|true|false|None);");
			string type;
			string templateArguments;
			string arraySuffix;
			if (!initializer.Success)
			{
				return "";
			}
			string name = initializer.Groups[1].Value;
			MemberRegistry.Current.GetMemberType(name, out type, out templateArguments, out arraySuffix);
			// A pointer field (None) becomes a pointer parameter defaulting to nullptr.
			bool pointer = MemberRegistry.Current.IsPointerMember(name);
			if (pointer != (initializer.Groups[2].Value == "None") || (!pointer && !TypeNames.IsPrimitive(type)) || templateArguments.Length > 0 || arraySuffix.Length > 0)
			{
				return "";
			}
			if (pointer)
			{
				parameters.Add(type + "* " + name + " = nullptr");
				initializers.Add(name + "(" + name + ")");
				continue;
			}
			string value = initializer.Groups[2].Value == "True" ? "true" : initializer.Groups[2].Value == "False" ? "false" : initializer.Groups[2].Value;
			parameters.Add(type + " " + name + " = " + value);
			initializers.Add(name + "(" + name + ")");
		}
		return className + "(" + string.Join(", ", parameters) + ") : " + string.Join(", ", initializers);
	}

	/// <summary>
	/// Parses the base clause ": public A, protected B" into bases (a struct inherits publicly by
	/// default) and removes it from the header; info keeps the clause as written. Private and
	/// protected inheritance and several bases are noted.
	/// </summary>
	public static void ParseBaseClasses(ref string line, bool isStruct, List<BaseClass> bases, out BaseClassInfo info)
	{
		int colon = LineTools.IndexOfCode(line, ":", 0, true, true);
		while (colon > -1 && colon + 1 < line.Length && line[colon + 1] == ':')
		{
			colon = LineTools.IndexOfCode(line, ":", colon + 2, true, true);
		}
		if (colon == -1)
		{
			info = new BaseClassInfo("");
			return;
		}
		string clause = line.Substring(colon + 1);
		string remainder = "";
		int brace = LineTools.IndexOfCode(clause, "{", 0, true, true);
		if (brace > -1)
		{
			remainder = " " + clause.Substring(brace);
			clause = clause.Substring(0, brace);
		}
		info = new BaseClassInfo(": " + clause.Trim());
		foreach (string part in LineTools.SplitOutsideBrackets(clause, ',', true))
		{
			string baseText = part.Trim();
			if (baseText.Length == 0)
			{
				continue;
			}
			string access = isStruct ? "public" : "private";
			bool changed = true;
			while (changed)
			{
				changed = false;
				foreach (string word in new[] { "public", "private", "protected", "virtual" })
				{
					if (LineClassifier.StartsWithWord(baseText, word))
					{
						if (word != "virtual")
						{
							access = word;
						}
						baseText = baseText.Substring(word.Length).Trim();
						changed = true;
					}
				}
			}
			if (baseText.StartsWith("std::"))
			{
				baseText = baseText.Substring(5);
			}
			string templateArguments = "";
			int angle = baseText.IndexOf('<');
			if (angle > -1)
			{
				templateArguments = baseText.Substring(angle).Trim();
				baseText = baseText.Substring(0, angle).Trim();
			}
			if (access == "private")
			{
				Notes.Add(ConversionNote.NoConceptOfPrivateInheritance);
			}
			else if (access == "protected")
			{
				Notes.Add(ConversionNote.NoConceptOfProtectedInheritance);
			}
			bases.Add(new BaseClass(baseText, templateArguments));
		}
		if (bases.Count > 1)
		{
			Notes.Add(ConversionNote.MultipleInheritance);
		}
		line = line.Substring(0, colon).TrimEnd() + remainder;
	}

	/// <summary>
	/// Removes "final" from a class header.
	/// </summary>
	public static void RemoveFinal(ref string line)
	{
		if (LineTools.IndexOfWord(line, "final", 0, true) > -1)
		{
			line = RemoveWord(line, "final");
		}
	}

	/// <summary>
	/// The definition of a static data member outside its class, "int Counter::count = 5;",
	/// becomes the assignment "Counter.count = 5;" to the class attribute.
	/// </summary>
	private static string ConvertStaticMemberDefinition(string code)
	{
		if (!code.EndsWith(";") || LineTools.IndexOfCode(code, "(", 0, true, true) > -1 && LineTools.IndexOfCode(code, "(", 0, true, true) < Math.Max(LineTools.IndexOfCode(code, "=", 0, true, true), 0))
		{
			return code;
		}
		int equals = LineTools.IndexOfCode(code, "=", 0, true, true);
		int brace = LineTools.IndexOfCode(code, "{", 0, true, true);
		string value;
		string declaration;
		if (equals > -1 && (brace == -1 || equals < brace))
		{
			declaration = code.Substring(0, equals).Trim();
			value = code.Substring(equals + 1).Trim().TrimEnd(';').Trim();
		}
		else if (brace > -1 && Parentheses.FindClosing(code, brace) > -1)
		{
			declaration = code.Substring(0, brace).Trim();
			value = code.Substring(brace + 1, Parentheses.FindClosing(code, brace) - brace - 1).Trim();
		}
		else if (equals == -1 && brace == -1)
		{
			// Without an initializer ("vector<int> Pool::items;") the class attribute keeps the
			// default value its declaration gave it, and the line is dropped.
			declaration = code.TrimEnd(';').Trim();
			value = "";
		}
		else
		{
			return code;
		}
		int space = declaration.LastIndexOfAny(new[] { ' ', '*', '&', '>' });
		string name = declaration.Substring(space + 1);
		int separator = name.LastIndexOf("::");
		if (space < 1 || separator < 1 || !Options.IdentifierValidator.IsValidIdentifier(name.Replace("::", "")))
		{
			return code;
		}
		return value.Length == 0 ? "" : name.Replace("::", ".") + " = " + value + ";";
	}

	private static bool IsInInactiveRegion(Stack<string> conditionalStack)
	{
		foreach (string entry in conditionalStack)
		{
			if (entry == InactiveRegion || entry == InactiveElseOfActiveRegion)
			{
				return true;
			}
		}
		return false;
	}

	private static ConversionNote CallingConventionNote(string convention)
	{
		switch (convention)
		{
		case "__cdecl":
		case "_cdecl":
			return ConversionNote.CDeclNotAvailable;
		case "__stdcall":
		case "_stdcall":
			return ConversionNote.StdcallNotAvailable;
		case "__fastcall":
		case "_fastcall":
			return ConversionNote.FastcallNotAvailable;
		case "CALLBACK":
			return ConversionNote.CallbackNotAvailable;
		case "WINAPI":
			return ConversionNote.WINAPINotAvailable;
		case "APIENTRY":
			return ConversionNote.APIENTRYNotAvailable;
		case "EXPORT":
			return ConversionNote.EXPORTNotAvailable;
		case "EXAPI":
			return ConversionNote.EXAPINotAvailable;
		case "__saveregs":
			return ConversionNote.SaveregsNotAvailable;
		case "__checkReturn":
			return ConversionNote.CheckReturnNotAvailable;
		case "__interrupt":
			return ConversionNote.InterruptModifer;
		case "__far":
			return ConversionNote.FarModifier;
		default:
			return ConversionNote.HugeVariables;
		}
	}

	/// <summary>
	/// Comments out a header together with its braced body, line by line.
	/// </summary>
	private static void CommentOutBody(ref string line, List<string> lines, int lineIndex)
	{
		line = Comments.CommentOut(line);
		if (line.IndexOf('{') > -1 && StringHelper.CountChar(lines[lineIndex], '{') == StringHelper.CountChar(lines[lineIndex], '}'))
		{
			return;
		}
		int close = BraceTools.FindClosingBrace(lines, lineIndex);
		for (int i = lineIndex + 1; i <= close && close > -1; i++)
		{
			if (lines[i].Trim().Length > 0 && lines[i] != "ignore")
			{
				lines[i] = Comments.CommentOut(lines[i]);
			}
		}
	}

	/// <summary>
	/// Index of the '{' that opens a body on a header line (after the parameter list), or -1.
	/// </summary>
	private static int FindBodyBrace(string code)
	{
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		int close = open > -1 ? Parentheses.FindClosing(code, open) : -1;
		int from = close > -1 ? close + 1 : 0;
		int brace = LineTools.IndexOfCode(code, "{", from, true, true);
		// An initializer list may hold braces of its own: "Point() : x{0}, y{0} { }".
		while (brace > -1)
		{
			char before = LineTools.PreviousNonSpaceChar(code, brace - 1);
			// A brace after '(' or ',' opens a braced argument: "v({1, 2})".
			if (!LineTools.IsWordCharacter(before) && before != '(' && before != ',' || Array.IndexOf(new[] { "const", "override", "noexcept", "final" }, IdentifierTools.WordBefore(code, brace - 1)) > -1)
			{
				return brace;
			}
			int skip = Parentheses.FindClosing(code, brace);
			if (skip == -1)
			{
				return -1;
			}
			brace = LineTools.IndexOfCode(code, "{", skip + 1, true, true);
		}
		return -1;
	}

	/// <summary>
	/// Line index of "Class::method(" with a body, outside the class, or -1.
	/// </summary>
	private static int FindOutOfClassDefinition(List<string> lines, string className, string methodName, int headerIndex)
	{
		string qualifiedName = className + "::" + (methodName.StartsWith("operator") ? "operator" : methodName);
		for (int i = 0; i < lines.Count; i++)
		{
			if (i == headerIndex)
			{
				continue;
			}
			string text = lines[i];
			if (text == "ignore" || text.IndexOf(qualifiedName, StringComparison.Ordinal) == -1)
			{
				continue;
			}
			string code = text.Trim();
			if (code.EndsWith(";") || code.StartsWith("//"))
			{
				continue;
			}
			if (LineClassifier.GetMethodName(RemoveClassQualifier(code, className)).Replace(" ", "") != methodName.Replace(" ", ""))
			{
				continue;
			}
			int next = CodeTools.NextCodeLine(lines, i + 1, true);
			if (FindBodyBrace(code) > -1 || code.EndsWith("{") || next > -1 && (lines[next].Trim().StartsWith("{") || lines[next].Trim().StartsWith(":")))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The #if/#ifdef directive of the innermost region around lines[lineIndex], or "".
	/// </summary>
	private static string EnclosingDirective(List<string> lines, int lineIndex)
	{
		Stack<string> regions = new Stack<string>();
		for (int i = 0; i < lineIndex; i++)
		{
			string text = lines[i].Trim();
			if (!text.StartsWith("#"))
			{
				continue;
			}
			text = "#" + text.Substring(1).TrimStart();
			if (LineClassifier.StartsWithWord(text, "#if") || LineClassifier.StartsWithWord(text, "#ifdef") || LineClassifier.StartsWithWord(text, "#ifndef"))
			{
				regions.Push(text);
			}
			else if (LineClassifier.StartsWithWord(text, "#endif") && regions.Count > 0)
			{
				regions.Pop();
			}
		}
		return regions.Count > 0 ? regions.Peek() : "";
	}

	private static string RemoveClassQualifier(string code, string className)
	{
		int position = code.IndexOf(className + "::", StringComparison.Ordinal);
		while (position > 0 && (LineTools.IsWordCharacter(code[position - 1]) || code[position - 1] == ':'))
		{
			position = code.IndexOf(className + "::", position + 1, StringComparison.Ordinal);
		}
		if (position == -1)
		{
			return code;
		}
		return code.Substring(0, position) + code.Substring(position + className.Length + 2);
	}

	/// <summary>
	/// Reads the fields and methods of className (and of its bases, when they are defined in the
	/// file) from the class body, for QualifyMembers and QualifyStaticMembers.
	/// </summary>
	private static void ReadClassMembers(string className, List<string> lines, int lineIndex)
	{
		if (className == memberClassName)
		{
			return;
		}
		memberClassName = className;
		instanceMembers.Clear();
		staticMembers.Clear();
		if (className.Length == 0)
		{
			return;
		}
		ReadMembersOf(className, lines, lineIndex, 0);
	}

	private static void ReadMembersOf(string className, List<string> lines, int lineIndex, int depth)
	{
		int header = FindClassHeader(lines, className, lineIndex);
		if (header == -1 || depth > 5)
		{
			return;
		}
		int bodyClose = BraceTools.FindClosingBrace(lines, header);
		if (bodyClose == -1)
		{
			return;
		}
		string headerText = lines[header];
		int level = 0;
		for (int i = header; i <= bodyClose; i++)
		{
			string code = LineClassifier.CodeBeforeComment(lines[i]).Trim();
			int levelBefore = level;
			foreach (char c in code)
			{
				if (c == '{')
				{
					level++;
				}
				else if (c == '}')
				{
					level--;
				}
			}
			// Members are the declarations directly in the class body (level 1 before the line).
			if (i == header || levelBefore != 1 || code.Length == 0 || code.StartsWith("#") || code == "{" || code == "}")
			{
				continue;
			}
			string access;
			if (LineClassifier.IsAccessSpecifier(code, out access) || LineClassifier.StartsWithWord(code, "friend") || LineClassifier.StartsWithWord(code, "using") || LineClassifier.StartsWithWord(code, "typedef"))
			{
				continue;
			}
			bool isStatic = LineClassifier.StartsWithWord(code, "static") || code.Contains(" static ");
			foreach (string name in DeclaredNames(code, className))
			{
				if (isStatic)
				{
					staticMembers.Add(name);
				}
				else
				{
					instanceMembers.Add(name);
				}
			}
		}
		int colon = LineTools.IndexOfCode(headerText, ":", 0, true, true);
		while (colon > -1 && colon + 1 < headerText.Length && headerText[colon + 1] == ':')
		{
			colon = LineTools.IndexOfCode(headerText, ":", colon + 2, true, true);
		}
		if (colon > -1)
		{
			string clause = headerText.Substring(colon + 1);
			int brace = clause.IndexOf('{');
			if (brace > -1)
			{
				clause = clause.Substring(0, brace);
			}
			foreach (string part in LineTools.SplitOutsideBrackets(clause, ',', true))
			{
				string baseName = IdentifierTools.LastWord(part.Trim().Split('<')[0], -1);
				if (baseName.Length > 0 && baseName != className)
				{
					HashSet<string> ownStatic = new HashSet<string>(staticMembers);
					ReadMembersOf(baseName, lines, lineIndex, depth + 1);
					// Static members of a base are reached through the base, not this class.
					foreach (string name in new List<string>(staticMembers))
					{
						if (!ownStatic.Contains(name))
						{
							staticMembers.Remove(name);
						}
					}
				}
			}
		}
	}

	private static int FindClassHeader(List<string> lines, string className, int lineIndex)
	{
		int found = -1;
		for (int i = 0; i < lines.Count; i++)
		{
			string code = lines[i].Trim();
			foreach (string keyword in new[] { "class", "struct" })
			{
				int keywordIndex = LineTools.IndexOfWord(code, keyword, 0, true);
				if (keywordIndex == -1 || code.EndsWith(";") || (keywordIndex > 0 && !code.StartsWith("template") && !code.StartsWith("typedef") && !Options.IdentifierValidator.IsValidIdentifier(code.Substring(0, keywordIndex).Replace(" ", ""))))
				{
					continue;
				}
				int nameIndex = LineTools.IndexOfWord(code, className, keywordIndex + keyword.Length, true);
				if (nameIndex == -1 || code.Substring(keywordIndex + keyword.Length, nameIndex - keywordIndex - keyword.Length).IndexOfAny(new[] { ':', '{', '(' }) > -1)
				{
					continue;
				}
				// The nearest header before the current line wins, as nested classes may repeat names.
				if (found == -1 || i <= lineIndex)
				{
					found = i;
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Names declared by a member line: the method name of a header, or the names of a field
	/// declaration ("int x, y;" gives x and y).
	/// </summary>
	private static List<string> DeclaredNames(string code, string className)
	{
		List<string> names = new List<string>();
		if (LineClassifier.StartsWithWord(code, "class") || LineClassifier.StartsWithWord(code, "struct") || LineClassifier.StartsWithWord(code, "enum") || LineClassifier.StartsWithWord(code, "union"))
		{
			return names;
		}
		int open = LineTools.IndexOfCode(code, "(", 0, true, true);
		int equals = LineTools.IndexOfCode(code, "=", 0, true, true);
		int brace = LineTools.IndexOfCode(code, "{", 0, true, true);
		if (open > -1 && (equals == -1 || open < equals) && (brace == -1 || open < brace))
		{
			string name = LineClassifier.GetMethodName(code);
			if (name.Length > 0 && name != className && !name.StartsWith("~") && !name.StartsWith("operator") && Options.IdentifierValidator.IsValidIdentifier(name))
			{
				names.Add(name);
			}
			return names;
		}
		string declaration = code.TrimEnd(';');
		string[] declarators = LineTools.SplitOutsideBrackets(declaration, ',', true);
		for (int i = 0; i < declarators.Length; i++)
		{
			string declarator = declarators[i].Trim();
			int stop = LineTools.IndexOfCode(declarator, "=", 0, true, true);
			int initializer = LineTools.IndexOfCode(declarator, "{", 0, true, true);
			if (initializer > -1 && (stop == -1 || initializer < stop))
			{
				stop = initializer;
			}
			int bracket = LineTools.IndexOfCode(declarator, "[", 0, true, true);
			if (bracket > -1 && (stop == -1 || bracket < stop))
			{
				stop = bracket;
			}
			int colon = LineTools.IndexOfCode(declarator, ":", 0, true, true);
			if (colon > -1 && (stop == -1 || colon < stop) && !declarator.Contains("::"))
			{
				stop = colon;
			}
			if (stop > -1)
			{
				declarator = declarator.Substring(0, stop).Trim();
			}
			string name = IdentifierTools.LastWord(declarator, -1);
			// The first declarator has its type in front; a name alone there is no declaration.
			if (name.Length > 0 && (i > 0 || declarator.Length > name.Length))
			{
				names.Add(name);
			}
		}
		return names;
	}

	private static bool IsMemberScopeCurrent()
	{
		if (memberClassName.Length == 0)
		{
			return false;
		}
		return TypeScope.Current.CurrentClassName() == memberClassName;
	}

	/// <summary>
	/// Name declared by a declaration line: "x" in "x = 5" (after conversion) or "int x = 5".
	/// </summary>
	private static string DeclaredName(string line)
	{
		string code = line.Trim();
		int equals = LineTools.IndexOfCode(code, "=", 0, true, true);
		string declared = equals > -1 ? code.Substring(0, equals) : code.TrimEnd(';');
		int colon = LineTools.IndexOfCode(declared, ":", 0, true, true);
		if (colon > -1)
		{
			declared = declared.Substring(0, colon);
		}
		return IdentifierTools.LastWord(declared, -1);
	}

	private static string QualifyNames(string line, HashSet<string> names, string qualifier, bool isDeclaration)
	{
		StringBuilder result = new StringBuilder();
		int declaredEnd = -1;
		if (isDeclaration)
		{
			int equals = LineTools.IndexOfCode(line, "=", 0, true, true);
			declaredEnd = equals > -1 ? equals : line.Length;
		}
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				int end = LineClassifier.SkipLiteral(line, i);
				result.Append(line, i, end - i + 1);
				i = end;
				continue;
			}
			if (LineTools.IsWordCharacter(c) && (i == 0 || !LineTools.IsWordCharacter(line[i - 1])))
			{
				int end = i;
				while (end < line.Length && LineTools.IsWordCharacter(line[end]))
				{
					end++;
				}
				string word = line.Substring(i, end - i);
				char before = LineTools.PreviousNonSpaceChar(line, i - 1);
				bool isQualified = before == '.' || (i >= 2 && line.Substring(i - 2, 2) == "->") || (i >= 2 && line.Substring(i - 2, 2) == "::");
				bool isScopeName = end + 1 < line.Length && line[end] == ':' && line[end + 1] == ':';
				bool isKeywordArgument = LineTools.NextNonSpaceChar(line, end) == '=' && before == ',' || LineTools.NextNonSpaceChar(line, end) == '=' && before == '(' && !isDeclaration;
				if (names.Contains(word) && !localNames.Contains(word) && !isQualified && !isScopeName && !char.IsDigit(c) && i >= declaredEnd && !isKeywordArgument)
				{
					result.Append(qualifier + ".");
				}
				result.Append(word);
				i = end - 1;
				continue;
			}
			result.Append(c);
		}
		return result.ToString();
	}

	private static string ConvertToType(string type, string operand)
	{
		string name = NormalizeSpaces(type.Replace("std::", "").Trim());
		bool isCharLiteral = (operand.StartsWith("'") && operand.EndsWith("'")) || TypeNameConversion.IsCharacterCall(operand);
		if (Array.IndexOf(NumericTypes, name) > -1)
		{
			return isCharLiteral ? "ord(" + operand + ")" : "int(" + operand + ")";
		}
		if (Array.IndexOf(FloatTypes, name) > -1)
		{
			return "float(" + operand + ")";
		}
		if (name == "char" || name == "wchar_t" || name == "signed char")
		{
			return isCharLiteral ? operand : "chr(" + operand + ")";
		}
		if (name == "bool")
		{
			return "bool(" + operand + ")";
		}
		if (name == "string" || name == "wstring")
		{
			return "str(" + operand + ")";
		}
		if (name == "void")
		{
			return operand;
		}
		return "(" + operand + ")";
	}

	private static bool IsBasicType(string type)
	{
		string name = NormalizeSpaces(type.Replace("std::", "").Trim());
		return Array.IndexOf(NumericTypes, name) > -1 || Array.IndexOf(FloatTypes, name) > -1 || name == "char" || name == "bool" || name == "wchar_t" || name == "signed char";
	}

	private static string DefaultValue(string type)
	{
		string name = NormalizeSpaces(type.Replace("std::", "").Trim());
		if (Array.IndexOf(NumericTypes, name) > -1)
		{
			return "0";
		}
		if (Array.IndexOf(FloatTypes, name) > -1)
		{
			return "0.0";
		}
		if (name == "bool")
		{
			return "False";
		}
		if (name == "char" || name == "wchar_t" || name == "string")
		{
			return name == "string" ? "\"\"" : "'\\0'";
		}
		return "None";
	}

	/// <summary>
	/// "unsigned int", "long long": a space that continues a basic type name after new.
	/// </summary>
	private static bool IsTypeContinuation(string line, int space)
	{
		string before = IdentifierTools.LastWord(line.Substring(0, space), -1);
		return before == "unsigned" || before == "signed" || before == "long" || before == "short";
	}

	private static bool IsAssignable(string target)
	{
		if (target.Length == 0 || target.IndexOfAny(new[] { ' ', '+', '-', '=', ',', ';', '(' }) > -1 && !target.EndsWith("]") && !target.Contains("->") && !target.Contains("."))
		{
			return false;
		}
		foreach (char c in target)
		{
			if (!LineTools.IsWordCharacter(c) && ".[]->*:()".IndexOf(c) == -1)
			{
				return false;
			}
		}
		return LineTools.IsWordCharacter(target[0]) || target[0] == '*' || target[0] == '(';
	}

	private static string ReplaceOperator(string line, string symbol, string word)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				int end = LineClassifier.SkipLiteral(line, i);
				result.Append(line, i, end - i + 1);
				i = end;
				continue;
			}
			if (string.CompareOrdinal(line, i, symbol, 0, symbol.Length) == 0)
			{
				while (result.Length > 0 && char.IsWhiteSpace(result[result.Length - 1]))
				{
					result.Length--;
				}
				result.Append(" " + word + " ");
				i += symbol.Length - 1;
				while (i + 1 < line.Length && char.IsWhiteSpace(line[i + 1]))
				{
					i++;
				}
				continue;
			}
			result.Append(c);
		}
		return result.ToString();
	}

	private static int FindTernaryQuestion(string line)
	{
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				i = LineClassifier.SkipLiteral(line, i);
				continue;
			}
			if (c == '?')
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The colon that closes the conditional whose '?' is at question, or -1.
	/// </summary>
	private static int FindTernaryColon(string line, int question)
	{
		int colon = ScanConditional(line, question, false);
		return colon < line.Length && line[colon] == ':' ? colon : -1;
	}

	/// <summary>
	/// Start of the condition of a conditional operator: after an unmatched '(' or '[', a ',' or
	/// an assignment at the same depth, "return", "else", "if", "elif" or "while", "&lt;&lt;", or
	/// the indent.
	/// </summary>
	private static int ExpressionStart(string line, int question)
	{
		int depth = 0;
		for (int i = question - 1; i >= 0; i--)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				int open = line.LastIndexOf(c, Math.Max(i - 1, 0));
				i = open > -1 ? open : i;
				continue;
			}
			if (c == ')' || c == ']')
			{
				depth++;
			}
			else if (c == '(' || c == '[')
			{
				if (depth == 0)
				{
					return i + 1;
				}
				depth--;
			}
			else if (depth == 0)
			{
				if (c == ',' || c == ';' || c == '{')
				{
					return i + 1;
				}
				if (c == '=' && (i == 0 || "=!<>+-*/%&|^".IndexOf(line[i - 1]) == -1) && (i + 1 >= line.Length || line[i + 1] != '='))
				{
					return i + 1;
				}
				if (c == '=' && i > 0 && "+-*/%&|^".IndexOf(line[i - 1]) > -1 && (i < 2 || line[i - 2] != line[i - 1]))
				{
					return i + 1;
				}
				if (c == '<' && i > 0 && line[i - 1] == '<')
				{
					return i + 1;
				}
				// The "=>" of a lambda written "(a, b) => c ? a : b" ends its parameters.
				if (c == '>' && i > 0 && line[i - 1] == '=' && (i < 2 || line[i - 2] != '<'))
				{
					return i + 1;
				}
				// "return c ? a : b", and the else part of a conditional converted before.
				if (LineTools.IsWordCharacter(c) && (i + 1 >= line.Length || !LineTools.IsWordCharacter(line[i + 1])) && Array.IndexOf(new[] { "return", "else", "if", "elif", "while" }, IdentifierTools.WordBefore(line, i)) > -1)
				{
					return i + 1;
				}
			}
		}
		return line.Length - line.TrimStart().Length;
	}

	/// <summary>
	/// Scans from after the '?' or ':' at start to the first colon at the same depth that no
	/// nested conditional owns (not part of "::"), an unmatched closing bracket or, with
	/// stopAtSeparators, a ',', ';' or "&lt;&lt;" at the same depth; the end of the line otherwise.
	/// From the colon with stopAtSeparators, that is the end (exclusive) of the false branch.
	/// </summary>
	private static int ScanConditional(string line, int start, bool stopAtSeparators)
	{
		int depth = 0;
		int nested = 0;
		for (int i = start + 1; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				i = LineClassifier.SkipLiteral(line, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{')
			{
				depth++;
			}
			else if (c == ')' || c == ']' || c == '}')
			{
				if (depth == 0)
				{
					return i;
				}
				depth--;
			}
			else if (stopAtSeparators && depth == 0 && (c == ',' || c == ';' || c == '<' && i + 1 < line.Length && line[i + 1] == '<'))
			{
				return i;
			}
			else if (depth == 0 && c == '?')
			{
				nested++;
			}
			// A colon that no nested conditional owns ends an if, elif or while header.
			else if (depth == 0 && c == ':' && !(i + 1 < line.Length && line[i + 1] == ':') && line[i - 1] != ':')
			{
				if (nested == 0)
				{
					return i;
				}
				nested--;
			}
		}
		return line.Length;
	}

	/// <summary>
	/// Splits the items of a stream chain on the top-level "&lt;&lt;" (or "&gt;&gt;" with '&gt;');
	/// null when the chain does not start with the operator.
	/// </summary>
	private static List<string> SplitOnShift(string chain, char shift)
	{
		List<string> items = new List<string>();
		int depth = 0;
		int start = -1;
		for (int i = 0; i < chain.Length; i++)
		{
			char c = chain[i];
			if (c == '"' || c == '\'')
			{
				i = LineClassifier.SkipLiteral(chain, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{')
			{
				depth++;
			}
			else if (c == ')' || c == ']' || c == '}')
			{
				depth--;
			}
			else if (depth == 0 && c == shift && i + 1 < chain.Length && chain[i + 1] == shift)
			{
				if (start > -1)
				{
					items.Add(chain.Substring(start, i - start));
				}
				else if (chain.Substring(0, i).Trim().Length > 0)
				{
					return null;
				}
				start = i + 2;
				i++;
			}
		}
		if (start == -1)
		{
			return null;
		}
		items.Add(chain.Substring(start));
		return items;
	}

	/// <summary>
	/// The output manipulators that print has no counterpart for; note receives the note that
	/// tells about each.
	/// </summary>
	private static bool IsUnsupportedOutputManipulator(string name, out ConversionNote note)
	{
		switch (name)
		{
		case "flush":
			note = ConversionNote.CoutFlush;
			return true;
		case "boolalpha":
			note = ConversionNote.CoutBoolAlpha;
			return true;
		case "noboolalpha":
			note = ConversionNote.CoutNoBoolAlpha;
			return true;
		case "showbase":
			note = ConversionNote.CoutShowBase;
			return true;
		case "noshowbase":
			note = ConversionNote.CoutNoShowBase;
			return true;
		case "showpoint":
			note = ConversionNote.CoutShowPoint;
			return true;
		case "noshowpoint":
			note = ConversionNote.CoutNoShowPoint;
			return true;
		case "showpos":
			note = ConversionNote.CoutShowPos;
			return true;
		case "noshowpos":
			note = ConversionNote.CoutNoShowPos;
			return true;
		case "unitbuf":
			note = ConversionNote.CoutUnitBuf;
			return true;
		case "nounitbuf":
			note = ConversionNote.CoutNoUnitBuf;
			return true;
		case "uppercase":
			note = ConversionNote.CoutUppercase;
			return true;
		case "nouppercase":
			note = ConversionNote.CoutNoUppercase;
			return true;
		case "internal":
			note = ConversionNote.CoutInternal;
			return true;
		case "hex":
		case "oct":
		case "dec":
			note = ConversionNote.CoutSetBase;
			return true;
		}
		if (name.StartsWith("setfill("))
		{
			note = ConversionNote.CoutSetFill;
			return true;
		}
		if (name.StartsWith("setbase("))
		{
			note = ConversionNote.CoutSetBase;
			return true;
		}
		note = ConversionNote.CoutFlush;
		return false;
	}

	/// <summary>
	/// The input manipulators that change how cin reads (number base, bool words), which input()
	/// does not do.
	/// </summary>
	private static bool IsUnsupportedInputManipulator(string name, out ConversionNote note)
	{
		switch (name)
		{
		case "hex":
			note = ConversionNote.CinHex;
			return true;
		case "oct":
			note = ConversionNote.CinOct;
			return true;
		case "boolalpha":
			note = ConversionNote.CinBoolAlpha;
			return true;
		case "noboolalpha":
			note = ConversionNote.CinNoBoolAlpha;
			return true;
		}
		note = ConversionNote.CinHex;
		return false;
	}

	private static string StripStd(string name)
	{
		return name.StartsWith("std::") ? name.Substring(5).TrimStart() : name;
	}

	private static bool IsAssignmentOperatorBefore(string line, int position)
	{
		int i = position - 1;
		while (i >= 0 && char.IsWhiteSpace(line[i]))
		{
			i--;
		}
		return i > 0 && line[i] == '=' || i > 0 && (line[i] == '+' || line[i] == '-') && line[i - 1] == line[i];
	}

	/// <summary>
	/// Wraps the operand just written before " - " in ord(): "c - " becomes "ord(c) - ".
	/// </summary>
	private static void WrapPreviousOperandInOrd(StringBuilder result)
	{
		string text = result.ToString();
		int minus = text.LastIndexOf('-');
		if (minus <= 0)
		{
			return;
		}
		int end = minus - 1;
		while (end >= 0 && char.IsWhiteSpace(text[end]))
		{
			end--;
		}
		int start = end;
		while (start >= 0 && (LineTools.IsWordCharacter(text[start]) || text[start] == '.' || text[start] == ']' || text[start] == '['))
		{
			start--;
		}
		string operand = text.Substring(start + 1, end - start);
		if (operand.Length == 0 || char.IsDigit(operand[0]) || operand.StartsWith("ord("))
		{
			return;
		}
		result.Length = start + 1;
		result.Append("ord(" + operand + ")" + text.Substring(end + 1));
	}

	/// <summary>
	/// Last index of the operand that starts at start: an identifier with member access, calls and
	/// subscripts, a literal, or a parenthesised expression.
	/// </summary>
	private static int EndOfOperand(string line, int start)
	{
		char first = line[start];
		if (first == '(')
		{
			return Parentheses.FindClosing(line, start);
		}
		if (first == '"' || first == '\'')
		{
			return LineClassifier.SkipLiteral(line, start);
		}
		if (first == '-' || first == '+')
		{
			int next = IndexOfNonSpace(line, start + 1);
			return next == -1 ? -1 : EndOfOperand(line, next);
		}
		int i = start;
		while (i < line.Length)
		{
			char c = line[i];
			if (LineTools.IsWordCharacter(c) || c == '.' && !(i + 1 < line.Length && line[i + 1] == '.'))
			{
				i++;
			}
			else if (c == '(' || c == '[')
			{
				int close = Parentheses.FindClosing(line, i);
				if (close == -1)
				{
					return -1;
				}
				i = close + 1;
			}
			else if (c == '-' && i + 1 < line.Length && line[i + 1] == '>')
			{
				i += 2;
			}
			else
			{
				break;
			}
		}
		return i - 1;
	}

	private static string LastSegment(string qualifiedName)
	{
		int separator = qualifiedName.LastIndexOf("::");
		return separator == -1 ? qualifiedName : qualifiedName.Substring(separator + 2);
	}

	private static int IndexOfNonSpace(string text, int start)
	{
		for (int i = Math.Max(start, 0); i < text.Length; i++)
		{
			if (!char.IsWhiteSpace(text[i]))
			{
				return i;
			}
		}
		return -1;
	}

	private static string NormalizeSpaces(string text)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				int end = LineClassifier.SkipLiteral(text, i);
				result.Append(text, i, end - i + 1);
				i = end;
				continue;
			}
			if (char.IsWhiteSpace(c))
			{
				if (result.Length > 0 && result[result.Length - 1] != ' ')
				{
					result.Append(' ');
				}
				continue;
			}
			result.Append(c);
		}
		return result.ToString().Trim();
	}

	private static string ReplaceInCode(string text, string value, string replacement)
	{
		int index = 0;
		while ((index = LineTools.IndexOfCode(text, value, index, true, true)) > -1)
		{
			text = text.Substring(0, index) + replacement + text.Substring(index + value.Length);
			index += replacement.Length;
		}
		return text;
	}

	/// <summary>
	/// Removes every whole-word occurrence of word together with one following space.
	/// </summary>
	private static string RemoveWord(string text, string word)
	{
		int index;
		while ((index = LineTools.IndexOfWord(text, word, 0, true)) > -1)
		{
			int end = index + word.Length;
			if (end < text.Length && text[end] == ' ')
			{
				end++;
			}
			else if (index > 0 && text[index - 1] == ' ')
			{
				index--;
			}
			text = text.Substring(0, index) + text.Substring(end);
		}
		return text;
	}
}
