using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// Whole-text preparation of the C++ source before the scan and conversion passes.
    /// </summary>
    internal static class Preprocessor
    {
        /// <summary>
        /// Starts a conversion: with startNewConversion the state left by the previous conversion is
        /// cleared. Lines continued with a backslash are joined, block comments become line comments,
        /// static locals are moved out of their functions (MoveStaticLocals), names that are Python
        /// keywords are renamed, the #define macros found outside any preprocessor conditional go
        /// into the symbol table, which the context's filter then replaces, and hasDeclarations is
        /// set when the file declares variables at file scope.
        /// </summary>
        public static string Prepare(string source, out int lineCount, bool startNewConversion, bool isFullConversion, string sourcePath, string targetPath, ref bool hasDeclarations, object reserved, ConversionContext context, SymbolTable symbols)
        {
            if (startNewConversion)
            {
                App.CancelRequested = false;
                GlobalScope.Reset();
                ImplementationTools.Clear();
                HelperClasses.ClearAll();
                TypeCollector.Reset();
                LocalVariables.Clear();
                SourcePreparation.Reset();
                MacroExpander.Reset();
                clsCommonUtility.Reset();
                HelperCode.Reset();
                FunctionPointerClasses.Current.Clear();
                MemberRegistry.Current.Reset();
            }

            List<string> lines = JoinContinuedLines(new List<string>(LineTools.SplitLines(source)));
            lines = BlockCommentsToLineComments(lines);
            lineCount = lines.Count;
            lines = MoveStaticLocals(lines);
            lines = RenameKeywordNames(lines);

            int conditionalDepth = 0;
            int braceDepth = 0;
            // The depths of the namespace bodies open: a variable declared right in one is file-scope data too.
            Stack<int> namespaceDepths = new Stack<int>();
            bool namespaceHeader = false;

            foreach (string line in lines)
            {
                string trimmed = line.Trim();

                if (trimmed.StartsWith("#"))
                {
                    string directive = trimmed.Substring(1).TrimStart();

                    if (directive.StartsWith("if"))
                        conditionalDepth++;
                    else if (directive.StartsWith("endif") && conditionalDepth > 0)
                        conditionalDepth--;
                    else if (conditionalDepth == 0)
                        symbols.Define(trimmed);

                    continue;
                }

                if ((braceDepth == 0 || (namespaceDepths.Count > 0 && braceDepth == namespaceDepths.Peek())) && IsFileScopeVariable(trimmed))
                    hasDeclarations = true;

                namespaceHeader |= Regex.IsMatch(trimmed, @"^(inline\s+)?namespace\b[^;=]*$");
                if (namespaceHeader && LineTools.CountInCode(line, '{') > 0)
                {
                    namespaceDepths.Push(braceDepth + 1);
                    namespaceHeader = false;
                }

                braceDepth += LineTools.CountInCode(line, '{') - LineTools.CountInCode(line, '}');
                while (namespaceDepths.Count > 0 && braceDepth < namespaceDepths.Peek())
                    namespaceDepths.Pop();
            }

            context.Macros = symbols;

            return string.Join("\r\n", lines);
        }

        /// <summary>
        /// Puts the braces that open or close a block on lines of their own, as the passes expect:
        /// "if (x) {" becomes "if (x)" and "{", and "} else {" becomes "}", "else" and "{". A block
        /// that opens and closes on one line, such as an initializer list, is left alone. The init
        /// statement of "if (init; cond)" and "switch (init; expr)" goes on a line of its own before
        /// it, and the braces of a bare block are dropped.
        /// </summary>
        public static string Process(string source, bool separateBraces, string sourcePath)
        {
            if (!separateBraces)
                return source;

            List<string> lines = new List<string>();
            List<string[]> findIterators = new List<string[]>();

            foreach (string rawLine in LineTools.SplitLines(source))
            {
                string line = rawLine.TrimEnd('\r');
                string indent = LineTools.GetIndent(line);
                string code = line.Trim();

                if (code.StartsWith("#") || code.StartsWith("//"))
                {
                    lines.Add(line);
                    continue;
                }

                if (code.Length > 1 && code.StartsWith("}") && !code.StartsWith("};") && !code.StartsWith("})") && !IsDoWhileTail(code))
                {
                    lines.Add(indent + "}");
                    code = code.Substring(1).Trim();
                }

                // C++17 "if (init; cond)" and "switch (init; expr)": the init statement goes on a
                // line of its own before the if or switch (Python has no block scope anyway).
                Match initHeader = Regex.Match(code, @"^(if|switch)\s*\(");
                int headerClose = initHeader.Success ? Parentheses.FindClosing(code, initHeader.Length - 1) : -1;
                int initEnd = headerClose > 0 ? LineTools.IndexOfCode(code.Substring(0, headerClose), ";", initHeader.Length, true, true) : -1;
                string init = initEnd > 0 ? code.Substring(initHeader.Length, initEnd - initHeader.Length) : "";
                if (initEnd > 0 && LineTools.CountInCode(init, '(') == LineTools.CountInCode(init, ')') && LineTools.CountInCode(init, '{') == LineTools.CountInCode(init, '}'))
                {
                    code = initHeader.Groups[1].Value + " (" + code.Substring(initEnd + 1).TrimStart();
                    // "if (auto it = m.find(k); it != m.end())": the iterator lives only in this if,
                    // so the test becomes "m.find(k) != m.end()" (a membership test) and its uses
                    // "it->second" and "it->first" become "m[k]" and "k" (see ReplaceFindIterators).
                    Match find = Regex.Match(init.Trim(), @"^(?:const\s+)?(?:auto|[\w:]*iterator)\s*&?\s*(\w+)\s*=\s*([\w.]+)\s*(?:\.|->)\s*find\s*\(\s*([\w.]+|""[^""\\]*"")\s*\)$");
                    Match test = find.Success ? Regex.Match(code, @"^if \(\s*" + find.Groups[1].Value + @"\s*([!=])=\s*" + Regex.Escape(find.Groups[2].Value) + @"\s*(?:\.|->)\s*end\s*\(\s*\)\s*\)") : Match.Empty;
                    if (test.Success)
                    {
                        string map = find.Groups[2].Value;
                        code = "if (" + map + ".find(" + find.Groups[3].Value + ") " + test.Groups[1].Value + "= " + map + ".end())" + code.Substring(test.Length);
                        findIterators.Add(new string[] { lines.Count.ToString(), find.Groups[1].Value, map, find.Groups[3].Value, indent + init.Trim() + ";" });
                    }
                    else
                        lines.Add(indent + init.Trim() + ";");
                }

                int brace = LineTools.IndexOfCode(code, "{", 0, true, true);

                if (code.Length > 1 && brace > 0 && brace == code.Length - 1 && Parentheses.FindClosing(code, brace) == -1 && (!IsValueBrace(code.Substring(0, brace).TrimEnd()) || IsLambdaHeader(code.Substring(0, brace).TrimEnd())))
                {
                    lines.Add(indent + code.Substring(0, brace).TrimEnd());
                    lines.Add(indent + "{");
                }
                else if (code.Length > 0 || line.Trim().Length == 0)
                    lines.Add(code.Length > 0 ? indent + code : line);
            }

            for (int i = findIterators.Count - 1; i >= 0; i--)
                ReplaceFindIterators(lines, findIterators[i]);

            return string.Join("\r\n", DropBareBlockBraces(lines));
        }

        /// <summary>
        /// In the if at lines[found[0]] (with its else branches), the iterator found[1] from
        /// "found[2].find(found[3])": "it->second" becomes "m[k]", "it->first" "k" and "m.erase(it)" "m.erase(k)". Where the
        /// iterator has any other use, its declaration found[4] is put back before the if instead.
        /// </summary>
        private static void ReplaceFindIterators(List<string> lines, string[] found)
        {
            int start = int.Parse(found[0]);
            string name = found[1];
            List<string> replaced = new List<string>();
            int depth = 0;
            bool clean = true;

            for (int i = start; i < lines.Count; i++)
            {
                string code = CodeText(lines[i]).Trim();
                string line = Regex.Replace(lines[i], @"\b" + name + @"\s*->\s*second\b", found[2] + "[" + found[3] + "]");
                line = Regex.Replace(line, @"\b" + name + @"\s*->\s*first\b", found[3]);
                line = Regex.Replace(line, @"(?<=\b" + Regex.Escape(found[2]) + @"\s*\.\s*erase\s*\(\s*)" + name + @"(?=\s*\))", found[3]);
                clean &= LineTools.IndexOfWord(line, name, 0, true) == -1;
                replaced.Add(line);
                depth += LineTools.CountInCode(code, '{') - LineTools.CountInCode(code, '}');

                if (depth > 0 || !(code.EndsWith(";") || code.EndsWith("}")))
                    continue;

                int next = CodeTools.NextCodeLine(lines, i + 1, true);
                if (next < 0 || !Regex.IsMatch(CodeText(lines[next]).Trim(), @"^else\b"))
                    break;
            }

            if (clean)
            {
                lines.RemoveRange(start, replaced.Count);
                lines.InsertRange(start, replaced);
            }
            else
                lines.Insert(start, found[4]);
        }

        /// <summary>
        /// A bare nested block ("{" after a statement or another brace) only scopes its locals, which
        /// Python does not do: its braces are dropped so its statements stay at the enclosing level.
        /// </summary>
        private static List<string> DropBareBlockBraces(List<string> lines)
        {
            List<string> result = new List<string>();
            Stack<bool> open = new Stack<bool>();
            string previous = "";

            foreach (string line in lines)
            {
                string code = CodeText(line).Trim();

                if (code == "{" && (previous.EndsWith(";") || previous.EndsWith("{") || previous.EndsWith("}")))
                {
                    open.Push(true);
                    continue;
                }

                if (code == "}" && open.Count > 0 && open.Peek())
                {
                    open.Pop();
                    previous = "}";
                    continue;
                }

                for (int n = LineTools.CountInCode(code, '{') - LineTools.CountInCode(code, '}'); n != 0; n += n > 0 ? -1 : 1)
                {
                    if (n > 0)
                        open.Push(false);
                    else if (open.Count > 0)
                        open.Pop();
                }

                result.Add(line);
                if (code.Length > 0 && !code.StartsWith("#"))
                    previous = code;
            }

            return result;
        }

        /// <summary>
        /// A brace that starts a value, such as an initializer list or a lambda body, stays where
        /// it is.
        /// </summary>
        private static bool IsValueBrace(string beforeBrace)
        {
            return beforeBrace.EndsWith("=") || beforeBrace.EndsWith(",") || beforeBrace.EndsWith("(") || beforeBrace.EndsWith("return") || LineTools.IndexOfCode(beforeBrace, "](", 0, true, true) > -1 || LineTools.IndexOfCode(beforeBrace, "] (", 0, true, true) > -1;
        }

        /// <summary>
        /// A lambda's parameter list (with any specifiers or trailing return type) that ends the
        /// line: its body brace goes on a line of its own, where ConvertLambdas looks for it.
        /// </summary>
        private static bool IsLambdaHeader(string beforeBrace)
        {
            return Regex.IsMatch(beforeBrace, @"\]\s*\([^()]*\)\s*(mutable\s*|constexpr\s*|noexcept\s*)*(->\s*[\w:<>, ]+)?$");
        }

        private static bool IsDoWhileTail(string code)
        {
            return IdentifierTools.FirstWord(code.Substring(1), 0) == "while";
        }

        private static List<string> JoinContinuedLines(List<string> lines)
        {
            List<string> joined = new List<string>();

            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].TrimEnd('\r');

                while (line.EndsWith("\\") && i + 1 < lines.Count)
                {
                    i++;
                    line = line.Substring(0, line.Length - 1).TrimEnd() + " " + lines[i].TrimEnd('\r').Trim();
                }

                joined.Add(line);
            }

            return joined;
        }

        /// <summary>
        /// C++ block comments become "//" line comments, which the passes keep and the final pass
        /// writes as '#'. Each line of a block that spans lines becomes a comment line at the
        /// indentation of the line that opened it (a leading decorative '*' dropped); a block
        /// comment within a line is cut out of the code and its text joins the line's trailing
        /// comment. Lines without block comments stay as they are, and the line count is kept.
        /// </summary>
        private static List<string> BlockCommentsToLineComments(List<string> lines)
        {
            List<string> result = new List<string>();
            bool inBlock = false;
            string blockIndent = "";

            foreach (string line in lines)
            {
                string rest = line;
                List<string> texts = new List<string>();

                if (inBlock)
                {
                    int end = rest.IndexOf("*/", StringComparison.Ordinal);
                    texts.Add(end < 0 ? rest : rest.Substring(0, end));

                    if (end < 0)
                    {
                        result.Add(blockIndent + JoinCommentTexts(texts, "").TrimStart());
                        continue;
                    }

                    inBlock = false;
                    rest = rest.Substring(end + 2);
                }
                else if (line.IndexOf("/*", StringComparison.Ordinal) < 0)
                {
                    result.Add(line);
                    continue;
                }
                else
                    blockIndent = LineTools.GetIndent(line);

                int[] kinds = LineTools.CharacterKinds(rest);
                StringBuilder code = new StringBuilder();
                string lineComment = "";
                int i = 0;

                while (i < rest.Length)
                {
                    bool isCommentStart = kinds[i] == LineTools.CommentCharacter && rest[i] == '/' && i + 1 < rest.Length;

                    if (isCommentStart && rest[i + 1] == '/')
                    {
                        lineComment = rest.Substring(i + 2);
                        break;
                    }

                    if (isCommentStart && rest[i + 1] == '*')
                    {
                        int end = rest.IndexOf("*/", i + 2, StringComparison.Ordinal);
                        texts.Add(end < 0 ? rest.Substring(i + 2) : rest.Substring(i + 2, end - i - 2));
                        inBlock = end < 0;
                        i = end < 0 ? rest.Length : end + 2;

                        // C++ reads the comment as a space; one space is kept between the code around it.
                        while (i < rest.Length && char.IsWhiteSpace(rest[i]) && (code.Length == 0 || char.IsWhiteSpace(code[code.Length - 1])))
                            i++;

                        continue;
                    }

                    code.Append(rest[i]);
                    i++;
                }

                // "/*" in a literal only: the line stays.
                if (texts.Count == 0)
                {
                    result.Add(line);
                    continue;
                }

                string codeText = code.ToString().Trim();
                string comment = JoinCommentTexts(texts, lineComment);
                result.Add(blockIndent + (codeText.Length == 0 ? comment.TrimStart() : codeText + (comment.Length > 3 ? comment : "")));
            }

            return result;
        }

        /// <summary>
        /// The texts of block comments, each without a leading decorative '*', and then the text
        /// of a "//" comment, joined into one "//" comment.
        /// </summary>
        private static string JoinCommentTexts(List<string> texts, string lineComment)
        {
            List<string> parts = new List<string>();

            foreach (string text in texts)
                parts.Add(Regex.Replace(text.Trim(), @"^\*(?=\s|$)\s*", ""));

            parts.Add(lineComment.Trim());
            string joined = string.Join(" ", parts.FindAll(part => part.Length > 0));
            return " //" + (joined.Length > 0 ? " " + joined : "");
        }

        /// <summary>
        /// A file-scope statement that declares a variable: it ends with ';' and is not a type,
        /// a prototype, a using directive, a typedef or an extern declaration.
        /// </summary>
        private static bool IsFileScopeVariable(string trimmed)
        {
            if (!LineTools.EndsWithCode(trimmed, -1, ';', true) || trimmed.StartsWith("}"))
                return false;

            string firstWord = IdentifierTools.FirstWord(trimmed, 0);

            switch (firstWord)
            {
                case "using":
                case "typedef":
                case "extern":
                case "class":
                case "struct":
                case "union":
                case "enum":
                case "namespace":
                case "template":
                case "friend":
                case "return":
                    return false;
            }

            int equals = LineTools.IndexOfCode(trimmed, "=", 0, true, true);
            int parenthesis = LineTools.IndexOfCode(trimmed, "(", 0, true, true);

            // A parenthesis before any initializer is a prototype such as "int f(int x);".
            if (parenthesis > -1 && (equals == -1 || parenthesis < equals))
                return false;

            bool isDataMemberPointer, isRValueReference;
            return CodeTools.IsLocalDeclaration(trimmed, out isDataMemberPointer, out isRValueReference);
        }

        /// <summary>
        /// The names under which MoveStaticLocals moved static locals out of their functions.
        /// </summary>
        private static readonly HashSet<string> movedStaticLocals = new HashSet<string>();

        /// <summary>
        /// Whether name is a static local that was moved in front of its function; the main pass
        /// gives its declaration the StaticLocalVariableMoved note.
        /// </summary>
        public static bool IsMovedStaticLocal(string name)
        {
            return movedStaticLocals.Contains(name);
        }

        /// <summary>
        /// A brace pair of the source: the header before its '{', where that header starts, the
        /// line of its '}', and whether it is the body of a function or of a class, struct or union.
        /// </summary>
        private class BraceScope
        {
            public string Header = "";
            public int HeaderStart;
            public int Close = -1;
            public bool IsFunction;
            public bool IsType;
            public BraceScope Parent;
        }

        private static readonly HashSet<string> ControlWords = new HashSet<string> { "if", "else", "for", "while", "switch", "catch", "do", "try", "return", "namespace", "extern", "enum" };

        private static readonly HashSet<string> BuiltInCallWords = new HashSet<string> { "sizeof", "alignof", "int", "long", "short", "char", "bool", "float", "double", "unsigned", "signed" };

        /// <summary>
        /// Python has no static locals, so a static local keeps its value between calls only when
        /// it lives outside the function: its declaration is moved just before the function (in
        /// a class it becomes a static member, elsewhere a global, which the passes qualify at
        /// each use). A name used elsewhere in the source gets the function name as a prefix. A
        /// declaration whose initializer reads parameters or locals, calls a function, uses a
        /// template parameter of the function or declares several names stays where it is; the
        /// main pass notes it as a former static local.
        /// </summary>
        private static List<string> MoveStaticLocals(List<string> lines)
        {
            movedStaticLocals.Clear();

            List<BraceScope> scopeAtLine = ScanBraceScopes(lines);
            Dictionary<int, List<string>> movedBefore = new Dictionary<int, List<string>>();
            HashSet<int> movedLines = new HashSet<int>();

            for (int i = 0; i < lines.Count; i++)
            {
                string code = CodeText(lines[i]).Trim();

                if (IdentifierTools.FirstWord(code, 0) != "static" || !code.EndsWith(";"))
                    continue;

                BraceScope function = scopeAtLine[i];

                while (function != null && !function.IsFunction && !function.IsType)
                    function = function.Parent;

                bool isDataMemberPointer, isRValueReference;

                if (function == null || function.IsType || function.Close < i || !CodeTools.IsLocalDeclaration(code, out isDataMemberPointer, out isRValueReference))
                    continue;

                // The declaration after "static" without its ';', read in the code (literals
                // blanked) and taken from the source text at the same indexes.
                int start = lines[i].IndexOf("static") + "static".Length;
                start += lines[i].Length - start - lines[i].Substring(start).TrimStart().Length;
                int length = CodeText(lines[i]).LastIndexOf(';') - start;
                string declarationCode = CodeText(lines[i]).Substring(start, length);
                string declaration = lines[i].Substring(start, length);
                int declaratorEnd = IndexOfTopLevel(declarationCode, "=({[");
                string typeAndName = (declaratorEnd > -1 ? declaration.Substring(0, declaratorEnd) : declaration).TrimEnd();
                string initializer = declaratorEnd > -1 ? declaration.Substring(declaratorEnd).TrimEnd() : "";
                Match nameMatch = Regex.Match(typeAndName, @"[A-Za-z_]\w*$");

                if (!nameMatch.Success || nameMatch.Index == 0 || IndexOfTopLevel(declarationCode, ",") > -1 || !CanMoveInitializer(declaratorEnd > -1 ? declarationCode.Substring(declaratorEnd) : "", lines, function.HeaderStart, i) || UsesTemplateParameter(function.Header, declarationCode))
                    continue;

                string name = nameMatch.Value;
                string newName = name;

                if (movedStaticLocals.Contains(name) || IsUsedOutside(lines, name, i, function.Close))
                {
                    string prefix = FunctionName(function.Header) + "_" + name;
                    newName = prefix;

                    for (int suffix = 2; movedStaticLocals.Contains(newName) || IsUsedOutside(lines, newName, -1, -1); suffix++)
                        newName = prefix + suffix;

                    for (int j = i + 1; j <= function.Close; j++)
                        lines[j] = LineTools.ReplaceUnqualifiedWords(lines[j], name, newName);
                }

                movedStaticLocals.Add(newName);
                movedLines.Add(i);

                int target = function.HeaderStart;

                while (target > 0 && lines[target - 1].Trim().StartsWith("//"))
                    target--;

                if (!movedBefore.ContainsKey(target))
                    movedBefore.Add(target, new List<string>());

                string type = typeAndName.Substring(0, nameMatch.Index);
                string initializerCode = declaratorEnd > -1 ? declarationCode.Substring(declaratorEnd) : "";

                // A value of a class that is not complete where the declaration goes (the class of
                // the function or a later one) can't be made there, so it starts as a null pointer
                // and is made where the declaration stood, on the function's first run.
                if (!type.Contains("&") && NamesIncompleteClass((type.Contains("*") ? "" : declarationCode.Substring(0, nameMatch.Index)) + initializerCode, scopeAtLine, target))
                {
                    string construction = Regex.Replace(type, @"\b(const|constexpr|volatile|inline|thread_local)\b", "").Trim() + "()";
                    string value = initializer.TrimStart('=').Trim();

                    if (value.Length > 0 && (type.Contains("*") || initializer.StartsWith("=") && !value.StartsWith("{")))
                        construction = value;
                    else if (value.Length > 0)
                        construction = construction.Substring(0, construction.Length - 2) + "(" + value.Substring(1, value.Length - 2) + ")";

                    if (!movedBefore.ContainsKey(i + 1))
                        movedBefore.Add(i + 1, new List<string>());

                    movedBefore[i + 1].Add(LineTools.GetIndent(lines[i]) + "if (" + newName + " == nullptr) " + newName + " = " + construction + ";");
                    type = type.Contains("*") ? type : type.TrimEnd() + "* ";
                    initializer = " = nullptr";
                }

                movedBefore[target].Add(LineTools.GetIndent(lines[function.HeaderStart]) + "static " + type + newName + initializer + ";");
            }

            if (movedLines.Count == 0)
                return lines;

            List<string> result = new List<string>();

            for (int i = 0; i < lines.Count; i++)
            {
                if (movedBefore.ContainsKey(i))
                    result.AddRange(movedBefore[i]);

                if (!movedLines.Contains(i))
                    result.Add(lines[i]);
            }

            return result;
        }

        /// <summary>
        /// Follows the braces of the source and returns, for each line, the innermost brace pair
        /// open at its start.
        /// </summary>
        private static List<BraceScope> ScanBraceScopes(List<string> lines)
        {
            List<BraceScope> scopeAtLine = new List<BraceScope>();
            BraceScope current = null;

            for (int i = 0; i < lines.Count; i++)
            {
                scopeAtLine.Add(current);
                string code = CodeText(lines[i]);

                if (code.TrimStart().StartsWith("#"))
                    continue;

                for (int position = 0; position < code.Length; position++)
                {
                    if (code[position] == '{')
                    {
                        BraceScope scope = new BraceScope();
                        scope.Parent = current;
                        scope.Header = HeaderBefore(lines, i, code.Substring(0, position), out scope.HeaderStart);
                        string header = Regex.Replace(scope.Header, @"^template\s*<.*?>\s*(?=(class|struct|union)\b)", "");
                        string firstWord = IdentifierTools.FirstWord(header, 0);
                        scope.IsType = firstWord == "class" || firstWord == "struct" || firstWord == "union";
                        scope.IsFunction = !scope.IsType && header.Contains("(") && !ControlWords.Contains(firstWord) && !IsValueBrace(header) && !Regex.IsMatch(header, @"\]\s*(\(|mutable\b|->|$)");
                        current = scope;
                    }
                    else if (code[position] == '}' && current != null)
                    {
                        current.Close = i;
                        current = current.Parent;
                    }
                }
            }

            return scopeAtLine;
        }

        /// <summary>
        /// The header of a '{': the code before it on its line after the last ';', '{' or '}',
        /// together with the lines above it up to one that ends a statement, a block, an access
        /// section or a case label.
        /// </summary>
        private static string HeaderBefore(List<string> lines, int lineIndex, string before, out int headerStart)
        {
            headerStart = lineIndex;
            int end = before.LastIndexOfAny(new char[] { ';', '{', '}' });

            if (end > -1)
                return before.Substring(end + 1).Trim();

            string header = before.Trim();

            for (int j = lineIndex - 1; j >= 0; j--)
            {
                string code = CodeText(lines[j]).Trim();

                if (code.Length == 0 && header.Length == 0)
                    continue;

                if (code.Length == 0 || code.StartsWith("#") || code.EndsWith(";") || code.EndsWith("{") || code.EndsWith("}") || Regex.IsMatch(code, @"^(public|private|protected|default)\s*:$|^case\b.*:$"))
                    break;

                header = code + " " + header;
                headerStart = j;
            }

            return header.Trim();
        }

        /// <summary>
        /// The line with string and character literals blanked out and any comment removed, so
        /// that the indexes of the code are those of the line.
        /// </summary>
        private static string CodeText(string line)
        {
            int[] kinds = LineTools.CharacterKinds(line);
            StringBuilder code = new StringBuilder(line.Length);

            for (int i = 0; i < line.Length; i++)
            {
                if (kinds[i] == LineTools.CommentCharacter)
                    break;

                code.Append(kinds[i] == LineTools.CodeCharacter ? line[i] : ' ');
            }

            return code.ToString();
        }

        /// <summary>
        /// Index of the first of chars in text outside parentheses, brackets, braces and angle
        /// brackets, or -1.
        /// </summary>
        private static int IndexOfTopLevel(string text, string chars)
        {
            int depth = 0;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];

                if (depth == 0 && chars.IndexOf(c) > -1)
                    return i;

                if (c == '(' || c == '[' || c == '{' || c == '<')
                    depth++;
                else if ((c == ')' || c == ']' || c == '}' || c == '>') && depth > 0)
                    depth--;
            }

            return -1;
        }

        /// <summary>
        /// An initializer can be evaluated ahead of the function when it calls no function and
        /// reads no name that the function declares before line lineIndex (its parameters and
        /// earlier locals).
        /// </summary>
        private static bool CanMoveInitializer(string initializer, List<string> lines, int headerStart, int lineIndex)
        {
            foreach (Match call in Regex.Matches(initializer, @"([A-Za-z_]\w*)\s*\("))
            {
                if (!BuiltInCallWords.Contains(call.Groups[1].Value))
                    return false;
            }

            StringBuilder functionText = new StringBuilder();

            for (int j = headerStart; j < lineIndex; j++)
                functionText.Append(CodeText(lines[j])).Append('\n');

            foreach (Match word in Regex.Matches(initializer, @"(?<![\w.:>])[A-Za-z_]\w*"))
            {
                // A declaration of the word: a type name (not a statement keyword), '>', '*', '&'
                // or ']' then the word, then what can follow a declared name.
                string declared = @"(?:(?<!\w)(?!(?:return|case|else|throw|delete|new|goto)\b)\w+|[>*&\]])(?:\s+|\s*[*&]+\s*)" + word.Value + @"\s*(?:=|;|,|\)|\(|\[|\{|:(?!:))";

                if (Regex.IsMatch(functionText.ToString(), declared))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Whether the code names a class, struct or union whose body is still open at line (one
        /// enclosing it) or comes after it.
        /// </summary>
        private static bool NamesIncompleteClass(string code, List<BraceScope> scopeAtLine, int line)
        {
            foreach (BraceScope lineScope in scopeAtLine)
            {
                for (BraceScope scope = lineScope; scope != null; scope = scope.Parent)
                {
                    Match name = Regex.Match(scope.Header, @"\b(?:class|struct|union)\s+([A-Za-z_]\w*)");

                    if (scope.IsType && scope.Close >= line && name.Success && Regex.IsMatch(code, @"\b" + name.Groups[1].Value + @"\b"))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Whether the declaration names a template parameter of the function header.
        /// </summary>
        private static bool UsesTemplateParameter(string header, string declaration)
        {
            if (!Regex.IsMatch(header, @"^template\s*<"))
                return false;

            int open = header.IndexOf('<');
            int close = IndexOfTopLevel(header.Substring(open + 1), ">");

            if (close == -1)
                return false;

            foreach (string parameter in header.Substring(open + 1, close).Split(','))
            {
                Match name = Regex.Match(parameter.Split('=')[0].Trim(), @"[A-Za-z_]\w*$");

                if (name.Success && Regex.IsMatch(declaration, @"\b" + name.Value + @"\b"))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Whether word stands in the code of any line outside from..to.
        /// </summary>
        private static bool IsUsedOutside(List<string> lines, string word, int from, int to)
        {
            for (int j = 0; j < lines.Count; j++)
            {
                if ((j < from || j > to) && LineTools.IndexOfWord(lines[j], word, 0, true) > -1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The last name before the parameter list of a function header, as in "Counter::next".
        /// </summary>
        private static string FunctionName(string header)
        {
            int parenthesis = IndexOfTopLevel(Regex.Replace(header, @"^template\s*<.*?>", m => new string(' ', m.Length)), "(");
            MatchCollection words = Regex.Matches(parenthesis > -1 ? header.Substring(0, parenthesis) : header, @"[A-Za-z_]\w*");
            return words.Count > 0 ? words[words.Count - 1].Value : "function";
        }

        /// <summary>
        /// Renames the names spelled like a Python keyword ("raise", "in", "lambda", ...) at their
        /// declaration and every use, member accesses included, by the keyword-renaming rule. Names
        /// of the standard library ("std::async", "ios::in") and #include lines stay.
        /// </summary>
        private static List<string> RenameKeywordNames(List<string> lines)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].TrimStart().StartsWith("#include"))
                    continue;

                foreach (Match word in Regex.Matches(lines[i], @"\b[A-Za-z]+\b"))
                {
                    if (!Options.Renames.IsKeywordName(word.Value))
                        continue;

                    int index = -1;

                    while ((index = LineTools.IndexOfWord(lines[i], word.Value, index + 1, true)) > -1)
                    {
                        if (!Regex.IsMatch(lines[i].Substring(0, index), @"\b(?:std|ios|ios_base)\s*::\s*$"))
                            lines[i] = LineTools.ReplaceAt(lines[i], index, word.Value.Length, Options.KeywordRenamingOptions.RenameKeyword(word.Value));
                    }
                }
            }

            return lines;
        }
    }
}
