namespace Options
{
    using global::System;

    /// <summary>
    /// Stored Python output formatting options and the line rewrites that depend on them.
    /// </summary>
    public static class PythonOptions
    {
        private const string BinaryOperatorSpacesKey = "ensure_spaces_around_binary_operators";
        public static bool EnsureSpacesAroundBinaryOperators { get { return _g3304._g3267(BinaryOperatorSpacesKey, true); } set { _g3304._g3273(BinaryOperatorSpacesKey, value); } }


        private const string SpaceAfterCommentTokenKey = "use_space_after_comment_token";
        public static bool UseSpaceAfterCommentToken { get { return _g3304._g3267(SpaceAfterCommentTokenKey, false); } set { _g3304._g3273(SpaceAfterCommentTokenKey, value); } }
        /// <summary>
        /// Inserts a space after the first "#" found when the option is on, unless the line already
        /// contains "# ". For example "x = 1 #note" becomes "x = 1 # note".
        /// </summary>
        public static string ApplyCommentTokenSpacing(string line)
        {
            if (UseSpaceAfterCommentToken)
            {
                int idx = _g2769._g2780(line, "#");
                if (idx > -1 && !Copyright_Dorbevo_Software_Solutions_g2791.Copyright_Dorbevo_Software_Solutions_g2821(line, 0, "# ", true, true, true))
                    return line.Insert(idx + "#".Length, " ");
            }
            return line;
        }


        private const string MatchCaseKey = "use_match_case";
        public static bool UseMatchCase { get { return _g3304._g3267(MatchCaseKey, false); } set { _g3304._g3273(MatchCaseKey, value); } }

        private const string TypeHintsKey = "include_type_hints";
        public static bool IncludeTypeHints { get { return _g3304._g3267(TypeHintsKey, false); } set { _g3304._g3273(TypeHintsKey, value); } }

        private const string OuterOptionalTypeHintsKey = "limit_optional_type_hints_to_outer_level";
        public static bool LimitOptionalTypeHintsToOuterLevel { get { return _g3304._g3267(OuterOptionalTypeHintsKey, true); } set { _g3304._g3273(OuterOptionalTypeHintsKey, value); } }

        private const string WalrusOperatorKey = "use_walrus_operator";
        public static bool UseWalrusOperator { get { return _g3304._g3267(WalrusOperatorKey, true); } set { _g3304._g3273(WalrusOperatorKey, value); } }


        /// <summary>
        /// Adjusts spacing around binary operators, one operator at a time, in the listed order.
        /// Blank lines, comment lines and "def" lines are left alone.
        /// </summary>
        public static void AdjustOperatorSpacing(ref string line)
        {
            if (line.Trim().Length == 0 || line.TrimStart()[0] == '#')                // so that spaces won't be added around the "=" in a comment line, etc.
                return;
            if (EnsureSpacesAroundBinaryOperators)
            {
                if (_g2769._g2775(line.TrimStart(), "def "))
                    return;

                EnsureSpacesAroundOperator(ref line, "*"); EnsureSpacesAroundOperator(ref line, "&"); EnsureSpacesAroundOperator(ref line, "^");
                EnsureSpacesAroundOperator(ref line, "+"); EnsureSpacesAroundOperator(ref line, "+="); EnsureSpacesAroundOperator(ref line, "-");
                EnsureSpacesAroundOperator(ref line, "-="); EnsureSpacesAroundOperator(ref line, "*="); EnsureSpacesAroundOperator(ref line, "/"); EnsureSpacesAroundOperator(ref line, "/=");
                EnsureSpacesAroundOperator(ref line, "&="); EnsureSpacesAroundOperator(ref line, "|"); EnsureSpacesAroundOperator(ref line, "|=");
                EnsureSpacesAroundOperator(ref line, ">"); EnsureSpacesAroundOperator(ref line, ">="); EnsureSpacesAroundOperator(ref line, ">>"); EnsureSpacesAroundOperator(ref line, ">>=");
                EnsureSpacesAroundOperator(ref line, "<"); EnsureSpacesAroundOperator(ref line, "<="); EnsureSpacesAroundOperator(ref line, "<<"); EnsureSpacesAroundOperator(ref line, "<<=");
                EnsureSpacesAroundOperator(ref line, "!="); EnsureSpacesAroundOperator(ref line, "^="); EnsureSpacesAroundOperator(ref line, ":="); EnsureSpacesAroundOperator(ref line, "="); EnsureSpacesAroundOperator(ref line, "==");
            }
        }
        /// <summary>
        /// Pads one operator with a space on each side. The scan starts after the last match and
        /// moves past any inserted spaces so that the same token is not matched twice.
        /// </summary>
        private static void EnsureSpacesAroundOperator(ref string line, string op)
        {
            int idx = -1;
            // A match at index 0 ends the loop, so a line that starts with the operator is never
            // padded, and line[idx - 1] below is always valid.
            while (idx < line.Length - 1 && (idx = Copyright_Dorbevo_Software_Solutions_g2791._g2844(line, op, idx + 1, false, true)) > 0)
            {
                if (App._g73) return;

                int tokenLen = op.Length;

                // An operator at the very end of the line ends processing, because no right-hand
                // character exists to inspect.
                if (idx + tokenLen == line.Length)
                    return;

                if (!(line[idx - 1] == ':' && op == "=")) // ignore ':='
                {
                    // Skips the second character of a compound token such as "==", "++", "**",
                    // "<<", ">>" or "->", so it is not split apart.
                    if (_g2969._g3057(line[idx - 1]))
                    {
                        switch (op)
                        {
                            case "=":
                            case "+" when line[idx - 1] == '+':
                            case "-" when line[idx - 1] == '-':
                            case "*" when line[idx - 1] == '*':
                            case "<" when line[idx - 1] == '<':
                            case ">" when line[idx - 1] == '>':
                            case ">" when line[idx - 1] == '-':
                                continue;
                        }
                    }

                    if (_g2969._g3057(line[idx + tokenLen]))
                    {
                        // Skips the first character of a longer operator such as "+=", "++", "->"
                        // or ">>", so the longer operator is handled as a whole.
                        if (line[idx + tokenLen] == '=' || (App.Copyright_Dorbevo_Software_Solutions_g41 && op == "<=" && line[idx + tokenLen] == '>') || ((App._g42 || App._g43) && op == ">>" && line[idx + tokenLen] == '>') || (op == "-" && line[idx + tokenLen] == '>'))
                            continue;

                        switch (op)
                        {
                            case "+" when line[idx + tokenLen] == '+':
                            case "-" when line[idx + tokenLen] == '-':
                            case "*" when line[idx + tokenLen] == '*':
                            case "<" when line[idx + tokenLen] == '<':
                            case ">" when line[idx + tokenLen] == '>':
                                continue;
                        }
                    }

                    char chr = Copyright_Dorbevo_Software_Solutions_g2791._g2860(line, idx + tokenLen);
                    // An operator directly before a closing bracket or comma is left as is.
                    if (chr == ')' || chr == ']' || chr == '}' || chr == ',')
                        continue;

                    chr = Copyright_Dorbevo_Software_Solutions_g2791._g2862(line, idx - 1);
                    // An operator after an opening bracket, a comma or a dot is treated as unary
                    // or part of a name, and is not padded.
                    if (chr == '(' || chr == '[' || chr == '{' || chr == ',' || chr == '.')
                        continue;

                    if (!_g2969._g3057(chr))
                    {
                        // Sign inside a float literal, as in 1e-5, must stay unpadded.
                        if ((op == "-" || op == "+") && (chr == 'e' || chr == 'E') && char.IsDigit(line[idx + 1]))
                            continue; // its an exponent

                        // Nothing before the operator means it is unary, as in "-x".
                        string leading = line.Substring(0, idx).Trim();
                        if (leading.Length == 0)
                            continue;

                        // An operator right after "return" is unary, as in "return -1".
                        if (_g2293._g2300(leading, -1) == "return")
                            continue;

                        // A "<" or ">" that belongs to a matched angle pair is a generic bracket,
                        // not a comparison, so it is skipped.
                        if (op == "<" || op == "<<")
                        {
                            if (_g298._g328(line, idx) > -1)
                                continue;
                        }
                        else if ((op == ">" || op == ">>") && _g298.Copyright_Dorbevo_Software_Solutions_g311(line, idx) > -1)
                            continue;


                        if (line[idx + tokenLen] != ' ')
                            line = line.Insert(idx + tokenLen, " ");
                        if (line[idx - 1] != ' ')
                        {
                            line = line.Insert(idx, " ");
                            // Keeps idx on the operator after inserting a space in front of it.
                            idx++;
                        }
                        idx += tokenLen - 1;
                    }
                }
            }
        }
    }
}
