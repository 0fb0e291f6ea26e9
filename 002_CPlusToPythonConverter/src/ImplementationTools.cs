/*
 * Holds method bodies written outside their class in one static dictionary keyed by class name,
 * which all its methods share. ProcessOrphanedImplementation moves such a method out of the line
 * list into the dictionary and strips the class qualifier from its header. A later marker line for
 * a declaration whose body was missing can pull the matching method back in through
 * ResolveMissingImplementation, which removes it from the dictionary. The methods left over are
 * written as generated classes by a Transfer method, which empties the dictionary, or appended as
 * text. Clear resets the dictionary between conversions.
 */
using System.Collections.Generic;

internal static class ImplementationTools
{
    /// <summary>
    /// Searched for in a comment; the text after it is "name" or "name:namespace".
    /// </summary>
    public const string DorbevoOrphanedMethodImplementationMarker = "Dorbevo Orphaned Method Implementation";
    /// <summary>
    /// Searched for in a commented line; the text after it is "Class-function", naming where a
    /// missing body belongs.
    /// </summary>
    public const string DorbevoMethodImplementationNotFoundMarker = "Dorbevo Method Implementation Not Found";

    /// <summary>
    /// The converter writes Python only, so the destructor renaming for C#, Java and VB never
    /// applies.
    /// </summary>
    private const bool UsesCSharpSyntax = false;
    private const bool UsesJavaSyntax = false;
    private const bool UsesVBSyntax = false;

    /// <summary>
    /// Maps a class name, prefixed by "namespace." when one was given, to its extracted methods in
    /// the order found. Every entry holds at least one method, since a class is removed once its
    /// last method is placed.
    /// </summary>
    private static readonly Dictionary<string, List<ProcessedFunction>> classes = new Dictionary<string, List<ProcessedFunction>>();

    public static void Clear()
    {
        classes.Clear();
    }

    /// <summary>
    /// True while any extracted method is still unplaced.
    /// </summary>
    public static bool HasOrphanedImplementations
    {
        get
        {
            return classes.Count > 0;
        }
    }

    public static List<string> ClassNames
    {
        get
        {
            List<string> classNames = new List<string>();
            foreach (string className in classes.Keys)
            {
                classNames.Add(className);
            }
            return classNames;
        }
    }

    public static void AppendOrphanedImplementations(ref string text, string className, string indent)
    {
        bool first = true;
        // className must be a key or the dictionary indexer throws. Each method gets a note line
        // before it and an extra line break before the next one, and nothing is removed from the
        // dictionary.
        foreach (ProcessedFunction function in classes[className])
        {
            if (!first)
            {
                text = text + "\r\n";
            }
            string note = "";
            Notes.AppendNote(ref note, ConversionNote.MethodDeclarationNotFound);
            text = text + "\r\n" + note;
            function.AppendTo(ref text, indent);
            first = false;
        }
    }

    /// <summary>
    /// Only property and method header lines are checked; every other line type reports false. A
    /// header that ends in ";" has no body there, so its implementation is missing.
    /// </summary>
    public static void CheckForMethodImplementationNotFound(LineType lineType, string line, out bool implementationNotFound)
    {
        if (lineType == LineType.DeclspecProperty || lineType == LineType.MethodHeader)
        {
            implementationNotFound = TextTools.EndsWith(line.TrimEnd(), ';');
            if (implementationNotFound)
            {
                Notes.Add(ConversionNote.MethodImplementationNotFound);
            }
        }
        else
        {
            implementationNotFound = false;
        }
    }

    public static bool ResolveMissingImplementation(ref string line, List<string> lines, ref int iLine, out bool foundMarker)
    {
        foundMarker = false;
        // A line that does not start with the comment marker or lacks the not-found marker returns
        // false, with foundMarker false and the line unchanged.
        if (LineTools.HasAt(line, 0, Comments.Marker, true, true, true) && line.Contains(DorbevoMethodImplementationNotFoundMarker))
        {
            int markerIndex = TextTools.IndexOf(line, DorbevoMethodImplementationNotFoundMarker);
            string function = line.Substring(markerIndex + DorbevoMethodImplementationNotFoundMarker.Length);
            string trailingComment;
            Comments.Split(ref function, out trailingComment);
            // The class runs up to the first '-', so "Shape-area" gives class "Shape" and method
            // "area". Without a '-', no lookup is made and the line only becomes a Python comment
            // below.
            int classSeparator = function.IndexOf('-');
            if (classSeparator > -1)
            {
                string className = function.Substring(0, classSeparator);
                string functionDefinition = function.Substring(classSeparator + 1);
                // The marker and everything after it are cut off before the lookup, so on success
                // only the text before the marker is left in line.
                line = line.Substring(0, markerIndex);

                if (classes.ContainsKey(className))
                {
                    bool foundFunction = false;
                    for (int i = 0; i < classes[className].Count; i++)
                    {
                        // The first stored method with exactly this name is used, so overloads are
                        // placed one per marker in the order found. Its lines go in after iLine,
                        // which ends on the last line inserted.
                        if (classes[className][i].TryInsert(functionDefinition, lines, ref iLine))
                        {
                            classes[className].RemoveAt(i);
                            if (classes[className].Count == 0)
                            {
                                classes.Remove(className);
                            }
                            foundFunction = true;
                            break;
                        }
                    }
                    if (foundFunction)
                    {
                        return true;
                    }
                }
            }

            // With no match, foundMarker tells the caller the marker stays, and the trailing
            // comment split off above is put back after "#".
            foundMarker = true;
            if (trailingComment.Length > 0)
            {
                line = line + " #" + trailingComment;
            }
            // The final pass writes this line as it is, so the commented-out header gets Python's
            // comment marker here.
            line = LineTools.ReplaceOnce(line, Comments.Marker, "#", true, false, true);
        }
        return false;
    }

    public static bool ProcessOrphanedImplementation(ref string line, ref string comment, List<string> lines, int iLine)
    {
        string functionName;
        int markerIndex = TextTools.IndexOf(comment, DorbevoOrphanedMethodImplementationMarker);
        string markerText = comment.Substring(markerIndex + DorbevoOrphanedMethodImplementationMarker.Length);
        string namespaceName;
        // Example: "area:geo" gives method "area" in namespace "geo"; without a ':' the namespace
        // is "". The name is trimmed, the namespace is not.
        int colonIndex = markerText.IndexOf(':');
        if (colonIndex > -1)
        {
            functionName = markerText.Substring(0, colonIndex).Trim();
            namespaceName = markerText.Substring(colonIndex + 1);
        }
        else
        {
            functionName = markerText.Trim();
            namespaceName = "";
        }

        if (markerIndex == 0)
        {
            comment = "";
        }
        else
        {
            comment = comment.Substring(0, markerIndex);
        }

        // The method must appear as ".name" with a non-empty word before the dot; otherwise
        // nothing is extracted and false is returned.
        int nameIndex = TextTools.IndexOf(line, "." + functionName);
        if (nameIndex > -1)
        {
            string qualifier = IdentifierTools.WordBefore(line, nameIndex - 1);
            if (qualifier.Length > 0)
            {
                // For ".get" or ".set" whose word before the dot contains a dot, the split moves
                // one dot left. The word before that dot becomes the class, and the word after it
                // becomes the method name.
                if (qualifier.IndexOf('.') > -1)
                {
                    if (functionName == "get" || functionName == "set")
                    {
                        nameIndex = line.LastIndexOf('.', nameIndex - 1);
                        qualifier = IdentifierTools.WordBefore(line, nameIndex - 1);
                        functionName = IdentifierTools.WordAfter(line, nameIndex + 1);
                    }
                }

                // Example: "double Shape.area()" with namespace "geo" is stored under "geo.Shape"
                // and its header becomes "double area()"; only the first "Shape.area" is replaced.
                string className = (namespaceName.Length > 0 ? namespaceName + "." : "") + qualifier;
                line = LineTools.ReplaceOnce(line, qualifier + "." + functionName, functionName, false, false, true);

                List<string> functionLines;
                if (TextTools.StartsWith(functionName, "~"))
                {
                    if (UsesJavaSyntax)
                    {
                        line = LineTools.GetIndent(line) + Keywords.Public + " " + "void" + " close()";
                    }
                    else if (UsesCSharpSyntax)
                    {
                        bool isVirtual = LineTools.IndexOfWord(line, Keywords.Virtual, 0, true) > -1;
                        line = LineTools.GetIndent(line) + Keywords.Public + " " + (isVirtual ? Keywords.Virtual + " " : "") + "void" + " Dispose()";
                    }
                    else if (UsesVBSyntax)
                    {
                        bool isOverridable = LineTools.IndexOfWord(line, "Overridable", 0, true) > -1;
                        line = LineTools.GetIndent(line) + "Public " + (isOverridable ? "Overridable " : "") + "Sub Dispose()";
                    }
                }

                functionLines = new List<string>();
                // The header, now without its qualifier, becomes the first stored line, and the
                // body lines are removed from lines, so the caller's list shrinks.
                ExtractMethod(ref line, lines, iLine, functionLines);
                if (!classes.ContainsKey(className))
                {
                    classes.Add(className, new List<ProcessedFunction>());
                }
                classes[className].Add(new ProcessedFunction(functionName, functionLines));
                return true;
            }
        }
        return false;
    }

    public static void TransferProcessedFunctions(List<string> lines, ref int iLine)
    {
        // For each class in dictionary order, this inserts after iLine a blank line, a header
        // built from Keywords.Public and Keywords.Class, "{", every stored method, and "}". iLine
        // ends on the last inserted line.
        foreach (string className in classes.Keys)
        {
            iLine++;
            lines.Insert(iLine, "");
            iLine++;
            lines.Insert(iLine, Keywords.Public + " " + Keywords.Class + " " + className);
            iLine++;
            lines.Insert(iLine, "{");

            foreach (ProcessedFunction function in classes[className])
            {
                function.Output("", lines, ref iLine);
            }

            iLine++;
            lines.Insert(iLine, "}");
        }

        classes.Clear();
    }

    public static void TransferProcessedFunctionsWrapped(List<string> lines, ref int iLine, HashSet<string> classNames)
    {
        foreach (string className in classes.Keys)
        {
            string classNameWOPath, path;

            // The text after the last '.' is the class and the rest is the namespace path: "a.b.C"
            // gives path "a.b" and class "C".
            int classSeparator = className.LastIndexOf('.');
            if (classSeparator > -1)
            {
                path = className.Substring(0, classSeparator).Trim();
                classNameWOPath = className.Substring(classSeparator + 1);
            }
            else
            {
                path = "";
                classNameWOPath = className;
            }

            if (!classNames.Contains(classNameWOPath))
            {
                classNames.Add(classNameWOPath);
            }
            iLine++;
            lines.Insert(iLine, "");

            string[] namespaceEnding = null;
            string spacesForPathNamespace = "";
            string spacesForNestedNamespace;

            if (path.Length > 0)
            {
                // Each path segment gets a namespace line and a "{" line, indented by its depth
                // with LineTools.Indentation. The closing lines are kept so they can be written
                // after the class.
                string[] pathSegments = path.Split(new char[] { '.' });
                namespaceEnding = new string[pathSegments.Length];

                for (int i = 0; i < pathSegments.Length; i++)
                {
                    string spaces;
                    if (i > 0)
                    {
                        spaces = LineTools.Indentation(i);
                    }
                    else
                    {
                        spaces = "";
                    }

                    iLine++;
                    lines.Insert(iLine, spaces + "namespace " + pathSegments[i].Trim());
                    iLine++;
                    lines.Insert(iLine, spaces + "{");

                    namespaceEnding[i] = spaces + "}";

                    spacesForPathNamespace = spaces;
                }
            }

            // The class sits one IndentUnit inside the deepest namespace. Its methods get that
            // namespace's indent as prefix, plus one IndentUnit when their header does not start
            // with a space.
            spacesForNestedNamespace = path.Length > 0 ? spacesForPathNamespace + OutputFormat.IndentUnit : "";

            iLine++;
            lines.Insert(iLine, spacesForNestedNamespace + Keywords.Public + " " + Keywords.Class + " " + classNameWOPath);
            iLine++;
            lines.Insert(iLine, spacesForNestedNamespace + "{");

            foreach (ProcessedFunction function in classes[className])
            {
                function.Output(spacesForPathNamespace, lines, ref iLine);
            }

            iLine++;
            lines.Insert(iLine, spacesForNestedNamespace + "}");

            if (namespaceEnding != null)
            {
                // The closing lines go out innermost first, so "a.b.C" ends with b's "}" before
                // a's.
                for (int i = namespaceEnding.Length - 1; i >= 0; i--)
                {
                    iLine++;
                    lines.Insert(iLine, namespaceEnding[i]);
                }
            }
        }

        classes.Clear();
    }

    public static void TransferProcessedFunctionsVB(List<string> lines, ref int iLine, HashSet<string> classNames)
    {
        // Uses the layout of TransferProcessedFunctionsWrapped, but with "Namespace"/"End
        // Namespace" and "Public Class"/"End Class" lines instead of braces.
        foreach (string className in classes.Keys)
        {
            string classNameWOPath, path;

            int classSeparator = className.LastIndexOf('.');
            if (classSeparator > -1)
            {
                path = className.Substring(0, classSeparator).Trim();
                classNameWOPath = className.Substring(classSeparator + 1);
            }
            else
            {
                path = "";
                classNameWOPath = className;
            }

            if (!classNames.Contains(classNameWOPath))
            {
                classNames.Add(classNameWOPath);
            }
            iLine++;
            lines.Insert(iLine, "");

            string[] namespaceEnding = null;
            string spacesForPathNamespace = "";
            string spacesForNestedNamespace;

            if (path.Length > 0)
            {
                string[] pathSegments = path.Split(new char[] { '.' });
                namespaceEnding = new string[pathSegments.Length];

                for (int i = 0; i < pathSegments.Length; i++)
                {
                    string spaces;
                    if (i > 0)
                    {
                        spaces = LineTools.Indentation(i);
                    }
                    else
                    {
                        spaces = "";
                    }

                    iLine++;
                    lines.Insert(iLine, spaces + "Namespace " + pathSegments[i].Trim());

                    namespaceEnding[i] = spaces + "End Namespace";

                    spacesForPathNamespace = spaces;
                }
            }

            spacesForNestedNamespace = path.Length > 0 ? spacesForPathNamespace + OutputFormat.IndentUnit : "";

            iLine++;
            lines.Insert(iLine, spacesForNestedNamespace + "Public Class " + classNameWOPath);

            foreach (ProcessedFunction function in classes[className])
            {
                function.Output(spacesForPathNamespace, lines, ref iLine);
            }

            iLine++;
            lines.Insert(iLine, spacesForNestedNamespace + "End Class");

            if (namespaceEnding != null)
            {
                for (int i = namespaceEnding.Length - 1; i >= 0; i--)
                {
                    iLine++;
                    lines.Insert(iLine, namespaceEnding[i]);
                }
            }
        }

        classes.Clear();
    }

    /// <summary>
    /// True for a method or property header written outside its class, such as "void A::f()" or
    /// "A::A(int x)": the name in front of the parameter list is qualified with a class name.
    /// </summary>
    public static bool IsOutOfClassDefinition(LineType lineType, string line)
    {
        if (lineType != LineType.MethodHeader && lineType != LineType.MethodHeaderDeclaration && lineType != LineType.DeclspecProperty)
        {
            return false;
        }
        string code = line;
        string comment;
        Comments.Split(ref code, out comment);
        int operatorIndex = LineTools.IndexOfWord(code, Keywords.Operator, 0, true);
        // The name ends at the operator keyword when there is one, otherwise at the first '('; no
        // '(' or one at position 0 gives false.
        int nameEnd = operatorIndex > -1 ? operatorIndex : code.IndexOf('(');
        if (nameEnd <= 0)
        {
            return false;
        }
        int i = nameEnd - 1;
        while (i >= 0 && char.IsWhiteSpace(code[i]))
        {
            i--;
        }
        // With an operator the qualifier stands right before the keyword; otherwise the name is
        // skipped first. A destructor's '~' belongs to the name.
        if (operatorIndex == -1)
        {
            while (i >= 0 && (char.IsLetterOrDigit(code[i]) || code[i] == '_' || code[i] == '~'))
            {
                i--;
            }
            while (i >= 0 && char.IsWhiteSpace(code[i]))
            {
                i--;
            }
        }
        // Trace "void A::f()": from the '(' the walk skips "f" and stops on the second ':', and
        // the char before "::" is 'A', so the result is true. "B<T>::f()" passes through the '>'
        // test; "f()" fails here.
        if (i < 1 || code[i] != ':' || code[i - 1] != ':')
        {
            return false;
        }
        // "::f()" names the global namespace, not a class; the class name stands right before
        // the "::".
        int j = i - 2;
        return j >= 0 && (char.IsLetterOrDigit(code[j]) || code[j] == '_' || code[j] == '>');
    }

    /// <summary>
    /// Moves a method from lines into functionLines: the header line itself, then its body, which
    /// runs to the matching closing brace when the body is braced and otherwise over the following
    /// lines that are blank or indented deeper than the header. The body lines are removed from
    /// lines; the header stays at iLine.
    /// </summary>
    private static void ExtractMethod(ref string line, List<string> lines, int iLine, List<string> functionLines)
    {
        functionLines.Add(line);
        int next = CodeTools.NextNonEmptyLine(lines, iLine + 1);
        int last = iLine;
        // A body is braced when the header holds a '{' or the next non-empty line starts with one.
        // It then runs to the closing brace found from the header, or to the end of lines when
        // none is found.
        if (line.IndexOf('{') > -1 || (next > -1 && TextTools.StartsWith(lines[next].TrimStart(), "{")))
        {
            int close = BraceTools.FindClosingBrace(lines, iLine);
            last = close > -1 ? close : lines.Count - 1;
        }
        else
        {
            int headerIndent = LineTools.GetIndent(line).Length;
            for (int i = iLine + 1; i < lines.Count; i++)
            {
                if (lines[i].Trim().Length > 0 && LineTools.GetIndent(lines[i]).Length <= headerIndent)
                {
                    break;
                }
                last = i;
            }
            // Blank lines at the end of an unbraced body stay in lines instead of moving with the
            // method.
            while (last > iLine && lines[last].Trim().Length == 0)
            {
                last--;
            }
        }
        for (int i = iLine + 1; i <= last; i++)
        {
            functionLines.Add(lines[i]);
        }
        if (last > iLine)
        {
            lines.RemoveRange(iLine + 1, last - iLine);
        }
    }

    private class ProcessedFunction
    {
        /// <summary>
        /// Holds a reference to the list ExtractMethod filled, whose first line is the header that
        /// TryInsert and Output test for a leading space.
        /// </summary>
        private readonly string functionName;
        private readonly List<string> functionLines = new List<string>();

        public ProcessedFunction(string functionName, List<string> functionLines)
        {
            this.functionName = functionName;
            this.functionLines = functionLines;
        }

        public bool TryInsert(string functionDefinition, List<string> lines, ref int iLine)
        {
            if (functionName == functionDefinition)
            {
                // A header that does not start with a space gets one IndentUnit before every line,
                // so a method taken from column 0 lands inside a class; an indented one is
                // inserted as it is.
                bool needsIndent = !TextTools.StartsWith(functionLines[0], " ");
                foreach (string line in functionLines)
                {
                    iLine++;
                    lines.Insert(iLine, (needsIndent ? OutputFormat.IndentUnit : "") + line);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like TryInsert without the name test and with prefix before every line; iLine ends
        /// on the last inserted line.
        /// </summary>
        public void Output(string prefix, List<string> lines, ref int iLine)
        {
            bool needsIndent = !TextTools.StartsWith(functionLines[0], " ");
            foreach (string line in functionLines)
            {
                iLine++;
                lines.Insert(iLine, prefix + (needsIndent ? OutputFormat.IndentUnit : "") + line);
            }
        }

        public void AppendTo(ref string text, string indent)
        {
            foreach (string line in functionLines)
            {
                // Every line gets indent plus one IndentUnit, whatever indentation it already has.
                text = text + "\r\n" + indent + OutputFormat.IndentUnit + line;
            }
        }
    }
}
