using System.Collections.Generic;

/// <summary>
/// The declared type of a variable, split into the parts the use conversions read: the class
/// name, its template arguments and the array suffix, with what they imply (array, list, enum).
/// </summary>
internal abstract class VariableTypeBase
{
	/// <summary>
	/// The type name without template arguments or array suffix: "std::vector" for
	/// "std::vector&lt;int&gt;".
	/// </summary>
	public string ClassType { get; protected set; } = "";

	/// <summary>
	/// The template arguments as written, brackets included: "&lt;int&gt;".
	/// </summary>
	public string TemplateArguments { get; protected set; } = "";

	/// <summary>
	/// The template arguments one by one: "int" for "&lt;int&gt;".
	/// </summary>
	public List<string> TypeArguments { get; protected set; } = new List<string>();

	public string ArraySuffix { get; protected set; } = "";
	public int ArrayRank { get; protected set; }
	public bool IsArrayType { get; protected set; }
	public bool IsListType { get; protected set; }
	public bool IsEnumType { get; protected set; }
	public bool HasIndexers { get; protected set; }
	public TypeCategory Category { get; protected set; }

	/// <summary>
	/// The template parameters in force where the type was written, so that a call can put its
	/// template arguments in their place.
	/// </summary>
	public List<string> TemplateParameters { get; private set; } = new List<string>(TypeScope.Current.TemplateParameters);

	/// <summary>
	/// Whether the type is a template parameter of the class it was written in, so that its real
	/// type comes from the template arguments of the object it is reached through.
	/// </summary>
	public bool InheritsQualifierArguments
	{
		get
		{
			return classTemplateParameters.Contains(ClassType);
		}
	}

	private readonly List<string> classTemplateParameters = new List<string>(TypeScope.Current.ClassTemplateParameters);

	/// <summary>
	/// Splits a written type into its name, its template arguments and its array suffix:
	/// "std::vector&lt;int&gt;[4]" gives "std::vector", "&lt;int&gt;" and "[4]". Pointer and
	/// reference marks are dropped from the name.
	/// </summary>
	public static void SplitType(string type, out string typeName, out string templateArguments, out string arraySuffix)
	{
		string text = type.Trim();
		arraySuffix = "";
		int arrayStart = text.IndexOf('[');
		int templateStart = text.IndexOf('<');
		if (arrayStart > -1 && (templateStart == -1 || arrayStart > text.LastIndexOf('>')))
		{
			arraySuffix = text.Substring(arrayStart).Trim();
			text = text.Substring(0, arrayStart).Trim();
		}
		templateArguments = "";
		if (templateStart > -1 && text.LastIndexOf('>') > templateStart)
		{
			int templateEnd = text.LastIndexOf('>');
			templateArguments = text.Substring(templateStart, templateEnd + 1 - templateStart);
			text = text.Substring(0, templateStart) + text.Substring(templateEnd + 1);
		}
		typeName = text.TrimEnd('*', '&', ' ').Trim();
	}

	/// <summary>
	/// The registry's record of the class type, if it has one.
	/// </summary>
	protected void GetClassInfo(out ClassDefinition classInfo, out bool found)
	{
		classInfo = ClassType.Length == 0 ? null : MemberRegistry.Current.GetClass(ClassType);
		found = classInfo != null;
	}

	/// <summary>
	/// The rewrites that uses of members of the class type need: those of the library type itself
	/// and those of each library base class of a user type.
	/// </summary>
	protected static List<MemberReplacement> GetMemberReplacements(string classType, string templateArguments, List<BaseClass> baseClasses)
	{
		List<MemberReplacement> replacements = MemberReplacement.For(classType);
		if (baseClasses != null)
			foreach (BaseClass baseClass in baseClasses)
				replacements.AddRange(MemberReplacement.For(baseClass.QualifiedName.Replace(".", "::")));
		return replacements.Count == 0 ? null : replacements;
	}

	/// <summary>
	/// The declared type of a member reached through a variable of this type, from the fields the
	/// registry holds for the class; the owner is the class and the scope its registry key.
	/// </summary>
	public bool ResolveMember(string memberName, bool isPointerAccess, out string memberType, out string memberOwner, out string memberScope)
	{
		ClassDefinition classInfo;
		bool found;
		GetClassInfo(out classInfo, out found);
		memberType = found ? classInfo.GetMemberType(memberName) : "";
		memberOwner = found ? classInfo.Name : "";
		memberScope = found ? classInfo.QualifiedName : "";
		return memberType.Length > 0;
	}

	/// <summary>
	/// The type of an element reached by subscripting a variable of this type: the type itself for
	/// an array, the first template argument for a list.
	/// </summary>
	public bool ResolveIndexer(string indexExpression, out string elementType, out string elementOwner, out string elementScope, bool isPointerAccess)
	{
		elementOwner = "";
		elementScope = "";
		if (IsArrayType)
			elementType = ClassType + TemplateArguments;
		else if (IsListType && TypeArguments.Count > 0)
			elementType = TypeArguments[0];
		else
			elementType = "";
		return elementType.Length > 0;
	}
}
