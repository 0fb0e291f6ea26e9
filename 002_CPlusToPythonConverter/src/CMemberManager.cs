/*
 * Keeps one shared set of symbol tables for the C++ to Python conversion. Functions and fields are
 * filed twice: by the dotted name of their owning class (or by "Globals" or the dotted namespace
 * for free members), and by their bare name. Locals go into a flat list and into a stack of
 * per-block scopes. The Add methods fill these tables. The Replace methods later look up a class
 * key or a member name and pass the code string and line offset, both by ref, to each matching
 * info object to rewrite. Class and namespace keys come from CPlusPlusClassInterfaceManager's
 * current state, so registration and lookup must happen in the same class or namespace context.
 */
using System.Collections.Generic;

internal sealed class CMemberManager : CMemberManagerBase
{
    #region Members

    /// <summary>
    /// Returns the innermost scope's list only when it holds at least one variable. Both "no scope
    /// pushed" and "empty innermost scope" give null, so callers must test for null rather than for
    /// an empty list. The list returned is the live one on the stack, so adding to it changes that
    /// scope.
    /// </summary>
    public List<CVariableInfo> CurrentScopeVariables {

        get
        {
            if (_scopeStack.Count > 0 && _scopeStack.Peek().Count > 0)
                return (_scopeStack.Peek());

            return null;
        }
    }

    /// <summary>
    /// Builds a CFunctionInfo and files it under its owning class key unless skipClassRegistration
    /// is set. When the function is neither static nor private, it is also filed under its bare
    /// name, and under alternateName when that is non-empty. alternateName must not be null,
    /// because its Length is read.
    /// </summary>
    public void AddFunction
    (
        string name
        , string className
        , bool isStatic
        , bool isPrivate
        , bool isGlobal
        , int parameterCount
        , int lineIndex
        , List<CParameterInfo> parameters
        , bool isConst
        , string returnType
        , string returnTypeInitializer
        , string declaration

        , bool isVirtual
        , bool keepName
        , bool isPure
        , bool isInline
        , DeclarationKind kind
        , bool isTemplate
        , bool skipClassRegistration
        , CTypeDescriptor typeDescriptor
        , string alternateName
        , bool isOperator
        , bool isDeleted
        , bool ignoreDefaults
    )
    {
        // A function named like its class counts as a constructor, and a constructor reported as
        // global is dropped without being registered anywhere.
        bool isConstructor = name == className;
        if (isConstructor && isGlobal)
            return;

        // Overload detection is skipped for static, constructor and operator functions, so none of
        // these is flagged as overloaded here.
        bool isOverloaded = !isStatic && !isConstructor && !isOperator && CMemberAccessesManipulator_CPlusToPython.IsOverloaded(name, parameterCount, parameters, ignoreDefaults);

        string renamedName;
        // The adjusted name is computed only when the name may change. keepName functions and
        // constructors leave renamedName empty, so effectiveName falls back to the C++ name.
        if (!keepName && !isConstructor)
        {
            renamedName = "";
            CMemberAccessesManipulator_CPlusToPython.GetAdjustedFunctionName(name, ref renamedName, isStatic, isOverloaded, isOperator, parameterCount, parameters);
        }
        else
            renamedName = "";

        // effectiveName is only used below to detect a clash with a nested type; the CFunctionInfo
        // itself is built with the original name.
        string effectiveName;
        if (renamedName.Length > 0)
            effectiveName = renamedName;
        else
            effectiveName = name;

        NameConflictType conflict = NameConflictType.None;

        string shortClassName;
        string fullClassName;

        // With skipClassRegistration, className is used unchanged for both names, since the
        // function is not filed under any class key below.
        if (skipClassRegistration)
        {
            shortClassName = className;
            fullClassName = shortClassName;
        }
        else if (className.Length == 0)
        {
            // Free functions are keyed by their namespace with "::" turned into ".", so "a::b"
            // gives the full name "a.b" and a short name from GetLastSegment. Outside any
            // namespace, both names are "Globals".
            if (CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Length == 0)
            {
                fullClassName = "Globals";
                shortClassName = "Globals";
            }
            else
            {
                fullClassName = CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Replace("::", ".");
                shortClassName = CStringParsing.GetLastSegment(fullClassName, -1);
            }

            // Every free function is recorded as global, whatever isGlobal the caller passed.
            isGlobal = true;
        }
        else
        {
            shortClassName = className;
            // Member functions are keyed by the interface manager's current full class name, not
            // by className, so the class being parsed must be current when this is called.
            fullClassName = CPlusPlusClassInterfaceManager.Instance.CurrentFullClassName;

            // A member whose name, after any adjustment, still equals a nested type of the same
            // name in this class is marked MemberNamedSameAsNestedType. Leading '@' characters are
            // ignored in the comparison. For example, a function "Node" that keeps its name
            // clashes with nested type "Node"; one renamed to something else does not.
            if (IsNestedType(className + "." + name))
            {
                string nestedTypeName = name;

                if (effectiveName.TrimStart('@') == nestedTypeName.TrimStart('@'))
                    conflict = NameConflictType.MemberNamedSameAsNestedType;
            }
        }

        string staticName;
        // Static functions get a prefixed name unless their name starts with the private-prefix
        // word. Leading underscores are stripped and the static member prefix (or "_" as
        // ValueOrDefault's default) is prepended. With a "_" prefix, both "count" and "__count"
        // become "_count".
        if (isStatic && !CStringSearch.IsWordAt(name, 0, CKeywords.PrivatePrefix, false, false, true))
            staticName = CStringSearch.ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.TrimStart('_');
        else
            staticName = "";

        CTypeDescriptor typeInfo;

        // A caller-supplied type descriptor takes precedence; otherwise one is built from the
        // return type and its initializer.
        if (typeDescriptor == null)
            typeInfo = new CTypeDescriptor(returnType, returnTypeInitializer);
        else
            typeInfo = typeDescriptor;

        CFunctionInfo function = new CFunctionInfo(name, shortClassName, fullClassName, isStatic, isPrivate, isGlobal, parameterCount, lineIndex, parameters, isConst, returnType, returnTypeInitializer, declaration, isVirtual, keepName, isPure, isInline, kind, typeInfo, isTemplate, conflict, staticName, isOverloaded, isOperator, isDeleted);

        if (!skipClassRegistration)
        {
            // MarkOverloads runs before the function is added, so the class table it receives does
            // not yet contain this function.
            CFunctionOverloads.MarkOverloads(function, _functionsByClass);

            // Lists are created on first use for each class key and keep registration order, which
            // is the order the Replace methods try functions in.
            if (!_functionsByClass.ContainsKey(fullClassName))
                _functionsByClass.Add(fullClassName, new List<CFunctionInfo>());

            _functionsByClass[fullClassName].Add(function);
        }

        // Only non-static, non-private functions are indexed by bare name, so qualified-call,
        // base-class and creation lookups in that table never find static or private ones.
        // Same-named functions from other classes and overloads each add another entry.
        if (!isStatic && !isPrivate)
        {
            List<CFunctionInfo> sameNameFunctions;

            if (_functionsByName.TryGetValue(name, out sameNameFunctions))
                sameNameFunctions.Add(function);
            else
                _functionsByName.Add(name, new List<CFunctionInfo>() { function });

            if (alternateName.Length > 0)
            {
                // The alternate name gets its own CFunctionInfo carrying identical data; it is
                // registered only in the by-name table, not under the class.
                CFunctionInfo alternateFunction = new CFunctionInfo(alternateName, shortClassName, fullClassName, isStatic, isPrivate, isGlobal, parameterCount, lineIndex, parameters, isConst, returnType, returnTypeInitializer, declaration, isVirtual, keepName, isPure, isInline, kind, typeInfo, isTemplate, conflict, staticName, isOverloaded, isOperator, isDeleted);

                List<CFunctionInfo> alternateFunctions;

                if (_functionsByName.TryGetValue(alternateName, out alternateFunctions))
                    alternateFunctions.Add(alternateFunction);
                else
                    _functionsByName.Add(alternateName, new List<CFunctionInfo>() { alternateFunction });
            }
        }
    }

    /// <summary>
    /// Lets every function of one class rewrite calls in code. Unlike ReplaceFunctionCalls there is
    /// no early stop, so several functions may each change the same line, and each sees the code as
    /// the previous ones left it.
    /// </summary>
    public void ReplaceCallsInClass
    (
        ref string code
        , string className
        , bool isFullClassName
        , Dictionary<string, int> identifierCounts
        , System.Text.StringBuilder output
        , List<string> lines
        , int lineIndex
        , ref int lineOffset
        , bool isStatic
        , Dictionary<string, List<int>> usages
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        if (_functionsByClass.Count == 0)
            return;

        string classKey, ownerName;

        // Resolves the key the way AddFunction filed it: the dotted namespace or "Globals" for
        // free functions; otherwise className itself when isFullClassName is set, else the current
        // full class name.
        if (className.Length == 0)
        {
            if (CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Length > 0)
            {
                classKey = CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Replace("::", ".");
                ownerName = CStringParsing.GetLastSegment(classKey, -1);
            }
            else
            {
                ownerName = "Globals";
                classKey = "Globals";
            }
        }
        else
        {
            if (isFullClassName)
                classKey = className;
            else
                classKey = CPlusPlusClassInterfaceManager.Instance.CurrentFullClassName;

            ownerName = className;
        }

        List<CFunctionInfo> functions;

        // A class with no registered functions leaves code and lineOffset untouched.
        if (_functionsByClass.TryGetValue(classKey, out functions))
            foreach (CFunctionInfo function in functions)
                function.ReplaceCallsInClass
                (
                    ref code
                    , ownerName
                    , identifierCounts
                    , output
                    , lines
                    , lineIndex
                    , ref lineOffset
                    , isStatic
                    , usages
                    , isDeclaration
                    , structs
                    , functionType
                );
    }

    /// <summary>
    /// Rewrites calls made from a nested class to functions registered under its enclosing class.
    /// </summary>
    public void ReplaceCallsInOuterClass
    (
        ref string code
        , string className
        , Dictionary<string, int> identifierCounts
        , System.Text.StringBuilder output
        , List<string> lines
        , int lineIndex
        , ref int lineOffset
        , bool isStatic
        , Dictionary<string, List<int>> usages
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        if (_functionsByClass.Count == 0)
            return;

        if (className.Length == 0)
            return;

        string fullClassName = CPlusPlusClassInterfaceManager.Instance.CurrentFullClassName;

        // Runs only for a nested class, detected by a dot in both the current full class name and
        // the current class name. The outer key drops the last segment, so "A.B.C" gives "A.B".
        if (fullClassName.IndexOf('.') > -1 && CPlusPlusClassInterfaceManager.Instance.CurrentClassName.IndexOf('.') > -1)
        {
            int lastDot = fullClassName.LastIndexOf('.');
            string outerClassName = fullClassName.Substring(0, lastDot);

            List<CFunctionInfo> functions;

            if (_functionsByClass.TryGetValue(outerClassName, out functions))
                foreach (CFunctionInfo function in functions)
                    function.ReplaceCallsInOuterClass
                    (
                        ref code
                        , outerClassName
                        , className
                        , identifierCounts
                        , output
                        , lines
                        , lineIndex
                        , ref lineOffset
                        , isStatic
                        , usages
                        , isDeclaration
                        , structs
                        , functionType
                    );
        }
    }

    /// <summary>
    /// Rewrites calls in three passes: unqualified calls to members of the current class; calls
    /// through the super keyword, tried with functions filed under each base class's name; and
    /// object creations with the new keyword. The last two passes are skipped for declarations.
    /// </summary>
    public void ReplaceFunctionCalls
    (
        ref string code
        , string className
        , List<CBaseClassInfo> baseClasses
        , Dictionary<string, int> identifierCounts
        , System.Text.StringBuilder output
        , List<string> lines
        , int lineIndex
        , ref int lineOffset
        , bool isStatic
        , Dictionary<string, List<int>> usages
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        string classKey, ownerName;

        // Free functions are looked up where AddFunction files them: under the namespace with
        // "::" replaced by ".", or under "Globals" outside any namespace.
        if (className.Length == 0)
        {
            if (CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Length > 0)
                classKey = CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Replace("::", ".");
            else
                classKey = "Globals";

            // ownerName here is "Globals" for any free function, even inside a namespace, whereas
            // the sibling Replace methods use the namespace's last segment.
            ownerName = "Globals";
        }
        else
        {
            classKey = CPlusPlusClassInterfaceManager.Instance.CurrentFullClassName;
            ownerName = className;
        }

        List<CFunctionInfo> classFunctions;

        if (_functionsByClass.Count > 0 && _functionsByClass.TryGetValue(classKey, out classFunctions))
        {
            // Only class members are tried, and the pass stops at the first function whose
            // ReplaceUnqualifiedCalls returns true, so at most one function rewrites per call.
            foreach (CFunctionInfo function in classFunctions)
                if (function.IsClassMember && function.ReplaceUnqualifiedCalls
                (
                    ref code
                    , ownerName
                    , identifierCounts
                    , output
                    , lines
                    , lineIndex
                    , ref lineOffset
                    , isStatic
                    , usages
                    , isDeclaration
                    , structs
                    , functionType
                ))
                    break;
        }

        // Each base class is looked up in the by-name table by the base class's own name. Because
        // AddFunction treats a function named like its class as a constructor, these entries are
        // the public, non-static functions registered under that name.
        if (!isDeclaration && _functionsByName.Count > 0 && baseClasses != null)
            foreach (CBaseClassInfo baseClass in baseClasses)
            {
                List<CFunctionInfo> baseFunctions;

                if (_functionsByName.TryGetValue(baseClass.Name, out baseFunctions))
                {
                    // Only the first match of the super keyword followed by "(", searched from the
                    // start of code, is used. Without a match, this base class is skipped.
                    int superCallPosition = CStringSearch.FindWord(code, CKeywords.SuperKeyword + "(", 0, true);

                    if (superCallPosition > -1)
                        foreach (CFunctionInfo baseFunction in baseFunctions)
                            if (baseFunction.ReplaceBaseClassCalls
                            (
                                ref code
                                , superCallPosition
                                , ownerName
                                , baseClass.FullName
                                , identifierCounts
                                , output
                                , lines
                                , lineIndex
                                , ref lineOffset
                                , isStatic
                                , usages
                                , isDeclaration
                                , structs
                                , functionType
                            ))
                                break;
                }
            }

        if (!isDeclaration)
        {
            int position = -1;

            // Each search for the new keyword starts one past the previous match. Cancellation is
            // checked at every match and abandons any remaining occurrences.
            while ((position = CStringSearch.FindWord(code, CKeywords.NewKeyword, position + 1, true)) > -1)
            {
                if (App.ConversionCancelled)
                    return;

                int identifierStart = position + CKeywords.NewKeyword.Length;
                // The possibly qualified identifier right after the keyword names the created
                // type. Its GetTypeName result is the key for both tables below, and an empty
                // identifier skips the match.
                string identifier = CStringParsing.GetQualifiedIdentifierAt(code, identifierStart);

                if (identifier.Length > 0)
                {
                    string typeName = CTypeResolver.GetTypeName(identifier);
                    List<CFunctionInfo> functions;

                    // The created type's own class functions are tried first. If one of them
                    // rewrites the creation, continue skips the by-name fallback for this
                    // occurrence.
                    if (_functionsByClass.TryGetValue(typeName, out functions))
                    {
                        bool replaced = false;

                        foreach (CFunctionInfo function in functions)
                            if (function.ReplaceInstanceCalls
                            (
                                ref code
                                , typeName
                                , identifierStart
                                , ownerName
                                , identifierCounts
                                , output
                                , lines
                                , lineIndex
                                , ref lineOffset
                                , isStatic
                                , usages
                                , isDeclaration
                                , structs
                                , functionType
                            ))
                            {
                                replaced = true;
                                break;
                            }

                        if (replaced)
                            continue;
                    }

                    // Otherwise, functions filed under the type name in the by-name table get a
                    // chance, stopping at the first one that rewrites.
                    if (_functionsByName.TryGetValue(typeName, out functions))
                        foreach (CFunctionInfo function in functions)
                            if (function.ReplaceInstanceCalls
                            (
                                ref code
                                , typeName
                                , identifierStart
                                , ownerName
                                , identifierCounts
                                , output
                                , lines
                                , lineIndex
                                , ref lineOffset
                                , isStatic
                                , usages
                                , isDeclaration
                                , structs
                                , functionType
                            ))
                                break;
                }
            }
        }
    }

    /// <summary>
    /// Rewrites calls written as "x.name" by trying, at each dot in code, the public non-static
    /// functions registered under that member name.
    /// </summary>
    public void ReplaceQualifiedFunctionCalls
    (
        ref string code
        , string className
        , Dictionary<string, int> identifierCounts
        , System.Text.StringBuilder output
        , List<string> lines
        , int lineIndex
        , ref int lineOffset
        , bool isStatic
        , Dictionary<string, List<int>> usages
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        if (_functionsByName.Count == 0)
            return;

        string ownerName;

        if (className.Length == 0)
        {
            if (CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Length == 0)
                ownerName = "Globals";
            else
                ownerName = CStringParsing.GetLastSegment(CPlusPlusClassInterfaceManager.Instance.GetDottedNamespace(), -1);
        }
        else
            ownerName = className;

        int dotPosition = -1;

        // Dots directly after the self or super keyword are skipped. When a function rewrites a
        // call, it moves memberStart through the ref argument, and the scan resumes one past that
        // point so the replaced text is not searched again.
        while ((dotPosition = CStringSearch.FindChar(code, '.', dotPosition + 1)) > -1)
        {
            if (App.ConversionCancelled)
                return;

            int memberStart = dotPosition + 1;
            string memberName = CStringParsing.GetIdentifierAt(code, memberStart);

            List<CFunctionInfo> functions;

            if (memberName.Length != 0 && !CStringSearch.IsWordBefore(code, dotPosition - 1, CKeywords.SelfKeyword, false, false, true)
                && !CStringSearch.IsWordBefore(code, dotPosition - 1, CKeywords.SuperKeyword, false, false, true)
                && _functionsByName.TryGetValue(memberName, out functions)
            )
                foreach (CFunctionInfo function in functions)
                    if (function.ReplaceQualifiedCall
                    (
                        ref code
                        , ref memberStart
                        , ownerName
                        , identifierCounts
                        , output
                        , lines
                        , lineIndex
                        , ref lineOffset
                        , isStatic
                        , usages
                        , isDeclaration
                        , structs
                        , functionType
                    ))
                    {
                        dotPosition = memberStart;
                        break;
                    }
        }
    }

    /// <summary>
    /// Records a local or parameter in the flat list and, if a scope is open, in the innermost
    /// scope. Locals are not filed by class or by name, so among this class's Replace methods only
    /// ReplaceAllAccesses uses them.
    /// </summary>
    public CVariableInfo AddLocalVariable
    (
        string name
        , string type
        , int lineIndex
        , bool isArray
        , bool isPointer
        , DeclarationKind kind
        , bool isReference
        , string initializer
        , string declaration
        , bool isConstant
        , bool isParameter
    )
    {
        string adjustedName = "";
        CMemberAccessesManipulator_CPlusToPython.GetAdjustedFieldName(name, ref adjustedName);

        NameConflictType conflict = NameConflictType.None;

        string newName = Options.Renaming.GetRenamedName(name, adjustedName, conflict != NameConflictType.None);

        // Only constants under UppercaseConstants keep a new name: the renamed name in upper case,
        // or the original in upper case when renaming gave none, so "maxSize" becomes "MAXSIZE".
        // Every other local ends with an empty new name.
        if (isConstant && Options.Naming.UppercaseConstants)
        {
            if (newName.Length > 0)
                newName = newName.ToUpper();
            else
                newName = name.ToUpper();
        }
        else
            newName = "";

        if (conflict != NameConflictType.None)
            ReportNameConflict(name, conflict);

        CTypeDescriptor typeInfo = new CTypeDescriptor(type, initializer);

        CVariableInfo variable = new CVariableInfo(name, false, "", "", false, false, type, false, isArray, isPointer, kind, lineIndex, isReference, initializer, declaration, isConstant, typeInfo, isParameter, conflict, newName, false);

        // A redeclared name replaces the earlier entry in the flat list, so the list holds the
        // latest declaration per name. Scope lists are not touched and may still hold the older
        // entry.
        if (ContainsVariable(name))
            CMemberLists.RemoveByName(name, _allVariables);

        _allVariables.Add(variable);

        // With no scope pushed, the variable is kept only in the flat list.
        if (_scopeStack.Count > 0)
            _scopeStack.Peek().Add(variable);

        return (variable);
    }

    /// <summary>
    /// Registers a field or global variable. It is filed under its class key like a function,
    /// indexed by bare name when neither static nor const, and added as a field to the class
    /// currently being parsed.
    /// </summary>
    public CVariableInfo AddMemberVariable
    (
        string name
        , bool isStatic
        , bool isConst
        , string className
        , string type
        , bool isGlobal
        , bool isArray
        , bool isPointer
        , DeclarationKind kind
        , bool isReference
        , string initializer
        , string declaration
        , int lineIndex
        , bool isConstant
        , bool isParameter
        , bool skipClassRegistration
        , CTypeDescriptor typeDescriptor = null
    )
    {
        string adjustedName = "";
        // The adjusted name only feeds the nested-type clash check below; the new name stored on
        // the variable is worked out separately.
        CMemberAccessesManipulator_CPlusToPython.GetAdjustedVariableName(name, ref adjustedName, isStatic);

        string effectiveName;

        if (adjustedName.Length > 0)
            effectiveName = adjustedName;
        else
            effectiveName = name;

        NameConflictType conflict = NameConflictType.None;

        string shortClassName, fullClassName, newName;

        if (skipClassRegistration)
        {
            shortClassName = className;
            fullClassName = shortClassName;
        }
        else if (className.Length == 0)
        {
            if (CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Length == 0)
            {
                fullClassName = "Globals";
                shortClassName = "Globals";
            }
            else
            {
                fullClassName = CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Replace("::", ".");
                shortClassName = CStringParsing.GetLastSegment(fullClassName, -1);
            }

            isGlobal = true;
        }
        else
        {
            shortClassName = className;
            fullClassName = CPlusPlusClassInterfaceManager.Instance.CurrentFullClassName;

            if (IsNestedType(className + "." + name))
            {
                string nestedTypeName = name;

                if (effectiveName.TrimStart('@') == nestedTypeName.TrimStart('@'))
                    conflict = NameConflictType.MemberNamedSameAsNestedType;
            }
        }

        // New names are never given to "this" or "super". A static member gets the static prefix
        // after leading underscores are stripped, upper-cased first when it is a constant under
        // UppercaseConstants, so "maxItems" becomes "_MAXITEMS" with a "_" prefix. A non-static
        // constant is only upper-cased.
        if (name != "this" && name != "super")
        {
            if (isStatic)
            {
                if (isConstant && Options.Naming.UppercaseConstants)
                    newName = CStringSearch.ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.ToUpper().TrimStart('_');
                else
                    newName = CStringSearch.ValueOrDefault(Options.Naming.StaticMemberPrefix, "_") + name.TrimStart('_');
            }
            else if (isConstant && Options.Naming.UppercaseConstants)
                newName = name.ToUpper();
            else
                newName = "";
        }
        else
            newName = "";

        CTypeDescriptor typeInfo;

        if (typeDescriptor == null)
            typeInfo = new CTypeDescriptor(type, initializer);
        else
            typeInfo = typeDescriptor;

        CVariableInfo variable = new CVariableInfo(name, true, shortClassName, fullClassName, isStatic, isConst, type, isGlobal, isArray, isPointer, kind, 0, isReference, initializer, declaration, isConstant, typeInfo, isParameter, conflict, newName, false);

        if (!skipClassRegistration)
        {
            if (!_variablesByClass.ContainsKey(fullClassName))
                _variablesByClass.Add(fullClassName, new List<CVariableInfo>());

            _variablesByClass[fullClassName].Add(variable);
        }

        // Unlike functions, private fields are indexed by name, but static fields and fields with
        // isConst set are not, so qualified-access lookups never see them. The isConstant flag
        // plays no part here.
        if (!isStatic && !isConst)
        {
            List<CVariableInfo> sameNameVariables;

            if (_variablesByName.TryGetValue(name, out sameNameVariables))
                sameNameVariables.Add(variable);
            else
                _variablesByName.Add(name, new List<CVariableInfo>() { variable });
        }

        // Every field except one named by the self keyword is also recorded on the current class,
        // when there is one.
        if (name != CKeywords.SelfKeyword)
        {
            CClassInfo currentClass = CurrentClass;

            if (currentClass != null)
                currentClass.AddField(name, type, lineIndex);
        }

        return (variable);
    }

    /// <summary>
    /// Registers an enumerator as a global constant variable whose class key, both class names and
    /// type are all the enum name. It is also added as a member of the enum's class when FindClass
    /// finds one. An empty name is ignored.
    /// </summary>
    public void AddEnumConstant
    (
        string name
        , string enumName
    )
    {
        if (name.Length == 0)
            return;

        CClassInfo enumClass = FindClass(enumName, 0);

        if (enumClass != null)
            enumClass.AddMember(name, false, CodeOrigin.UserCode);

        CVariableInfo constant = new CVariableInfo(name, true, enumName, enumName, false, false, enumName, true, false, false, DeclarationKind.EnumType, 0, false, "", "", true, new CTypeDescriptor(), false, NameConflictType.None, "", true);

        if (!_variablesByClass.ContainsKey(enumName))
            _variablesByClass.Add(enumName, new List<CVariableInfo>());

        _variablesByClass[enumName].Add(constant);

        List<CVariableInfo> sameNameVariables;

        // Enum constants always enter the by-name table, regardless of the static and const flags
        // that filter member variables, so ReplaceQualifiedVariableAccesses tries them at dotted
        // accesses.
        if (_variablesByName.TryGetValue(name, out sameNameVariables))
            sameNameVariables.Add(constant);
        else
            _variablesByName.Add(name, new List<CVariableInfo>() { constant });
    }

    /// <summary>
    /// Each open block gets its own list; calls must pair PushScope with PopScope, and PopScope on
    /// an empty stack does nothing.
    /// </summary>
    public void PushScope()
    {
        _scopeStack.Push(new List<CVariableInfo>());
    }

    public void PopScope()
    {
        if (_scopeStack.Count > 0)
            _scopeStack.Pop();
    }

    /// <summary>
    /// Clears the scope stack and registered names, then the base class's tables through
    /// ResetMembers. Since Instance is reused, this has to run before a new conversion.
    /// </summary>
    public void Reset()
    {
        _scopeStack.Clear();
        _registeredNames.Clear();
        ResetMembers();
    }

    /// <summary>
    /// Only the flat list of locals is pruned by line index; scope lists and the class and name
    /// tables keep their entries.
    /// </summary>
    public void RemoveAfter(int lineIndex)
    {
        CMemberLists.RemoveAfter(lineIndex, _allVariables);
    }

    public void ClearAllVariables()
    {
        _allVariables.Clear();
    }

    public void AddRegisteredName(string name)
    {
        _registeredNames.Add(name);
    }

    /// <summary>
    /// Field counterpart of ReplaceCallsInClass: it resolves the key the same way, and every
    /// variable of the class rewrites its accesses, with no early stop.
    /// </summary>
    public void ReplaceAccessesInClass
    (
        ref string code
        , string className
        , bool isFullClassName
        , List<string> lines
        , ref int lineOffset
        , System.Text.StringBuilder output
        , bool isStatic
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        if (_variablesByClass.Count == 0)
            return;

        string classKey, ownerName;

        if (className.Length == 0)
        {
            if (CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Length > 0)
            {
                classKey = CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Replace("::", ".");
                ownerName = CStringParsing.GetLastSegment(classKey, -1);
            }
            else
            {
                ownerName = "Globals";
                classKey = "Globals";
            }
        }
        else
        {
            if (isFullClassName)
                classKey = className;
            else
                classKey = CPlusPlusClassInterfaceManager.Instance.CurrentFullClassName;

            ownerName = className;
        }

        List<CVariableInfo> variables;

        // Variables run in registration order, each receiving the code as the previous one left
        // it.
        if (_variablesByClass.TryGetValue(classKey, out variables))
            foreach (CVariableInfo variable in variables)
                variable.ReplaceAccessesInClass
                (
                    ref code
                    , ownerName
                    , lines
                    , ref lineOffset
                    , output
                    , isStatic
                    , isDeclaration
                    , structs
                    , functionType
                );
    }

    /// <summary>
    /// Field counterpart of ReplaceCallsInOuterClass: it acts only when the current full and short
    /// class names both contain a dot, and uses the full name minus its last segment as the key.
    /// </summary>
    public void ReplaceAccessesInOuterClass
    (
        ref string code
        , string className
        , List<string> lines
        , ref int lineOffset
        , System.Text.StringBuilder output
        , bool isStatic
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        if (_variablesByClass.Count == 0)
            return;

        if (className.Length == 0)
            return;

        string fullClassName = CPlusPlusClassInterfaceManager.Instance.CurrentFullClassName;

        if (fullClassName.IndexOf('.') > -1 && CPlusPlusClassInterfaceManager.Instance.CurrentClassName.IndexOf('.') > -1)
        {
            int lastDot = fullClassName.LastIndexOf('.');
            string outerClassName = fullClassName.Substring(0, lastDot);

            List<CVariableInfo> variables;

            if (_variablesByClass.TryGetValue(outerClassName, out variables))
                foreach (CVariableInfo variable in variables)
                    variable.ReplaceAccessesInOuterClass
                    (
                        ref code
                        , outerClassName
                        , className
                        , lines
                        , ref lineOffset
                        , output
                        , isStatic
                        , isDeclaration
                        , structs
                        , functionType
                    );
        }
    }

    /// <summary>
    /// Every local in the flat list, in declaration order, may rewrite accesses in code. There is
    /// no class or scope filter, so any local not yet removed by RemoveAfter or ClearAllVariables
    /// is tried.
    /// </summary>
    public void ReplaceAllAccesses
    (
        ref string code
        , List<string> lines
        , ref int lineOffset
        , System.Text.StringBuilder output
        , bool isStatic
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        foreach (CVariableInfo variable in _allVariables)
            variable.ReplaceAllAccesses
            (
                ref code
                , lines
                , ref lineOffset
                , output
                , isStatic
                , isDeclaration
                , structs
                , functionType
            );
    }

    /// <summary>
    /// Field counterpart of ReplaceQualifiedFunctionCalls, using the by-name variable table, which
    /// holds non-static, non-const fields and enum constants.
    /// </summary>
    public void ReplaceQualifiedVariableAccesses
    (
        ref string code
        , string className
        , List<string> lines
        , ref int lineOffset
        , System.Text.StringBuilder output
        , bool isStatic
        , bool isDeclaration
        , List<CStructInfo> structs
        , CPlusToPythonConverter.CMemberFunctions.FunctionType functionType
    )
    {
        if (_variablesByName.Count == 0)
            return;

        string ownerName;

        if (className.Length == 0)
        {
            if (CPlusPlusClassInterfaceManager.Instance.CurrentNamespace.Length == 0)
                ownerName = "Globals";
            else
                ownerName = CStringParsing.GetLastSegment(CPlusPlusClassInterfaceManager.Instance.GetDottedNamespace(), -1);
        }
        else
            ownerName = className;

        int dotPosition = -1;

        while ((dotPosition = CStringSearch.FindChar(code, '.', dotPosition + 1)) > -1)
        {
            if (App.ConversionCancelled)
                return;

            int memberStart = dotPosition + 1;
            string memberName = CStringParsing.GetIdentifierAt(code, memberStart);

            List<CVariableInfo> variables;

            if (memberName.Length != 0 && !CStringSearch.IsWordBefore(code, dotPosition - 1, CKeywords.SelfKeyword, false, false, true)
                && !CStringSearch.IsWordBefore(code, dotPosition - 1, CKeywords.SuperKeyword, false, false, true)
                && _variablesByName.TryGetValue(memberName, out variables)
            )
                foreach (CVariableInfo variable in variables)
                    if (variable.ReplaceQualifiedAccess
                    (
                        ref code
                        , ref memberStart
                        , ownerName
                        , lines
                        , ref lineOffset
                        , output
                        , isStatic
                        , isDeclaration
                        , structs
                        , functionType
                    ))
                    {
                        // Resuming from the moved memberStart keeps the scan from re-reading the
                        // text just replaced.
                        dotPosition = memberStart;
                        break;
                    }
        }
    }

    public void SplitQualifiedName
    (
        string qualifiedName
        , out string prefix
        , out string name
        , out string suffix
    )
    {
        ParseQualifiedName(qualifiedName, out prefix, out name, out suffix);
    }

    /// <summary>
    /// Only MemberNamedSameAsNestedType adds a conversion note; any other conflict value is
    /// ignored.
    /// </summary>
    public void ReportNameConflict(string name, NameConflictType conflict)
    {
        if (conflict == NameConflictType.MemberNamedSameAsNestedType)
            CConversionNotes.AddNote(CStringKey.MemberNamedSameAsNestedType_CPlusSource);
    }

    /// <summary>
    /// Returns true only when the variable is found and has a non-empty new name. A found variable
    /// still reports its conflict even when the result is false; an unknown name reports None and
    /// an empty name.
    /// </summary>
    public bool TryGetVariableNewName
    (
        string name
        , out string newName
        , out NameConflictType conflict
    )
    {
        CVariableInfo variable = FindVariable(name);

        if (variable != null)
        {
            conflict = variable.NameConflict;
            newName = variable.NewName;

            return (newName.Length > 0);
        }
        else
        {
            conflict = NameConflictType.None;
            newName = "";

            return (false);
        }
    }

    /// <summary>
    /// Uses the function currently being converted. Its conflict is read only when it has a new
    /// name; otherwise None is reported whatever the function holds.
    /// </summary>
    public bool TryGetCurrentFunctionNewName(out string newName, out NameConflictType conflict)
    {
        CFunctionInfo function = CurrentFunction;

        if (function != null && function.NewName.Length > 0)
        {
            newName = function.NewName;
            conflict = function.NameConflict;

            return (true);
        }
        else
        {
            newName = "";
            conflict = NameConflictType.None;

            return (false);
        }
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// One list per open block, innermost on top; AddLocalVariable appends to the top list, and
    /// CurrentScopeVariables reads it.
    /// </summary>
    private Stack<List<CVariableInfo>> _scopeStack = new Stack<List<CVariableInfo>>();
    /// <summary>
    /// Names are only appended and cleared here, and duplicates are kept because List.Add does no
    /// check.
    /// </summary>
    private List<string> _registeredNames = new List<string>();

    #endregion

    #region Private Constructors

    /// <summary>
    /// Private, so Instance is the only object and all callers share its tables and scope stack.
    /// </summary>
    private CMemberManager() { }

    #endregion

    #region Internal Fields

    public static readonly CMemberManager Instance = new CMemberManager();

    #endregion
}
