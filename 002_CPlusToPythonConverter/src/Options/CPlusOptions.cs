/*
 * Exposes C++ conversion options as static properties over a shared settings store. Each boolean
 * property reads its value by a fixed key, passing the default for that key, and writes straight
 * back under the same key, so nothing is cached here. Most of these defaults are true. File
 * extensions are the one option that is normalised. The setter rebuilds the list from user text
 * and puts the core C and C++ extensions first. The getter appends ";.h" or ";.hpp" when the
 * stored text lacks them.
 */
namespace Options
{
    using System.Linq;

    public static class CPlusOptions
    {
        private const string AnonymousEnumValuesKey = "convert_anonymous_enum_values_to_integer_constants";
        public static bool ConvertAnonymousEnumValuesToIntegerConstants { get { return DorbevoSettings.GetBoolean(AnonymousEnumValuesKey, true); } set { DorbevoSettings.SetBoolean(AnonymousEnumValuesKey, value); } }

        private const string TrueFalseMacrosKey = "convert_true_false_macros_to_bool_literals";
        public static bool ConvertTrueFalseMacrosToBoolLiterals { get { return DorbevoSettings.GetBoolean(TrueFalseMacrosKey, true); } set { DorbevoSettings.SetBoolean(TrueFalseMacrosKey, value); } }

        private const string BoolTypedefKey = "convert_bool_typedef_to_boolean";
        public static bool ConvertBoolTypedefToBoolean { get { return DorbevoSettings.GetBoolean(BoolTypedefKey, true); } set { DorbevoSettings.SetBoolean(BoolTypedefKey, value); } }

        private const string UsingNamespaceStdKey = "assume_using_namespace_std_for_snippets";
        public static bool AssumeUsingNamespaceStdForSnippets { get { return DorbevoSettings.GetBoolean(UsingNamespaceStdKey, true); } set { DorbevoSettings.SetBoolean(UsingNamespaceStdKey, value); } }

        private const string CharArraysKey = "convert_char_and_wchar_t_arrays_to_strings";
        public static bool ConvertCharArraysToStrings { get { return DorbevoSettings.GetBoolean(CharArraysKey, true); } set { DorbevoSettings.SetBoolean(CharArraysKey, value); } }

        private const string CharPointersKey = "convert_char_and_wchar_t_pointers_to_strings";
        public static bool ConvertCharPointersToStrings { get { return DorbevoSettings.GetBoolean(CharPointersKey, true); } set { DorbevoSettings.SetBoolean(CharPointersKey, value); } }


        public const string OriginalFileOptionStart = "Dorbevo Original File Option Start";
        public const string OriginalFileOptionEnd = "Dorbevo Original File Option End";
        private const string OriginalFileNotesKey = "include_original_file_notes";
        public static bool IncludeOriginalFileNotes { get { return DorbevoSettings.GetBoolean(OriginalFileNotesKey, false); } set { DorbevoSettings.SetBoolean(OriginalFileNotesKey, value); } }

        private const string CopyDetectionKey = "detect_copy_assignment_or_construction";
        public static bool DetectCopyAssignmentOrConstruction { get { return DorbevoSettings.GetBoolean(CopyDetectionKey, true); } set { DorbevoSettings.SetBoolean(CopyDetectionKey, value); } }

        private const string ExpandMacrosKey = "expand_macros";
        public static bool ExpandMacros { get { return DorbevoSettings.GetBoolean(ExpandMacrosKey, true); } set { DorbevoSettings.SetBoolean(ExpandMacrosKey, value); } }

        private const string CommentedDefineMacrosKey = "include_commented_define_macros";
        public static bool IncludeCommentedDefineMacros { get { return DorbevoSettings.GetBoolean(CommentedDefineMacrosKey, true); } set { DorbevoSettings.SetBoolean(CommentedDefineMacrosKey, value); } }

        private const string PromptForHeaderFilesKey = "prompt_for_header_files";
        public static bool PromptForHeaderFiles { get { return DorbevoSettings.GetBoolean(PromptForHeaderFilesKey, true); } set { DorbevoSettings.SetBoolean(PromptForHeaderFilesKey, value); } }

        /// <summary>
        /// Both embed options default to off, as does IncludeOriginalFileNotes, unlike the other
        /// options here.
        /// </summary>
        private const string EmbedAllHeaderFilesKey = "embed_all_header_files";
        public static bool EmbedAllHeaderFiles { get { return DorbevoSettings.GetBoolean(EmbedAllHeaderFilesKey, false); } set { DorbevoSettings.SetBoolean(EmbedAllHeaderFilesKey, value); } }

        private const string EmbedNonAngleBracketHeaderFilesKey = "embed_all_non_angle_bracket_header_files";
        public static bool EmbedAllNonAngleBracketHeaderFiles { get { return DorbevoSettings.GetBoolean(EmbedNonAngleBracketHeaderFilesKey, false); } set { DorbevoSettings.SetBoolean(EmbedNonAngleBracketHeaderFilesKey, value); } }


        /// <summary>
        /// Covers C and C++ sources, module interfaces, headers and inline includes. It is also
        /// what a blank value is replaced with when set.
        /// </summary>
        private const string DefaultFileExtensions = ".cpp;.c;.cc;.cxx;.cp;.cppm;.hpp;.h;.hh;.hxx;.ixx;.inc;.inl";
        private const string FileExtensionsKey = "file_extensions";
        public static string FileExtensions
        {
            get
            {
                // Stored text, or the default list when the store has none under this key.
                string ext = DorbevoSettings.GetString(FileExtensionsKey, DefaultFileExtensions);
                // Re-adds missing headers at the end, e.g. a stored ".cpp;.c" reads back as
                // ".cpp;.c;.h;.hpp".
                if (!ext.Contains(".h"))
                    ext += ";.h";
                if (!ext.Contains(".hpp"))
                    ext += ";.hpp";
                return ext;
            }
            set
            {
                string val = value;
                // The raw value first passes through _g2769._g2770, and an empty result stores the
                // default list instead.
                val = _g2769._g2770(val);
                if (val.Length == 0)
                    val = DefaultFileExtensions;
                else
                {
                    // Accepts wildcard patterns, so "*.cc" becomes ".cc" before the text is split
                    // on semicolons.
                    val = val.Replace("*.", ".");
                    var arr = val.Split(';');

                    // The list is rebuilt from scratch, while the flags record which of the four
                    // core extensions appeared.
                    val = "";
                    bool hasC = false, hasCPP = false, hasHPP = false, hasH = false;
                    for (int i = 0; i < arr.Length; i++)
                    {
                        arr[i] = arr[i].Trim();
                        // Blank entries and a lone dot are dropped without being appended.
                        if (arr[i].Length == 0 || arr[i] == ".")
                            continue;
                        // When _g2769._g2773 returns false for the entry and '.', a dot is put in
                        // front of it.
                        if (!_g2769._g2773(arr[i], '.'))
                            arr[i] = "." + arr[i];

                        // Records the core extensions already listed so they are not added a
                        // second time below.
                        if (arr[i] == ".c")
                            hasC = true;
                        else if (arr[i] == ".cpp")
                            hasCPP = true;
                        else if (arr[i] == ".h")
                            hasH = true;
                        else if (arr[i] == ".hpp")
                            hasHPP = true;

                        val += arr[i];
                        if (i < arr.Length - 1)
                            val += ";";
                    }

                    // A separator is appended after every entry except the last index, so a
                    // skipped final entry leaves a trailing ';' that is trimmed here.
                    val = val.TrimEnd(';');
                    // Missing core extensions are prepended in reverse, so they lead in the order
                    // .cpp;.c;.hpp;.h. For example ".cxx" is stored as ".cpp;.c;.hpp;.h;.cxx".
                    if (!hasH)
                        val = ".h;" + val;
                    if (!hasHPP)
                        val = ".hpp;" + val;
                    if (!hasC)
                        val = ".c;" + val;
                    if (!hasCPP)
                        val = ".cpp;" + val;
                }
                DorbevoSettings.SetString(FileExtensionsKey, val);
            }
        }
        /// <summary>
        /// Each access re-reads the store through FileExtensions and splits the result on ';'.
        /// </summary>
        public static string[] FileExtensionList { get { return FileExtensions.Split(';'); } }
    }
}
