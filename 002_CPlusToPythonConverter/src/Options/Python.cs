using System;

namespace Options
{
    /// <summary>
    /// The Python output settings under the names the options dialog and the conversion code use;
    /// each one is the PythonOptions setting with the same key.
    /// </summary>
    public static class Python
    {
        /// <summary>
        /// Kept within 0 to 2, the range the options dialog offers.
        /// </summary>
        public static int PrivateMemberUnderscores { get { return Math.Max(0, Math.Min(2, PythonOptions.UnderscoresForPrivate)); } set { PythonOptions.UnderscoresForPrivate = value; } }

        public static bool ConvertConstantsToAllCaps { get { return PythonOptions.AllCapsConstants; } set { PythonOptions.AllCapsConstants = value; } }

        public static bool ConvertEnumItemsToAllCaps { get { return PythonOptions.AllCapsEnumItemNames; } set { PythonOptions.AllCapsEnumItemNames = value; } }

        public static bool UseWalrusOperator { get { return PythonOptions.UseWalrusOperator; } set { PythonOptions.UseWalrusOperator = value; } }

        public static bool UseTypeHints { get { return PythonOptions.IncludeTypeHints; } set { PythonOptions.IncludeTypeHints = value; } }
    }
}
