using System.Text.RegularExpressions;

/// <summary>
/// Questions about C++ type names: primitive or value type, the type of a simple expression,
/// and the declared type of a member.
/// </summary>
internal static class TypeNames
{
	/// <summary>
	/// Fundamental types and strings: values Python builds from a single literal.
	/// </summary>
	public static bool IsPrimitive(string type)
	{
		string name = type.Trim();
		return TypeAnalyzer.IsBasicType(name) || Regex.IsMatch(name, @"^(std::)?(string|wstring|String)$");
	}

	/// <summary>
	/// Types passed by value in C++ whose Python objects cannot be changed in place: the
	/// fundamental types, strings and enums. A reference to one must be wrapped to be written.
	/// </summary>
	public static bool IsValueType(string type)
	{
		return IsPrimitive(type) || MemberRegistry.Current.GetTypeCategory(type) == TypeCategory.EnumType;
	}

	/// <summary>
	/// The type of a literal expression: "String" for a string literal, then char, bool, int or
	/// double. Empty for anything else.
	/// </summary>
	public static string GetExpressionType(string expression, bool allowCasts)
	{
		string text = expression.Trim();
		if (StringHelper.IsStringLiteral(text))
		{
			return "String";
		}
		if (Regex.IsMatch(text, @"^'(\\.|[^'\\])'$"))
		{
			return "char";
		}
		if (text == "true" || text == "false")
		{
			return "bool";
		}
		if (Regex.IsMatch(text, @"^-?\d+[uUlL]*$"))
		{
			return "int";
		}
		if (Regex.IsMatch(text, @"^-?(\d+\.\d*|\.\d+)([eE][-+]?\d+)?[fFlL]?$"))
		{
			return "double";
		}
		return "";
	}

	/// <summary>
	/// The declared type of a member expression such as "items" or "this-&gt;items": its type
	/// name, template arguments and pointer or array part. False when the member is not known.
	/// </summary>
	public static bool TryParse(string member, out string type, out string templateArguments, out string pointerType, bool allowLocals, bool allowStatics)
	{
		string name = Regex.Replace(member.Trim(), @"^(this\s*->\s*|this\s*\.\s*|self\s*\.\s*)", "");
		MemberRegistry.Current.GetMemberType(name, out type, out templateArguments, out pointerType);
		return type.Length > 0;
	}
}
