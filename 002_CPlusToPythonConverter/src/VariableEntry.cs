/*
 * Holds one variable's declaration data and rewrites the variable's uses inside a statement
 * string. The data consists of scope flags from the base type, a CastInfo built from its type
 * details, a name conflict and an optional replacement name. Each public entry point picks a scope
 * and goes on only when the identifier occurs as a whole word. ConvertReferences then walks every
 * occurrence, locates its qualifier and hands it to ConvertReference, which qualifies static
 * members, lets CastInfo rewrite the usage, turns a static call made through an instance into a
 * class call, applies the new name and adds "self." to instance fields. Character positions are
 * passed by ref and shifted after each insertion, so later searches stay aligned with the edited
 * text.
 */
using System ;
using System.Collections.Generic ;
using System.Text ;

//***************************************************************************************
//                                        VariableEntry
//***************************************************************************************

internal class VariableEntry : TypedDeclaration
    {

//----------------------------------------------------------------------------------------
//                                         Properties
//----------------------------------------------------------------------------------------

public CastInfo TypeInfo { get ; private set ; }

public NameConflict NameConflict { get ; private set ; }

/// <summary>
/// An empty string means no renaming. Otherwise ConvertReference writes this name over each matched
/// occurrence of the identifier.
/// </summary>
public string RenamedName { get ; private set ; }

//----------------------------------------------------------------------------------------
//                                        Constructor
//----------------------------------------------------------------------------------------

public VariableEntry (string name, bool isMember, string ownerClassName, string ownerNamespace, bool isStatic, 
                                                        bool isConstructorParameter, string typeName, bool isGlobal, bool isPointer, 
                                                                bool isReference, TypeCategory kind, int depth, bool isStringLike, 
                                                              string templateArguments, string arraySuffix, bool isConstant, 
                                                                     TemplateInfo templateInfo, bool isNullable, 
                                                                          NameConflict conflict, string renamedName) 
        : base (name, isMember, isStatic, isGlobal, isConstructorParameter, ownerClassName, ownerNamespace, depth)
    {
    NameConflict = conflict ;
    RenamedName = renamedName ;
    // TypeInfo is built once here and replaced only by ApplyTemplateArguments.
    TypeInfo = new CastInfo (typeName, isPointer, isReference, kind, isStringLike, templateArguments, arraySuffix, templateInfo, isNullable) ;
    }

//----------------------------------------------------------------------------------------
//                                     OriginalDeclaration
//----------------------------------------------------------------------------------------

public new VariableEntry OriginalDeclaration 
    {
    get 
        {
        // The base value is cast, so it must be a VariableEntry or null; any other type throws
        // InvalidCastException.
        return (VariableEntry) base.OriginalDeclaration ;
        }
    }

//----------------------------------------------------------------------------------------
//                                       ResolveMember
//----------------------------------------------------------------------------------------

public override bool ResolveMember (string memberName, bool isPointerAccess, out string memberType, out string memberOwner, 
                                                                                                        out string memberScope)
    {
    return TypeInfo.ResolveMember (memberName, isPointerAccess, out memberType, out memberOwner, out memberScope) ;
    }

//----------------------------------------------------------------------------------------
//                                       ResolveIndexer
//----------------------------------------------------------------------------------------

public override bool ResolveIndexer (string indexExpression, out string elementType, out string elementOwner, out string elementScope)
    {
    return TypeInfo.ResolveIndexer (indexExpression, out elementType, out elementOwner, out elementScope, false) ;
    }

//----------------------------------------------------------------------------------------
//                                   ConvertGlobalReference
//----------------------------------------------------------------------------------------

public bool ConvertGlobalReference (ref string statement, ref int identifierIndex, string currentScope, List <string> lines, 
                                                    ref int lineIndex, StringBuilder output, bool isInFunctionBody, 
                                                                bool pointerOperatorsOnly, ConversionPasses.ConversionState state)
    {
    // An empty identifier never matches, so the method returns false.
    if (Identifier.Length > 0)
        {
        // In the pointer-operators-only pass there is nothing to do unless the type overloads
        // indirection or dereference.
        if (pointerOperatorsOnly && ! TypeInfo.HasIndirectionOperator && ! TypeInfo.HasDereferenceOperator)
            {
            return false ;
            }
        string qualifier ;
        int qualifierIndex, identifierEnd ;
        // Unlike ConvertReferences, only the single occurrence at identifierIndex is handled.
        // Three attempts are made in order (qualified reference, HandleCase, member access), and
        // the first that succeeds returns true.
        if (ReferenceFinder.FindQualifiedReference (statement, Identifier, identifierIndex, Scope.Global, IsStatic, 
                                                    OwnerClassName, OwnerScope, out qualifier, currentScope, 
                                                    out qualifierIndex, out identifierEnd))
            {
            if (IsStatic)
                {
                // A static variable is qualified through StaticReferences before conversion, and
                // every position shifts with the edit through the ref arguments.
                StaticReferences.Qualify (ref statement, ref qualifier, Identifier, OwnerClassName, ref qualifierIndex, 
                                                                                        ref identifierEnd, ref identifierIndex) ;
                }
            ConvertReference (ref statement, qualifier, pointerOperatorsOnly, lines, ref lineIndex, output, ref qualifierIndex, 
                                                            ref identifierIndex, ref identifierEnd, isInFunctionBody, state) ;
            return true ;
            }
        // The result of HandleCase decides the return value here, whereas ConvertReferences
        // ignores it.
        if (TypeInfo.HandleCase (ref statement, this, Scope.Global, isInFunctionBody, currentScope))
            {
            return true ;
            }
        if (TypeInfo.HasMemberAccessConversions && ! pointerOperatorsOnly && 
            ConvertGlobalMemberAccess (ref statement, Scope.Global, currentScope, isInFunctionBody, lines, ref lineIndex, 
                                                                                                            ref identifierIndex))
            {
            return true ;
            }
        }
    return false ;
    }

//----------------------------------------------------------------------------------------
//                                  ConvertGlobalMemberAccess
//----------------------------------------------------------------------------------------

private bool ConvertGlobalMemberAccess (ref string statement, Scope scope, string currentScope, bool isInFunctionBody, 
                                                                List <string> lines, ref int lineIndex, ref int identifierIndex)
    {
    string qualifier, memberName ;
    int referenceStart, referenceEnd ;
    if (ReferenceFinder.FindMemberAccessReference (statement, Identifier, identifierIndex, out qualifier, out memberName, 
                                                   out referenceStart, out referenceEnd))
        {
        // ConvertUsage may move referenceStart when it rewrites text in front of the reference,
        // and the same shift is applied to the caller's identifierIndex. For example, if 3
        // characters are inserted, a start of 10 becomes 13 and an identifierIndex of 12 becomes
        // 15.
        int originalStart = referenceStart ;
        CastInfo.ConvertUsage (TypeInfo, ref statement, false, lines, ref lineIndex, ref referenceStart, ref referenceEnd, 
                                                                                            false, false) ;
        identifierIndex = identifierIndex + (referenceStart - originalStart) ;
        return true ;
        }
    return false ;
    }

//----------------------------------------------------------------------------------------
//                                 ConvertClassLevelReferences
//----------------------------------------------------------------------------------------

public void ConvertClassLevelReferences (ref string statement, string currentScope, List <string> lines, ref int lineIndex, 
                                                    StringBuilder output, bool isInFunctionBody, bool pointerOperatorsOnly, 
                                                                                        ConversionPasses.ConversionState state)
    {
    // A whole-word check avoids the full occurrence scan when the variable is not mentioned.
    if (LineTools.IndexOfWord (statement, Identifier, 0, true) > -1)
        {
        ConvertReferences (ref statement, Scope.ClassLevel, currentScope, lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                pointerOperatorsOnly, state) ;
        }
    }

//----------------------------------------------------------------------------------------
//                               ConvertStaticOrGlobalReferences
//----------------------------------------------------------------------------------------

public void ConvertStaticOrGlobalReferences (ref string statement, string classScope, string globalScope, List <string> lines, 
                                                    ref int lineIndex, StringBuilder output, bool isInFunctionBody, 
                                                                bool pointerOperatorsOnly, ConversionPasses.ConversionState state)
    {
    // The static test comes first, so a static variable always uses class-level scope and
    // classScope, even if IsGlobal is also true. If the word is missing, nothing is done.
    if (IsStatic)
        {
        if (LineTools.IndexOfWord (statement, Identifier, 0, true) > -1)
            {
            ConvertReferences (ref statement, Scope.ClassLevel, classScope, lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                    pointerOperatorsOnly, state) ;
            return ;
            }
        }
    else if (IsGlobal || IsNamespaceLevel)
        {
        if (LineTools.IndexOfWord (statement, Identifier, 0, true) > -1)
            {
            ConvertReferences (ref statement, Scope.Global, globalScope, lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                    pointerOperatorsOnly, state) ;
            }
        }
    }

//----------------------------------------------------------------------------------------
//                                   ConvertLocalReferences
//----------------------------------------------------------------------------------------

public void ConvertLocalReferences (ref string statement, List <string> lines, ref int lineIndex, StringBuilder output, 
                                        bool isInFunctionBody, bool pointerOperatorsOnly, ConversionPasses.ConversionState state)
    {
    if (LineTools.IndexOfWord (statement, Identifier, 0, true) > -1)
        {
        ConvertReferences (ref statement, Scope.Local, "", lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                pointerOperatorsOnly, state) ;
        }
    }

//----------------------------------------------------------------------------------------
//                                      ConvertReferences
//----------------------------------------------------------------------------------------

private void ConvertReferences (ref string statement, Scope scope, string currentScope, List <string> lines, 
                                        ref int lineIndex, StringBuilder output, bool isInFunctionBody, 
                                                        bool pointerOperatorsOnly, ConversionPasses.ConversionState state)
    {
    // This is the same gate as in ConvertGlobalReference: pointer-only passes skip types without
    // indirection or dereference overloads.
    if (pointerOperatorsOnly && ! TypeInfo.HasIndirectionOperator && ! TypeInfo.HasDereferenceOperator)
        {
        return ;
        }
    int identifierIndex = -1 ;
    // ConvertReference moves identifierIndex to the identifier's new position after inserting text
    // in front of it. The next search therefore starts just past the current occurrence instead of
    // finding it again.
    while ((identifierIndex = LineTools.IndexOfWord (statement, Identifier, identifierIndex + 1, true)) > -1)
        {
        // Cancellation is checked once per occurrence, and returning leaves any occurrences
        // already rewritten as they are.
        if (App.CancelRequested)
            {
            return ;
            }
        string qualifier ;
        int qualifierIndex, identifierEnd ;
        if (ReferenceFinder.FindQualifiedReference (statement, Identifier, identifierIndex, scope, IsStatic, OwnerClassName, 
                                                    OwnerScope, out qualifier, currentScope, out qualifierIndex, 
                                                    out identifierEnd))
            {
            ConvertReference (ref statement, qualifier, pointerOperatorsOnly, lines, ref lineIndex, output, ref qualifierIndex, 
                                                            ref identifierIndex, ref identifierEnd, isInFunctionBody, state) ;
            }
        }
    // Runs once per statement after the loop, even when no occurrence produced a qualified
    // reference. Its result is ignored.
    TypeInfo.HandleCase (ref statement, this, scope, isInFunctionBody, currentScope) ;
    // Member-access conversions run as a separate second scan, and never in the pointer-only pass.
    if (TypeInfo.HasMemberAccessConversions && ! pointerOperatorsOnly)
        {
        ConvertMemberAccessReferences (ref statement, scope, currentScope, isInFunctionBody, lines, ref lineIndex) ;
        }
    }

//----------------------------------------------------------------------------------------
//                                ConvertMemberAccessReferences
//----------------------------------------------------------------------------------------

private void ConvertMemberAccessReferences (ref string statement, Scope scope, string currentScope, bool isInFunctionBody, 
                                                                                        List <string> lines, ref int lineIndex)
    {
    int identifierIndex = -1 ;
    while ((identifierIndex = LineTools.IndexOfWord (statement, Identifier, identifierIndex + 1, true)) > -1)
        {
        if (App.CancelRequested)
            {
            return ;
            }
        string qualifier, memberName ;
        int referenceStart, referenceEnd ;
        if (ReferenceFinder.FindMemberAccessReference (statement, Identifier, identifierIndex, out qualifier, out memberName, 
                                                       out referenceStart, out referenceEnd))
            {
            int originalStart = referenceStart ;
            CastInfo.ConvertUsage (TypeInfo, ref statement, false, lines, ref lineIndex, ref referenceStart, 
                                                                    ref referenceEnd, false, false) ;
            // The same index shift as in ConvertGlobalMemberAccess keeps the search aligned after
            // ConvertUsage inserts text before the reference.
            identifierIndex += referenceStart - originalStart ;
            }
        }
    }

//----------------------------------------------------------------------------------------
//                                      ConvertReference
//----------------------------------------------------------------------------------------

private void ConvertReference (ref string statement, string qualifier, bool pointerOperatorsOnly, List <string> lines, 
                                    ref int lineIndex, StringBuilder output, ref int qualifierIndex, ref int identifierIndex, 
                                        ref int identifierEnd, bool isInFunctionBody, ConversionPasses.ConversionState state)
    {
    if (! pointerOperatorsOnly)
        {
        if (qualifier.Length == 0)
            {
            // With no written qualifier, a static member is prefixed with its class name inside a
            // class or the global-code output, and so is a member of Globals written into the
            // global-code output. For example, "count" becomes "Owner.count". A static field's own
            // declaration in the class body (outside any method) stays unqualified, and so does a global's.
            if (IsStatic && (TypeScope.Current.ClassDepth > 0 && (state == null || state.InCodeBlock) || GlobalScope.IsGlobalOutput (output)) || 
                (GlobalScope.IsGlobalOutput (output) && OwnerClassName == "Globals" && (state == null || state.InCodeBlock)))
                {
                // Setting the qualifier to the class name makes later steps treat the reference as
                // qualified, so no "self." is added to it.
                qualifier = OwnerClassName ;
                string prefix = OwnerClassName + "." ;
                statement = statement.Insert (identifierIndex, prefix) ;
                // Both indexes move by the prefix length. For example, "count" at 4 with owner
                // "Owner" gets the 6-character "Owner.", so identifierIndex becomes 10.
                identifierIndex = identifierIndex + prefix.Length ;
                identifierEnd = identifierEnd + prefix.Length ;
                }
            }
        else if (IsStatic && OwnerClassName.Length > qualifier.Length && 
                 CallMatcher.EndsWithAt (OwnerClassName, -1, qualifier) && 
                 TypeScope.Current.ClassDepth == 0)
            {
            // This applies outside any class, when the written qualifier matches the end of a
            // longer owner name: the partial qualifier is replaced by the full owner name. A
            // 5-character qualifier and an 11-character owner shift both indexes by 6.
            statement = LineTools.ReplaceAt (statement, qualifierIndex, qualifier.Length, OwnerClassName) ;
            identifierIndex = identifierIndex + (OwnerClassName.Length - qualifier.Length) ;
            identifierEnd = identifierEnd + (OwnerClassName.Length - qualifier.Length) ;
            qualifier = OwnerClassName ;
            }
        }
    // ConvertUsage may move qualifierIndex, and the same delta is applied to identifierIndex.
    // identifierEnd is passed directly and updated by the call itself.
    int originalQualifierIndex = qualifierIndex ;
    CastInfo.ConvertUsage (TypeInfo, ref statement, false, lines, ref lineIndex, ref qualifierIndex, ref identifierEnd, 
                                                                                        pointerOperatorsOnly, false) ;
    identifierIndex = identifierIndex + (qualifierIndex - originalQualifierIndex) ;
    // The pointer-only pass stops after operator conversion, with no static-call rewrite, renaming
    // or "self." prefix.
    if (pointerOperatorsOnly)
        {
        return ;
        }
    // Once a static call is rewritten, the identifier is replaced by the class name, so renaming
    // and prefixing are skipped.
    if (ConvertStaticMethodCallOnInstance (ref statement, identifierIndex, identifierEnd))
        {
        return ;
        }
    TypeInfo.UpdateMemberPointer (ref statement, Identifier, identifierIndex, identifierEnd) ;
    // "this" and "base" are never renamed or prefixed. The HasAt check confirms the identifier
    // still sits at identifierIndex after the earlier rewrites.
    if (Identifier != "this" && Identifier != "base" && identifierIndex < statement.Length && 
        LineTools.HasAt (statement, identifierIndex, Identifier, false, false, true))
        {
        string prefix = "" ;
        // Renaming applies whatever the qualifier is. "self" is chosen only for an unqualified,
        // non-static instance field that does not suppress it.
        if (RenamedName.Length > 0)
            {
            if (IsInstanceField && qualifier.Length == 0 && ! IsStatic && ! SuppressSelfQualifier)
                {
                prefix = "self" ;
                }
            statement = LineTools.ReplaceAt (statement, identifierIndex, Identifier.Length, RenamedName) ;
            }
        else if (IsInstanceField && qualifier.Length == 0 && ! IsStatic && ! SuppressSelfQualifier)
            {
            prefix = "self" ;
            }
        if (prefix.Length > 0)
            {
            // The prefix goes in front of the possibly renamed name, so "total" becomes
            // "self.total" and identifierIndex moves by 5.
            statement = statement.Insert (identifierIndex, prefix + ".") ;
            identifierIndex = identifierIndex + (prefix + ".").Length ;
            }
        }
    }

//----------------------------------------------------------------------------------------
//                              ConvertStaticMethodCallOnInstance
//----------------------------------------------------------------------------------------

private bool ConvertStaticMethodCallOnInstance (ref string statement, int identifierIndex, int identifierEnd)
    {
    // Only a non-static variable directly followed by '.' can be making a static call through an
    // instance.
    if (! IsStatic && identifierEnd < statement.Length && LineTools.HasAt (statement, identifierEnd, '.', true))
        {
        string memberName = IdentifierTools.WordAfter (statement, identifierEnd + 1) ;
        if (memberName.Length > 0)
            {
            int memberIndex = TextTools.IndexOf (statement, memberName, identifierEnd + 1) ;
            if (LineTools.NextNonSpaceChar (statement, memberIndex + memberName.Length) == '(')
                {
                int openParenIndex = statement.IndexOf ('(', memberIndex + memberName.Length) ;
                int closeParenIndex = Parentheses.FindClosing (statement, openParenIndex) ;
                if (closeParenIndex > -1)
                    {
                    // The call text runs from the member name through its closing parenthesis, for
                    // example "make(1, 2)", and is looked up on the variable's class type.
                    string memberCall = statement.Substring (memberIndex, 1 + closeParenIndex - memberIndex) ;
                    MethodEntry member = MemberRegistry.Current.FindMethod (TypeInfo.ClassType, memberCall) ;
                    if (member != null && member.IsStatic)
                        {
                        // Only the variable name is replaced. If ClassType is "Widget",
                        // "obj.make(1)" becomes "Widget.make(1)".
                        statement = LineTools.ReplaceAt (statement, identifierIndex, Identifier.Length, TypeInfo.ClassType) ;
                        return true ;
                        }
                    }
                }
            }
        }
    return false ;
    }

//----------------------------------------------------------------------------------------
//                                   ApplyTemplateArguments
//----------------------------------------------------------------------------------------

public void ApplyTemplateArguments (List <string> templateParameters, List <string> templateArguments)
    {
    // Parameters and arguments are paired by position, so both lists must be non-null and the same
    // length, or TypeInfo is left unchanged.
    if (templateParameters != null && templateArguments != null && templateParameters.Count == templateArguments.Count)
        {
        for (int index = 0 ; index < templateParameters.Count ; index ++)
            {
            // Only the first parameter equal to the class type is applied. The new CastInfo takes
            // its type category from MemberRegistry and drops the pointer, reference, string-like
            // and nullable flags, with a fresh TemplateInfo.
            if (TypeInfo.ClassType == templateParameters [index])
                {
                string typeName, typeArguments, arraySuffix ;
                VariableTypeBase.SplitType (templateArguments [index], out typeName, out typeArguments, out arraySuffix) ;
                TypeInfo = new CastInfo (typeName, false, false, MemberRegistry.Current.GetTypeCategory (typeName), false, 
                                                                        typeArguments, arraySuffix, new TemplateInfo (), false) ;
                return ;
                }
            }
        }
    }
    }
