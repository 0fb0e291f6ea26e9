using System ;
using System.Collections.Generic ;
using System.Text ;

namespace CPP_To_Python_Converter
{

//***************************************************************************************
//                                    SC_VariableDeclaration
//***************************************************************************************

internal class SC_VariableDeclaration : SC_TypedDeclaration
    {

//----------------------------------------------------------------------------------------
//                                         Properties
//----------------------------------------------------------------------------------------

public SC_TypeInfo TypeInfo { get ; private set ; }

public SC_VariableContext Context { get ; private set ; }

public string ReplacementName { get ; private set ; }

//----------------------------------------------------------------------------------------
//                                        Constructor
//----------------------------------------------------------------------------------------

public SC_VariableDeclaration (string name, bool isStatic, string ownerClassName, string ownerNamespace, bool isGlobal, 
                                                        bool isNamespaceLevel, string typeName, bool isConst, bool isPointer, 
                                                                bool isReference, DeclarationKind kind, int lineNumber, bool isArray, 
                                                              string arrayDimensions, string initializer, bool isField, 
                                                                     TypeModifiers modifiers, bool isNullable, 
                                                                          SC_VariableContext context, string replacementName) 
        : base (name, isStatic, isField, isConst, isGlobal, isNamespaceLevel, ownerClassName, ownerNamespace, lineNumber)
    {
    Context = context ;
    ReplacementName = replacementName ;
    TypeInfo = new SC_TypeInfo (typeName, isPointer, isReference, kind, isArray, arrayDimensions, initializer, modifiers, isNullable) ;
    }

//----------------------------------------------------------------------------------------
//                                     OriginalDeclaration
//----------------------------------------------------------------------------------------

public new SC_VariableDeclaration OriginalDeclaration 
    {
    get 
        {
        return (SC_VariableDeclaration) base.OriginalDeclaration ;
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
                                                                bool pointerOperatorsOnly, SC_ClassConverter.Options options)
    {
    if (DeclaredName.Length > 0)
        {
        // In pointer-operators-only mode a type that overloads neither '->' nor unary '*' has
        // nothing to rewrite, so the search is skipped.
        if (pointerOperatorsOnly && ! TypeInfo.OverloadsIndirection && ! TypeInfo.OverloadsDereference)
            {
            return false ;
            }
        string qualifier ;
        int qualifierIndex, identifierEnd ;
        if (ReferenceFinder.FindQualifiedReference (statement, Identifier, identifierIndex, ReferenceScope.Global, IsStatic, 
                                                    OwnerClassName, OwnerNamespace, OwnerScope, out qualifier, currentScope, 
                                                    out qualifierIndex, out identifierEnd, isInFunctionBody, CodeOrigin.UserCode, false))
            {
            // A static global is qualified before the shared conversion, so that step sees the
            // final qualifier and the shifted indexes.
            if (IsStatic)
                {
                StaticReferences.Qualify (ref statement, ref qualifier, Identifier, OwnerClassName, ref qualifierIndex, 
                                                                                        ref identifierEnd, ref identifierIndex) ;
                }
            ConvertReference (ref statement, qualifier, pointerOperatorsOnly, lines, ref lineIndex, output, ref qualifierIndex, 
                                                            ref identifierIndex, ref identifierEnd, isInFunctionBody, options) ;
            return true ;
            }
        // The three attempts are tried in order and the first that succeeds ends the call, so one
        // call rewrites at most one kind of reference.
        if (TypeInfo.ConvertTypeReferences (ref statement, this, ReferenceScope.Global, isInFunctionBody, currentScope))
            {
            return true ;
            }
        if (TypeInfo.HasMemberAccessConversions && ! pointerOperatorsOnly && 
            ConvertGlobalMemberAccess (ref statement, ReferenceScope.Global, currentScope, isInFunctionBody, lines, ref lineIndex, 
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

private bool ConvertGlobalMemberAccess (ref string statement, ReferenceScope scope, string currentScope, bool isInFunctionBody, 
                                                                List <string> lines, ref int lineIndex, ref int identifierIndex)
    {
    string qualifier, memberName ;
    int referenceStart, referenceEnd ;
    if (ReferenceFinder.FindMemberAccessReference (statement, Identifier, identifierIndex, scope, false, OwnerClassName, 
                                                   OwnerNamespace, OwnerScope, out qualifier, out memberName, currentScope, 
                                                   out referenceStart, out referenceEnd, 
                                                   new ReferenceOptions (true, false, false, true, -1, -1, false, false), 
                                                   isInFunctionBody, CodeOrigin.UserCode, null, false, false))
        {
        // The conversion may insert or remove text before the reference; the difference in its
        // start is added to identifierIndex so the index still points at the identifier.
        int originalStart = referenceStart ;
        TypeInfo.ConvertReference (ref statement, qualifier, false, true, lines, ref lineIndex, ref referenceStart, ref referenceEnd, 
                                                                                            memberName, false, isInFunctionBody) ;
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
                                                                                        SC_ClassConverter.Options options)
    {
    // A cheap whole-word check first avoids the full reference search on statements that do not
    // mention the name.
    if (StringFunctions.IndexOfWord (statement, Identifier, 0, false, true) > -1)
        {
        ConvertReferences (ref statement, ReferenceScope.ClassLevel, currentScope, lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                pointerOperatorsOnly, options) ;
        }
    }

//----------------------------------------------------------------------------------------
//                               ConvertStaticOrGlobalReferences
//----------------------------------------------------------------------------------------

public void ConvertStaticOrGlobalReferences (ref string statement, string classScope, string globalScope, List <string> lines, 
                                                    ref int lineIndex, StringBuilder output, bool isInFunctionBody, 
                                                                bool pointerOperatorsOnly, SC_ClassConverter.Options options)
    {
    // Static members are resolved in class scope, and global or namespace-level variables in the
    // global scope; other variables are left alone.
    if (IsStatic)
        {
        if (StringFunctions.IndexOfWord (statement, Identifier, 0, false, true) > -1)
            {
            ConvertReferences (ref statement, ReferenceScope.ClassLevel, classScope, lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                    pointerOperatorsOnly, options) ;
            return ;
            }
        }
    else if (IsGlobal || IsNamespaceLevel)
        {
        if (StringFunctions.IndexOfWord (statement, Identifier, 0, false, true) > -1)
            {
            ConvertReferences (ref statement, ReferenceScope.Global, globalScope, lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                    pointerOperatorsOnly, options) ;
            }
        }
    }

//----------------------------------------------------------------------------------------
//                                   ConvertLocalReferences
//----------------------------------------------------------------------------------------

public void ConvertLocalReferences (ref string statement, List <string> lines, ref int lineIndex, StringBuilder output, 
                                        bool isInFunctionBody, bool pointerOperatorsOnly, SC_ClassConverter.Options options)
    {
    // Local references are looked up with an empty scope.
    if (StringFunctions.IndexOfToken (statement, Identifier, 0, true) > -1)
        {
        ConvertReferences (ref statement, ReferenceScope.Local, "", lines, ref lineIndex, output, isInFunctionBody, 
                                                                                                pointerOperatorsOnly, options) ;
        }
    }

//----------------------------------------------------------------------------------------
//                                      ConvertReferences
//----------------------------------------------------------------------------------------

private void ConvertReferences (ref string statement, ReferenceScope scope, string currentScope, List <string> lines, 
                                        ref int lineIndex, StringBuilder output, bool isInFunctionBody, 
                                                        bool pointerOperatorsOnly, SC_ClassConverter.Options options)
    {
    if (pointerOperatorsOnly && ! TypeInfo.OverloadsIndirection && ! TypeInfo.OverloadsDereference)
        {
        return ;
        }
    int identifierIndex = -1 ;
    // Each pass searches from one past the previous match; since ConvertReference moves
    // identifierIndex past any inserted prefix, the same occurrence is not found and rewritten
    // twice.
    while ((identifierIndex = StringFunctions.IndexOfWord (statement, Identifier, identifierIndex + 1, false, true)) > -1)
        {
        // The check runs once per occurrence, so a cancel leaves the statement partly converted.
        if (App.CancelRequested)
            {
            return ;
            }
        string qualifier ;
        int qualifierIndex, identifierEnd ;
        if (ReferenceFinder.FindQualifiedReference (statement, Identifier, identifierIndex, scope, IsStatic, OwnerClassName, 
                                                    OwnerNamespace, OwnerScope, out qualifier, currentScope, out qualifierIndex, 
                                                    out identifierEnd, isInFunctionBody, CodeOrigin.UserCode, false))
            {
            ConvertReference (ref statement, qualifier, pointerOperatorsOnly, lines, ref lineIndex, output, ref qualifierIndex, 
                                                            ref identifierIndex, ref identifierEnd, isInFunctionBody, options) ;
            }
        }
    // Type and member-access conversions run after every direct occurrence, so they see the
    // qualified text.
    TypeInfo.ConvertTypeReferences (ref statement, this, scope, isInFunctionBody, currentScope) ;
    if (TypeInfo.HasMemberAccessConversions && ! pointerOperatorsOnly)
        {
        ConvertMemberAccessReferences (ref statement, scope, currentScope, isInFunctionBody, lines, ref lineIndex) ;
        }
    }

//----------------------------------------------------------------------------------------
//                                ConvertMemberAccessReferences
//----------------------------------------------------------------------------------------

private void ConvertMemberAccessReferences (ref string statement, ReferenceScope scope, string currentScope, bool isInFunctionBody, 
                                                                                        List <string> lines, ref int lineIndex)
    {
    int identifierIndex = -1 ;
    while ((identifierIndex = StringFunctions.IndexOfWord (statement, Identifier, identifierIndex + 1, false, true)) > -1)
        {
        if (App.CancelRequested)
            {
            return ;
            }
        string qualifier, memberName ;
        int referenceStart, referenceEnd ;
        if (ReferenceFinder.FindMemberAccessReference (statement, Identifier, identifierIndex, scope, false, OwnerClassName, 
                                                       OwnerNamespace, OwnerScope, out qualifier, out memberName, currentScope, 
                                                       out referenceStart, out referenceEnd, 
                                                       new ReferenceOptions (true, false, false, true, -1, -1, false, false), 
                                                       isInFunctionBody, CodeOrigin.UserCode, null, false, false))
            {
            int originalStart = referenceStart ;
            TypeInfo.ConvertReference (ref statement, qualifier, false, true, lines, ref lineIndex, ref referenceStart, 
                                                                    ref referenceEnd, memberName, false, isInFunctionBody) ;
            // This keeps the loop position in step after text is inserted or removed before the
            // reference.
            identifierIndex += referenceStart - originalStart ;
            }
        }
    }

//----------------------------------------------------------------------------------------
//                                      ConvertReference
//----------------------------------------------------------------------------------------

private void ConvertReference (ref string statement, string qualifier, bool pointerOperatorsOnly, List <string> lines, 
                                    ref int lineIndex, StringBuilder output, ref int qualifierIndex, ref int identifierIndex, 
                                        ref int identifierEnd, bool isInFunctionBody, SC_ClassConverter.Options options)
    {
    if (options.QualifyStaticMembers)
        {
        if (qualifier.Length == 0)
            {
            // With no written qualifier, a static member is prefixed with its class name inside
            // nested types, nested output scopes or lambdas, and a member of Globals is prefixed
            // when QualifyGlobals is set. For example, "count" in a lambda becomes "Owner.count".
            if (IsStatic && (ConversionState.Instance.NestedTypeDepth > 0 || Output.IsInsideNestedScope (output)) || 
                (IsStatic && ConversionState.Instance.LambdaDepth > 0 || options.QualifyGlobals && OwnerClassName == "Globals"))
                {
                qualifier = OwnerClassName ;
                string prefix = OwnerClassName + "." ;
                statement = statement.Insert (identifierIndex, prefix) ;
                identifierIndex = identifierIndex + prefix.Length ;
                identifierEnd = identifierEnd + prefix.Length ;
                }
            }
        else if (IsStatic && OwnerClassName.Length > qualifier.Length && 
                 StringFunctions.EndsWithToken (OwnerClassName, -1, qualifier, false, false, true) && 
                 ConversionState.Instance.NestedTypeDepth == 0 && ConversionState.Instance.LambdaDepth > 0)
            {
            statement = StringFunctions.ReplaceAt (statement, qualifierIndex, qualifier.Length, OwnerClassName) ;
            identifierIndex = identifierIndex + (OwnerClassName.Length - qualifier.Length) ;
            identifierEnd = identifierEnd + (OwnerClassName.Length - qualifier.Length) ;
            qualifier = OwnerClassName ;
            }
        }
    int originalQualifierIndex = qualifierIndex ;
    TypeInfo.ConvertReference (ref statement, qualifier, IsStatic, false, lines, ref lineIndex, ref qualifierIndex, ref identifierEnd, 
                                                                                        "", pointerOperatorsOnly, isInFunctionBody) ;
    // This keeps identifierIndex relative to the text after any change that TypeInfo makes to the
    // qualifier.
    identifierIndex = identifierIndex + (qualifierIndex - originalQualifierIndex) ;
    // In pointer-operators-only mode no renaming or self prefix is applied.
    if (pointerOperatorsOnly)
        {
        return ;
        }
    if (ConvertStaticMethodCallOnInstance (ref statement, identifierIndex, identifierEnd))
        {
        return ;
        }
    // The renaming below is applied only if the identifier is still at identifierIndex after this
    // adjustment.
    TypeInfo.AdjustReference (ref statement, Identifier, identifierIndex, identifierEnd) ;
    if (Identifier != "this" && Identifier != "base" && identifierIndex < statement.Length && 
        StringFunctions.MatchesAt (statement, identifierIndex, Identifier, false, true, true))
        {
        string prefix = "" ;
        // A replacement name is swapped in first, and self is then inserted in front of it, so the
        // result is "self.newName".
        if (ReplacementName.Length > 0)
            {
            if (IsInstanceField && qualifier.Length == 0 && ! IsStatic && ! SuppressSelfQualifier)
                {
                prefix = Constants.SELF_KEYWORD ;
                }
            statement = StringFunctions.ReplaceAt (statement, identifierIndex, Identifier.Length, ReplacementName) ;
            }
        else if (IsInstanceField && qualifier.Length == 0 && ! IsStatic && ! SuppressSelfQualifier)
            {
            prefix = Constants.SELF_KEYWORD ;
            }
        if (prefix.Length > 0)
            {
            statement = statement.Insert (identifierIndex, prefix + ".") ;
            // Advancing past "self." keeps the caller's search from matching the same identifier
            // again.
            identifierIndex = identifierIndex + (prefix + ".").Length ;
            }
        }
    }

//----------------------------------------------------------------------------------------
//                              ConvertStaticMethodCallOnInstance
//----------------------------------------------------------------------------------------

private bool ConvertStaticMethodCallOnInstance (ref string statement, int identifierIndex, int identifierEnd)
    {
    // A call through an instance to a static method, such as "obj.f(x)", has its variable name
    // replaced by the type name, giving "T.f(x)". The lookup uses the full call text, including
    // the arguments.
    if (! IsStatic && identifierEnd < statement.Length && StringFunctions.MatchesAt (statement, identifierEnd, '.', true))
        {
        string memberName = Identifiers.GetIdentifierAt (statement, identifierEnd + 1) ;
        if (memberName.Length > 0)
            {
            int memberIndex = TextFunctions.IndexOfOrdinal (statement, memberName, identifierEnd + 1) ;
            if (StringFunctions.NextNonSpaceChar (statement, memberIndex + memberName.Length) == '(')
                {
                int openParenIndex = statement.IndexOf ('(', memberIndex + memberName.Length) ;
                int closeParenIndex = Brackets.MatchingCloseParen (statement, openParenIndex) ;
                if (closeParenIndex > -1)
                    {
                    string memberCall = statement.Substring (memberIndex, 1 + closeParenIndex - memberIndex) ;
                    SC_MemberDeclaration member = SymbolTable.Instance.FindMember (TypeInfo.Name + "." + memberCall, true) ;
                    if (member != null && member.IsStatic)
                        {
                        statement = StringFunctions.ReplaceAt (statement, identifierIndex, Identifier.Length, TypeInfo.Name) ;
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
    // Only the first parameter that equals the variable's type name is applied, and only when the
    // parameter and argument lists have the same length.
    if (templateParameters != null && templateArguments != null && templateParameters.Count == templateArguments.Count)
        {
        for (int index = 0 ; index < templateParameters.Count ; index ++)
            {
            if (TypeInfo.Name == templateParameters [index])
                {
                string typeName, arrayDimensions, initializer ;
                TypeParser.SplitType (templateArguments [index], out typeName, out arrayDimensions, out initializer) ;
                // The new type info drops the pointer, reference, array, nullable and modifier
                // settings of the old type and keeps only what SplitType returns.
                TypeInfo = new SC_TypeInfo (typeName, false, false, SymbolTable.Instance.GetDeclarationKind (typeName), false, 
                                                                        arrayDimensions, initializer, new TypeModifiers (), false) ;
                return ;
                }
            }
        }
    }
    }

}
