namespace Options
{
    /// <summary>
    /// The #define handling settings under the names the conversion passes use; each one is the
    /// SourceOptions setting with the same key.
    /// </summary>
    public static class Preprocessor
    {
        /// <summary>
        /// Replace uses of #define macros by their expansion.
        /// </summary>
        public static bool ReplaceMacros { get { return SourceOptions.ExpandMacros; } set { SourceOptions.ExpandMacros = value; } }

        /// <summary>
        /// Keep each replaced #define in the output as a comment instead of dropping it.
        /// </summary>
        public static bool KeepDirectives { get { return SourceOptions.IncludeCommentedDefineMacros; } set { SourceOptions.IncludeCommentedDefineMacros = value; } }
    }
}
