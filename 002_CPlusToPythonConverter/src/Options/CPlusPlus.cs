/*
 * Static properties that read and write SourceOptions directly, so a change made under either name
 * is seen under the other at once, and this class holds no state of its own.
 */
namespace Options
{
    /// <summary>
    /// The C++ input settings under the names the options dialog uses; each one is the
    /// SourceOptions setting with the same key.
    /// </summary>
    public static class CPlusPlus
    {
        /// <summary>
        /// The names here do not always match the SourceOptions names they forward to; this one is
        /// backed by ExpandMacros, so trace a setting by its target.
        /// </summary>
        public static bool ExpandMacrosInline { get { return SourceOptions.ExpandMacros; } set { SourceOptions.ExpandMacros = value; } }

        public static bool IncludeCommentedDefineMacro { get { return SourceOptions.IncludeCommentedDefineMacros; } set { SourceOptions.IncludeCommentedDefineMacros = value; } }

        public static bool DetectCopyAssignmentOrConstruction { get { return SourceOptions.DetectCopyAssignmentOrConstruction; } set { SourceOptions.DetectCopyAssignmentOrConstruction = value; } }

        public static bool TrueFalseMacrosToBoolLiterals { get { return SourceOptions.ConvertTrueFalseMacrosToBoolLiterals; } set { SourceOptions.ConvertTrueFalseMacrosToBoolLiterals = value; } }

        public static bool ConvertBOOLTypedefToBool { get { return SourceOptions.ConvertBoolTypedefToBoolean; } set { SourceOptions.ConvertBoolTypedefToBoolean = value; } }

        /// <summary>
        /// Pointer and array conversion are separate settings, so turning one on leaves the other
        /// as it was.
        /// </summary>
        public static bool ConvertCharacterPointersToStrings { get { return SourceOptions.ConvertCharPointersToStrings; } set { SourceOptions.ConvertCharPointersToStrings = value; } }

        public static bool ConvertCharacterArraysToStrings { get { return SourceOptions.ConvertCharArraysToStrings; } set { SourceOptions.ConvertCharArraysToStrings = value; } }

        public static bool AssumeUsingNamespaceStdForSnippets { get { return SourceOptions.AssumeUsingNamespaceStdForSnippets; } set { SourceOptions.AssumeUsingNamespaceStdForSnippets = value; } }

        /// <summary>
        /// Semicolon-separated; setting it cleans the list as SourceOptions.FileExtensions does.
        /// </summary>
        public static string FileExtensions { get { return SourceOptions.FileExtensions; } set { SourceOptions.FileExtensions = value; } }
    }
}
