/// <summary>
/// The return type of the method header just converted, split into its name, its template
/// arguments and its array suffix: "std::vector&lt;int&gt;" gives "std::vector", "&lt;int&gt;" and "".
/// The main pass builds the method's ReturnValueConverter from it, and the indexer conversion uses
/// it as the type of the get/set value.
/// </summary>
internal sealed class MethodSignature
{
	public string TypeName { get; private set; }
	public string TemplateArguments { get; private set; }
	public string ArraySuffix { get; private set; }

	public MethodSignature(string typeName, string templateArguments, string arraySuffix)
	{
		TypeName = typeName;
		TemplateArguments = templateArguments;
		ArraySuffix = arraySuffix;
	}
}
