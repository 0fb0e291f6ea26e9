/// <summary>
/// Rewrites a C-style malloc or calloc assignment to variableName on one line into an assignment of
/// an App.NewKeyword array of typeName, and returns true only when the line was changed. The
/// assignment is first looked for in a whitespace-free copy of the line, in the plain form and with
/// a (type) or (type*) cast. The rewrite then works on the original line: it replaces everything
/// from startIndex through the call's closing parenthesis, so text after it, such as the ';',
/// stays. malloc is tried before calloc.
/// </summary>
internal static class AllocationConversion
{
    public static bool TryConvertAllocation(ref string line, string variableName, string typeName, int startIndex)
    {
        // Dropping whitespace lets spacing such as "p = (int *) malloc" match the compact
        // patterns; the index found is only compared with -1.
        string compactLine = StringSearch.RemoveWhitespace(line);
        int mallocIndex = StringSearch.IndexOf(compactLine, variableName + "=malloc");
        if (mallocIndex == -1)
        {
            mallocIndex = StringSearch.IndexOf(compactLine, variableName + "=(" + typeName + ")malloc");
        }
        if (mallocIndex == -1)
        {
            mallocIndex = StringSearch.IndexOf(compactLine, variableName + "=(" + typeName + "*)malloc");
        }

        int callocIndex;
        if (mallocIndex > -1)
        {
            int afterMalloc = StringSearch.IndexOf(line, "malloc", startIndex) + "malloc".Length;
            if (afterMalloc < line.Length && StringHelper.NextNonWhitespaceChar(line, afterMalloc) == '(')
            {
                int openParen = line.IndexOf('(', afterMalloc);
                string arguments = ParenthesisHelper.GetContents(line, openParen);
                // Only a single malloc argument is handled; an argument with a top-level comma is
                // not converted.
                if (arguments.Length > 0 && StringHelper.SplitOutsideBrackets(arguments, ',', false).Length == 1)
                {
                    int sizeofIndex = StringHelper.IndexOfWord(arguments, "sizeof", 0, true);
                    if (sizeofIndex > -1)
                    {
                        int afterSizeof = sizeofIndex + "sizeof".Length;
                        if (afterSizeof < arguments.Length && StringHelper.NextNonWhitespaceChar(arguments, afterSizeof) == '(')
                        {
                            int sizeofOpenParen = arguments.IndexOf('(', afterSizeof);
                            int sizeofCloseParen = ParenthesisHelper.IndexOfMatchingParenthesis(arguments, sizeofOpenParen);
                            if (sizeofCloseParen > -1)
                            {
                                string count;
                                // The count is the factor on the other side of sizeof, with '*'
                                // and spaces trimmed: "sizeof(int) * 10" gives "10", "n *
                                // sizeof(int)" gives "n". A sizeof in the middle, as in "2 *
                                // sizeof(int) * n", returns false at once and calloc is never
                                // tried.
                                if (sizeofIndex == 0)
                                {
                                    count = arguments.Substring(sizeofCloseParen + 1).TrimStart();
                                    count = count.TrimStart('*', ' ');
                                }
                                else if (sizeofCloseParen == arguments.Length - 1)
                                {
                                    count = arguments.Substring(0, sizeofIndex).TrimEnd();
                                    count = count.TrimEnd('*', ' ');
                                }
                                else
                                {
                                    return false;
                                }

                                // A bare "malloc(sizeof(T))" leaves the count empty and becomes
                                // the one-element "T[1]".
                                string arraySize = count;
                                if (arraySize.Length == 0)
                                {
                                    arraySize = "1";
                                }
                                int closeParen = ParenthesisHelper.IndexOfMatchingParenthesis(line, openParen);
                                if (closeParen > -1)
                                {
                                    // Example: "p = (int*)malloc(n * sizeof(int));" with
                                    // startIndex at p becomes "p = " + App.NewKeyword + "
                                    // int[n];".
                                    line = StringHelper.ReplaceRange(line, startIndex, 1 + closeParen - startIndex, variableName + " = " + App.NewKeyword + " " + typeName + "[" + arraySize + "]");
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Reached when malloc was absent or its argument could not be read as a count times
        // sizeof.
        callocIndex = StringSearch.IndexOf(compactLine, variableName + "=calloc");
        if (callocIndex == -1)
        {
            callocIndex = StringSearch.IndexOf(compactLine, variableName + "=(" + typeName + ")calloc");
        }
        if (callocIndex == -1)
        {
            callocIndex = StringSearch.IndexOf(compactLine, variableName + "=(" + typeName + "*)calloc");
        }
        if (callocIndex > -1)
        {
            int afterCalloc = StringSearch.IndexOf(line, "calloc", startIndex) + "calloc".Length;
            if (afterCalloc < line.Length && StringHelper.NextNonWhitespaceChar(line, afterCalloc) == '(')
            {
                int openParen = line.IndexOf('(', afterCalloc);
                string arguments = ParenthesisHelper.GetContents(line, openParen);
                if (arguments.Length > 0)
                {
                    string[] argumentList = StringHelper.SplitOutsideBrackets(arguments, ',', false);
                    // calloc needs exactly two arguments; the first, the count, becomes the size,
                    // so "calloc(n, sizeof(int))" gives "int[n]" and the second argument is
                    // dropped.
                    if (argumentList.Length == 2)
                    {
                        int closeParen = ParenthesisHelper.IndexOfMatchingParenthesis(line, openParen);
                        if (closeParen > -1)
                        {
                            string arraySize = argumentList[0].Trim();
                            line = StringHelper.ReplaceRange(line, startIndex, 1 + closeParen - startIndex, variableName + " = " + App.NewKeyword + " " + typeName + "[" + arraySize + "]");
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
