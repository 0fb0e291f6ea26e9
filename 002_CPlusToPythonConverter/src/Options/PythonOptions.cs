/*
 * Holds Python output options over the shared settings store, plus two passes that reformat
 * generated Python lines. ApplyCommentTokenSpacing puts a space after a comment's '#' when that
 * option is on. AdjustOperatorSpacing calls EnsureSpacesAroundOperator once per operator, and each
 * call rescans the line. It inserts spaces around binary uses and leaves unary, bracketed and
 * partial-token matches alone. The call order matters: a partial match such as the '+' in "+=" is
 * skipped on purpose and left for the later call that sees the whole token.
 */
namespace Options
{
    using global::System;

    public static partial class PythonOptions
    {
        private const string BinaryOperatorSpacesKey = "ensure_spaces_around_binary_operators";
        public static bool EnsureSpacesAroundBinaryOperators { get { return DorbevoSettings.GetBoolean(BinaryOperatorSpacesKey, true); } set { DorbevoSettings.SetBoolean(BinaryOperatorSpacesKey, value); } }


        private const string SpaceAfterCommentTokenKey = "use_space_after_comment_token";
        public static bool UseSpaceAfterCommentToken { get { return DorbevoSettings.GetBoolean(SpaceAfterCommentTokenKey, false); } set { DorbevoSettings.SetBoolean(SpaceAfterCommentTokenKey, value); } }
        /// <summary>
        /// Works only when UseSpaceAfterCommentToken is on. If TextTools.IndexOf finds '#' and
        /// LineTools.HasAt does not report "# " at position 0, one space is inserted right after
        /// that '#'. So "#note", with '#' found at 0, becomes "# note".
        /// </summary>
        public static string ApplyCommentTokenSpacing(string line)
        {
            if (UseSpaceAfterCommentToken)
            {
                int idx = TextTools.IndexOf(line, "#");
                if (idx > -1 && !LineTools.HasAt(line, 0, "# ", true, true, true))
                    return line.Insert(idx + "#".Length, " ");
            }
            return line;
        }


        private const string MatchCaseKey = "use_match_case";
        public static bool UseMatchCase { get { return DorbevoSettings.GetBoolean(MatchCaseKey, false); } set { DorbevoSettings.SetBoolean(MatchCaseKey, value); } }

        private const string TypeHintsKey = "include_type_hints";
        public static bool IncludeTypeHints { get { return DorbevoSettings.GetBoolean(TypeHintsKey, false); } set { DorbevoSettings.SetBoolean(TypeHintsKey, value); } }

        private const string OuterOptionalTypeHintsKey = "limit_optional_type_hints_to_outer_level";
        public static bool LimitOptionalTypeHintsToOuterLevel { get { return DorbevoSettings.GetBoolean(OuterOptionalTypeHintsKey, true); } set { DorbevoSettings.SetBoolean(OuterOptionalTypeHintsKey, value); } }

        private const string WalrusOperatorKey = "use_walrus_operator";
        public static bool UseWalrusOperator { get { return DorbevoSettings.GetBoolean(WalrusOperatorKey, true); } set { DorbevoSettings.SetBoolean(WalrusOperatorKey, value); } }


        public static void AdjustOperatorSpacing(ref string line)
        {
            if (line.Trim().Length == 0 || line.TrimStart()[0] == '#')                // so that spaces won't be added around the "=" in a comment line, etc.
                return;
            if (EnsureSpacesAroundBinaryOperators)
            {
                // Function headers are returned unchanged, so parameter defaults such as x=1 in a
                // def line keep their form.
                if (TextTools.StartsWith(line.TrimStart(), "def "))
                    return;

                // Simple operators are passed before their compound forms, and "=" before "==".
                // Each call skips the pieces of longer tokens and leaves them to the call for the
                // whole operator.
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
        /// Edits line in place, scanning left to right. idx holds the current match, and each
        /// insertion moves it forward so the next search starts after the operator.
        /// </summary>
        private static void EnsureSpacesAroundOperator(ref string line, string op)
        {
            int idx = -1;
            // The loop ends on -1 and also on a match at index 0, which keeps line[idx - 1] in
            // range. An operator at the very start of the line is never spaced.
            while (idx < line.Length - 1 && (idx = LineTools.IndexOfCode(line, op, idx + 1, false, true)) > 0)
            {
                // Stops early once cancellation is requested, leaving the line partly spaced.
                if (App.CancelRequested) return;

                int tokenLen = op.Length;

                // An operator that ends the line gets no spacing and ends the scan. This also
                // keeps line[idx + tokenLen] in range below.
                if (idx + tokenLen == line.Length)
                    return;

                // An '=' right after ':' belongs to ":=", which has its own call.
                if (!(line[idx - 1] == ':' && op == "=")) // ignore ':='
                {
                    // A preceding operator character marks this match as the tail of a longer
                    // token: the '=' of "+=", "==" or "<=", the second char of "++", "--", "**",
                    // "<<" or ">>", or the '>' of "->". Such matches are skipped.
                    if (IsOperatorCharacter(line[idx - 1]))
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

                    if (IsOperatorCharacter(line[idx + tokenLen]))
                    {
                        // Skips the first character of a longer operator such as "+=", "++", "->"
                        // or ">>", so the longer operator is handled as a whole. "<=" followed by '>'
                        // is C++'s three-way comparison "<=>"; C++ has no ">>>" operator.
                        if (line[idx + tokenLen] == '=' || (op == "<=" && line[idx + tokenLen] == '>') || (op == "-" && line[idx + tokenLen] == '>'))
                            continue;

                        // Doubled operators are skipped at their first character too, so "++" and
                        // "**" are never split.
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

                    // Nothing is spaced when the operator comes right before a closing bracket or
                    // a comma.
                    char chr = LineTools.NextNonSpaceChar(line, idx + tokenLen);
                    if (chr == ')' || chr == ']' || chr == '}' || chr == ',')
                        continue;

                    // An operator right after an opening bracket, a comma or a '.' is left
                    // unspaced, e.g. "f(-x)" or "a, -b".
                    chr = LineTools.PreviousNonSpaceChar(line, idx - 1);
                    if (chr == '(' || chr == '[' || chr == '{' || chr == ',' || chr == '.')
                        continue;

                    // Spacing is added only when the previous non-space character is not an
                    // operator. In "a = -b" the '-' follows '=' and stays unary.
                    if (!IsOperatorCharacter(chr))
                    {
                        // Sign of an exponent, as in "1e-5": an 'e' or 'E' before it and a digit
                        // after it.
                        if ((op == "-" || op == "+") && (chr == 'e' || chr == 'E') && char.IsDigit(line[idx + 1]))
                            continue; // its an exponent

                        string leading = line.Substring(0, idx).Trim();
                        // Only whitespace before the operator means a leading unary use, such as "
                        // -x".
                        if (leading.Length == 0)
                            continue;

                        // After return the operator is unary, as in "return -1".
                        if (IdentifierTools.LastWord(leading, -1) == "return")
                            continue;

                        // A '<' or "<<" that Parentheses.FindClosing pairs from idx is skipped,
                        // and likewise a '>' or ">>" that FindOpening pairs.
                        if (op == "<" || op == "<<")
                        {
                            if (Parentheses.FindClosing(line, idx) > -1)
                                continue;
                        }
                        else if ((op == ">" || op == ">>") && Parentheses.FindOpening(line, idx) > -1)
                            continue;


                        // The space after is inserted first so idx still points at the operator
                        // for the check before it. For "a+b" at idx 1, the line becomes "a+ b",
                        // then "a + b" with idx 2.
                        if (line[idx + tokenLen] != ' ')
                            line = line.Insert(idx + tokenLen, " ");
                        if (line[idx - 1] != ' ')
                        {
                            line = line.Insert(idx, " ");
                            idx++;
                        }
                        // Moves idx to the operator's last character; the next search starts one
                        // past it.
                        idx += tokenLen - 1;
                    }
                }
            }
        }

        /// <summary>
        /// True for the characters that operators are made of, so a neighbouring one means the
        /// operator found is part of a longer token or follows another operator (making it unary).
        /// </summary>
        private static bool IsOperatorCharacter(char character)
        {
            return "+-*/%=<>!&|^~:?".IndexOf(character) > -1;
        }
    }
}
