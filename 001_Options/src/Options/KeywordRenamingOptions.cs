/*
 * Builds renamed identifiers from a token and a placement flag, both kept in SettingsStore under
 * private keys. The two IsValidRenamingToken overloads check a candidate token with
 * IdentifierValidator, and the three-argument one also flags a token equal to the one it replaces.
 * RenameKeyword reads both settings on every call.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625
#pragma warning disable CS8794


namespace Options
{
    public static class KeywordRenamingOptions
    {
        private const string KeywordRenamingTokenKey = "keyword_renaming_token";
        private const string DefaultKeywordRenamingToken = "_Keyword";
        private const string KeywordRenamingSuffixKey = "keyword_renaming_suffix";

        #region Public Methods

        /// <summary>
        /// sameAsOriginal is true only for a valid token identical to originalToken, so a false
        /// result with sameAsOriginal false means the token is invalid.
        /// </summary>
        public static bool IsValidRenamingToken(string token, string originalToken, out bool sameAsOriginal)
        {
            sameAsOriginal = false;

            if (token.Length == 0 || !IdentifierValidator.IsValidIdentifier(token))
                return false;

            if (token == originalToken)
            {
                sameAsOriginal = true;
                return false;
            }

            return true;
        }

        public static bool IsValidRenamingToken(string token)
        {
            if (token.Length == 0 || !IdentifierValidator.IsValidIdentifier(token))
                return false;

            return true;
        }
        #endregion

        #region Public Methods

        public static string RenameKeyword(string name)
        {
            string renamed;

            if (KeywordRenamingSuffix)
            {
                renamed = name + KeywordRenamingToken;

                if (StringUtilities.StartsWithChar(renamed, '@'))
                    renamed = renamed.Substring(1);
            }
            else if (StringUtilities.StartsWithChar(name, '@'))
                renamed = KeywordRenamingToken + name.Substring(1);
            else
                renamed = KeywordRenamingToken + name;

            return renamed;
        }
        #endregion

        #region Public Properties

        public static string KeywordRenamingToken
        {
            get
            {
                return SettingsStore.GetString(KeywordRenamingTokenKey, DefaultKeywordRenamingToken);
            }

            set
            {
                string token;

                token = value;
                
                // An empty value is replaced by the default token, so this setter never stores an
                // empty token; other invalid tokens are stored as given.
                if (token.Length == 0)
                    token = DefaultKeywordRenamingToken;

                SettingsStore.SetString(KeywordRenamingTokenKey, token);
            }
        }

        /// <summary>
        /// Defaults to true, which makes RenameKeyword append the token rather than prefix it.
        /// </summary>
        public static bool KeywordRenamingSuffix
        {
            get
            {
                return SettingsStore.GetBool(KeywordRenamingSuffixKey, true);
            }

            set
            {
                SettingsStore.SetBool(KeywordRenamingSuffixKey, value);
            }
        }
        #endregion
    }
}
