using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// One converted method parameter, as DeclarationConverter records it for the member registry:
/// its type, template arguments and array brackets, and how it is passed.
/// </summary>
internal sealed class ParameterInfo
{
	private static readonly string[] ListTypes = { "vector", "list", "deque", "array", "forward_list" };

	public string TypeName { get; private set; }

	public string TemplateArguments { get; private set; }

	public string TypeSuffix { get; private set; }

	/// <summary>
	/// True when the parameter is passed by non-const reference (or pointer to a value type), so
	/// it is wrapped in the reference helper class.
	/// </summary>
	public bool IsReference { get; private set; }

	public bool HasAmpersand { get; private set; }

	public bool IsString { get; private set; }

	public bool IsTemplateReference { get; private set; }

	public string DefaultValue { get; private set; }

	/// <summary>
	/// The parameter's type as written before the name, set when the parameter is wrapped in
	/// the reference helper class.
	/// </summary>
	public string TypeText { get; private set; }

	/// <summary>
	/// The template parameters of the method the parameter belongs to ("T" in
	/// "template&lt;typename T&gt; T max(T a, T b)"), taken when the parameter is recorded.
	/// </summary>
	public List<string> TemplateParameters { get; private set; }

	public ParameterInfo(string typeName, string templateArguments, string typeSuffix, bool isReference, bool hasAmpersand, bool isString, bool isTemplateReference, string dereferencedExpression, TemplateInfo template, string defaultValue)
	{
		TypeName = typeName;
		TemplateArguments = templateArguments;
		TypeSuffix = typeSuffix;
		IsReference = isReference;
		HasAmpersand = hasAmpersand;
		IsString = isString;
		IsTemplateReference = isTemplateReference;
		DefaultValue = defaultValue;
		TypeText = typeName + templateArguments + typeSuffix;
		TemplateParameters = new List<string>(TypeScope.Current.TemplateParameters);
	}

	/// <summary>
	/// True when the argument is shared with the caller rather than copied: a reference, a
	/// value wrapped in the reference class, or a smart pointer.
	/// </summary>
	public bool IsPointer
	{
		get
		{
			return HasAmpersand || IsReference || IsTemplateReference;
		}
	}

	/// <summary>
	/// True for an array parameter or a list container, so a braced argument becomes a list.
	/// </summary>
	public bool IsList
	{
		get
		{
			string name = TypeName.StartsWith("std::") ? TypeName.Substring(5) : TypeName;
			return TypeSuffix.Length > 0 || System.Array.IndexOf(ListTypes, name) > -1;
		}
	}

	/// <summary>
	/// Converts an argument passed for this parameter the way a default value of its type is
	/// converted.
	/// </summary>
	public DefaultValueAdjuster Converter
	{
		get
		{
			return new DefaultValueAdjuster(TypeName, TemplateArguments, TypeSuffix, IsPointer);
		}
	}

	public ParameterInfo Copy
	{
		get
		{
			ParameterInfo copy = (ParameterInfo)MemberwiseClone();
			copy.TemplateParameters = new List<string>(TemplateParameters);
			return copy;
		}
	}

	/// <summary>
	/// Puts template arguments in place of the template parameters named in the parameter's
	/// type, "T" becoming "int" for a specialization with &lt;int&gt;.
	/// </summary>
	public void ApplyTemplateArguments(List<string> templateParameters, List<string> templateArguments)
	{
		if (templateParameters == null || templateArguments == null || templateParameters.Count != templateArguments.Count)
		{
			return;
		}
		for (int i = 0; i < templateParameters.Count; i++)
		{
			string parameter = templateParameters[i];
			string argument = templateArguments[i].Trim();
			if (TypeName == parameter)
			{
				TypeName = argument;
			}
			TemplateArguments = Regex.Replace(TemplateArguments, @"(?<![\w:])" + Regex.Escape(parameter) + @"(?![\w])", argument);
		}
		TypeText = TypeName + TemplateArguments + TypeSuffix;
	}

	public bool HasDefaultValue
	{
		get
		{
			return DefaultValue.Length > 0;
		}
	}

	public void SetTypeText(string typeText)
	{
		TypeText = typeText;
	}
}
