namespace Options
{
    public static class General
    {
        private const string HeaderTextKey = "header_text";
        /// <summary>
        /// Text put in front of every conversion result; empty (the default) adds nothing.
        /// </summary>
        public static string HeaderText { get { return DorbevoSettings.GetString(HeaderTextKey, ""); } set { DorbevoSettings.SetString(HeaderTextKey, value); } }
    }
}
