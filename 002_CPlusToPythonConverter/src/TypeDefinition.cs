using System.Collections.Generic;

/// <summary>
/// What the member registry knows about one type: its names, category, template parameters and
/// base classes, which operators it overloads, its constructors and the types of its members.
/// </summary>
internal abstract class TypeDefinition
{
	private Dictionary<string, string> memberTypes = new Dictionary<string, string>();
	private HashSet<string> memberNames = new HashSet<string>();

	public string Name { get; private set; }

	/// <summary>
	/// The registry key of the type: "ns.Outer.Inner".
	/// </summary>
	public string QualifiedName { get; private set; }

	public TypeCategory Category { get; private set; }
	public TypeKind Kind { get; private set; }
	public List<string> TemplateParameters { get; private set; }
	public List<BaseClass> BaseClasses { get; private set; }

	/// <summary>
	/// Whether the type was declared with "struct" rather than "class": the declaration line being
	/// read when the record is made says so.
	/// </summary>
	public bool IsStruct { get; private set; }

	public bool HasAssignmentOperator { get; set; }
	public bool HasDereferenceOperator { get; set; }
	public bool HasFunctorMethod { get; set; }
	public bool HasIndirectionOperator { get; set; }
	public bool HasLogicalNotOperator { get; set; }

	/// <summary>
	/// Set when a constructor taking one parameter of the type itself is registered.
	/// </summary>
	public bool HasCopyConstructor { get; set; }

	protected TypeDefinition(string name, string qualifiedName, TypeCategory category, List<string> templateParameters, TypeKind kind, List<BaseClass> baseClasses)
	{
		Name = name;
		QualifiedName = qualifiedName;
		Category = category;
		TemplateParameters = templateParameters == null ? new List<string>() : new List<string>(templateParameters);
		Kind = kind;
		BaseClasses = baseClasses;
		IsStruct = App.CurrentLine != null && LineTools.IndexOfWord(App.CurrentLine, "struct", 0, true) > -1;
	}

	/// <summary>
	/// The template parameters as written after the name, "&lt;T, U&gt;", or "" for a plain type.
	/// </summary>
	public string TypeArguments
	{
		get
		{
			return TemplateParameters.Count == 0 ? "" : "<" + string.Join(", ", TemplateParameters) + ">";
		}
	}

	/// <summary>
	/// Records the declared type of a member; a later declaration of the same name replaces it.
	/// </summary>
	public void AddMemberType(string name, string type, int arraySize)
	{
		memberTypes[name] = type;
	}

	/// <summary>
	/// The declared type of a member, or "" for a name the type does not declare.
	/// </summary>
	public string GetMemberType(string name)
	{
		string type;
		return memberTypes.TryGetValue(name, out type) ? type : "";
	}

	/// <summary>
	/// Records a name the type declares without a member type of its own, such as an enum member.
	/// </summary>
	public void AddName(string name, bool isType, CodeOrigin origin)
	{
		memberNames.Add(name);
	}

	public void AddStaticMember(string name, bool isType, CodeOrigin origin, bool isPublic)
	{
		memberNames.Add(name);
	}
}
