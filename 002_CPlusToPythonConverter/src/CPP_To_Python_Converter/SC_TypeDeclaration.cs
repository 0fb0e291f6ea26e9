/*
 * Collects what the conversion passes learn about one C++ type declaration and hands it back to
 * later passes. Instance field lines are gathered one at a time and later spliced into an output
 * line list under a marker comment, and callers bump a reference count. For function-pointer
 * types, SetFunctionPointerInfo parses the declaration text into a member flag, a returns-void
 * flag and a comma-separated parameter name list. GetFunctionPointerInfo reports these values only
 * when Kind is FunctionPointerType. AddOperator classifies each operator declaration, sets flags
 * and stores an OperatorInfo list, which GetOperators returns together with three of those flags.
 */
using System ;
using System.Collections.Generic ;

namespace CPP_To_Python_Converter
{

//***************************************************************************************
//                                    SC_TypeDeclaration
//***************************************************************************************

internal class SC_TypeDeclaration : SC_Declaration
    {

//----------------------------------------------------------------------------------------
//                                     Private Variables
//----------------------------------------------------------------------------------------

    private List <OperatorInfo> overloadedOperators ;
    /// <summary>
    /// Set only by AddOperator, when an operator of kind OpLessThan is recorded.
    /// </summary>
    private bool hasLessThanOperator ;
    /// <summary>
    /// These three fields are filled by SetFunctionPointerInfo and read back only through
    /// GetFunctionPointerInfo, which ignores them unless Kind is FunctionPointerType.
    /// </summary>
    private bool functionPointerIsMember ;
    private bool functionPointerReturnsVoid ;
    private string functionPointerParameterList = "" ;

//----------------------------------------------------------------------------------------
//                                         Properties
//----------------------------------------------------------------------------------------

public int ReferenceCount { get ; private set ; }

public List <string> InstanceFields { get ; private set ; } = new List <string> () ;

public bool HasInstanceFields { get { return InstanceFields.Count > 0 ; } }

public bool HasLessThanOperator { get { return hasLessThanOperator ; } }

//----------------------------------------------------------------------------------------
//                                        Constructor
//----------------------------------------------------------------------------------------

public SC_TypeDeclaration (string name, string fullName, AccessLevel access, DeclarationKind kind, 
                                                            List <TypeParameter> typeParameters, List <string> baseTypes) 
        : base (name, fullName, access, baseTypes, kind, typeParameters)
    {
    }

//----------------------------------------------------------------------------------------
//                                      AddInstanceField
//----------------------------------------------------------------------------------------

public void AddInstanceField (string instanceField)
    {
    // Nothing is de-duplicated, so each call adds one line and the lines keep their call order.
    InstanceFields.Add (instanceField) ;
    }

//----------------------------------------------------------------------------------------
//                                    InsertInstanceFields
//----------------------------------------------------------------------------------------

public void InsertInstanceFields (List <string> lines, ref int lineIndex, string indent)
    {
    // Incrementing before each insert places the block after the line at lineIndex and leaves
    // lineIndex on the last inserted line. For example, starting at 5 with two fields, the header
    // goes to 6, the fields to 7 and 8, the blank line to 9, and lineIndex ends at 9. With no
    // fields, the header and blank line are still inserted.
    lineIndex = lineIndex + 1 ;
    lines.Insert (lineIndex, indent + "//instance fields found by C++ to Python Converter:") ;
    foreach (string instanceField in InstanceFields)
        {
        lineIndex = lineIndex + 1 ;
        lines.Insert (lineIndex, indent + instanceField) ;
        }
    lineIndex = lineIndex + 1 ;
    lines.Insert (lineIndex, "") ;
    }

//----------------------------------------------------------------------------------------
//                                   IncrementReferenceCount
//----------------------------------------------------------------------------------------

public void IncrementReferenceCount ()
    {
    ReferenceCount ++ ;
    }

//----------------------------------------------------------------------------------------
//                                   SetFunctionPointerInfo
//----------------------------------------------------------------------------------------

public void SetFunctionPointerInfo (string declaration, bool isMemberFunctionPointer)
    {
    // The member flag is only ever set and never cleared, so a later call passing false leaves an
    // earlier true in place.
    if (isMemberFunctionPointer)
        {
        functionPointerIsMember = true ;
        }
    // Only the return type before the first '(' counts, and a void pointer is a returned value.
    string returnPart = declaration.IndexOf ('(') > -1 ? declaration.Substring (0, declaration.IndexOf ('(')) : declaration ;
    int voidIndex = StringFunctions.IndexOfToken (returnPart, Constants.VOID_KEYWORD, 0, true) ;
    // For "void (*f)(int)" the return part is "void ", which gives true. For "void* (*f)(int)" a
    // '*' follows the void, which gives false.
    functionPointerReturnsVoid = voidIndex > -1 && returnPart.IndexOf ('*', voidIndex) == -1 ;
    // The parameter list is taken from the last parenthesized group. If no matching '(' is found,
    // the previously stored parameter list is kept.
    int closeParenIndex = declaration.LastIndexOf (')') ;
    int openParenIndex = Brackets.MatchingOpenParen (declaration, closeParenIndex) ;
    if (openParenIndex > -1)
        {
        string parameters = Brackets.TextBetween (declaration, openParenIndex, closeParenIndex) ;
        string parameterList = "" ;
        if (parameters.Length > 0)
            {
            // Splitting only on top-level commas keeps commas inside template arguments or nested
            // parentheses within one parameter.
            string [] parameterDeclarations = StringFunctions.SplitTopLevel (parameters, ',', false) ;
            int unnamedCount = 0 ;
            for (int index = 0 ; index < parameterDeclarations.Length ; index ++)
                {
                if (index > 0)
                    {
                    parameterList += ", " ;
                    }
                // An array suffix is cut off at the first '[', so "int a[10]" is handled as "int
                // a".
                if (StringFunctions.EndsWithToken (parameterDeclarations [index], -1, ']', true))
                    {
                    int bracketIndex = parameterDeclarations [index].IndexOf ('[') ;
                    if (bracketIndex > -1)
                        {
                        parameterDeclarations [index] = parameterDeclarations [index].Substring (0, bracketIndex) ;
                        }
                    }
                // Trailing '*', '&' and spaces are removed, so "int *" becomes "int", and a single
                // remaining word means the parameter has no name.
                string parameterType = parameterDeclarations [index].TrimStart ().TrimEnd ('*', '&', ' ') ;
                // Unnamed parameters get generated names numbered only among themselves. For
                // example, "(int, char * name, double)" yields "p1, name, p2". A "..." parameter
                // is not numbered and goes to GetParameterName instead.
                if (parameterType.IndexOf (' ') == -1 || TextFunctions.EndsWithChar (parameterType, '>'))
                    {
                    if (parameterType != "...")
                        {
                        unnamedCount ++ ;
                        parameterList = parameterList + "p" + unnamedCount.ToString () ;
                        continue ;
                        }
                    }
                string parameterName = Identifiers.GetParameterName (parameterDeclarations [index].Trim (), -1) ;
                parameterList += parameterName ;
                }
            }
        // Empty parentheses store an empty list.
        functionPointerParameterList = parameterList ;
        }
    }

//----------------------------------------------------------------------------------------
//                                        AddOperator
//----------------------------------------------------------------------------------------

public void AddOperator (string operatorDeclaration)
    {
    OperatorKind kind = OperatorMapping.GetOperatorKind (operatorDeclaration) ;
    // Among unconverted operators, only an assignment is recorded, as a flag. Any other
    // unconverted operator is dropped without being stored.
    if (kind == OperatorKind.OpNotConverted)
        {
        if (TextFunctions.IndexOfOrdinal (operatorDeclaration, "operator =") > -1)
            {
            HasUnconvertedAssignment = true ;
            return ;
            }
        }
    else
        {
        if (kind == OperatorKind.OpFunctorMethod)
            {
            IsFunctor = true ;
            }
        else if (kind == OperatorKind.OpLogicalNot)
            {
            OverloadsLogicalNot = true ;
            }
        else if (kind == OperatorKind.OpIndirection)
            {
            OverloadsIndirection = true ;
            // Overloading indirection or dereference also turns on pointer support in the shared
            // SymbolTable instance.
            SymbolTable.Instance.RequirePointerSupport () ;
            }
        else if (kind == OperatorKind.OpDereference)
            {
            OverloadsDereference = true ;
            SymbolTable.Instance.RequirePointerSupport () ;
            }
        OperatorInfo operatorInfo ;
        // An explicit cast is stored by its target type text, the operator text after the operator
        // keyword. If the text does not start with that keyword, nothing is stored.
        if (kind == OperatorKind.OpExplicitCast)
            {
            string operatorText = DeclarationHelper.GetOperatorText (operatorDeclaration) ;
            if (TextFunctions.StartsWithOrdinal (operatorText, Constants.OPERATOR_KEYWORD))
                {
                operatorInfo = new OperatorInfo (operatorText.Substring (Constants.OPERATOR_KEYWORD.Length).TrimStart ()) ;
                }
            else
                {
                return ;
                }
            }
        else
            {
            operatorInfo = new OperatorInfo (kind) ;
            }
        // The list is created only when the first converted operator is added, so GetOperators
        // returns null for a type without one.
        if (overloadedOperators == null)
            {
            overloadedOperators = new List <OperatorInfo> () ;
            }
        overloadedOperators.Add (operatorInfo) ;
        if (kind == OperatorKind.OpLessThan)
            {
            hasLessThanOperator = true ;
            }
        }
    }

//----------------------------------------------------------------------------------------
//                                   GetFunctionPointerInfo
//----------------------------------------------------------------------------------------

public void GetFunctionPointerInfo (out bool isMemberFunctionPointer, out bool returnsVoid, out string parameterList)
    {
    // Any other kind gets false, false and an empty list, whatever SetFunctionPointerInfo stored
    // earlier.
    if (Kind == DeclarationKind.FunctionPointerType)
        {
        isMemberFunctionPointer = functionPointerIsMember ;
        returnsVoid = functionPointerReturnsVoid ;
        parameterList = functionPointerParameterList ;
        return ;
        }
    isMemberFunctionPointer = false ;
    returnsVoid = false ;
    parameterList = "" ;
    }

//----------------------------------------------------------------------------------------
//                                        GetOperators
//----------------------------------------------------------------------------------------

public List <OperatorInfo> GetOperators (out bool overloadsLogicalNot, out bool overloadsIndirection, out bool overloadsDereference)
    {
    overloadsLogicalNot = OverloadsLogicalNot ;
    overloadsIndirection = OverloadsIndirection ;
    overloadsDereference = OverloadsDereference ;
    // Returns the stored list itself, not a copy, or null when no operator was added.
    return overloadedOperators ;
    }
    }

}
