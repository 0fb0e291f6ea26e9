namespace Options
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Characters no file name may hold on Windows: control characters and " &lt; &gt; | : * ? \ /.
        /// The same set is used on every platform, so a saved setting means the same everywhere.
        /// </summary>
        private const string IllegalFilenameCharacters = "\"<>|:*?\\/";

        /// <summary>
        /// Returns the text without the characters that cannot appear in a file name; for example
        /// "*.cpp; <.h>" becomes ".cpp; .h".
        /// </summary>
        public static string RemoveIllegalCharactersForFilenames(this string text)
        {
            var result = new System.Text.StringBuilder(text.Length);
            foreach (char character in text)
            {
                if (character >= ' ' && IllegalFilenameCharacters.IndexOf(character) == -1)
                    result.Append(character);
            }
            return result.ToString();
        }
    }
}
