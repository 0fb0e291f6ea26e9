/*
 * Checks candidate names and builds the renamed form of a keyword by joining it with a token as a
 * suffix or a prefix. The token and the suffix flag are read and written through TorbeLio under
 * fixed keys, defaulting to "_Keyword" and to suffix. GetRenamedKeyword reads both properties on
 * each call, so a change applies to the next call.
 */
namespace Options
{
	using System;
	using CPlusToPythonConverter;
	using CPPParser;

	internal static class KeywordRenamingOptions
	{
		private const string KeywordRenamingTokenKey = "keyword_renaming_token";
		private const string DefaultKeywordRenamingToken = "_Keyword";
		private const string UseSuffixKey = "keyword_renaming_suffix";

		/// <summary>
		/// Fails on an empty or non-identifier name, and on a name equal to originalName. Only the
		/// second case sets isSameAsOriginal, so a caller can tell the two failures apart.
		/// </summary>
		public static bool IsValidNewName(String name, String originalName, out bool isSameAsOriginal)
		{
			isSameAsOriginal = false;
			if (name.Length == 0 || !IdentifierHelper.IsValidIdentifier(name))
			{
				return false;
			}

			if (name == originalName)
			{
				isSameAsOriginal = true;
				return false;
			}

			return true;
		}

		public static bool IsValidNewName(String name)
		{
			if (name.Length == 0 || !IdentifierHelper.IsValidIdentifier(name))
			{
				return false;
			}

			return true;
		}

		public static String GetRenamedKeyword(String keyword)
		{
			string identifierNamespacePrefix;

			// A leading @ is dropped either way: with the default token, "@if" gives "if_Keyword"
			// as a suffix and "_Keywordif" as a prefix.
			if (UseSuffix)
			{
				identifierNamespacePrefix = keyword + KeywordRenamingToken;
				if (TextHelper.StartsWithChar(identifierNamespacePrefix, '@'))
				{
					identifierNamespacePrefix = identifierNamespacePrefix.Substring(1);
				}
			}
			else
			{
				if (TextHelper.StartsWithChar(keyword, '@'))
				{
					identifierNamespacePrefix = KeywordRenamingToken + keyword.Substring(1);
				}
				else
				{
					identifierNamespacePrefix = KeywordRenamingToken + keyword;
				}
			}
			return identifierNamespacePrefix;
		}

		public static String KeywordRenamingToken
		{
			get
			{
				return TorbeLio.GetString(KeywordRenamingTokenKey, DefaultKeywordRenamingToken);
			}
			set
			{
				String val = value;
				// An empty value is replaced by the default, so an empty token is never stored.
				if (val.Length == 0)
				{
					val = DefaultKeywordRenamingToken;
				}

				TorbeLio.SetString(KeywordRenamingTokenKey, val);
			}
		}

		public static bool UseSuffix
		{
			get
			{
				return TorbeLio.GetBool(UseSuffixKey, true);
			}
			set
			{
				TorbeLio.SetBool(UseSuffixKey, value);
			}
		}
	}
}
