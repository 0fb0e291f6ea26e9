/// <summary>
/// A type name together with its template arguments, for example "map" and "&lt;string, int&gt;".
/// </summary>
internal sealed class TemplateInfo
{
	public string TypeName { get; private set; }

	public string TemplateArguments { get; private set; }

	public TemplateInfo()
	{
		TypeName = "";
		TemplateArguments = "";
	}

	public TemplateInfo(string typeName, string templateArguments)
	{
		TypeName = typeName;
		TemplateArguments = templateArguments;
	}
}
