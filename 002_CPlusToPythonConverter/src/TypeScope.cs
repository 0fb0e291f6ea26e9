using System.Collections.Generic;

/// <summary>
/// The enclosing namespaces and classes while a pass walks the file. Names are kept as written in
/// the C++ source; the member registry keys types by the dotted path of both ("ns.Outer.Inner").
/// Preprocessor conditionals save a Clone and put it back through Current.
/// </summary>
internal sealed class TypeScope
{
	public static TypeScope Current { get; set; } = new TypeScope();

	private List<string> namespaces = new List<string>();
	private List<string> classNames = new List<string>();
	private List<List<BaseClass>> classBases = new List<List<BaseClass>>();
	private List<List<string>> classTemplateParameters = new List<List<string>>();
	private List<Dictionary<string, string>> classTypedefs = new List<Dictionary<string, string>>();
	private List<string> templateParameters = new List<string>();

	/// <summary>
	/// Typedefs declared inside the current method; cleared when the method ends.
	/// </summary>
	public Dictionary<string, string> LocalTypedefs { get; private set; } = new Dictionary<string, string>();

	/// <summary>
	/// Typedefs declared in the current class, or an empty table outside any class.
	/// </summary>
	public Dictionary<string, string> ClassTypedefs
	{
		get
		{
			if (classTypedefs.Count == 0)
				return new Dictionary<string, string>();
			return classTypedefs[classTypedefs.Count - 1];
		}
	}

	public int ClassDepth
	{
		get
		{
			return classNames.Count;
		}
	}

	public int NamespaceDepth
	{
		get
		{
			return namespaces.Count;
		}
	}

	/// <summary>
	/// The outermost enclosing class, or "" outside any class.
	/// </summary>
	public string OuterClassName
	{
		get
		{
			return classNames.Count > 0 ? classNames[0] : "";
		}
	}

	/// <summary>
	/// The innermost class, or "" outside any class.
	/// </summary>
	public string CurrentClassName()
	{
		return classNames.Count > 0 ? classNames[classNames.Count - 1] : "";
	}

	/// <summary>
	/// The enclosing classes joined with dots, innermost last ("Outer.Inner").
	/// </summary>
	public string CurrentTypeName
	{
		get
		{
			return string.Join(".", classNames);
		}
	}

	/// <summary>
	/// The enclosing namespaces as C++ writes them ("a::b"), or "".
	/// </summary>
	public string CurrentNamespace
	{
		get
		{
			return string.Join("::", namespaces);
		}
	}

	public string GetDottedNamespace()
	{
		return string.Join(".", namespaces);
	}

	/// <summary>
	/// The innermost namespace, or "" outside any namespace.
	/// </summary>
	public string CurrentNamespaceName()
	{
		return namespaces.Count > 0 ? namespaces[namespaces.Count - 1] : "";
	}

	/// <summary>
	/// Namespaces and classes joined with dots ("ns.Outer.Inner"): the key under which the member
	/// registry files the members of the current class.
	/// </summary>
	public string CurrentTypePath
	{
		get
		{
			if (namespaces.Count == 0)
				return CurrentTypeName;
			if (classNames.Count == 0)
				return GetDottedNamespace();
			return GetDottedNamespace() + "." + CurrentTypeName;
		}
	}

	/// <summary>
	/// The class path written into the "Implementation Not Found" marker; the final pass splits it
	/// at its last dot to find the class that takes the body.
	/// </summary>
	public string ClassQualifier
	{
		get
		{
			return CurrentTypePath;
		}
	}

	/// <summary>
	/// The base classes of the current class, or null outside any class.
	/// </summary>
	public List<BaseClass> BaseClasses
	{
		get
		{
			if (classBases.Count == 0)
				return null;
			return classBases[classBases.Count - 1];
		}
	}

	/// <summary>
	/// The properties registered for the current class, or null when it has none.
	/// </summary>
	public List<PropertyDefinition> Properties
	{
		get
		{
			return MemberRegistry.Current.GetProperties(CurrentTypePath);
		}
	}

	/// <summary>
	/// The template parameters of the method whose header comes next.
	/// </summary>
	public List<string> TemplateParameters
	{
		get
		{
			return templateParameters;
		}
	}

	/// <summary>
	/// The template parameters of the enclosing classes, outermost first.
	/// </summary>
	public List<string> ClassTemplateParameters
	{
		get
		{
			List<string> parameters = new List<string>();
			foreach (List<string> classParameters in classTemplateParameters)
				parameters.AddRange(classParameters);
			return parameters;
		}
	}

	public void SetTemplateParameters(List<string> parameters)
	{
		templateParameters = parameters == null ? new List<string>() : new List<string>(parameters);
	}

	public void EnterNamespace(string name)
	{
		namespaces.Add(name.Trim());
	}

	public void ExitNamespace()
	{
		if (namespaces.Count > 0)
			namespaces.RemoveAt(namespaces.Count - 1);
	}

	/// <summary>
	/// Opens the scope of a class. Its name, template parameters and base classes are kept; the
	/// other header facts (template text, nesting, modifiers) the main pass has already written
	/// into the line.
	/// </summary>
	public void EnterClass(string name, List<string> templateParameterNames, TypeKind kind, List<BaseClass> baseClasses, string templateText, bool isNested, bool hasModifiers, bool isAbstract)
	{
		classNames.Add(name);
		classBases.Add(baseClasses == null ? new List<BaseClass>() : baseClasses);
		classTemplateParameters.Add(templateParameterNames == null ? new List<string>() : new List<string>(templateParameterNames));
		classTypedefs.Add(new Dictionary<string, string>());
	}

	public void SetBaseClasses(List<BaseClass> baseClasses)
	{
		if (classBases.Count > 0)
			classBases[classBases.Count - 1] = baseClasses == null ? new List<BaseClass>() : baseClasses;
	}

	public void ExitClass()
	{
		if (classNames.Count == 0)
			return;
		classNames.RemoveAt(classNames.Count - 1);
		classBases.RemoveAt(classBases.Count - 1);
		classTemplateParameters.RemoveAt(classTemplateParameters.Count - 1);
		classTypedefs.RemoveAt(classTypedefs.Count - 1);
	}

	/// <summary>
	/// Clears the per-method state when a method or class ends.
	/// </summary>
	public void ResetGlobals()
	{
		templateParameters = new List<string>();
		LocalTypedefs = new Dictionary<string, string>();
	}

	/// <summary>
	/// Leaves every namespace and class; runs at the start of each file.
	/// </summary>
	public void Reset()
	{
		namespaces.Clear();
		classNames.Clear();
		classBases.Clear();
		classTemplateParameters.Clear();
		classTypedefs.Clear();
		ResetGlobals();
	}

	/// <summary>
	/// A copy whose lists can change without touching this scope.
	/// </summary>
	public TypeScope Clone
	{
		get
		{
			TypeScope copy = new TypeScope();
			copy.namespaces = new List<string>(namespaces);
			copy.classNames = new List<string>(classNames);
			copy.classBases = new List<List<BaseClass>>(classBases);
			copy.classTemplateParameters = new List<List<string>>(classTemplateParameters);
			foreach (Dictionary<string, string> typedefs in classTypedefs)
				copy.classTypedefs.Add(new Dictionary<string, string>(typedefs));
			copy.templateParameters = new List<string>(templateParameters);
			copy.LocalTypedefs = new Dictionary<string, string>(LocalTypedefs);
			return copy;
		}
	}

	/// <summary>
	/// Whether a type written as writtenName (for example in "new Inner(...)") can mean the type
	/// filed under typeKey from where the pass is now: either the written name is the full key, or
	/// it names a type declared in the current scope or in one that encloses it.
	/// </summary>
	public static bool IsVisibleFrom(string writtenName, string typeKey)
	{
		string name = writtenName.Replace("::", ".").Trim('.');
		if (typeKey == name)
			return true;
		if (!typeKey.EndsWith("." + name))
			return false;
		string container = typeKey.Substring(0, typeKey.Length - name.Length - 1);
		string path = Current.CurrentTypePath;
		return path == container || path.StartsWith(container + ".");
	}
}
