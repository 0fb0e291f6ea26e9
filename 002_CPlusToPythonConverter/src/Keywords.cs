/// <summary>
/// C++ and C++/CLI keywords the passes look for.
/// </summary>
internal static class Keywords
{
	public const string Abstract = "abstract";
	public const string Base = "base";
	public const string Case = "case";
	public const string Catch = "catch";
	public const string Class = "class";
	public const string Default = "default";
	/// <summary>
	/// The parameter list "(void)" by which C declares that a function takes no parameters.
	/// </summary>
	public const string EmptyParameterList = "void";
	public const string Extern = "extern";
	public const string Goto = "goto";
	public const string Inline = "inline";
	public const string Operator = "operator";
	public const string Private = "private";
	/// <summary>
	/// The C++/CLI property keyword; accessor uses of a property are rewritten at each occurrence.
	/// </summary>
	public const string Property = "property";
	public const string Public = "public";
	public const string Return = "return";
	public const string Sealed = "sealed";
	public const string Static = "static";
	public const string Struct = "struct";
	public const string Switch = "switch";
	public const string Virtual = "virtual";
}
