namespace Options
{
    /// <summary>
    /// Python naming settings under the names the member registry uses.
    /// </summary>
    public static class Naming
    {
        private const string StaticMemberPrefixKey = "static_member_prefix";
        /// <summary>
        /// Put in front of static member names (after their own leading underscores are dropped).
        /// </summary>
        public static string StaticMemberPrefix { get { return DorbevoSettings.GetString(StaticMemberPrefixKey, "_"); } set { DorbevoSettings.SetString(StaticMemberPrefixKey, value); } }

        public static bool UppercaseConstants { get { return PythonOptions.AllCapsConstants; } set { PythonOptions.AllCapsConstants = value; } }

        public static bool UppercaseEnumMembers { get { return PythonOptions.AllCapsEnumItemNames; } set { PythonOptions.AllCapsEnumItemNames = value; } }
    }
}
