using System;

namespace Options
{
    /// <summary>
    /// Output settings that are not tied to either language: indentation, line endings and folder
    /// conversions. Read through DorbevoSettings on every access, like the other option classes.
    /// </summary>
    public static class Common
    {
        private const string NumberOfSpacesKey = "number_of_spaces";
        /// <summary>
        /// Spaces per indentation level when tabs are not used. Kept within 2 to 8, the range the
        /// options dialog offers, so a stored value outside it cannot break the dialog.
        /// </summary>
        public static int NumberOfSpaces { get { return Math.Max(2, Math.Min(8, DorbevoSettings.GetInteger(NumberOfSpacesKey, 4))); } set { DorbevoSettings.SetInteger(NumberOfSpacesKey, value); } }

        private const string UseTabsKey = "use_tabs";
        public static bool UseTabs { get { return DorbevoSettings.GetBoolean(UseTabsKey, false); } set { DorbevoSettings.SetBoolean(UseTabsKey, value); } }

        private const string NewlineOnlyLineEndingsKey = "use_newline_only_line_endings";
        /// <summary>
        /// True for "\n" line endings in the converted code; false (the default) for "\r\n".
        /// </summary>
        public static bool UseNewlineOnlyLineEndings { get { return DorbevoSettings.GetBoolean(NewlineOnlyLineEndingsKey, false); } set { DorbevoSettings.SetBoolean(NewlineOnlyLineEndingsKey, value); } }

        private const string CopyNonCodeFilesKey = "copy_non_code_files_in_folder_conversions";
        public static bool CopyNonCodeFilesInFolderConversions { get { return DorbevoSettings.GetBoolean(CopyNonCodeFilesKey, false); } set { DorbevoSettings.SetBoolean(CopyNonCodeFilesKey, value); } }
    }
}
