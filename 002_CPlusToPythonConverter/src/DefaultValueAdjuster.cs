using System.Text.RegularExpressions;

/// <summary>
/// Rewrites a parameter's C++ default value as a Python value for the parameter's type.
/// </summary>
internal sealed class DefaultValueAdjuster
{
	private readonly string typeName;
	private readonly string templateArguments;
	private readonly string arrayBrackets;
	private readonly bool isPointer;

	public DefaultValueAdjuster(string typeName, string templateArguments, string arrayBrackets, bool isPointer)
	{
		this.typeName = typeName;
		this.templateArguments = templateArguments;
		this.arrayBrackets = arrayBrackets;
		this.isPointer = isPointer;
	}

	/// <summary>
	/// NULL, nullptr and a 0 pointer become None, true and false become True and False,
	/// numeric suffixes are dropped, and an empty construction of a string or container
	/// becomes its empty literal.
	/// </summary>
	public void Adjust(ref string value, bool isField)
	{
		string text = value.Trim();
		if (text == "NULL" || text == "nullptr" || (isPointer && text == "0"))
		{
			value = "None";
			return;
		}
		if (text == "true" || text == "false")
		{
			value = text == "true" ? "True" : "False";
			return;
		}
		Match number = Regex.Match(text, @"^(-?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?)[fFuUlL]+$");
		if (number.Success && !text.StartsWith("0x"))
		{
			value = number.Groups[1].Value;
			return;
		}
		if (Regex.IsMatch(text, @"^(std::)?\w+(<.*>)?\s*(\(\s*\)|\{\s*\})$"))
		{
			string defaultValue;
			if (TypeAnalyzer.TryGetDefaultValue(typeName, templateArguments, arrayBrackets.Length > 0, false, false, true, out defaultValue))
			{
				value = defaultValue;
				return;
			}
			if (text.EndsWith("{}"))
			{
				value = text.Substring(0, text.Length - 2).TrimEnd() + "()";
			}
		}
		value = Regex.Replace(value, @"\bnullptr\b|\bNULL\b", "None");
	}
}
