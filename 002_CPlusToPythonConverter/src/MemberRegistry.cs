/*
 * Holds the symbol tables that drive the C++ to Python renaming: methods and fields indexed both
 * by owning type key and by name, locals with their block depth, enum members, and a stack of
 * scopes. The Add methods work out an owner key from the current type path or namespace, using
 * "Globals" for code outside any type and namespace. They also compute a new Python name for
 * statics, constants and enum members. The conversion passes then hand a line of code to the
 * Rename and Convert methods, which look entries up by type key or by the identifier after a dot
 * and let each entry rewrite the code in place through ref parameters. One shared instance serves
 * all passes.
 */
#pragma warning disable 109
#pragma warning disable 162

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Text;
using System.Windows.Forms;

sealed class MemberRegistry : SymbolTableBase
{
	/// <summary>
	/// Each PushScope adds an empty list on top, and PopScope removes it again.
	/// </summary>
	private Stack<List<VariableEntry>> scopes = new Stack<List<VariableEntry>>();
	/// <summary>
	/// Filled by AddPendingName and emptied by Reset.
	/// </summary>
	private List<String> pendingNames = new List<String>();
	/// <summary>
	/// Private, so the only registry is the static Instance.
	/// </summary>
	private MemberRegistry() {}
	/// <summary>
	/// Returns null both when no scope is pushed and when the top scope's list is empty, so a
	/// freshly pushed scope reads as null until an entry is added to its list.
	/// </summary>
	public List<VariableEntry> CurrentScope
	{
		get
		{
			if (scopes.Count > 0 && scopes.Peek().Count > 0)
				return scopes.Peek();
			else
				return null;
		}
	}
	/// <summary>
	/// Records one method under its type key in MethodsByType and under its name, or its alias, in
	/// MethodsByName. Most flags are passed straight into the MethodEntry.
	/// </summary>
	public void AddMethod(String name, String typeName, bool isStatic, bool isConstructor, bool isGlobal, int minArgs, int maxArgs, List<ParameterInfo> parameters, bool isVariadic, String returnType, String returnTypeSuffix, String signature, bool isVirtual, bool isProperty, bool isConst, bool isInline, TypeCategory kind, bool isPrivate, bool isExternal, TemplateInfo declaredType, String aliasName, bool isTemplate, bool isDefaulted, bool isDeleted)
	{
		// A global function named like typeName is dropped before anything is recorded.
		if (name == typeName && isGlobal)
			return;
		
		NameConflict conflict = NameConflict.None;
		
		String typeKey, ownerName, newName;
		// External methods use the bare type name as key. Free functions use the namespace with
		// "::" turned into ".", so "a::b" gives key "a.b" and owner "b". Members use the current
		// type path.
		if (isExternal) {
			ownerName = typeName;
			typeKey = ownerName;
		}
		else if (typeName.Length == 0) {
			if (TypeScope.Current.CurrentNamespace.Length == 0) {
				typeKey = "Globals";
				ownerName = "Globals";
			}
			else {
				typeKey = TypeScope.Current.CurrentNamespace.Replace("::", ".");
				ownerName = LastSegment(typeKey);
			}
			// Free functions are marked global even when the caller passed false.
			isGlobal = true;
		}
		else {
			ownerName = typeName;
			typeKey = TypeScope.Current.CurrentTypePath;
			// When a nested type with the qualified name typeName.name exists, the method is
			// flagged MemberNamedSameAsNestedType.
			if (IsNestedType(typeName + "." + name)) {
				{
					String nestedName = name;
					if (name.TrimStart(new Char[] { '@' }) == nestedName.TrimStart(new Char[] { '@' }))
						conflict = NameConflict.MemberNamedSameAsNestedType;
				}
			}
		}
		
		// Static non-operator methods get the configured prefix, "_" by default, in place of their
		// leading underscores: "__init_all" becomes "_init_all". Other methods get an empty new
		// name.
		if (isStatic && !name.StartsWith(Keywords.Operator, StringComparison.Ordinal))
			newName = ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.TrimStart(new Char[] { '_' });
		else
			newName = "";
		
		TemplateInfo resolvedType;
		if (declaredType == null)
			resolvedType = new TemplateInfo(returnType, returnTypeSuffix);
		else
			resolvedType = declaredType;
		
		MethodEntry method = new MethodEntry(name, ownerName, typeKey, isStatic, isConstructor, isGlobal, minArgs, maxArgs, parameters, isVariadic, returnType, returnTypeSuffix, signature, isVirtual, isProperty, isConst, isInline, kind, resolvedType, isPrivate, conflict, newName, isTemplate, isDefaulted);
		// A method named after its type is a constructor; the type's record counts them, and a
		// declspec property is listed with the type's properties.
		if (name == ownerName)
			RecordConstructor(typeKey, parameters);
		else if (isProperty)
			AddProperty(typeKey, name);
		// External methods are kept out of the overload and per-type tables but can still be
		// indexed by name below.
		if (!isExternal) {
			RegisterOverload(method, typeKey);
			if (!MethodsByType.ContainsKey(typeKey))
				MethodsByType.Add(typeKey, new List<MethodEntry>());
			MethodsByType[typeKey].Add(method);
		}
		
		// Non-constructor methods are indexed by name, static ones too: a "Type.f(" call outside
		// the class is found by it and takes the renamed static name. With an alias, the alias
		// entry is indexed instead of the method itself and is also added to the type's list.
		if (!isConstructor) {
			MethodEntry aliasMethod;
			List<MethodEntry> aliasList;
			// The alias entry copies every value of the method except its name.
			if (aliasName.Length > 0) {
				aliasMethod = new MethodEntry(aliasName, ownerName, typeKey, isStatic, isConstructor, isGlobal, minArgs, maxArgs, parameters, isVariadic, returnType, returnTypeSuffix, signature, isVirtual, isProperty, isConst, isInline, kind, resolvedType, isPrivate, conflict, newName, isTemplate, isDefaulted);
				if (!MethodsByType.ContainsKey(typeKey))
					MethodsByType.Add(typeKey, new List<MethodEntry>());
				MethodsByType[typeKey].Add(aliasMethod);
				if (MethodsByName.TryGetValue(aliasName, out aliasList))
					aliasList.Add(aliasMethod);
				else
					MethodsByName.Add(aliasName, new List<MethodEntry> { aliasMethod });
			}
			else {
				List<MethodEntry> namedMethods;
				if (MethodsByName.TryGetValue(name, out namedMethods))
					namedMethods.Add(method);
				else
					MethodsByName.Add(name, new List<MethodEntry> { method });
			}
		}
	}
	/// <summary>
	/// Renames, within code, every method registered for the current type key; lineIndex and output
	/// are passed through to each entry.
	/// </summary>
	public void RenameMethodsInType(ref String code, String typeName, bool useTypeNameAsKey, Dictionary<String, int> usedNames, StringBuilder output, List<String> lines, ref int lineIndex, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionPasses.ConversionState state)
	{
		if (MethodsByType.Count == 0)
			return;
		
		String typeKey, ownerName;
		
		// The key is derived the same way as in AddMethod so lookups land on the same list.
		// useTypeNameAsKey selects the bare type name, which is the key external entries are
		// stored under.
		if (typeName.Length == 0) {
			if (TypeScope.Current.CurrentNamespace.Length > 0) {
				typeKey = TypeScope.Current.CurrentNamespace.Replace("::", ".");
				ownerName = LastSegment(typeKey);
			}
			else {
				ownerName = "Globals";
				typeKey = "Globals";
			}
		}
		else {
			if (useTypeNameAsKey)
				typeKey = typeName;
			else
				typeKey = TypeScope.Current.CurrentTypePath;
			
			ownerName = typeName;
		}
		
		List<MethodEntry> methods;
		// Every entry of the type is applied in turn with no early exit, so several entries can
		// rewrite the same line.
		if (MethodsByType.TryGetValue(typeKey, out methods))
			foreach (MethodEntry method in methods)
				method.ConvertClassLevelCalls(ref code, ownerName, output, lines, ref lineIndex, inStaticContext, headerOnly, usedNames, positions, state);
	}
	/// <summary>
	/// Inside a nested type, this applies the methods of the enclosing type.
	/// </summary>
	public void RenameMethodsInOuterType(ref String code, String typeName, Dictionary<String, int> usedNames, StringBuilder output, List<String> lines, ref int lineIndex, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionPasses.ConversionState state)
	{
		if (MethodsByType.Count == 0)
			return;
		
		if (typeName.Length == 0)
			return;
		
		String typePath = TypeScope.Current.CurrentTypePath;
		// Only when both the type path and the type name are dotted: for a path "Outer.Inner", the
		// outer key is "Outer".
		if (typePath.IndexOf('.') > -1 && TypeScope.Current.CurrentTypeName.IndexOf('.') > -1) {
			int lastDot = typePath.LastIndexOf('.');
			String outerTypePath = typePath.Substring(0, lastDot);
			List<MethodEntry> methods;
			if (MethodsByType.TryGetValue(outerTypePath, out methods))
				foreach (MethodEntry method in methods)
					method.ConvertCalls(ref code, outerTypePath, typeName, output, lines, ref lineIndex, inStaticContext, headerOnly, usedNames, positions, state);
		}
	}
	/// <summary>
	/// Handles three kinds of calls in order: this( constructor chaining, base( calls to base
	/// constructors, and new expressions.
	/// </summary>
	public void ConvertConstructorCalls(ref String code, String typeName, List<BaseClass> baseTypes, Dictionary<String, int> usedNames, StringBuilder output, List<String> lines, ref int lineIndex, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionPasses.ConversionState state)
	{
		String typeKey, ownerName;
		
		// With no type, the owner is "Globals" even inside a namespace, and the key is the
		// namespace followed by ".Globals".
		if (typeName.Length == 0) {
			if (TypeScope.Current.CurrentNamespace.Length > 0)
				typeKey = TypeScope.Current.CurrentNamespace + ".Globals";
			else
				typeKey = "Globals";
			
			ownerName = "Globals";
		}
		else {
			typeKey = TypeScope.Current.CurrentTypePath;
			ownerName = typeName;
		}
		
		if (MethodsByType.Count > 0) {
			// Only the first this( in the line is handed to the entries, and the first enabled
			// entry that converts it ends the search.
			int thisCallIndex = LineTools.IndexOfWord(code, ThisKeyword + "(", 0, true);
			List<MethodEntry> methods;
			if (thisCallIndex > -1 && MethodsByType.TryGetValue(typeKey, out methods))
				foreach (MethodEntry method in methods)
					if (method.IsEnabled && method.ConvertSelfCall(ref code, thisCallIndex, ownerName, output, lines, ref lineIndex, inStaticContext, headerOnly, usedNames, positions, state))
						break;
		}
		
		// Base calls are skipped in header-only mode. Each base type's entries are looked up by
		// the base type's name, and the break leaves only the inner loop, so every base type gets
		// its own attempt.
		if (!headerOnly && MethodsByName.Count > 0 && baseTypes != null) {
			int baseCallIndex = LineTools.IndexOfWord(code, Keywords.Base + "(", 0, true);
			if (baseCallIndex > -1)
				foreach (BaseClass baseType in baseTypes) {
					List<MethodEntry> baseMethods;
					if (MethodsByName.TryGetValue(baseType.Name, out baseMethods))
						foreach (MethodEntry baseMethod in baseMethods)
							if (baseMethod.IsEnabled && baseMethod.ConvertSuperCall(ref code, baseCallIndex, ownerName, baseType.Name, output, lines, ref lineIndex, inStaticContext, headerOnly, usedNames, positions, state))
								break;
				}
		}
		
		if (!headerOnly) {
			int newIndex = -1;
			// Visits every new from left to right, resuming one past the previous hit.
			// Cancellation is checked on each pass.
			while ((newIndex = LineTools.IndexOfWord(code, NewKeyword, newIndex + 1, true)) > -1) {
				if (App.CancelRequested)
					return;
				
				int typeStart = newIndex + NewKeyword.Length;
				String createdType = ReadTypeName(code, typeStart);
				if (createdType.Length > 0) {
					// Normalised once per new expression, and only when the first enabled entry is
					// reached.
					string normalizedType = null;
					foreach (String candidateKey in MethodsByType.Keys) {
						// Visibility is worked out at most once per candidate key, and only after
						// a class name has matched.
						bool? isVisible;
						isVisible = new bool?();
						bool converted = false;
						foreach (MethodEntry constructor in MethodsByType[candidateKey])
							if (constructor.IsEnabled) {
								if (normalizedType == null)
									normalizedType = NormalizeTypeName(createdType);
								
								if (normalizedType == constructor.ClassName) {
									if (!isVisible.HasValue)
										isVisible = new bool?(TypeScope.IsVisibleFrom(createdType, candidateKey));
									
									if (isVisible.Value && constructor.ConvertCreation(ref code, normalizedType, typeStart, ownerName, output, lines, ref lineIndex, inStaticContext, headerOnly, usedNames, positions, state)) {
										converted = true;
										break;
									}
								}
							}
						
						// Leaves the key loop too, so the first successful conversion of a new
						// expression wins.
						if (converted)
							break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Rewrites member accesses written as "x.name" by trying every method indexed under the
	/// identifier that follows each dot.
	/// </summary>
	public void ConvertMethodAccesses(ref String code, String typeName, Dictionary<String, int> usedNames, StringBuilder output, List<String> lines, ref int lineIndex, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionPasses.ConversionState state)
	{
		if (MethodsByName.Count == 0)
			return;
		
		String ownerName;
		
		if (typeName.Length == 0) {
			if (TypeScope.Current.CurrentNamespace.Length == 0)
				ownerName = "Globals";
			else
				ownerName = LastSegment(TypeScope.Current.GetDottedNamespace());
		}
		else
			ownerName = typeName;
		
		int dotIndex = -1;
		while ((dotIndex = LineTools.IndexOfCode(code, ".", dotIndex + 1, true, true)) > -1) {
			if (App.CancelRequested)
				return;
			
			int memberStart = dotIndex + 1;
			String memberName = ReadIdentifier(code, memberStart);
			List<MethodEntry> methods;
			// Accesses through this or base are left alone here.
			if (memberName.Length > 0 && !IsWordEndingAt(code, dotIndex - 1, ThisKeyword) && !IsWordEndingAt(code, dotIndex - 1, Keywords.Base) && MethodsByName.TryGetValue(memberName, out methods))
				foreach (MethodEntry method in methods)
					if (method.ConvertGlobalCall(ref code, ref memberStart, ownerName, output, lines, ref lineIndex, inStaticContext, headerOnly, usedNames, positions, state)) {
						// The entry moves memberStart past its rewrite, and the scan resumes from
						// there so the rewritten text is not scanned again.
						dotIndex = memberStart;
						break;
					}
		}
	}
	/// <summary>
	/// Creates a local at the given block depth and adds it to the flat Locals list, where
	/// TrimLocals later drops it by depth.
	/// </summary>
	public VariableEntry AddLocal(String name, String type, int depth, bool isConst, bool isStatic, TypeCategory kind, bool isReference, String typeSuffix, String initializer, bool isConstant, bool isPointer)
	{
		NameConflict conflict = NameConflict.None;
		
		// A local spelled like a Python keyword or a built-in the converted code calls is renamed.
		String newName = Options.Renames.GetLocalName(name);
		
		// Constants are upper-cased when uppercase constants are enabled, from the new name if
		// there is one and from the source name otherwise.
		if (isConstant && Options.Naming.UppercaseConstants)
			if (newName.Length > 0)
				newName = newName.ToUpper();
			else
				newName = name.ToUpper();
		
		if (conflict != NameConflict.None)
			ReportConflict(name, conflict);
		
		TemplateInfo declaredType = new TemplateInfo(type, typeSuffix);
		VariableEntry local = new VariableEntry(name, false, "", "", false, false, type, false, isConst, isStatic, kind, depth, isReference, typeSuffix, initializer, isConstant, declaredType, isPointer, conflict, newName);
		// Redeclaring a name replaces the older local, so the most recent declaration is the one
		// renamed.
		if (IsLocalName(name))
			RemoveLocal(name);
		
		Locals.Add(local);
		return local;
	}
	/// <summary>
	/// Mirrors AddMethod for data members: the same owner-key rules, plus renaming of statics and
	/// constants and replacement of an earlier record.
	/// </summary>
	public VariableEntry AddField(String name, bool isStatic, bool isConstructorParameter, String typeName, String type, bool isGlobal, bool isConst, bool isReadOnly, TypeCategory kind, bool isReference, String typeSuffix, String initializer, int lineNumber, bool isConstant, bool isPointer, bool isExternal, TemplateInfo declaredType = null)
	{
		NameConflict conflict = NameConflict.None;
		
		String typeKey, ownerName, newName;
		if (isExternal) {
			ownerName = typeName;
			typeKey = ownerName;
		}
		else if (typeName.Length == 0) {
			if (TypeScope.Current.CurrentNamespace.Length == 0) {
				typeKey = "Globals";
				ownerName = "Globals";
			}
			else {
				typeKey = TypeScope.Current.CurrentNamespace.Replace("::", ".");
				ownerName = LastSegment(typeKey);
			}
			isGlobal = true;
		}
		else {
			ownerName = typeName;
			typeKey = TypeScope.Current.CurrentTypePath;
			if (IsNestedType(typeName + "." + name)) {
				{
					String nestedName = name;
					if (name.TrimStart(new Char[] { '@' }) == nestedName.TrimStart(new Char[] { '@' }))
						conflict = NameConflict.MemberNamedSameAsNestedType;
				}
			}
		}
		
		// this and base never get a new name.
		if (name != "this" && name != "base") {
			if (isStatic) {
				// A static constant "_max" with uppercase constants on becomes "_" + "MAX" =
				// "_MAX". Without that option it becomes "_max".
				if (isConstant && Options.Naming.UppercaseConstants)
					newName = ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.ToUpper().TrimStart(new Char[] { '_' });
				else
					newName = ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.TrimStart(new Char[] { '_' });
			}
			else if (isConstant && Options.Naming.UppercaseConstants)
				newName = name.ToUpper();
			else
				newName = "";
		}
		else
			newName = "";
		
		TemplateInfo resolvedType;
		if (declaredType == null)
			resolvedType = new TemplateInfo(type, typeSuffix);
		else
			resolvedType = declaredType;
		
		VariableEntry field = new VariableEntry(name, true, ownerName, typeKey, isStatic, isConstructorParameter, type, isGlobal, isConst, isReadOnly, kind, 0, isReference, typeSuffix, initializer, isConstant, resolvedType, isPointer, conflict, newName);
		// External fields are not stored by type, but are still indexed by name below.
		if (!isExternal) {
			if (!FieldsByType.ContainsKey(typeKey))
				FieldsByType.Add(typeKey, new List<VariableEntry>());
			
			// The type scan records static fields ahead of the main pass, which records them again
			// with their full type; the later record replaces the earlier one.
			VariableEntry earlier = FieldsByType[typeKey].Find(f => f.Identifier == name);
			List<VariableEntry> earlierNamed;
			if (earlier != null) {
				FieldsByType[typeKey].Remove(earlier);
				if (FieldsByName.TryGetValue(name, out earlierNamed))
					earlierNamed.Remove(earlier);
			}
			FieldsByType[typeKey].Add(field);
		}
		
		// Constructor parameters are not indexed by name, so ConvertFieldAccesses never rewrites a
		// dotted access to them; a static field is, for its "Type.name" uses outside the class.
		if (!isConstructorParameter) {
			List<VariableEntry> namedFields;
			if (FieldsByName.TryGetValue(name, out namedFields))
				namedFields.Add(field);
			else
				FieldsByName.Add(name, new List<VariableEntry> { field });
		}
		
		// Every field except this also records its type on the class currently being built, if
		// there is one.
		if (name != ThisKeyword) {
			ClassDefinition currentType = CurrentClass;
			if (currentType != null)
				currentType.AddMemberType(name, type, lineNumber);
		}
		
		return field;
	}
	/// <summary>
	/// Records an enum member as a global constant field of enum kind, indexed by type key and by
	/// name. Unlike AddField, it does not replace an earlier record.
	/// </summary>
	public void AddEnumMember(String name, String enumName, String typeKey)
	{
		// An empty name is ignored.
		if (name.Length == 0)
			return;
		
		ClassDefinition enumType = FindType(typeKey);
		if (enumType != null)
			enumType.AddName(name, false, CodeOrigin.UserCode);
		
		String newName;
		// Upper-cased only when that changes the name: "Red" becomes "RED", while "RED" keeps an
		// empty new name.
		if (Options.Naming.UppercaseEnumMembers && name != name.ToUpper())
			newName = name.ToUpper();
		else
			newName = "";
		
		VariableEntry member = new VariableEntry(name, true, enumName, typeKey, false, false, typeKey, true, false, false, TypeCategory.EnumType, 0, false, "", "", true, new TemplateInfo(), false, NameConflict.None, newName);
		if (!FieldsByType.ContainsKey(typeKey))
			FieldsByType.Add(typeKey, new List<VariableEntry>());
		
		FieldsByType[typeKey].Add(member);
		List<VariableEntry> namedFields;
		if (FieldsByName.TryGetValue(name, out namedFields))
			namedFields.Add(member);
		else
			FieldsByName.Add(name, new List<VariableEntry> { member });
	}
	public void PushScope()
	{
		scopes.Push(new List<VariableEntry>());
	}
	/// <summary>
	/// Popping with no scope on the stack does nothing.
	/// </summary>
	public void PopScope()
	{
		if (scopes.Count > 0)
			scopes.Pop();
	}
	/// <summary>
	/// Forgets every method, field, local, class record and scope, and starts a new type scope; run
	/// at the start of each conversion so nothing of one conversion reaches the next.
	/// </summary>
	public void Reset()
	{
		scopes.Clear();
		pendingNames.Clear();
		ResetTables();
	}
	/// <summary>
	/// Drops locals declared at the given depth or deeper; used when leaving a block.
	/// </summary>
	public void TrimLocals(int depth)
	{
		RemoveLocalsFromDepth(depth);
	}
	/// <summary>
	/// Drops every local regardless of depth, unlike TrimLocals.
	/// </summary>
	public void ClearLocals()
	{
		Locals.Clear();
	}
	public void AddPendingName(String name)
	{
		pendingNames.Add(name);
	}
	/// <summary>
	/// The field counterpart of RenameMethodsInType, using the same key rules, with every field of
	/// the type applied in turn.
	/// </summary>
	public void RenameFieldsInType(ref String code, String typeName, bool useTypeNameAsKey, List<String> lines, ref int lineIndex, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionPasses.ConversionState state)
	{
		if (FieldsByType.Count == 0)
			return;
		
		String typeKey, ownerName;
		
		if (typeName.Length == 0) {
			if (TypeScope.Current.CurrentNamespace.Length > 0) {
				typeKey = TypeScope.Current.CurrentNamespace.Replace("::", ".");
				ownerName = LastSegment(typeKey);
			}
			else {
				ownerName = "Globals";
				typeKey = "Globals";
			}
		}
		else {
			if (useTypeNameAsKey)
				typeKey = typeName;
			else
				typeKey = TypeScope.Current.CurrentTypePath;
			
			ownerName = typeName;
		}
		
		List<VariableEntry> fields;
		if (FieldsByType.TryGetValue(typeKey, out fields))
			foreach (VariableEntry field in fields)
				field.ConvertClassLevelReferences(ref code, ownerName, lines, ref lineIndex, output, inStaticContext, headerOnly, state);
	}
	/// <summary>
	/// Applies the enclosing type's fields inside a nested type, taking the outer key from the type
	/// path exactly as RenameMethodsInOuterType does.
	/// </summary>
	public void RenameFieldsInOuterType(ref String code, String typeName, List<String> lines, ref int lineIndex, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionPasses.ConversionState state)
	{
		if (FieldsByType.Count == 0)
			return;
		
		if (typeName.Length == 0)
			return;
		
		String typePath = TypeScope.Current.CurrentTypePath;
		
		if (typePath.IndexOf('.') > -1 && TypeScope.Current.CurrentTypeName.IndexOf('.') > -1) {
			int lastDot = typePath.LastIndexOf('.');
			String outerTypePath = typePath.Substring(0, lastDot);
			List<VariableEntry> fields;
			if (FieldsByType.TryGetValue(outerTypePath, out fields))
				foreach (VariableEntry field in fields)
					field.ConvertStaticOrGlobalReferences(ref code, outerTypePath, typeName, lines, ref lineIndex, output, inStaticContext, headerOnly, state);
		}
	}
	/// <summary>
	/// Each local, in declaration order, rewrites its own references in the line.
	/// </summary>
	public void RenameLocals(ref String code, List<String> lines, ref int lineIndex, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionPasses.ConversionState state)
	{
		foreach (VariableEntry local in Locals)
			local.ConvertLocalReferences(ref code, lines, ref lineIndex, output, inStaticContext, headerOnly, state);
	}
	/// <summary>
	/// The field counterpart of ConvertMethodAccesses: it scans every dot, skips this and base, and
	/// the first entry that converts the access moves the scan past it.
	/// </summary>
	public void ConvertFieldAccesses(ref String code, String typeName, List<String> lines, ref int lineIndex, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionPasses.ConversionState state)
	{
		if (FieldsByName.Count == 0)
			return;
		
		String ownerName;
		
		if (typeName.Length == 0) {
			if (TypeScope.Current.CurrentNamespace.Length == 0)
				ownerName = "Globals";
			else
				ownerName = LastSegment(TypeScope.Current.GetDottedNamespace());
		}
		else
			ownerName = typeName;
		
		int dotIndex = -1;
		while ((dotIndex = LineTools.IndexOfCode(code, ".", dotIndex + 1, true, true)) > -1) {
			if (App.CancelRequested)
				return;
			
			int memberStart = dotIndex + 1;
			String memberName = ReadIdentifier(code, memberStart);
			List<VariableEntry> fields;
			if (memberName.Length > 0 && !IsWordEndingAt(code, dotIndex - 1, ThisKeyword) && !IsWordEndingAt(code, dotIndex - 1, Keywords.Base) && FieldsByName.TryGetValue(memberName, out fields))
				foreach (VariableEntry field in fields)
					if (field.ConvertGlobalReference(ref code, ref memberStart, ownerName, lines, ref lineIndex, output, inStaticContext, headerOnly, state)) {
						dotIndex = memberStart;
						break;
					}
		}
	}
	public void SplitQualifiedName(String qualifiedName, out String namespaceName, out String typeName, out String memberName)
	{
		SplitName(qualifiedName, out namespaceName, out typeName, out memberName);
	}
	/// <summary>
	/// Only MemberNamedSameAsNestedType adds a note; any other value is ignored.
	/// </summary>
	public void ReportConflict(String name, NameConflict conflict)
	{
		if (conflict == NameConflict.MemberNamedSameAsNestedType)
			Notes.Add(ConversionNote.MemberNamedSameAsNestedType);
	}
	/// <summary>
	/// Created when the type is first initialised and shared by all passes.
	/// </summary>
	public static readonly MemberRegistry Instance = new MemberRegistry();

	/// <summary>
	/// The same registry under the name the passes use.
	/// </summary>
	public static MemberRegistry Current
	{
		get
		{
			return Instance;
		}
	}
}
