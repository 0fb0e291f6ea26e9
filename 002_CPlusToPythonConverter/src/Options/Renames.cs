using System.Collections.Generic;

namespace Options
{
    /// <summary>
    /// Decides the name a C++ declaration gets in the Python output.
    /// </summary>
    public static class Renames
    {
        /// <summary>
        /// Python's reserved words: a C++ name spelled like one of these cannot be used as is.
        /// </summary>
        private static readonly HashSet<string> PythonKeywords = new HashSet<string>
        {
            "False", "None", "True", "and", "as", "assert", "async", "await", "break", "class", "continue", "def", "del", "elif", "else", "except",
            "finally", "for", "from", "global", "if", "import", "in", "is", "lambda", "nonlocal", "not", "or", "pass", "raise", "return", "try",
            "while", "with", "yield"
        };

        /// <summary>
        /// Python built-in functions that converted code calls (len(a) for sizeof(a) / sizeof(a[0]),
        /// ord, int, str, ...): a local spelled like one would hide it in the whole function.
        /// </summary>
        private static readonly HashSet<string> PythonBuiltins = new HashSet<string>
        {
            "abs", "chr", "dict", "enumerate", "format", "input", "isinstance", "iter", "len", "list", "max", "min", "next", "ord",
            "print", "range", "reversed", "set", "sorted", "str", "sum", "super"
        };

        /// <summary>
        /// Whether a C++ name is a Python keyword, so that every use of it must be renamed. The words
        /// that C++ also reserves (and "assert", the C macro converted to Python's assert) are no names.
        /// </summary>
        public static bool IsKeywordName(string name)
        {
            return PythonKeywords.Contains(name) && System.Array.IndexOf(new[] { "and", "assert", "break", "class", "continue", "else", "for", "if", "not", "or", "return", "try", "while" }, name) == -1;
        }

        public static bool IsBuiltin(string name)
        {
            return PythonBuiltins.Contains(name);
        }

        /// <summary>
        /// The new name for a local variable or parameter, or "" when it keeps its own: Python
        /// keywords and the built-ins above are renamed by the keyword-renaming rule.
        /// </summary>
        public static string GetLocalName(string name)
        {
            return GetNewName(name, "", PythonBuiltins.Contains(name));
        }

        /// <summary>
        /// Returns the new name for a declared name, or "" when it keeps its own. A Python keyword, or
        /// a name that conflicts with another, is renamed by the keyword-renaming rule (by default
        /// "lambda" becomes "lambda_Keyword"); otherwise a non-empty adjustedName that differs from
        /// the name is used.
        /// </summary>
        public static string GetNewName(string name, string adjustedName, bool hasConflict)
        {
            if (hasConflict || PythonKeywords.Contains(name))
                return KeywordRenamingOptions.RenameKeyword(name);
            if (adjustedName.Length > 0 && adjustedName != name)
                return adjustedName;
            return "";
        }
    }
}
