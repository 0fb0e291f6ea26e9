using System.Collections.Generic;

/// <summary>
/// What every method record knows about the method it stands for: its name, the class and
/// namespace that own it, its parameters and how many arguments a call to it may pass.
/// </summary>
internal abstract class CallableInfo
{
	public string Name { get; private set; }
	public bool IsStatic { get; private set; }
	public bool IsConstructor { get; private set; }
	public bool IsProperty { get; private set; }

	/// <summary>
	/// The unqualified name of the owning class, or of the last namespace segment (or "Globals")
	/// for a free function.
	/// </summary>
	public string ClassName { get; private set; }

	/// <summary>
	/// The registry key of the owner: the dotted path "ns.Outer.Inner", or "Globals".
	/// </summary>
	public string ClassQualifiedName { get; private set; }

	/// <summary>
	/// The dotted namespace the method was declared in, or "".
	/// </summary>
	public string Namespace { get; private set; }

	public int MinimumArgumentCount { get; private set; }
	public int MaximumArgumentCount { get; private set; }
	public List<ParameterInfo> Parameters { get; protected set; }

	/// <summary>
	/// The number of template parameters in force where the method was declared.
	/// </summary>
	public int TemplateParameterCount { get; private set; }

	private readonly bool isGlobal;
	private readonly bool hasDataType;

	protected CallableInfo(string name, bool isGlobal, bool isStatic, bool isConst, string className, string typeKey, bool hasDataType, bool isConstructor, bool isProperty, int minimumArgumentCount, int maximumArgumentCount, List<ParameterInfo> parameters)
	{
		Name = name;
		this.isGlobal = isGlobal;
		IsStatic = isStatic;
		ClassName = className;
		ClassQualifiedName = typeKey;
		Namespace = TypeScope.Current.GetDottedNamespace();
		this.hasDataType = hasDataType;
		IsConstructor = isConstructor;
		IsProperty = isProperty;
		MaximumArgumentCount = maximumArgumentCount;
		MinimumArgumentCount = minimumArgumentCount;
		Parameters = parameters;
		TemplateParameterCount = TypeScope.Current.TemplateParameters.Count;
	}

	public bool IsTemplate
	{
		get
		{
			return TemplateParameterCount > 0;
		}
	}

	/// <summary>
	/// A free function outside any namespace.
	/// </summary>
	public bool IsGlobalFunction
	{
		get
		{
			return isGlobal && Namespace.Length == 0;
		}
	}

	/// <summary>
	/// A free function inside a namespace.
	/// </summary>
	public bool IsNamespaceFunction
	{
		get
		{
			return isGlobal && Namespace.Length > 0;
		}
	}

	public virtual bool HasDataType
	{
		get
		{
			return hasDataType;
		}
	}

	/// <summary>
	/// A shallow copy; the parameter list is shared until the copy replaces it.
	/// </summary>
	public CallableInfo Copy
	{
		get
		{
			return (CallableInfo)MemberwiseClone();
		}
	}
}
