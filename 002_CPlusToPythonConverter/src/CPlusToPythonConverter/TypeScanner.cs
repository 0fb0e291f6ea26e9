using System;
using System.Collections.Generic;
using System.Text;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// The passes over the whole source that record its types and members before the code is
    /// generated, so that the main pass can tell a member from a local and a type from a value.
    /// </summary>
    internal static class TypeScanner
    {
        private static readonly string[] ControlKeywords = { "if", "else", "for", "while", "do", "switch", "try", "catch" };

        /// <summary>
        /// True when the source is a snippet of statements: no block at file scope other than a
        /// control statement's. Such a source is converted as if it stood in a method body.
        /// </summary>
        public static bool IsSnippet(string code)
        {
            int depth = 0;
            string previousCode = "";

            foreach (string rawLine in LineTools.SplitLines(code))
            {
                string line = rawLine.Trim();

                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//"))
                    continue;

                int braceIndex = LineTools.IndexOfCode(line, "{", 0, true, true);

                if (depth == 0 && braceIndex > -1)
                {
                    string header = braceIndex > 0 ? line.Substring(0, braceIndex) : previousCode;

                    if (!IsControlHeader(header))
                        return false;
                }

                depth += LineTools.CountInCode(line, '{') - LineTools.CountInCode(line, '}');
                previousCode = line;
            }

            return true;
        }

        /// <summary>
        /// Walks the source for one pass. TypesAndStaticMembers records every class, struct, union
        /// and enum; BaseClasses records the base classes that the source names but does not
        /// define; Members records the methods of every type and, with recordGlobals, the
        /// file-scope variables and functions, which then live in the global-scope class.
        /// Members of base classes are found through their own class records, so the
        /// BaseClassMembers pass adds nothing for a single source.
        /// </summary>
        public static void Scan(string code, ScanPass pass, bool isSnippet, bool recordGlobals, string sourcePath)
        {
            if (isSnippet || pass == ScanPass.BaseClassMembers)
                return;

            List<string> lines = new List<string>(LineTools.SplitLines(code));
            Stack<bool> blockIsType = new Stack<bool>();
            Stack<bool> blockIsNamespace = new Stack<bool>();
            ConversionPasses.ConversionState state = new ConversionPasses.ConversionState();
            bool pendingType = false;
            bool pendingNamespace = false;
            string access = Keywords.Public;

            TypeScope.Current.Reset();

            for (int i = 0; i < lines.Count; i++)
            {
                if (App.CancelRequested)
                    return;

                string line = lines[i].TrimEnd('\r');
                string trimmed = line.Trim();

                if (trimmed.Length == 0 || trimmed.StartsWith("#") || trimmed.StartsWith("//"))
                    continue;

                bool inTypeBody = blockIsType.Count > 0 && blockIsType.Peek();
                bool atFileScope = blockIsType.Count == 0 || (blockIsNamespace.Peek() && !inTypeBody);
                string className = TypeScope.Current.CurrentClassName();
                string specifier;

                if (inTypeBody && LineClassifier.IsAccessSpecifier(trimmed, out specifier))
                    access = specifier;
                else if (inTypeBody || atFileScope)
                {
                    bool isMethodStart = BraceTools.IsMethodStart(line, lines, i);
                    LineType lineType = LineClassifier.Classify(line, isMethodStart, className, lines, i, false, "");
                    // Classify moves a type body written on its header line ("struct P { int x; };")
                    // to lines of its own; the header is what is left on this line.
                    line = lines[i].TrimEnd('\r');
                    trimmed = line.Trim();

                    switch (lineType)
                    {
                        case LineType.ClassHeader:
                        case LineType.StructureHeader:
                        case LineType.UnionHeader:
                        case LineType.EnumHeader:
                            if (!LineClassifier.IsMethodDeclarationOnly(line, lines, i) && !TextTools.EndsWith(trimmed, ';'))
                            {
                                EnterType(line, lineType, pass);
                                pendingType = true;
                                access = lineType == LineType.ClassHeader ? Keywords.Private : Keywords.Public;
                            }
                            break;

                        case LineType.NamespaceStatement:
                            TypeScope.Current.EnterNamespace(LineClassifier.GetNamespaceName(line));
                            pendingNamespace = true;
                            break;

                        case LineType.MethodHeader:
                        case LineType.MethodHeaderDeclaration:
                        case LineType.AbstractMethodHeader:
                            if (pass == ScanPass.Members)
                                RecordMethod(line, lineType, lines, i, state, className, access, atFileScope && !inTypeBody, recordGlobals);
                            break;

                        case LineType.FieldDeclaration:
                        case LineType.Other:
                            // Each statement of the line may declare a global ("int a = 1; Pos p{2, 3};").
                            if (pass == ScanPass.Members && recordGlobals && atFileScope && !inTypeBody)
                                foreach (string statement in LineTools.SplitOutsideBrackets(trimmed, ';', false))
                                    if (statement.Trim().Length > 0)
                                        RecordGlobalVariable(statement.Trim() + ";");
                            if (pass == ScanPass.TypesAndStaticMembers && lineType == LineType.FieldDeclaration && inTypeBody && className.Length > 0)
                                RecordStaticField(line, lines, i, className);
                            break;
                    }
                }

                int opened = LineTools.CountInCode(line, '{');
                int closed = LineTools.CountInCode(line, '}');

                for (int o = 0; o < opened; o++)
                {
                    blockIsType.Push(pendingType);
                    blockIsNamespace.Push(pendingNamespace);
                    pendingType = pendingNamespace = false;
                }

                for (int c = 0; c < closed && blockIsType.Count > 0; c++)
                {
                    if (blockIsType.Pop())
                        TypeScope.Current.ExitClass();

                    if (blockIsNamespace.Pop())
                        TypeScope.Current.ExitNamespace();
                }
            }

            TypeScope.Current.Reset();
        }

        private static void EnterType(string line, LineType lineType, ScanPass pass)
        {
            bool isNested, hasModifiers;
            string typeKeyword, typeName;
            LineClassifier.ParseTypeHeader(line, lineType, out isNested, out hasModifiers, out typeKeyword, out typeName);

            List<BaseClass> baseClasses = new List<BaseClass>();

            if (lineType == LineType.ClassHeader || lineType == LineType.StructureHeader)
            {
                string header = line;
                BaseClassInfo baseClassInfo;
                StatementConversion.ParseBaseClasses(ref header, lineType == LineType.StructureHeader, baseClasses, out baseClassInfo);
            }

            TypeCategory category = lineType == LineType.EnumHeader ? TypeCategory.EnumType : TypeCategory.ClassicUserDefinedType;

            if (pass == ScanPass.TypesAndStaticMembers)
                MemberRegistry.Current.AddType(typeName, QualifiedName(typeName), category, null);

            if (pass == ScanPass.BaseClasses)
            {
                foreach (BaseClass baseClass in baseClasses)
                {
                    if (MemberRegistry.Current.GetClass(baseClass.Name) == null)
                        MemberRegistry.Current.AddType(baseClass.Name, baseClass.Name, TypeCategory.ClassicUserDefinedType, null);
                }
            }

            TypeScope.Current.EnterClass(typeName, null, TypeKind.ClassType, baseClasses, "", isNested, hasModifiers, false);
        }

        private static string QualifiedName(string typeName)
        {
            string path = TypeScope.Current.CurrentTypePath;
            return path.Length > 0 ? path + "." + typeName : typeName;
        }

        /// <summary>
        /// Records a method header the way the main pass converts it, on a copy of the line.
        /// </summary>
        private static void RecordMethod(string line, LineType lineType, List<string> lines, int lineIndex, ConversionPasses.ConversionState state, string className, string access, bool isGlobal, bool recordGlobals)
        {
            string methodName = LineClassifier.GetMethodName(line);

            if (methodName.Length == 0 || (isGlobal && methodName == "main"))
                return;

            // "Type::name(...)" outside the class defines a member that its declaration in the
            // class has recorded; recorded again as a free function, a constructor would be
            // taken for an overload ("Type2").
            if (isGlobal && System.Text.RegularExpressions.Regex.IsMatch(line, @"::\s*~?" + System.Text.RegularExpressions.Regex.Escape(methodName.TrimStart('~')) + @"\s*\("))
                return;

            // The conversion may insert lines, such as constructor initializers, so it works on a
            // copy and the scan goes on over the source as it is.
            string header = line;
            int index = lineIndex;
            lines = new List<string>(lines);
            bool hasVariableArguments, returnsPointer;
            MethodSignature signature;
            bool isConstructor = methodName == className || methodName == "~" + className;

            // A method keeps the line it was recorded from (MethodEntry.SourceLine), by which the
            // main pass finds the header it is converting.
            App.CurrentLine = line;
            DeclarationConverter.ConvertMethodHeader(ref header, state, lines, ref index, null, methodName, out hasVariableArguments, className, TypeScope.Current.BaseClasses, lineType != LineType.MethodHeader, isGlobal, "", out returnsPointer, isConstructor, new List<string>(), true, lineType, access, !isGlobal, out signature, "");

            if (isGlobal && recordGlobals)
            {
                int open = line.IndexOf('(');
                int close = open > -1 ? Parentheses.FindClosing(line, open) : -1;
                string parameters = close > open ? line.Substring(open + 1, close - open - 1).Trim() : "";
                string[] parameterList = parameters.Length == 0 || parameters == Keywords.EmptyParameterList ? new string[0] : LineTools.SplitOutsideBrackets(parameters, ',', true);
                int minParameters = 0;

                while (minParameters < parameterList.Length && !parameterList[minParameters].Contains("="))
                    minParameters++;

                GlobalScope.AddMember(methodName, TypeScope.Current.CurrentNamespace, true, minParameters, parameterList.Length);
            }
        }

        /// <summary>
        /// Records a static data member, so that the methods the main pass converts before it
        /// reaches the declaration use its renamed name as well.
        /// </summary>
        private static void RecordStaticField(string line, List<string> lines, int lineIndex, string className)
        {
            string fieldName, type, remainder;
            bool isStatic, isShared, isConstant, shouldSkip, isVolatile;

            if (!TextTools.EndsWith(line.Trim(), ';') || LineTools.IndexOfWord(line, Keywords.Static, 0, true) == -1)
                return;

            DeclarationHelper.ParseField(ref line, className, "", lines, lineIndex, out fieldName, out type, out remainder, out isStatic, out isShared, out isConstant, out shouldSkip, out isVolatile);

            if (!shouldSkip && (isStatic || isShared))
                MemberRegistry.Current.AddField(fieldName, true, false, className, type, false, false, false, MemberRegistry.Current.GetTypeCategory(type), false, "", "", lineIndex, isShared, false, false, null);
        }

        private static void RecordGlobalVariable(string trimmed)
        {
            bool isDataMemberPointer, isRValueReference;

            if (!TextTools.EndsWith(trimmed, ';') || !CodeTools.IsLocalDeclaration(trimmed, out isDataMemberPointer, out isRValueReference))
                return;

            // The stops are looked for after the type's template arguments ("map<int, long> m;").
            int end = trimmed.Length;
            int angle = trimmed.IndexOf('<');
            int first = trimmed.IndexOfAny(new[] { '=', '(', '{' });
            int from = angle > -1 && (first == -1 || angle < first) ? Math.Max(Parentheses.FindClosing(trimmed, angle), 0) : 0;
            foreach (char stop in new[] { '=', '[', '(', '{', ';', ',' })
            {
                int index = LineTools.IndexOfCode(trimmed, stop.ToString(), from, true, true);
                if (index > -1 && index < end)
                    end = index;
            }

            string name = IdentifierTools.WordBefore(trimmed, end - 1);

            if (name.Length > 0)
                GlobalScope.AddMember(name, TypeScope.Current.CurrentNamespace, false, 0, 0);
        }

        private static bool IsControlHeader(string header)
        {
            string word = IdentifierTools.FirstWord(header.Trim().TrimStart('}').Trim(), 0);
            return Array.IndexOf(ControlKeywords, word) > -1 || header.Trim().Length == 0;
        }
    }
}
