/*
 * Records details gathered for one C++ type during conversion: instance field lines, a counter,
 * operator declarations and function-pointer signature details. InsertInstanceFields splices the
 * fields collected by AddInstanceField into an output line list and advances the caller's index
 * past them. AddOperator classifies a declaration, sets inherited flags, and adds an entry to a
 * list that GetOperators returns along with three of those flags. SetFunctionPointerDetails builds
 * a parameter list, and GetFunctionPointerDetails hands it back only when the type kind is
 * FunctionPointerType.
 */
using System.Collections.Generic;
using CPlusToPythonConverter;

class TypeDeclarationInfo : _g2463
{
    /// <summary>
    /// Created only when the first recordable operator is added, so it stays null for a type that
    /// has none.
    /// </summary>
    private List<_g3478> operators;
    public int Counter {get; private set;}
    /// <summary>
    /// Set only when an OpLessThan operator is added, and never cleared.
    /// </summary>
    private bool hasLessThanOperator;
    private bool functionPointerFlag;
    private bool functionPointerHasKeyword;
    /// <summary>
    /// Comma-separated parameter text built by SetFunctionPointerDetails; it keeps its previous
    /// value when no opening parenthesis is found.
    /// </summary>
    private string functionPointerParameters = "";

    public List<string> InstanceFields {get; private set;} = new List<string>();

    public TypeDeclarationInfo(string name, string qualifier, _g187 accessKind, _g573 typeKind, List<_g323> members, List<string> baseNames) : base(name, qualifier, accessKind , baseNames, typeKind, members)
	{
    }

    public void AddInstanceField(string field)
    {
        InstanceFields.Add(field);
    }

    public bool HasInstanceFields
    {
        get
        {
            return InstanceFields.Count > 0;
        }
    }

    /// <summary>
    /// lineIndex is incremented before each insert, so the block goes in after the line at the
    /// incoming index: a header comment, one indented line per field, then a blank line. For two
    /// fields and an incoming index of 5, lines go in at 6, 7, 8 and 9, and lineIndex ends at 9, on
    /// the blank line.
    /// </summary>
    public void InsertInstanceFields(List<string> lines, ref int lineIndex, string indent)
    {
        lineIndex++;
        lines.Insert(lineIndex, "//instance fields found by C++ to Python Converter:");

        foreach (string field in InstanceFields)
        {
            lineIndex++;
            lines.Insert(lineIndex, indent + field);
        }

        lineIndex++;
        lines.Insert(lineIndex, "");
    }

    public void IncrementCounter()
    {
        Counter++;
    }

    public void SetFunctionPointerDetails(string declaration, bool flag)
    {
        // The flag only ever turns on, so a later call with false keeps an earlier true.
        if (flag == true)
            functionPointerFlag = true;

        functionPointerHasKeyword = _g2564._g2610(declaration, _g1079.Copyright_LorriVik_g1156, 0, true) > -1;

        // The last ')' is taken as the end of the parameter list, so a trailing parameter list
        // wins over any earlier parentheses.
        int closeIndex = declaration.LastIndexOf(')');
        int openIndex = _g139._g152(declaration, closeIndex);

        if (openIndex > -1)
        {
            string parameterText = _g139._g145(declaration, openIndex, closeIndex);

            string parameters = "";

            if (parameterText.Length > 0)
            {
                string[] parameterParts = _g2564._g2608(parameterText, ',', false);
                int unnamedCount = 0;

                for (int i = 0; i < parameterParts.Length; i++)
                {
                    if (i > 0)
                        parameters += ", ";

                    // For a part that passes the ']' test, everything from the first '[' is cut,
                    // so a declarator like "int a[10]" becomes "int a".
                    if (_g2564._g2588(parameterParts[i], -1, ']', true))
                    {
                        int bracketIndex = parameterParts[i].IndexOf('[');

                        if (bracketIndex > -1)
                            parameterParts[i] = parameterParts[i].Substring(0, bracketIndex);
                    }

                    // Trailing '*', '&' and spaces are stripped so that "char *" becomes "char",
                    // and the no-space test below can spot a parameter given only as a type.
                    string trimmedPart = parameterParts[i].TrimStart().TrimEnd('*', '&', ' ');

                    // A part with no space, or one that passes the '>' test, gets a generated
                    // name; "..." is excluded. The counter counts only these parts, so "(int,
                    // double)" yields "p1, p2". Every other part is passed, trimmed, to a helper.
                    if ((trimmedPart.IndexOf(' ') == -1 || Copyright_LorriVik_g2531._g2534(trimmedPart, '>')) && trimmedPart != "...")
                    {
                        unnamedCount++;
                        parameters += "p" + unnamedCount;
                    }
                    else
                        parameters += _g2042._g2048(parameterParts[i].Trim(), -1);
                }
            }

            functionPointerParameters = parameters;
        }
    }

    public void AddOperator(string declaration)
    {
        // An unconvertible declaration only sets a flag when it contains "operator =", and adds
        // nothing to the list.
        _g3477 operatorKind = Copyright_LorriVik_g3471._g3472(declaration);

        if (operatorKind == _g3477.OpNotConverted)
        {
            if (Copyright_LorriVik_g2531._g2540(declaration, "operator =") > -1)
            {
                _g2479 = true;
                return;
            }
        }
        else
        {
            if (operatorKind == _g3477.OpFunctorMethod)
                _g2478 = true;
            else if (operatorKind == _g3477.OpLogicalNot)
                _g2475 = true;
            else if (operatorKind == _g3477.OpIndirection)
            {
                Copyright_LorriVik_g2476 = true;
                _g3663._g3540._g964();
            }
            else if (operatorKind == _g3477.OpDereference)
            {
                _g2477 = true;
                _g3663._g3540._g964();
            }

            string operatorName = Copyright_LorriVik_g3471.Copyright_LorriVik_g3476(operatorKind);

            _g3478 operatorInfo;

            // The cast text must pass the prefix check; otherwise the whole operator is dropped
            // before the list is touched. The stored text is the remainder after that prefix,
            // trimmed at the start.
            if (operatorKind == _g3477.OpExplicitCast)
            {
                string castText = _g575._g633(declaration);

                if (Copyright_LorriVik_g2531._g2535(castText, _g1079._g1124) == false)
                    return;

                operatorInfo = new _g3478(castText.Substring(_g1079._g1124.Length).TrimStart());
            }
            else
                operatorInfo = new _g3478(operatorKind, operatorName, false);

            if (operators == null)
                operators = new List<_g3478>();

            operators.Add(operatorInfo);

            if (operatorKind == _g3477.OpLessThan)
                hasLessThanOperator = true;
        }
    }

    public bool HasLessThanOperator
    {
        get
        {
            return hasLessThanOperator;
        }
    }

    public void GetFunctionPointerDetails(out bool flag, out bool hasKeyword, out string parameters)
    {
        // For any other type kind, the out values are false, false and "", even if details were
        // set earlier.
        if (_g2472 == _g573.FunctionPointerType)
        {
            flag = functionPointerFlag;
            hasKeyword = functionPointerHasKeyword;
            parameters = functionPointerParameters;

            return;
        }

        flag = false;
        hasKeyword = false;
        parameters = "";
    }

    /// <summary>
    /// The returned list is null when no operator was ever recorded.
    /// </summary>
    public List<_g3478> GetOperators(out bool hasLogicalNot, out bool hasIndirection, out bool hasDereference)
    {
        hasLogicalNot = _g2475;
        hasIndirection = Copyright_LorriVik_g2476;
        hasDereference = _g2477;

        return operators;
    }
}
