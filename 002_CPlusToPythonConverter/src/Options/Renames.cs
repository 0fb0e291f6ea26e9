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
