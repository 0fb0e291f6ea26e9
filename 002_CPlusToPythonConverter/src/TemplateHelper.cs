using System.Collections.Generic;

/// <summary>
/// Reads template argument lists ("&lt;int, std::string&gt;") and puts call arguments in place of
/// the template parameters of a method's types.
/// </summary>
internal static class TemplateHelper
{
	/// <summary>
	/// The arguments of a template argument list, split at its top-level commas:
	/// "&lt;int, pair&lt;a, b&gt;&gt;" gives "int" and "pair&lt;a, b&gt;".
	/// </summary>
	public static List<string> GetTypeArguments(string templateArguments)
	{
		List<string> arguments = new List<string>();
		string inner = templateArguments.Trim();
		if (inner.StartsWith("<") && inner.EndsWith(">"))
			inner = inner.Substring(1, inner.Length - 2);
		if (inner.Trim().Length > 0)
			foreach (string argument in LineTools.SplitOutsideBrackets(inner, ',', true))
				arguments.Add(argument.Trim());
		return arguments;
	}

	public static string GetFirstTypeArgument(string templateArguments)
	{
		List<string> arguments = GetTypeArguments(templateArguments);
		return arguments.Count > 0 ? arguments[0] : "";
	}

	/// <summary>
	/// When typeName is one of the template parameters and the call gives explicit template
	/// arguments, puts the matching argument in its place, split into name, template arguments and
	/// array suffix. False when nothing was substituted.
	/// </summary>
	public static bool SubstituteTemplateArguments(string templateArguments, List<string> templateParameters, ref string typeName, ref string typeArguments, ref string typeSuffix)
	{
		if (templateArguments.Length == 0 || templateParameters == null)
			return false;
		int index = templateParameters.IndexOf(typeName);
		List<string> arguments = GetTypeArguments(templateArguments);
		if (index == -1 || index >= arguments.Count)
			return false;
		string argumentSuffix;
		VariableTypeBase.SplitType(arguments[index], out typeName, out typeArguments, out argumentSuffix);
		typeSuffix = argumentSuffix + typeSuffix;
		return true;
	}

	/// <summary>
	/// Works out the template arguments of a call that gives none, from the types of the
	/// arguments passed for parameters typed by a template parameter: "max(a, b)" with int
	/// variables gives "&lt;int&gt;". Gives "" unless every template parameter is found.
	/// </summary>
	public static string InferTemplateArguments(string code, int nameStart, int callEnd, List<ParameterInfo> parameters)
	{
		List<string> templateParameters = parameters == null || parameters.Count == 0 ? null : parameters[0].TemplateParameters;
		int openParen = code.IndexOf('(', nameStart);
		if (templateParameters == null || templateParameters.Count == 0 || openParen == -1 || openParen >= callEnd)
			return "";
		string argumentList = Parentheses.Inner(code, openParen, Parentheses.FindClosing(code, openParen)).Trim();
		string[] arguments = argumentList.Length == 0 ? new string[0] : LineTools.SplitOutsideBrackets(argumentList, ',', false);
		string[] inferred = new string[templateParameters.Count];
		for (int i = 0; i < arguments.Length && i < parameters.Count; i++)
		{
			int index = templateParameters.IndexOf(parameters[i].TypeName);
			if (index > -1 && inferred[index] == null)
				inferred[index] = GetExpressionType(arguments[i].Trim());
		}
		foreach (string type in inferred)
			if (string.IsNullOrEmpty(type))
				return "";
		return "<" + string.Join(", ", inferred) + ">";
	}

	/// <summary>
	/// The type of a literal or of a known variable, or "" when it cannot be told.
	/// </summary>
	private static string GetExpressionType(string expression)
	{
		if (expression.Length == 0)
			return "";
		if (expression[0] == '"')
			return "std::string";
		if (expression[0] == '\'')
			return "char";
		if (expression == "true" || expression == "false")
			return "bool";
		if (char.IsDigit(expression[0]) || (expression[0] == '-' && expression.Length > 1 && char.IsDigit(expression[1])))
			return expression.IndexOf('.') > -1 || expression.EndsWith("f") ? "double" : "int";
		VariableEntry variable;
		if (MemberRegistry.Current.TryGetVariable(expression, out variable))
			return variable.TypeInfo.ClassType + variable.TypeInfo.TemplateArguments;
		return "";
	}
}
