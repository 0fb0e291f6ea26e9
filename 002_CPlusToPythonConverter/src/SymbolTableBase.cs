using System;
using System.Collections.Generic;

/// <summary>
/// The tables behind the member registry: methods and fields filed by type key and by name, the
/// locals of the method being converted and one ClassDefinition per class. A type key is the
/// dotted path of namespaces and classes ("ns.Outer.Inner"), or "Globals" for free functions and
/// variables outside any namespace. The tables are filled while declarations are scanned and
/// read by the passes that rename members and rewrite member access; Reset empties them between
/// conversions.
/// </summary>
internal abstract class SymbolTableBase
{
	protected const string ThisKeyword = "this";
	protected const string NewKeyword = "new";

	private static readonly HashSet<string> primitiveTypes = new HashSet<string>
	{
		"bool", "char", "wchar_t", "char16_t", "char32_t", "short", "int", "long", "float", "double",
		"signed", "unsigned", "size_t", "int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t",
		"uint32_t", "uint64_t", "string", "std::string", "wstring", "std::wstring", "void"
	};

	protected Dictionary<string, List<MethodEntry>> MethodsByType = new Dictionary<string, List<MethodEntry>>();
	protected Dictionary<string, List<MethodEntry>> MethodsByName = new Dictionary<string, List<MethodEntry>>();
	protected Dictionary<string, List<VariableEntry>> FieldsByType = new Dictionary<string, List<VariableEntry>>();
	protected Dictionary<string, List<VariableEntry>> FieldsByName = new Dictionary<string, List<VariableEntry>>();
	protected List<VariableEntry> Locals = new List<VariableEntry>();
	private Dictionary<string, ClassDefinition> types = new Dictionary<string, ClassDefinition>();
	private Dictionary<string, List<PropertyDefinition>> properties = new Dictionary<string, List<PropertyDefinition>>();
	private Dictionary<string, VariableTraits> traits = new Dictionary<string, VariableTraits>();
	private HashSet<string> uniqueNames = new HashSet<string>();

	/// <summary>
	/// The keys of the plain enums, whose items C++ code names without the enum's name.
	/// </summary>
	private HashSet<string> unscopedEnums = new HashSet<string>();

	/// <summary>
	/// Set once any class overloads "-&gt;" or unary "*". Only then does the main pass run its
	/// early member pass, which rewrites uses of such operators before the statement is converted.
	/// </summary>
	public bool HasProperties { get; private set; }

	public void RegisterPointerOperator()
	{
		HasProperties = true;
	}

	/// <summary>
	/// The record of the class being walked, which holds its field initializers and its
	/// constructor count; created the first time it is asked for, null outside any class.
	/// </summary>
	public ClassDefinition CurrentClass
	{
		get
		{
			TypeScope scope = TypeScope.Current;
			if (scope.ClassDepth == 0)
				return null;
			string typeKey = scope.CurrentTypePath;
			ClassDefinition type;
			if (!types.TryGetValue(typeKey, out type))
			{
				type = new ClassDefinition(scope.CurrentClassName(), typeKey, TypeCategory.ClassicUserDefinedType, TypeKind.ClassType, scope.BaseClasses, scope.TemplateParameters);
				types.Add(typeKey, type);
			}
			return type;
		}
	}

	public ClassDefinition Constructor
	{
		get
		{
			return CurrentClass;
		}
	}

	/// <summary>
	/// The names of the current class's base classes, or null outside a class or without bases.
	/// </summary>
	public HashSet<string> BaseClassNames
	{
		get
		{
			List<BaseClass> baseClasses = TypeScope.Current.BaseClasses;
			if (baseClasses == null || baseClasses.Count == 0)
				return null;
			HashSet<string> names = new HashSet<string>();
			foreach (BaseClass baseClass in baseClasses)
				names.Add(baseClass.Name);
			return names;
		}
	}

	/// <summary>
	/// Finds a type by its key, or else by its name as written: "ns::A" or "A" finds "ns.A".
	/// </summary>
	protected ClassDefinition FindType(string typeName)
	{
		string name = typeName.Replace("::", ".").Trim('.');
		ClassDefinition type;
		if (types.TryGetValue(name, out type))
			return type;
		foreach (KeyValuePair<string, ClassDefinition> entry in types)
			if (entry.Key.EndsWith("." + name))
				return entry.Value;
		return null;
	}

	/// <summary>
	/// The dotted path ("Outer.Inner", "ns.Vec") of the type that an unqualified name reaches
	/// from the current class or namespace, when it is nested in an enclosing one; "" otherwise.
	/// </summary>
	public string NestedTypePath(string name)
	{
		for (string path = TypeScope.Current.CurrentTypePath; path.Length > 0; path = path.LastIndexOf('.') < 0 ? "" : path.Substring(0, path.LastIndexOf('.')))
			if (types.ContainsKey(path + "." + name))
				return path + "." + name;
		return "";
	}

	public ClassDefinition GetClass(string typeName)
	{
		return FindType(typeName);
	}

	/// <summary>
	/// The record of a class named as written, with the given template arguments; a template
	/// class is found under its name whatever its arguments.
	/// </summary>
	public bool TryGetClassInfo(string typeName, string templateArguments, out ClassDefinition classInfo)
	{
		classInfo = FindType(typeName);
		return classInfo != null;
	}

	/// <summary>
	/// The subscript operators ("operator[]") of a class, or null when it has none.
	/// </summary>
	public List<MethodEntry> GetIndexers(string typeName)
	{
		ClassDefinition type = FindType(typeName);
		List<MethodEntry> methods;
		if (type == null || !MethodsByType.TryGetValue(type.QualifiedName, out methods))
			return null;
		List<MethodEntry> indexers = methods.FindAll(method => method.Name.Replace(" ", "") == Keywords.Operator + "[]");
		return indexers.Count == 0 ? null : indexers;
	}

	/// <summary>
	/// The methods recorded in the same type as method under its name, method included.
	/// </summary>
	public List<MethodEntry> GetOverloads(MethodEntry method)
	{
		foreach (List<MethodEntry> methods in MethodsByType.Values)
			if (methods.Contains(method))
				return methods.FindAll(m => m.Name == method.Name && m.IsEnabled && !m.IsConstructor);
		return new List<MethodEntry>();
	}

	/// <summary>
	/// Whether a name (plain or qualified) is a registered function or method.
	/// </summary>
	public bool IsFunction(string name)
	{
		string memberName = LastSegment(name.Replace("::", "."));
		if (MethodsByName.ContainsKey(memberName))
			return true;
		foreach (List<MethodEntry> methods in MethodsByType.Values)
			foreach (MethodEntry method in methods)
				if (method.Name == memberName)
					return true;
		return false;
	}

	/// <summary>
	/// The method of a class that a call such as "f(1, 2)" would reach: same name, and an argument
	/// count the method accepts; null when there is none.
	/// </summary>
	public MethodEntry FindMethod(string typeName, string call)
	{
		ClassDefinition type = FindType(typeName);
		List<MethodEntry> methods;
		// "Globals" (free functions) is a key of its own, not a class.
		if ((type == null || !MethodsByType.TryGetValue(type.QualifiedName, out methods)) && !MethodsByType.TryGetValue(typeName, out methods))
			return null;
		int openParen = call.IndexOf('(');
		string name = (openParen > -1 ? call.Substring(0, openParen) : call).Trim();
		int argumentCount = 0;
		if (openParen > -1)
		{
			string arguments = call.Substring(openParen + 1).TrimEnd().TrimEnd(')').Trim();
			argumentCount = arguments.Length == 0 ? 0 : LineTools.SplitOutsideBrackets(arguments, ',', false).Length;
		}
		foreach (MethodEntry method in methods)
			if (method.Name == name && argumentCount >= method.MinimumArgumentCount && argumentCount <= method.MaximumArgumentCount)
				return method;
		return null;
	}

	/// <summary>
	/// Counts a constructor on the record of its class, and notes a copy constructor: one whose
	/// only parameter has the class's own type.
	/// </summary>
	protected void RecordConstructor(string typeKey, List<ParameterInfo> parameters)
	{
		ClassDefinition type;
		if (!types.TryGetValue(typeKey, out type))
		{
			type = CurrentClass;
			if (type == null || type.QualifiedName != typeKey)
				return;
		}
		type.CountConstructor();
		if (parameters != null && parameters.Count == 1 && parameters[0].TypeName == type.Name)
			type.HasCopyConstructor = true;
	}

	/// <summary>
	/// Records a type that is not a class header, such as a function-pointer typedef; innerType is
	/// the name it is filed under.
	/// </summary>
	public void AddType(string name, string innerType, TypeCategory category, List<string> templateParameters)
	{
		string typeKey = innerType.Replace("::", ".");
		if (!types.ContainsKey(typeKey))
			types.Add(typeKey, new ClassDefinition(name, typeKey, category, TypeKind.ClassType, null, templateParameters));
	}

	public void AddUnscopedEnum(string typeKey)
	{
		unscopedEnums.Add(typeKey);
	}

	/// <summary>
	/// Whether typeName names a plain enum (not "enum class"), whose values convert to int.
	/// </summary>
	public bool IsUnscopedEnum(string typeName)
	{
		ClassDefinition type = FindType(typeName);
		return type != null && type.Category == TypeCategory.EnumType && unscopedEnums.Contains(type.QualifiedName);
	}

	/// <summary>
	/// Writes the uses of the enum items recorded by AddEnumMember in Python form, with the item's
	/// new name: "Color::Red" or "Color.Red" becomes "Color.RED", and an item of a plain enum
	/// named alone ("Red") or after its enclosing type ("Outer::Red") gets its enum's key in front
	/// too, unless a local hides it. Inside the enum enumName (whose class is not defined yet) its
	/// own items are only renamed.
	/// </summary>
	public void QualifyEnumMembers(ref string code, string enumName)
	{
		foreach (List<VariableEntry> entries in FieldsByName.Values)
			foreach (VariableEntry item in entries)
			{
				if (item.TypeInfo.Category != TypeCategory.EnumType || item.TypeInfo.ClassType != item.OwnerScope || code.IndexOf(item.Identifier, StringComparison.Ordinal) < 0)
					continue;
				string name = item.RenamedName.Length > 0 ? item.RenamedName : item.Identifier;
				string word = System.Text.RegularExpressions.Regex.Escape(item.Identifier);
				code = ExpressionConversion.ReplaceInCode(code, @"\b" + System.Text.RegularExpressions.Regex.Escape(item.OwnerClassName) + @"\s*(?:::|\.)\s*" + word + @"\b", item.OwnerClassName + "." + name);
				if (!unscopedEnums.Contains(item.OwnerScope))
					continue;
				if (!IsLocalName(item.Identifier))
					code = ExpressionConversion.ReplaceInCode(code, @"(?<![\w.]|::|->)" + word + @"\b(?!\s*(?:\(|::))", item.OwnerClassName == enumName ? name : item.OwnerScope + "." + name);
				// "Outer::Red" names an item of a plain enum of the class or namespace Outer.
				string[] path = item.OwnerScope.Split('.');
				if (path.Length > 1)
					code = ExpressionConversion.ReplaceInCode(code, @"\b" + System.Text.RegularExpressions.Regex.Escape(path[path.Length - 2]) + @"\s*(?:::|\.)\s*" + word + @"\b", path[path.Length - 2] + "." + item.OwnerClassName + "." + name);
			}
	}

	/// <summary>
	/// The field called name of the class typeName (as written), or null.
	/// </summary>
	public VariableEntry FindField(string typeName, string name)
	{
		ClassDefinition type = FindType(typeName);
		List<VariableEntry> fields;
		if (type != null && FieldsByType.TryGetValue(type.QualifiedName, out fields))
			return fields.Find(field => field.Identifier == name);
		return null;
	}

	public bool IsLocalName(string name)
	{
		foreach (VariableEntry local in Locals)
			if (local.Identifier == name)
				return true;
		return false;
	}

	/// <summary>
	/// Whether "Type.Member" names a type nested in Type.
	/// </summary>
	protected bool IsNestedType(string qualifiedName)
	{
		return FindType(qualifiedName) != null;
	}

	/// <summary>
	/// Splits "a::b::C::m" (or "a.b.C.m") into namespace "a.b", type "C" and member "m"; a name with
	/// fewer parts leaves the leading outputs empty.
	/// </summary>
	protected void SplitName(string qualifiedName, out string namespaceName, out string typeName, out string memberName)
	{
		string[] parts = qualifiedName.Replace("::", ".").Split('.');
		memberName = parts[parts.Length - 1];
		typeName = parts.Length > 1 ? parts[parts.Length - 2] : "";
		namespaceName = parts.Length > 2 ? string.Join(".", parts, 0, parts.Length - 2) : "";
	}

	/// <summary>
	/// The category of a type name as the registry knows it: a fundamental type, a template
	/// parameter of the current method, an enum, a function pointer, a recorded class, or None.
	/// </summary>
	public TypeCategory GetTypeCategory(string typeName)
	{
		string name = typeName.Trim();
		if (name.Length == 0)
			return TypeCategory.None;
		if (primitiveTypes.Contains(name))
			return TypeCategory.FundamentalType;
		if (TypeScope.Current.TemplateParameters.Contains(name))
			return TypeCategory.TemplateTypeParameter;
		ClassDefinition type = FindType(name);
		if (type != null)
			return type.Category;
		return TypeCategory.None;
	}

	public bool IsClassType(string typeName)
	{
		ClassDefinition type = FindType(typeName);
		return type != null && type.Category == TypeCategory.ClassicUserDefinedType;
	}

	public bool IsStructType(string typeName)
	{
		ClassDefinition type = FindType(typeName);
		return type != null && type.IsStruct;
	}

	/// <summary>
	/// The type of a field of the current class, split into class name, template arguments and
	/// array suffix; all three are "" for an unknown member.
	/// </summary>
	public void GetMemberType(string memberName, out string className, out string templateArguments, out string arraySuffix)
	{
		VariableEntry field = FindCurrentField(memberName);
		if (field == null)
		{
			className = "";
			templateArguments = "";
			arraySuffix = "";
			return;
		}
		className = field.TypeInfo.ClassType;
		templateArguments = field.TypeInfo.TemplateArguments;
		arraySuffix = field.TypeInfo.ArraySuffix;
	}

	/// <summary>
	/// Whether a field of the current class ("x" or "this.x") has a fundamental type.
	/// </summary>
	public bool IsPrimitiveMember(string memberName)
	{
		string name = memberName.StartsWith(ThisKeyword + ".") ? memberName.Substring(ThisKeyword.Length + 1) : memberName;
		ClassDefinition type = CurrentClass;
		return type != null && primitiveTypes.Contains(type.GetMemberType(name));
	}

	/// <summary>
	/// Whether a field of the current class ("x" or "this.x") is a pointer or reference: its
	/// initializer is the value it refers to, not arguments for constructing an object.
	/// </summary>
	public bool IsPointerMember(string memberName)
	{
		VariableEntry field = FindCurrentField(memberName);
		return field != null && field.TypeInfo.IsPointer;
	}

	private VariableEntry FindCurrentField(string memberName)
	{
		string name = memberName.StartsWith(ThisKeyword + ".") ? memberName.Substring(ThisKeyword.Length + 1) : memberName;
		List<VariableEntry> fields;
		if (FieldsByType.TryGetValue(TypeScope.Current.CurrentTypePath, out fields))
			foreach (VariableEntry field in fields)
				if (field.Identifier == name)
					return field;
		return null;
	}

	/// <summary>
	/// Finds a variable by name: the latest local first, then a field of the current class, then a
	/// global.
	/// </summary>
	public bool TryGetVariable(string name, out VariableEntry variable)
	{
		for (int i = Locals.Count - 1; i >= 0; i--)
			if (Locals[i].Identifier == name)
			{
				variable = Locals[i];
				return true;
			}
		variable = FindCurrentField(name);
		if (variable == null)
		{
			List<VariableEntry> globals;
			if (FieldsByType.TryGetValue("Globals", out globals))
				foreach (VariableEntry global in globals)
					if (global.Identifier == name)
						variable = global;
		}
		return variable != null;
	}

	/// <summary>
	/// Finds a variable and the traits recorded for it by SetTraits; the name given back is its
	/// renamed form, or the name itself when it keeps it.
	/// </summary>
	public bool TryGetVariable(string name, out string renamedName, out VariableTraits variableTraits)
	{
		VariableEntry variable;
		if (!TryGetVariable(name, out variable))
		{
			renamedName = name;
			variableTraits = 0;
			return false;
		}
		renamedName = variable.RenamedName.Length > 0 ? variable.RenamedName : name;
		if (!traits.TryGetValue(name, out variableTraits))
			variableTraits = 0;
		return true;
	}

	public void SetTraits(string name, VariableTraits variableTraits)
	{
		traits[name] = variableTraits;
	}

	/// <summary>
	/// The template arguments written on the type of a qualifier, so that "box.get()" on a
	/// "Box&lt;int&gt; box" gives "&lt;int&gt;"; "" when the qualifier is not a known variable.
	/// </summary>
	public string GetQualifierTemplateArguments(string qualifier)
	{
		VariableEntry variable;
		if (qualifier.Length > 0 && TryGetVariable(qualifier.Trim(), out variable))
			return variable.TypeInfo.TemplateArguments;
		return "";
	}

	/// <summary>
	/// The properties of the class filed under typeKey, or null when it has none.
	/// </summary>
	public List<PropertyDefinition> GetProperties(string typeKey)
	{
		List<PropertyDefinition> typeProperties;
		if (properties.TryGetValue(typeKey, out typeProperties))
			return typeProperties;
		return null;
	}

	protected void AddProperty(string typeKey, string name)
	{
		if (!properties.ContainsKey(typeKey))
			properties.Add(typeKey, new List<PropertyDefinition>());
		properties[typeKey].Add(new PropertyDefinition(name));
	}

	/// <summary>
	/// Python has one method per name, so a method registered under a name that the same type
	/// already holds gets a numbered name: the second "print" becomes "print2". Calls pick the
	/// overload by their argument count and use its name.
	/// </summary>
	protected void RegisterOverload(MethodEntry method, string typeKey)
	{
		List<MethodEntry> methods;
		if (method.IsConstructor || !MethodsByType.TryGetValue(typeKey, out methods))
			return;
		int count = 1;
		foreach (MethodEntry other in methods)
			if (other.Name == method.Name)
				count++;
		if (count > 1)
			method.SetOverloadName((method.ConvertedName.Length > 0 ? method.ConvertedName : method.Name) + count);
	}

	/// <summary>
	/// The new name of the method whose header is being converted, found by its source line
	/// within the current type; the kind tells why it was renamed.
	/// </summary>
	public bool TryGetOverloadName(out string newName, out RenameKind kind)
	{
		newName = "";
		kind = RenameKind.None;
		List<MethodEntry> methods;
		string line = App.CurrentLine.Trim();
		string typeKey = TypeScope.Current.ClassDepth > 0 ? TypeScope.Current.CurrentTypePath : GlobalTypeKey;
		if (!MethodsByType.TryGetValue(typeKey, out methods))
			return false;
		MethodEntry found = methods.Find(m => m.SourceLine == line && m.ConvertedName.Length > 0) ?? methods.Find(m => m.SourceLine == line);
		// A definition written outside the class comes here moved into the class body, without
		// the default values its declaration was recorded with, so it is found by its name and
		// parameters instead (by their count if no parameter list is the same).
		string name = LineClassifier.GetMethodName(line);
		if (found == null && name.Length > 0)
		{
			string[] parameters = ParameterTexts(line);
			List<MethodEntry> candidates = methods.FindAll(m => m.Name == name && !m.IsConstructor && m.IsEnabled && ParameterTexts(m.SourceLine).Length == parameters.Length);
			found = candidates.Find(m => string.Join(",", ParameterTexts(m.SourceLine)) == string.Join(",", parameters));
			if (found == null && candidates.Count > 0)
				found = candidates[0];
		}
		if (found != null && found.ConvertedName.Length > 0)
		{
			newName = found.ConvertedName;
			kind = found.NameConflict == NameConflict.MemberNamedSameAsNestedType ? RenameKind.MemberNamedSameAsNestedType : RenameKind.None;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The parameters of a header without their default values and spaces: "(int a = 1, T& b)"
	/// gives "inta" and "T&b".
	/// </summary>
	private static string[] ParameterTexts(string header)
	{
		int open = header.IndexOf('(');
		int close = open > -1 ? Parentheses.FindClosing(header, open) : -1;
		string list = close > open ? header.Substring(open + 1, close - open - 1).Trim() : "";
		if (list.Length == 0 || list == Keywords.EmptyParameterList)
			return new string[0];
		string[] parameters = LineTools.SplitOutsideBrackets(list, ',', true);
		for (int i = 0; i < parameters.Length; i++)
		{
			int equals = LineTools.IndexOfCode(parameters[i], "=", 0, true, true);
			parameters[i] = (equals > -1 ? parameters[i].Substring(0, equals) : parameters[i]).Replace(" ", "").Replace("\t", "");
		}
		return parameters;
	}

	/// <summary>
	/// Python allows one __init__. When the constructors of the current class take argument
	/// counts that do not overlap, the one whose header is being converted becomes "_init_N"
	/// (N its place in the class), and the first one also gets dispatcher: the lines of an
	/// "__init__(self, *args)" that passes the arguments to the constructor taking that many.
	/// </summary>
	public bool TryGetConstructorDispatch(string indent, string indentUnit, out string initName, out string dispatcher)
	{
		initName = "";
		dispatcher = "";
		List<MethodEntry> methods;
		if (TypeScope.Current.ClassDepth == 0 || !MethodsByType.TryGetValue(TypeScope.Current.CurrentTypePath, out methods))
			return false;
		List<MethodEntry> constructors = methods.FindAll(m => m.IsConstructor && m.IsEnabled);
		string line = App.CurrentLine.Trim();
		int index = constructors.FindIndex(m => m.SourceLine == line);
		// A definition outside the class is found by its parameter counts instead.
		int open = line.IndexOf('(');
		int close = open > -1 ? Parentheses.FindClosing(line, open) : -1;
		if (index < 0 && close > open)
		{
			string parameterList = line.Substring(open + 1, close - open - 1).Trim();
			string[] parameters = parameterList.Length == 0 || parameterList == Keywords.EmptyParameterList ? new string[0] : LineTools.SplitOutsideBrackets(parameterList, ',', true);
			int required = Array.FindAll(parameters, p => p.IndexOf('=') < 0).Length;
			index = constructors.FindIndex(m => m.MinimumArgumentCount == required && m.MaximumArgumentCount == parameters.Length);
		}
		if (constructors.Count < 2 || index < 0)
			return false;
		for (int i = 0; i < constructors.Count; i++)
			for (int j = i + 1; j < constructors.Count; j++)
				if (constructors[i].MinimumArgumentCount <= constructors[j].MaximumArgumentCount && constructors[j].MinimumArgumentCount <= constructors[i].MaximumArgumentCount)
					return false;
		initName = "_init_" + (index + 1);
		if (index > 0)
			return true;
		dispatcher = "\r\n" + indent + "def __init__(self, *args):";
		for (int i = 0; i < constructors.Count; i++)
		{
			MethodEntry constructor = constructors[i];
			string test = constructor.MinimumArgumentCount == constructor.MaximumArgumentCount ? "len(args) == " + constructor.MinimumArgumentCount : constructor.MaximumArgumentCount == int.MaxValue ? "len(args) >= " + constructor.MinimumArgumentCount : constructor.MinimumArgumentCount + " <= len(args) <= " + constructor.MaximumArgumentCount;
			dispatcher += "\r\n" + indent + indentUnit + (i == 0 ? "if " : "elif ") + test + ":\r\n" + indent + indentUnit + indentUnit + "self._init_" + (i + 1) + "(*args)";
		}
		dispatcher += "\r\n";
		return true;
	}

	/// <summary>
	/// The key under which members outside any class are filed.
	/// </summary>
	private static string GlobalTypeKey
	{
		get
		{
			return TypeScope.Current.NamespaceDepth == 0 ? "Globals" : TypeScope.Current.GetDottedNamespace();
		}
	}

	public void RegisterRename(string name, RenameKind kind)
	{
		if (kind == RenameKind.MemberNamedSameAsNestedType)
			Notes.Add(ConversionNote.MemberNamedSameAsNestedType);
	}

	/// <summary>
	/// Numbers a generated name that is already taken in this conversion: the second
	/// "AnonymousClass" becomes "AnonymousClass2".
	/// </summary>
	public void MakeUniqueName(ref string name)
	{
		string unique = name;
		int count = 1;
		while (uniqueNames.Contains(unique))
		{
			count++;
			unique = name + count;
		}
		uniqueNames.Add(unique);
		name = unique;
	}

	/// <summary>
	/// Drops the locals declared at depth or deeper, when the block that declared them closes.
	/// </summary>
	protected void RemoveLocalsFromDepth(int depth)
	{
		Locals.RemoveAll(local => local.Depth >= depth);
	}

	protected void RemoveLocal(string name)
	{
		Locals.RemoveAll(local => local.Identifier == name);
	}

	protected void ResetTables()
	{
		MethodsByType.Clear();
		MethodsByName.Clear();
		FieldsByType.Clear();
		FieldsByName.Clear();
		Locals.Clear();
		types.Clear();
		properties.Clear();
		traits.Clear();
		uniqueNames.Clear();
		unscopedEnums.Clear();
		HasProperties = false;
		TypeScope.Current = new TypeScope();
	}

	/// <summary>
	/// Reduces a type written after "new" to the name its constructors are filed under:
	/// "ns::Box&lt;int&gt;" gives "Box".
	/// </summary>
	protected static string NormalizeTypeName(string typeName)
	{
		string name = typeName;
		int templateStart = name.IndexOf('<');
		if (templateStart > -1)
			name = name.Substring(0, templateStart);
		name = name.Replace("::", ".").Trim();
		return name.Substring(name.LastIndexOf('.') + 1);
	}

	/// <summary>
	/// The identifier that starts at index, or "" when none does.
	/// </summary>
	protected static string ReadIdentifier(string code, int index)
	{
		int end = index;
		while (end < code.Length && (char.IsLetterOrDigit(code[end]) || code[end] == '_'))
			end++;
		if (end == index || char.IsDigit(code[index]))
			return "";
		return code.Substring(index, end - index);
	}

	/// <summary>
	/// The type name that starts at index after optional spaces, with its "::" qualifiers and
	/// template arguments: " ns::Box&lt;int&gt;(1)" gives "ns::Box&lt;int&gt;".
	/// </summary>
	protected static string ReadTypeName(string code, int index)
	{
		int start = index;
		while (start < code.Length && code[start] == ' ')
			start++;
		int end = start;
		int depth = 0;
		while (end < code.Length)
		{
			char c = code[end];
			if (c == '<')
				depth++;
			else if (c == '>' && depth > 0)
				depth--;
			else if (!(char.IsLetterOrDigit(c) || c == '_' || c == ':' || (depth > 0 && (c == ',' || c == ' ' || c == '*'))))
				break;
			end++;
		}
		return code.Substring(start, end - start).Trim();
	}

	/// <summary>
	/// The last segment of a dotted name: "C" for "ns.C".
	/// </summary>
	protected static string LastSegment(string dottedName)
	{
		return dottedName.Substring(dottedName.LastIndexOf('.') + 1);
	}

	/// <summary>
	/// Whether the whole word ends at index, as "this" does in "this.x" when index points at its
	/// last letter.
	/// </summary>
	protected static bool IsWordEndingAt(string code, int index, string word)
	{
		return index >= 0 && CallMatcher.EndsWithAt(code, index, word);
	}

	protected static string ValueOrDefault(string value, string defaultValue)
	{
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}
}
