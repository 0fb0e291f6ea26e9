/// <summary>
/// One base class from a class header such as "class B : public ns::A&lt;int&gt;". The name is
/// kept as written ("ns::A"), in its dotted Python form ("ns.A"), unqualified ("A") and with its
/// template arguments ("A&lt;int&gt;").
/// </summary>
internal sealed class BaseClass
{
	/// <summary>
	/// The unqualified name: the last segment of the written name.
	/// </summary>
	public string Name { get; private set; }

	/// <summary>
	/// The written name with "::" turned into ".", as the member registry keys types.
	/// </summary>
	public string QualifiedName { get; private set; }

	public string TemplateArguments { get; private set; }

	public string NameWithTemplate
	{
		get
		{
			return Name + TemplateArguments;
		}
	}

	/// <summary>
	/// The name written in the Python class header: Python has no templates, so the template
	/// arguments are dropped, and a standard exception is the Python one.
	/// </summary>
	public string PythonName
	{
		get
		{
			return TypeNameConversion.ExceptionBaseName(QualifiedName);
		}
	}

	public BaseClass(string writtenName, string templateArguments)
	{
		QualifiedName = writtenName.Trim().Replace("::", ".").TrimStart('.');
		Name = QualifiedName.Substring(QualifiedName.LastIndexOf('.') + 1);
		TemplateArguments = templateArguments;
	}
}
