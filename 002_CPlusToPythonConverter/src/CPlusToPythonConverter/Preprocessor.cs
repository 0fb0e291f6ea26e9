using System;
using System.Collections.Generic;
using System.Text;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// Whole-text preparation of the C++ source before the scan and conversion passes.
    /// </summary>
    internal static class Preprocessor
    {
        /// <summary>
        /// Starts a conversion: with startNewConversion the state left by the previous conversion is
        /// cleared. Lines continued with a backslash are joined, the #define macros found outside
        /// any preprocessor conditional go into the symbol table, which the context's filter then
        /// replaces, and hasDeclarations is set when the file declares variables at file scope.
        /// </summary>
        public static string Prepare(string source, out int lineCount, bool startNewConversion, bool isFullConversion, string sourcePath, string targetPath, ref bool hasDeclarations, object reserved, ConversionContext context, SymbolTable symbols)
        {
            if (startNewConversion)
            {
                App.CancelRequested = false;
                GlobalScope.Reset();
                ImplementationTools.Reset();
                HelperClasses.Reset();
                TypeCollector.Reset();
                LocalVariables.Clear();
                LocalVariables.ClearGlobals();
                SourcePreparation.Reset();
                MacroExpander.Reset();
                clsCommonUtility.Reset();
                HelperCode.Reset();
                MemberRegistry.Current.Reset();
            }

            List<string> lines = JoinContinuedLines(new List<string>(LineTools.SplitLines(source)));
            lineCount = lines.Count;

            int conditionalDepth = 0;
            int braceDepth = 0;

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

                if (braceDepth == 0 && IsFileScopeVariable(trimmed))
                    hasDeclarations = true;

                braceDepth += CountInCode(line, '{') - CountInCode(line, '}');
            }

            context.Macros = symbols;

            return string.Join("\r\n", lines);
        }

        /// <summary>
        /// Puts the braces that open or close a block on lines of their own, as the passes expect:
        /// "if (x) {" becomes "if (x)" and "{", and "} else {" becomes "}", "else" and "{". A block
        /// that opens and closes on one line, such as an initializer list, is left alone.
        /// </summary>
        public static string Process(string source, bool separateBraces, string sourcePath)
        {
            if (!separateBraces)
                return source;

            List<string> lines = new List<string>();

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

                int brace = LineTools.IndexOfCode(code, "{", 0, true, true);

                if (code.Length > 1 && brace > 0 && brace == LastCodeIndex(code) && Parentheses.FindClosing(code, brace) == -1 && !IsValueBrace(code.Substring(0, brace).TrimEnd()))
                {
                    lines.Add(indent + code.Substring(0, brace).TrimEnd());
                    lines.Add(indent + "{");
                }
                else if (code.Length > 0 || line.Trim().Length == 0)
                    lines.Add(code.Length > 0 ? indent + code : line);
            }

            return string.Join("\r\n", lines);
        }

        /// <summary>
        /// A brace that starts a value, such as an initializer list or a lambda body, stays where
        /// it is.
        /// </summary>
        private static bool IsValueBrace(string beforeBrace)
        {
            return beforeBrace.EndsWith("=") || beforeBrace.EndsWith(",") || beforeBrace.EndsWith("(") || beforeBrace.EndsWith("return") || LineTools.IndexOfCode(beforeBrace, "](", 0, true, true) > -1 || LineTools.IndexOfCode(beforeBrace, "] (", 0, true, true) > -1;
        }

        private static bool IsDoWhileTail(string code)
        {
            return IdentifierTools.FirstWord(code.Substring(1), 0) == "while";
        }

        /// <summary>
        /// Index of the last code character, before any trailing comment.
        /// </summary>
        private static int LastCodeIndex(string code)
        {
            int comment = LineTools.IndexOfCode(code, "//", 0, true, true);
            string withoutComment = comment > -1 ? code.Substring(0, comment) : code;
            return withoutComment.TrimEnd().Length - 1;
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
        /// How often c stands in the code of the line, outside literals and comments.
        /// </summary>
        public static int CountInCode(string line, char c)
        {
            int count = 0;
            int index = -1;

            while ((index = LineTools.IndexOfCode(line, c.ToString(), index + 1, true, true)) > -1)
                count++;

            return count;
        }
    }
}
