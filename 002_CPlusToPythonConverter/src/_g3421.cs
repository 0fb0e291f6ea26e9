#pragma warning disable 109
#pragma warning disable 162

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Singleton registry of methods, fields, locals and enum members; later passes read it to rename
/// members and rewrite member access and constructor calls.
/// </summary>
sealed class MemberRegistry : SymbolTableBase
{
	private Stack<List<VariableEntry>> scopes = new Stack<List<VariableEntry>>();
	private List<String> pendingNames = new List<String>();
	private MemberRegistry() {}
	public List<VariableEntry> CurrentScope
	{
		get
		{
			// Gives null, not an empty list, when there are no scopes or the innermost scope holds
			// no entries, so callers must check for null.
			if (scopes.Count > 0 && scopes.Peek().Count > 0)
				return scopes.Peek();
			else
				return null;
		}
	}
	public void AddMethod(String name, String typeName, bool isStatic, bool isConstructor, bool isGlobal, int minArgs, int maxArgs, List<ParameterEntry> parameters, bool isVariadic, String returnType, String returnTypeSuffix, String signature, bool isVirtual, bool isOverride, bool isConst, bool isInline, SymbolKind kind, bool isPrivate, bool isExternal, DeclaredType declaredType, String aliasName, bool isTemplate, bool isDefaulted, bool isDeleted)
	{
		// A global function named after its own type is not registered.
		if (name == typeName && isGlobal)
			return;
		
		NameConflict conflict = NameConflict.None;
		
		String typeKey, ownerName, newName;
		if (isExternal) {
			ownerName = typeName;
			typeKey = ownerName;
		}
		else if (typeName.Length == 0) {
			// Free functions with no enclosing namespace all go under the "Globals" key; inside a
			// namespace the key is the dotted namespace and the owner is its last segment.
			if (TypeContext.Instance.CurrentNamespace.Length == 0) {
				typeKey = "Globals";
				ownerName = "Globals";
			}
			else {
				typeKey = TypeContext.Instance.CurrentNamespace.Replace("::", ".");
				ownerName = NameParser.GetSegment(typeKey, -1);
			}
			// Anything without an owning type counts as global, whatever the caller passed.
			isGlobal = true;
		}
		else {
			ownerName = typeName;
			typeKey = TypeContext.Instance.CurrentTypePath;
			if (IsNestedType(typeName + "." + name)) {
				{
					String nestedName = name;
					if (name.TrimStart(new Char[] { '@' }) == nestedName.TrimStart(new Char[] { '@' }))
						conflict = NameConflict.MemberNamedSameAsNestedType;
				}
			}
		}
		
		// Static members other than operators get the configured prefix, or "_" when it is empty,
		// with their own leading underscores dropped. For example, "__count" becomes "_count"
		// under the default.
		if (isStatic && !CodeText.IsWordAt(name, 0, Keywords.OperatorKeyword, false, false, true))
			newName = CodeText.ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.TrimStart(new Char[] { '_' });
		else
			newName = "";
		
		DeclaredType resolvedType;
		if (declaredType == null)
			resolvedType = new DeclaredType(returnType, returnTypeSuffix);
		else
			resolvedType = declaredType;
		
		// An empty newName means the member keeps its name.
		MethodEntry method = new MethodEntry(name, ownerName, typeKey, isStatic, isConstructor, isGlobal, minArgs, maxArgs, parameters, isVariadic, returnType, returnTypeSuffix, signature, isVirtual, isOverride, isConst, isInline, kind, resolvedType, isPrivate, conflict, newName, isTemplate, isDefaulted);
		// External methods are only looked up by name and never listed under a type key, so the
		// per-type rename passes skip them.
		if (!isExternal) {
			OverloadTracker.Register(method, MethodsByType);
			if (!MethodsByType.ContainsKey(typeKey))
				MethodsByType.Add(typeKey, new List<MethodEntry>());
			MethodsByType[typeKey].Add(method);
		}
		
		// Only instance, non-constructor methods are indexed by name. With an alias, the alias
		// entry is indexed instead of the method itself and is also added to the type's list.
		if (!isStatic && !isConstructor) {
			MethodEntry aliasMethod;
			List<MethodEntry> aliasList;
			if (aliasName.Length > 0) {
				aliasMethod = new MethodEntry(aliasName, ownerName, typeKey, isStatic, isConstructor, isGlobal, minArgs, maxArgs, parameters, isVariadic, returnType, returnTypeSuffix, signature, isVirtual, isOverride, isConst, isInline, kind, resolvedType, isPrivate, conflict, newName, isTemplate, isDefaulted);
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
	/// Renames, within code, every method registered for the current type key; offset and output
	/// are passed through to each entry.
	/// </summary>
	public void RenameMethodsInType(ref String code, String typeName, bool useTypeNameAsKey, Dictionary<String, int> usedNames, StringBuilder output, List<String> imports, ref int offset, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionState.Phase phase)
	{
		if (MethodsByType.Count == 0)
			return;
		
		String typeKey, ownerName;
		
		if (typeName.Length == 0) {
			if (TypeContext.Instance.CurrentNamespace.Length > 0) {
				typeKey = TypeContext.Instance.CurrentNamespace.Replace("::", ".");
				ownerName = NameParser.GetSegment(typeKey, -1);
			}
			else {
				ownerName = "Globals";
				typeKey = "Globals";
			}
		}
		else {
			// useTypeNameAsKey makes the plain type name the key instead of the full current type
			// path.
			if (useTypeNameAsKey)
				typeKey = typeName;
			else
				typeKey = TypeContext.Instance.CurrentTypePath;
			
			ownerName = typeName;
		}
		
		List<MethodEntry> methods;
		if (MethodsByType.TryGetValue(typeKey, out methods))
			foreach (MethodEntry method in methods)
				method.RenameInType(ref code, ownerName, usedNames, output, imports, ref offset, inStaticContext, positions, headerOnly, phase);
	}
	/// <summary>
	/// For a nested type, also applies renames registered on its enclosing type. The outer path is
	/// the current path without its last segment, so "A.B.C" gives "A.B".
	/// </summary>
	public void RenameMethodsInOuterType(ref String code, String typeName, Dictionary<String, int> usedNames, StringBuilder output, List<String> imports, ref int offset, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionState.Phase phase)
	{
		if (MethodsByType.Count == 0)
			return;
		
		if (typeName.Length == 0)
			return;
		
		String typePath = TypeContext.Instance.CurrentTypePath;
		// Only runs when both the type path and the type name are dotted, which means the current
		// type is nested.
		if (typePath.IndexOf('.') > -1 && TypeContext.Instance.CurrentTypeName.IndexOf('.') > -1) {
			int lastDot = typePath.LastIndexOf('.');
			String outerTypePath = typePath.Substring(0, lastDot);
			List<MethodEntry> methods;
			if (MethodsByType.TryGetValue(outerTypePath, out methods))
				foreach (MethodEntry method in methods)
					method.RenameInOuterType(ref code, outerTypePath, typeName, usedNames, output, imports, ref offset, inStaticContext, positions, headerOnly, phase);
		}
	}
	/// <summary>
	/// Rewrites this(...) and base(...) constructor chaining and every "new" expression, in that
	/// order, using the registered constructors.
	/// </summary>
	public void ConvertConstructorCalls(ref String code, String typeName, List<BaseTypeReference> baseTypes, Dictionary<String, int> usedNames, StringBuilder output, List<String> imports, ref int offset, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionState.Phase phase)
	{
		String typeKey, ownerName;
		
		if (typeName.Length == 0) {
			if (TypeContext.Instance.CurrentNamespace.Length > 0)
				typeKey = TypeContext.Instance.CurrentNamespace + ".Globals";
			else
				typeKey = "Globals";
			
			ownerName = "Globals";
		}
		else {
			typeKey = TypeContext.Instance.CurrentTypePath;
			ownerName = typeName;
		}
		
		if (MethodsByType.Count > 0) {
			// Only the first this( occurrence is handled, and the first entry that converts it
			// stops the loop.
			int thisCallIndex = CodeText.IndexOfWord(code, Keywords.ThisKeyword + "(", 0, true);
			List<MethodEntry> methods;
			if (thisCallIndex > -1 && MethodsByType.TryGetValue(typeKey, out methods))
				foreach (MethodEntry method in methods)
					if (method.IsEnabled && method.ConvertThisCall(ref code, thisCallIndex, ownerName, usedNames, output, imports, ref offset, inStaticContext, positions, headerOnly, phase))
						break;
		}
		
		// Base calls are skipped for header-only passes; each base type is looked up by name among
		// the indexed methods.
		if (!headerOnly && MethodsByName.Count > 0 && baseTypes != null) {
			int baseCallIndex = CodeText.IndexOfWord(code, Keywords.BaseKeyword + "(", 0, true);
			if (baseCallIndex > -1)
				foreach (BaseTypeReference baseType in baseTypes) {
					List<MethodEntry> baseMethods;
					if (MethodsByName.TryGetValue(baseType.Name, out baseMethods))
						foreach (MethodEntry baseMethod in baseMethods)
							if (baseMethod.IsEnabled && baseMethod.ConvertBaseCall(ref code, baseCallIndex, ownerName, baseType.Arguments, usedNames, output, imports, ref offset, inStaticContext, positions, headerOnly, phase))
								break;
				}
		}
		
		if (!headerOnly) {
			int newIndex = -1;
			// The search restarts just after each "new" found, so one that has been rewritten is
			// not scanned again from the same index.
			while ((newIndex = CodeText.IndexOfWord(code, Keywords.NewKeyword, newIndex + 1, true)) > -1) {
				if (App.IsCancelled)
					return;
				
				int typeStart = newIndex + Keywords.NewKeyword.Length;
				String createdType = NameParser.ReadTypeName(code, typeStart);
				if (createdType.Length > 0) {
					// Normalized lazily, so no work is done when no enabled, visible constructor
					// exists.
					string normalizedType = null;
					foreach (String candidateKey in MethodsByType.Keys) {
						bool? isVisible;
						isVisible = new bool?();
						bool converted = false;
						foreach (MethodEntry constructor in MethodsByType[candidateKey])
							if (constructor.IsEnabled && !(constructor.IsPrivate && candidateKey != TypeContext.Instance.CurrentTypePath)) {
								if (normalizedType == null)
									normalizedType = TypeNames.Normalize(createdType);
								
								if (normalizedType == constructor.OwnerTypeName) {
									// Visibility is computed once per candidate type key and
									// reused for every constructor under that key.
									if (!isVisible.HasValue)
										isVisible = new bool?(TypeScope.IsVisibleFrom(createdType, candidateKey));
									
									// The first successful conversion ends the search for this
									// "new" expression.
									if (isVisible.Value && constructor.ConvertCreation(ref code, normalizedType, typeStart, ownerName, usedNames, output, imports, ref offset, inStaticContext, positions, headerOnly, phase)) {
										converted = true;
										break;
									}
								}
							}
						
						if (converted)
							break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Walks every '.' in code and rewrites the member after it when it names a registered method;
	/// this. and base. accesses are left alone.
	/// </summary>
	public void ConvertMethodAccesses(ref String code, String typeName, Dictionary<String, int> usedNames, StringBuilder output, List<String> imports, ref int offset, bool inStaticContext, Dictionary<String, List<int>> positions, bool headerOnly, ConversionState.Phase phase)
	{
		if (MethodsByName.Count == 0)
			return;
		
		String ownerName;
		
		if (typeName.Length == 0) {
			if (TypeContext.Instance.CurrentNamespace.Length == 0)
				ownerName = "Globals";
			else
				ownerName = NameParser.GetSegment(TypeContext.Instance.GetDottedNamespace(), -1);
		}
		else
			ownerName = typeName;
		
		int dotIndex = -1;
		while ((dotIndex = CodeText.IndexOfCodeChar(code, '.', dotIndex + 1)) > -1) {
			if (App.IsCancelled)
				return;
			
			int memberStart = dotIndex + 1;
			String memberName = NameParser.ReadIdentifier(code, memberStart);
			List<MethodEntry> methods;
			if (memberName.Length > 0 && !CodeText.IsWordEndingAt(code, dotIndex - 1, Keywords.ThisKeyword, false, false, true) && !CodeText.IsWordEndingAt(code, dotIndex - 1, Keywords.BaseKeyword, false, false, true) && MethodsByName.TryGetValue(memberName, out methods))
				foreach (MethodEntry method in methods)
					if (method.ConvertAccess(ref code, ref memberStart, ownerName, usedNames, output, imports, ref offset, inStaticContext, positions, headerOnly, phase)) {
						// Moves the scan to where the conversion left memberStart, so rewritten
						// text is not matched again.
						dotIndex = memberStart;
						break;
					}
		}
	}
	public VariableEntry AddLocal(String name, String type, int depth, bool isConst, bool isStatic, SymbolKind kind, bool isReference, String typeSuffix, String initializer, bool isConstant, bool isPointer)
	{
		NameConflict conflict = NameConflict.None;
		
		// conflict is always None at this point, so no conflict flag affects the lookup.
		String newName = Options.Renames.GetNewName(name, "", conflict != NameConflict.None);
		
		// newName survives only for constants when uppercase constants are enabled; it falls back
		// to the upper-cased source name when no rename is configured. In every other case it is
		// cleared.
		if (isConstant && Options.Naming.UppercaseConstants)
			if (newName.Length > 0)
				newName = newName.ToUpper();
			else
				newName = name.ToUpper();
		else
			newName = "";
		
		if (conflict != NameConflict.None)
			ReportConflict(name, conflict);
		
		DeclaredType declaredType = new DeclaredType(type, typeSuffix);
		VariableEntry local = new VariableEntry(name, false, "", "", false, false, type, false, isConst, isStatic, kind, depth, isReference, typeSuffix, initializer, isConstant, declaredType, isPointer, conflict, newName);
		// A redeclared local replaces the earlier entry of the same name, so only the latest
		// declaration is renamed.
		if (IsLocalName(name))
			SymbolListHelper.RemoveByName(name, Locals);
		
		Locals.Add(local);
		return local;
	}
	public VariableEntry AddField(String name, bool isStatic, bool isConstructorParameter, String typeName, String type, bool isGlobal, bool isConst, bool isReadOnly, SymbolKind kind, bool isReference, String typeSuffix, String initializer, int lineNumber, bool isConstant, bool isPointer, bool isExternal, DeclaredType declaredType = null)
	{
		NameConflict conflict = NameConflict.None;
		
		String typeKey, ownerName, newName;
		if (isExternal) {
			ownerName = typeName;
			typeKey = ownerName;
		}
		else if (typeName.Length == 0) {
			if (TypeContext.Instance.CurrentNamespace.Length == 0) {
				typeKey = "Globals";
				ownerName = "Globals";
			}
			else {
				typeKey = TypeContext.Instance.CurrentNamespace.Replace("::", ".");
				ownerName = NameParser.GetSegment(typeKey, -1);
			}
			isGlobal = true;
		}
		else {
			ownerName = typeName;
			typeKey = TypeContext.Instance.CurrentTypePath;
			if (IsNestedType(typeName + "." + name)) {
				{
					String nestedName = name;
					if (name.TrimStart(new Char[] { '@' }) == nestedName.TrimStart(new Char[] { '@' }))
						conflict = NameConflict.MemberNamedSameAsNestedType;
				}
			}
		}
		
		// "this" and "base" are never renamed.
		if (name != "this" && name != "base") {
			if (isStatic) {
				// Static constants get the prefix plus the upper-cased name without leading
				// underscores. For example, "_max" becomes "_MAX" under the default prefix.
				if (isConstant && Options.Naming.UppercaseConstants)
					newName = CodeText.ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.ToUpper().TrimStart(new Char[] { '_' });
				else
					newName = CodeText.ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.TrimStart(new Char[] { '_' });
			}
			else if (isConstant && Options.Naming.UppercaseConstants)
				newName = name.ToUpper();
			else
				newName = "";
		}
		else
			newName = "";
		
		DeclaredType resolvedType;
		if (declaredType == null)
			resolvedType = new DeclaredType(type, typeSuffix);
		else
			resolvedType = declaredType;
		
		VariableEntry field = new VariableEntry(name, true, ownerName, typeKey, isStatic, isConstructorParameter, type, isGlobal, isConst, isReadOnly, kind, 0, isReference, typeSuffix, initializer, isConstant, resolvedType, isPointer, conflict, newName);
		if (!isExternal) {
			if (!FieldsByType.ContainsKey(typeKey))
				FieldsByType.Add(typeKey, new List<VariableEntry>());
			
			FieldsByType[typeKey].Add(field);
		}
		
		// Static fields and constructor parameters are not indexed by name, so
		// ConvertFieldAccesses never rewrites a dotted access to them.
		if (!isStatic && !isConstructorParameter) {
			List<VariableEntry> namedFields;
			if (FieldsByName.TryGetValue(name, out namedFields))
				namedFields.Add(field);
			else
				FieldsByName.Add(name, new List<VariableEntry> { field });
		}
		
		// Records the member's type on the current type for later lookups.
		if (name != Keywords.ThisKeyword) {
			TypeEntry currentType = CurrentType;
			if (currentType != null)
				currentType.AddMemberType(name, type, lineNumber);
		}
		
		return field;
	}
	public void AddEnumMember(String name, String enumName, String typeKey)
	{
		if (name.Length == 0)
			return;
		
		TypeEntry enumType = FindType(typeKey, 0);
		if (enumType != null)
			enumType.AddName(name, false, SymbolOrigin.UserCode);
		
		String newName;
		// Only renamed when upper-casing actually changes the name.
		if (Options.Naming.UppercaseEnumMembers && name != name.ToUpper())
			newName = name.ToUpper();
		else
			newName = "";
		
		// Enum members are stored as global, constant, non-static fields with the enum's key as
		// their type. Unlike fields, they are always indexed by name.
		VariableEntry member = new VariableEntry(name, true, enumName, typeKey, false, false, typeKey, true, false, false, SymbolKind.EnumType, 0, false, "", "", true, new DeclaredType(), false, NameConflict.None, newName);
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
	public void PopScope()
	{
		// Popping with no open scope is ignored.
		if (scopes.Count > 0)
			scopes.Pop();
	}
	public void Reset()
	{
		scopes.Clear();
		pendingNames.Clear();
		ResetTables();
	}
	/// <summary>
	/// Drops locals declared at the given depth; used when leaving a block.
	/// </summary>
	public void TrimLocals(int depth)
	{
		SymbolListHelper.RemoveFromDepth(depth, Locals);
	}
	public void ClearLocals()
	{
		Locals.Clear();
	}
	public void AddPendingName(String name)
	{
		pendingNames.Add(name);
	}
	public void RenameFieldsInType(ref String code, String typeName, bool useTypeNameAsKey, List<String> imports, ref int offset, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionState.Phase phase)
	{
		if (FieldsByType.Count == 0)
			return;
		
		String typeKey, ownerName;
		
		if (typeName.Length == 0) {
			if (TypeContext.Instance.CurrentNamespace.Length > 0) {
				typeKey = TypeContext.Instance.CurrentNamespace.Replace("::", ".");
				ownerName = NameParser.GetSegment(typeKey, -1);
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
				typeKey = TypeContext.Instance.CurrentTypePath;
			
			ownerName = typeName;
		}
		
		List<VariableEntry> fields;
		if (FieldsByType.TryGetValue(typeKey, out fields))
			foreach (VariableEntry field in fields)
				field.RenameInType(ref code, ownerName, imports, ref offset, output, inStaticContext, headerOnly, phase);
	}
	public void RenameFieldsInOuterType(ref String code, String typeName, List<String> imports, ref int offset, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionState.Phase phase)
	{
		if (FieldsByType.Count == 0)
			return;
		
		if (typeName.Length == 0)
			return;
		
		String typePath = TypeContext.Instance.CurrentTypePath;
		
		if (typePath.IndexOf('.') > -1 && TypeContext.Instance.CurrentTypeName.IndexOf('.') > -1) {
			int lastDot = typePath.LastIndexOf('.');
			String outerTypePath = typePath.Substring(0, lastDot);
			List<VariableEntry> fields;
			if (FieldsByType.TryGetValue(outerTypePath, out fields))
				foreach (VariableEntry field in fields)
					field.RenameInOuterType(ref code, outerTypePath, typeName, imports, ref offset, output, inStaticContext, headerOnly, phase);
		}
	}
	public void RenameLocals(ref String code, List<String> imports, ref int offset, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionState.Phase phase)
	{
		foreach (VariableEntry local in Locals)
			local.RenameInScope(ref code, imports, ref offset, output, inStaticContext, headerOnly, phase);
	}
	public void ConvertFieldAccesses(ref String code, String typeName, List<String> imports, ref int offset, StringBuilder output, bool inStaticContext, bool headerOnly, ConversionState.Phase phase)
	{
		if (FieldsByName.Count == 0)
			return;
		
		String ownerName;
		
		if (typeName.Length == 0) {
			if (TypeContext.Instance.CurrentNamespace.Length == 0)
				ownerName = "Globals";
			else
				ownerName = NameParser.GetSegment(TypeContext.Instance.GetDottedNamespace(), -1);
		}
		else
			ownerName = typeName;
		
		int dotIndex = -1;
		while ((dotIndex = CodeText.IndexOfCodeChar(code, '.', dotIndex + 1)) > -1) {
			if (App.IsCancelled)
				return;
			
			int memberStart = dotIndex + 1;
			String memberName = NameParser.ReadIdentifier(code, memberStart);
			List<VariableEntry> fields;
			if (memberName.Length > 0 && !CodeText.IsWordEndingAt(code, dotIndex - 1, Keywords.ThisKeyword, false, false, true) && !CodeText.IsWordEndingAt(code, dotIndex - 1, Keywords.BaseKeyword, false, false, true) && FieldsByName.TryGetValue(memberName, out fields))
				foreach (VariableEntry field in fields)
					if (field.ConvertAccess(ref code, ref memberStart, ownerName, imports, ref offset, output, inStaticContext, headerOnly, phase)) {
						dotIndex = memberStart;
						break;
					}
		}
	}
	/// <summary>
	/// Splits a qualified name into its namespace, type and member parts.
	/// </summary>
	public void SplitQualifiedName(String qualifiedName, out String namespaceName, out String typeName, out String memberName)
	{
		SplitName(qualifiedName, out namespaceName, out typeName, out memberName);
	}
	/// <summary>
	/// Only the nested-type clash produces a note; other conflicts are silently ignored.
	/// </summary>
	public void ReportConflict(String name, NameConflict conflict)
	{
		if (conflict == NameConflict.MemberNamedSameAsNestedType)
			ConversionNotes.Add(NoteKind.MemberNamedSameAsNestedType);
	}
	public static readonly MemberRegistry Instance = new MemberRegistry();
}
