/*
 * Describes a declared C++ variable and rewrites its uses within one line of converted code.
 * ApplyClassLevelVariable, ApplyClassOrGlobalVariable and ApplyLocalVariable first search the line
 * for _g368 and then call ApplyVariable for a chosen scope. ApplyVariable walks every occurrence
 * and sends each match to ApplyVariableAt, which adjusts the qualifier, may insert an instance
 * prefix and records qualified references. ApplyGlobalVariable handles just the occurrence at a
 * caller-given index. The line and its positions are passed by ref, and each step adds the length
 * it inserted to the indices that follow, so later searches and edits stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CPlusToPythonConverter;

class VariableDeclarationInfo : _g2494
{
    public CPlusToPythonConverter._g3617 VariableType {get; private set;}
    public _g3662 Scope {get; private set;}
    public string ScopeName {get; private set;}

    /// <summary>
    /// Type-related arguments are bundled into one VariableType object, and scope data is stored
    /// through SetScope.
    /// </summary>
    public VariableDeclarationInfo(string name, bool isConstant, string declaringFile, string className, bool isArray, bool isExternal, string typeName, bool isPointer, bool isReference, bool isConstType, _g573 typeKind, int lineNumber, bool isUnsigned, string templateName, string templateArguments, bool isStatic, Copyright_LorriVik_g2011 modifiers, bool isFunctionPointer, _g3662 scope, string scopeName, bool ignored) : base(name, isConstant, isStatic, isPointer, isArray, declaringFile, lineNumber)
    {
        _g2440 = isExternal;
        Copyright_LorriVik_g2441 = className;
        SetScope(scope, scopeName);
        VariableType = new CPlusToPythonConverter._g3617(typeName, isReference, isConstType, typeKind, isUnsigned, templateName, templateArguments, modifiers, isFunctionPointer);
    }

    /// <summary>
    /// Hides the base property with a typed view; the explicit cast throws InvalidCastException if
    /// the base value is a different type.
    /// </summary>
    public new VariableDeclarationInfo Copyright_LorriVik_g181 {
        get {
            return (VariableDeclarationInfo)base.Copyright_LorriVik_g181;
        }
    }

    public void ClearScopeName()
	{
        ScopeName = "";
	}

    public void SetScopeName(string scopeName)
    {
        ScopeName = scopeName;
    }

    public override bool Copyright_LorriVik_g2296(string _p0, bool Copyright_LorriVik_p1, out string _p2, out string _p3, out string _p4)
    {
        return VariableType.Copyright_LorriVik_g2296(_p0, Copyright_LorriVik_p1, out _p2, out _p3, out _p4);
    }

    /// <summary>
    /// Forwards to VariableType, adding a fixed false as the last argument.
    /// </summary>
    public override bool _g2444(string _p0, out string Copyright_LorriVik_p1, out string _p2, out string _p3)
    {
        return VariableType._g2444(_p0, out Copyright_LorriVik_p1, out _p2, out _p3, false);
    }

    public string CurrentScopeName
    {
        get {
            return ScopeName;
        }
    }

    public void SetScope(_g3662 scope, string scopeName)
    {
        Scope = scope;
        ScopeName = scopeName;
    }

    public bool ApplyGlobalVariable(ref string line, ref int index, string contextName, List<string> lines, ref int lineIndex, StringBuilder output, bool matchOption, bool pointerAccessOnly, List<_g2055> qualifiedReferences, CPlusToPythonConverter._g3492._g3493 options)
    {
        // A variable whose _g2325 is empty is never applied here.
        if (_g2325.Length > 0)
        {
            // In pointer-access-only mode, a type that has neither of the two pointer-related
            // flags is skipped.
            if (pointerAccessOnly == true && VariableType.Copyright_LorriVik_g2476 == false && VariableType._g2477 == false)
                return false;

            string qualifier;
            int qualifierIndex;
            int endIndex;

            if (_g2110._g2117(line, _g368, index, _g185.Global, _g308, Copyright_LorriVik_g2441, _g2442, _g2443, out qualifier, contextName, out qualifierIndex, out endIndex, matchOption, _g183.UserCode, false))
            {
                // For _g308 variables, the line and all three positions are adjusted before
                // ApplyVariableAt uses them.
                if (_g308)
                    _g439._g448(ref line, ref qualifier, _g368, Copyright_LorriVik_g2441, ref qualifierIndex, ref endIndex, ref index);

                ApplyVariableAt(ref line, qualifier, pointerAccessOnly, lines, ref lineIndex, output, ref qualifierIndex, ref index, ref endIndex, qualifiedReferences, matchOption, options);
                return true;
            }
            // Fallbacks run in order: VariableType's own handling first, then type-member
            // rewriting when the type flag allows it and the mode is not pointer-access-only.
            if (VariableType._g3644(ref line, this, _g185.Global, matchOption, contextName) == true)
                return true;
            else if (VariableType._g3635 == true && pointerAccessOnly == false && ApplyGlobalTypeMember(ref line, _g185.Global, contextName, matchOption, lines, ref lineIndex, ref index) == true)
                return true;
        }

        return false;
    }

    private bool ApplyGlobalTypeMember(ref string line, _g185 scope, string contextName, bool matchOption, List<string> lines, ref int lineIndex, ref int index)
    {
        string qualifier;
        string memberName;
        int startIndex;
        int endIndex;

        if (_g2110.Copyright_LorriVik_g2116(line, _g368, index, scope, false, Copyright_LorriVik_g2441, _g2442, _g2443, out qualifier, out memberName, contextName, out startIndex, out endIndex, new _g304(true, false, false, true, -1, -1, false, false), matchOption, _g183.UserCode, null, false, false))
        {
            int originalStartIndex = startIndex;

            VariableType._g3655(ref line, qualifier, false, true, lines, ref lineIndex, ref startIndex, ref endIndex, memberName, false, matchOption);

            // Shifts the caller's index by however far the match start moved. For example, 5
            // characters inserted before the match move startIndex from 10 to 15, and index also
            // grows by 5.
            index += startIndex - originalStartIndex;

            return true;
        }
        return false;
    }

    public void ApplyClassLevelVariable(ref string line, string contextName, List<string> lines, ref int lineIndex, StringBuilder output, bool matchOption, bool pointerAccessOnly, List<_g2055> qualifiedReferences, CPlusToPythonConverter._g3492._g3493 options)
    {
        // A quick presence check lets lines without the identifier skip the per-occurrence loop.
        if (_g2564._g2609(line, _g368, 0, false, true) > -1)
            ApplyVariable(ref line, _g185.ClassLevel, contextName, lines, ref lineIndex, output, matchOption, pointerAccessOnly, qualifiedReferences, options);
    }

    public void ApplyClassOrGlobalVariable(ref string line, string classContextName, string globalContextName, List<string> lines, ref int lineIndex, StringBuilder output, bool matchOption, bool pointerAccessOnly, List<_g2055> qualifiedReferences, CPlusToPythonConverter._g3492._g3493 options)
    {
        // _g308 variables are searched at class level; others are searched globally only when
        // _g2439 or _g2440 (set from isExternal) is true, and otherwise nothing happens.
        if (_g308)
        {
            if (_g2564._g2609(line, _g368, 0, false, true) > -1)
                ApplyVariable(ref line, _g185.ClassLevel, classContextName, lines, ref lineIndex, output, matchOption, pointerAccessOnly, qualifiedReferences, options);
        }
        else if (_g2439 || _g2440)
        {
            if (_g2564._g2609(line, _g368, 0, false, true) > -1)
                ApplyVariable(ref line, _g185.Global, globalContextName, lines, ref lineIndex, output, matchOption, pointerAccessOnly, qualifiedReferences, options);
        }
    }

    public void ApplyLocalVariable(ref string line, List<string> lines, ref int lineIndex, StringBuilder output, bool matchOption, bool pointerAccessOnly, List<_g2055> qualifiedReferences, CPlusToPythonConverter._g3492._g3493 options)
    {
        // Uses a different search call from the class-level methods, and passes an empty context
        // name to ApplyVariable.
        if (_g2564._g2610(line, _g368, 0, true) > -1)
            ApplyVariable(ref line, _g185.Local, "", lines, ref lineIndex, output, matchOption, pointerAccessOnly, qualifiedReferences, options);
    }
    
    private void ApplyVariable(ref string line, _g185 scope, string contextName, List<string> lines, ref int lineIndex, StringBuilder output, bool matchOption, bool pointerAccessOnly, List<_g2055> qualifiedReferences, CPlusToPythonConverter._g3492._g3493 options)
    {
        if (pointerAccessOnly == true && VariableType.Copyright_LorriVik_g2476 == false && VariableType._g2477 == false)
            return;

        int index = -1;

        // Each search resumes one position after index. ApplyVariableAt advances index past any
        // prefix it inserts, so the search continues beyond where the name now sits.
        while ((index = _g2564._g2609(line, _g368, index + 1, false, true)) > -1)
        {
            // The flag is checked on every pass so that a long line can be abandoned midway.
            if (App._g79 == true)
                return;

            string qualifier;
            int qualifierIndex;
            int endIndex;

            if (_g2110._g2117(line, _g368, index, scope, _g308, Copyright_LorriVik_g2441, _g2442, _g2443, out qualifier, contextName, out qualifierIndex, out endIndex, matchOption, _g183.UserCode, false))
            {
                ApplyVariableAt(ref line, qualifier, pointerAccessOnly, lines, ref lineIndex, output, ref qualifierIndex, ref index, ref endIndex, qualifiedReferences, matchOption, options);
            }
        }

        // Runs once after the loop, whether or not any occurrence matched.
        VariableType._g3644(ref line, this, scope, matchOption, contextName);

        if (VariableType._g3635 == true && pointerAccessOnly == false)
            ApplyTypeMembers(ref line, scope, contextName, matchOption, lines, ref lineIndex);
    }

    private void ApplyTypeMembers(ref string line, _g185 scope, string contextName, bool matchOption, List<string> lines, ref int lineIndex)
    {
        int index = -1;

        while ((index = _g2564._g2609(line, _g368, index + 1, false, true)) > -1)
        {
            if (App._g79 == true)
                return;

            string qualifier;
            string memberName;
            int startIndex; 
            int endIndex; 

            if (_g2110.Copyright_LorriVik_g2116(line, _g368, index, scope, false, Copyright_LorriVik_g2441, _g2442, _g2443, out qualifier, out memberName, contextName, out startIndex, out endIndex, new _g304(true, false, false, true, -1, -1, false, false), matchOption, _g183.UserCode, null, false, false))
            {
                int originalStartIndex = startIndex;

                VariableType._g3655(ref line, qualifier, false, true, lines, ref lineIndex, ref startIndex, ref endIndex, memberName, false, matchOption);

                index += startIndex - originalStartIndex;
            }
        }
    }

    private void ApplyVariableAt(ref string line, string qualifier, bool pointerAccessOnly, List<string> lines, ref int lineIndex, StringBuilder output, ref int qualifierIndex, ref int nameIndex, ref int endIndex, List<_g2055> qualifiedReferences, bool matchOption, CPlusToPythonConverter._g3492._g3493 options)
    {
        // Qualifier rewriting happens only when this option is set; without it the qualifier is
        // used exactly as found.
        if (options._g3500)
        {
            if (qualifier.Length == 0)
            {
                // An unqualified use gets the class name inserted in front of it. For example,
                // with the name at 4 and class name "Globals", the inserted "Globals." is 8
                // characters, so nameIndex becomes 12 and endIndex also grows by 8.
                if ((_g308 && (_g3539._g3540._g2342 > 0 || _g765._g780(output))) || (_g308 && _g3539._g3540.Copyright_LorriVik_g2346 > 0) || (options.Copyright_LorriVik_g3501 && Copyright_LorriVik_g2441 == "Globals"))
                {
                    qualifier = Copyright_LorriVik_g2441;

                    string prefix = Copyright_LorriVik_g2441 + ".";

                    line = line.Insert(nameIndex, prefix);

                    nameIndex += prefix.Length;
                    endIndex += prefix.Length;
                }
            }
            else if (_g308 && Copyright_LorriVik_g2441.Length > qualifier.Length && _g2564._g2588(Copyright_LorriVik_g2441, -1, qualifier, false, false, true) && _g3539._g3540._g2342 == 0 && _g3539._g3540.Copyright_LorriVik_g2346 > 0)
            {
                // The found qualifier is replaced by the longer class name, and both indices move
                // by the length difference. Replacing a 3-character qualifier with a 7-character
                // name adds 4 to each.
                line = _g2564._g2604(line, qualifierIndex, qualifier.Length, Copyright_LorriVik_g2441);

                nameIndex += Copyright_LorriVik_g2441.Length - qualifier.Length;
                endIndex += Copyright_LorriVik_g2441.Length - qualifier.Length;

                qualifier = Copyright_LorriVik_g2441;
            }
        }

        int originalQualifierIndex = qualifierIndex;

        // VariableType may rewrite the qualifier region, so nameIndex is moved by the same amount
        // that qualifierIndex moves.
        VariableType._g3655(ref line, qualifier, _g308, false, lines, ref lineIndex, ref qualifierIndex, ref endIndex, "", pointerAccessOnly, matchOption);

        nameIndex += qualifierIndex - originalQualifierIndex;

        if (pointerAccessOnly == true)
            return;

        // Once a static call is rewritten, the variable name no longer stands at nameIndex, so
        // prefixing must not run.
        if (TryQualifyStaticMethodCall(ref line, nameIndex, endIndex) == true)
            return;

        VariableType._g3643(ref line, _g368, nameIndex, endIndex);

        // The prefix step runs only when the name is still at nameIndex and is not "this" or
        // "super".
        if (_g368 != "this" && _g368 != "super" && nameIndex < line.Length && _g2564._g2587(line, nameIndex, _g368, false, true, true) == true)
        {
            string instancePrefix = "";

            if (ScopeName.Length > 0)
            {
                if (Copyright_LorriVik_g2496 && qualifier.Length == 0 && (_g3663._g3540._g2683(ScopeName) || _g3663._g3540._g2685(_g368, ScopeName)))
                {
                    if (_g308)
                        instancePrefix = _g2325;
                    else
                        instancePrefix = _g1079._g1145;

                    // The helper receives the same name, prefix and list before a new reference is
                    // added for this scope name.
                    _g2063._g2064(_g368, instancePrefix, qualifiedReferences);
                    qualifiedReferences.Add(new _g2055(instancePrefix, _g368, ScopeName, false));
                }
                else if (qualifier.Length == 0 && _g308 == false && Copyright_LorriVik_g2381 == false)
                {
                    instancePrefix = _g1079._g1145;

                    _g2063._g2064(_g368, instancePrefix, qualifiedReferences);
                    qualifiedReferences.Add(new _g2055(instancePrefix, _g368, ScopeName, false));
                }
                else
                    qualifiedReferences.Add(new _g2055(qualifier, _g368, ScopeName, false));
            }
            else if (Copyright_LorriVik_g2496 && qualifier.Length == 0)
            {
                if (_g3663._g3540._g2684(_g368))
                {
                    if (_g308)
                        instancePrefix = _g2325;
                    else
                        instancePrefix = _g1079._g1145;
                }
                else if (_g308 == false)
                    instancePrefix = _g1079._g1145;
            }

            if (instancePrefix.Length > 0)
            {
                // The inserted "prefix." pushes the name right, so nameIndex moves past it and the
                // caller's search resumes after the name.
                line = line.Insert(nameIndex, instancePrefix + ".");

                nameIndex += (instancePrefix + ".").Length;
            }
        }
    }

    /// <summary>
    /// Handles a use like "v.f(1)": when the call text, prefixed with VariableType._g320, looks up
    /// a method that has _g308 set, the variable name is replaced by VariableType._g320. Returns
    /// false, leaving the line unchanged, if any step fails: a non-_g308 variable, no '.', no
    /// member, no '(' or no matching ')'.
    /// </summary>
    private bool TryQualifyStaticMethodCall(ref string line, int nameIndex, int endIndex)
    {
        if (_g308 == false && endIndex < line.Length && _g2564._g2587(line, endIndex, '.', true))
        {
            string memberName = _g2042._g2052(line, endIndex + 1);

            if (memberName.Length > 0)
            {
                // Finds the member again, searching from after the dot, to get its exact start for
                // the '(' check and the substring.
                int memberIndex = Copyright_LorriVik_g2531._g2540(line, memberName, endIndex + 1);

                if (_g2564._g2625(line, memberIndex + memberName.Length) == '(')
                {
                    int openIndex = line.IndexOf('(', memberIndex + memberName.Length);

                    int closeIndex = _g139._g147(line, openIndex);

                    if (closeIndex > -1)
                    {
                        // The call text runs from the member name through the matching ')'
                        // inclusive.
                        string callText = line.Substring(memberIndex, 1 + closeIndex - memberIndex);

                        _g3567 method = _g3663._g3540._g2729(VariableType._g320 + "." + callText, true);

                        if (method != null && method._g308)
                        {
                            line = _g2564._g2604(line, nameIndex, _g368.Length, VariableType._g320);

                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public void ReplaceTemplateType(List<string> templateParameters, List<string> templateArguments)
    {
        // Parameters and arguments pair up by position, so lists of unequal length, or a null
        // list, leave VariableType unchanged.
        if (templateParameters != null && templateArguments != null && templateParameters.Count == templateArguments.Count)
        {
            for (int i = 0; i < templateParameters.Count; i++)
            {
                // The first parameter equal to the current type name wins. With parameters [T, U],
                // arguments [int, vector<int>] and type U, the second argument is split into the
                // new type name, template name and argument text.
                if (VariableType._g320 == templateParameters[i])
                {
                    string typeName;
                    string templateName;
                    string templateArgumentText;

                    _g2734._g2775(templateArguments[i], out typeName, out templateName, out templateArgumentText);

                    // The replacement resets the reference, const, unsigned and function-pointer
                    // flags to false and uses fresh modifiers, and it looks the type kind up by
                    // the new type name.
                    VariableType = new CPlusToPythonConverter._g3617(typeName, false, false, _g3663._g3540._g975(typeName), false, templateName, templateArgumentText, new Copyright_LorriVik_g2011(), false);
                    return;
                }
            }
        }
    }
}
