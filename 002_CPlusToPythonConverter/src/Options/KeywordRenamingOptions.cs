/*
 * Checks renaming tokens and builds a renamed identifier from a token that is either appended or
 * prepended. Both properties read or write DorbevoSettings on every access, so a change takes
 * effect at once and nothing is cached. RenameKeyword reads both settings on each call.
 */
using System;

namespace Options
{
    /// <summary>
    /// Holds the prefix-or-suffix renaming rule for identifiers that clash with target-language
    /// keywords. Both values persist through DorbevoSettings.
    /// </summary>
    internal static class KeywordRenamingOptions
    {
        private const String KeywordRenamingTokenSetting = "keyword_renaming_token";
        private const String DefaultKeywordRenamingToken = "_Keyword";

        private const String KeywordRenamingSuffixSetting = "keyword_renaming_suffix";

        /// <summary>
        /// An empty or invalid token returns false before the comparison, so sameAsOtherToken is
        /// true only for a valid token equal to otherToken. The == check is ordinal and
        /// case-sensitive.
        /// </summary>
        public static bool IsValidToken(string token, string otherToken, out bool sameAsOtherToken)
        {
            sameAsOtherToken = false;
            if (token.Length == 0 || !IdentifierValidator.IsValidIdentifier(token))
                return false;

            if (token == otherToken)
            {
                sameAsOtherToken = true;
                return false;
            }

            return true;
        }

        public static bool IsValidToken(string token)
        {
            if (token.Length == 0 || !IdentifierValidator.IsValidIdentifier(token))
                return false;

            return true;
        }

        public static string RenameKeyword(string keyword)
        {
            string renamed;
            if (UseKeywordRenamingSuffix)
            {
                renamed = keyword + KeywordRenamingToken;
                if (StringHelper.StartsWithChar(renamed, '@'))
                    renamed = renamed.Substring(1);
            }
            else if (StringHelper.StartsWithChar(keyword, '@'))
                renamed = KeywordRenamingToken + keyword.Substring(1);
            else
                renamed = KeywordRenamingToken + keyword;

            return renamed;
        }

        public static string KeywordRenamingToken
        {
            get => DorbevoSettings.GetString(KeywordRenamingTokenSetting, DefaultKeywordRenamingToken);
            set
            {
                string token = value;
                // An empty value is stored as the default token, so a later get never returns an
                // empty token.
                if (token.Length == 0)
                    token = DefaultKeywordRenamingToken;
                DorbevoSettings.SetString(KeywordRenamingTokenSetting, token);
            }
        }

        public static bool UseKeywordRenamingSuffix
        {
            // With no stored setting this is true, so the token is appended as a suffix.
            get => DorbevoSettings.GetBoolean(KeywordRenamingSuffixSetting, true);
            set => DorbevoSettings.SetBoolean(KeywordRenamingSuffixSetting, value);
        }
    }
}
