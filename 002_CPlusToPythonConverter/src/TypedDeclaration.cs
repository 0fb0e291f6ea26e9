/// <summary>
/// What every variable record knows about the variable it stands for: its name, whether it is a
/// field, a static member, a global or a local, the type that owns it and the block depth it was
/// declared at.
/// </summary>
internal abstract class TypedDeclaration
{
	public string Identifier { get; private set; }
	public bool IsStatic { get; private set; }

	/// <summary>
	/// The unqualified name of the owning class ("Globals" or the last namespace segment for a
	/// global); "" for a local.
	/// </summary>
	public string OwnerClassName { get; private set; }

	/// <summary>
	/// The registry key of the owner: "ns.Outer.Inner", a namespace path, or "Globals".
	/// </summary>
	public string OwnerScope { get; private set; }

	/// <summary>
	/// The block depth of a local; 0 for fields and globals.
	/// </summary>
	public int Depth { get; internal set; }

	/// <summary>
	/// A field whose uses need no "self." in front, such as one that stands for a constructor
	/// parameter.
	/// </summary>
	public bool SuppressSelfQualifier { get; private set; }

	private readonly bool isMember;
	private readonly bool isGlobal;

	protected TypedDeclaration(string name, bool isMember, bool isStatic, bool isGlobal, bool suppressSelfQualifier, string ownerClassName, string ownerScope, int depth)
	{
		Identifier = name;
		this.isMember = isMember;
		IsStatic = isStatic;
		this.isGlobal = isGlobal;
		SuppressSelfQualifier = suppressSelfQualifier;
		OwnerClassName = ownerClassName;
		OwnerScope = ownerScope;
		Depth = depth;
	}

	/// <summary>
	/// A non-static field of a class, which Python reaches through "self.".
	/// </summary>
	public bool IsInstanceField
	{
		get
		{
			return isMember && !IsStatic && !isGlobal;
		}
	}

	/// <summary>
	/// A variable outside any class and namespace.
	/// </summary>
	public bool IsGlobal
	{
		get
		{
			return isGlobal && OwnerScope == "Globals";
		}
	}

	/// <summary>
	/// A variable declared directly in a namespace.
	/// </summary>
	public bool IsNamespaceLevel
	{
		get
		{
			return isGlobal && OwnerScope != "Globals";
		}
	}

	/// <summary>
	/// The declaration this record was copied from; a record that is no copy is its own original.
	/// </summary>
	public TypedDeclaration OriginalDeclaration
	{
		get
		{
			return this;
		}
	}

	public abstract bool ResolveMember(string memberName, bool isPointerAccess, out string memberType, out string memberOwner, out string memberScope);

	public abstract bool ResolveIndexer(string indexExpression, out string elementType, out string elementOwner, out string elementScope);
}
