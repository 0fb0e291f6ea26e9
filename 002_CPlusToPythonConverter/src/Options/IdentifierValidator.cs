namespace Options
{
    internal static class IdentifierValidator
    {
        /// <summary>
        /// True when the text can be a Python identifier on its own: a letter or '_' followed by
        /// letters, digits and '_'.
        /// </summary>
        public static bool IsValidIdentifier(string text)
        {
            if (text.Length == 0 || !(char.IsLetter(text[0]) || text[0] == '_'))
                return false;
            foreach (char character in text)
            {
                if (!LineTools.IsWordCharacter(character))
                    return false;
            }
            return true;
        }
    }
}
