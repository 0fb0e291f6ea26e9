/*
 * Turns C++ operator overload declarations into Python method definitions. identifyOperator
 * classifies a header line into an OperatorType by plain text tests. convertFunctionOperator uses
 * that type to replace the "operator X" text with a method name, then adds a self parameter,
 * prepends def, appends a colon and removes the opening brace. Two parallel tables supply the
 * names: getFunctionOperatorMethodName gives the method name for each type, and getOperatorString
 * gives the C++ token text to replace. A type missing from either table yields "". Explicit
 * conversion operators take their name from the return type, as "to" plus the capitalized type
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CPlusToPythonConverter
{
    internal static class ConvertFunction
    {
        public static OperatorType identifyOperator(string line)
        {
            // Checked first because this operator's own name contains parentheses, which would
            // confuse the parameter-list lookup below.
            if (line.Contains("operator ()"))
                return OperatorType.OpFunctorMethod;

            // Comma, new and delete are never converted.
            if (line.Contains("operator ,") || line.Contains("operator delete") || line.Contains("operator new"))
                return OperatorType.OpNotConverted;

            int indexOfOperator = TextTools.IndexOf(line, Keywords.Operator);
            // First '(' after the keyword, taken as the start of the parameter list. It is also
            // used by the parameter-count tests further down.
            int parenthesis = line.IndexOf('(', indexOfOperator);

            // Comparison and compound-assignment operators end in '=' right before the parameter
            // list, e.g. "bool operator ==(".
            if (LineTools.PreviousNonSpaceChar(line, parenthesis - 1) == '=')
            {
                // The last '=' before the parameter list. The character before it picks the
                // operator in the switch below.
                int indexOfEquals = line.LastIndexOf('=', parenthesis - 1);

                // "<<=" and ">>=" are tested before the switch, which would take them for "<="
                // and ">=".
                if (line.Substring(0, indexOfEquals).EndsWith("<<"))
                    return OperatorType.OpLeftShiftAssignment;

                if (line.Substring(0, indexOfEquals).EndsWith(">>"))
                    return OperatorType.OpRightShiftAssignment;

                // Examples: "operator ==" has '=' before the last '=' and gives OpEquality, and
                // "operator +=" has '+' and gives OpAdditionAssignment. A plain "operator =" has a
                // space there, matches no case and falls through to the tests after this if/else.
                switch (line[indexOfEquals - 1])
                {
                    case '=': return OperatorType.OpEquality;
                    case '!': return OperatorType.OpInequality;
                    case '>': return OperatorType.OpGreaterThanOrEqual;
                    case '<': return OperatorType.OpLessThanOrEqual;
                    case '+': return OperatorType.OpAdditionAssignment;
                    case '-': return OperatorType.OpSubtractionAssignment;
                    case '*': return OperatorType.OpMultiplyAssignment;
                    case '/': return OperatorType.OpDivisionAssignment;
                    case '|': return OperatorType.OpBitWiseOrAssignment;
                    case '&': return OperatorType.OpBitwiseAndAssignment;
                    case '^': return OperatorType.OpExclusiveOrAssignment;
                    case '%': return OperatorType.OpModulusAssignment;
                }
            }
            else
            {
                // Order matters: "&&", "||", "<<", "<=>" and ">>" are tested before their
                // one-character prefixes, and "->", "++" and "--" are caught here before the "+"
                // and "-" tests below.
                if (line.Contains("operator &&"))
                    return OperatorType.OpLogicalAnd;
                if (line.Contains("operator ||"))
                    return OperatorType.OpLogicalOr;
                if (line.Contains("operator ->"))
                    return OperatorType.OpDereference;
                if (line.Contains("operator !"))
                    return OperatorType.OpLogicalNot;
                if (line.Contains("operator ~"))
                    return OperatorType.OpOnesComplement;
                if (line.Contains("operator ++"))
                    return OperatorType.OpIncrement;
                if (line.Contains("operator --"))
                    return OperatorType.OpDecrement;
                if (line.Contains("operator %"))
                    return OperatorType.OpModulus;
                if (line.Contains("operator &"))
                    return OperatorType.OpBitwiseAnd;
                if (line.Contains("operator |"))
                    return OperatorType.OpBitwiseOr;
                if (line.Contains("operator ^"))
                    return OperatorType.OpExclusiveOr;
                if (line.Contains("operator /"))
                    return OperatorType.OpDivision;
                if (line.Contains("operator <<"))
                    return OperatorType.OpLeftShift;
                if (line.Contains("operator <=>"))
                    return OperatorType.OpNotConverted;
                if (line.Contains("operator <"))
                    return OperatorType.OpLessThan;
                if (line.Contains("operator >>"))
                    return OperatorType.OpRightShift;
                if (line.Contains("operator >"))
                    return OperatorType.OpGreaterThan;
            }

            // unary or binary: decided by the number of parameters
            if (TextTools.IndexOf(line, "operator *") > -1)
            {
                string parameters = Parentheses.Inner(line, parenthesis).Trim();

                if (parameters.Length == 0)
                    return OperatorType.OpIndirection;

                if (LineTools.SplitOutsideBrackets(parameters, ',', false).Length == 1)
                    return OperatorType.OpMultiply;
            }

            if (TextTools.IndexOf(line, "operator +") > -1)
            {
                string parameters = Parentheses.Inner(line, parenthesis).Trim();

                if (parameters.Length == 0)
                    return OperatorType.OpUnaryPlus;

                if (LineTools.SplitOutsideBrackets(parameters, ',', false).Length == 1)
                    return OperatorType.OpAddition;
            }

            if (TextTools.IndexOf(line, "operator -") > -1)
            {
                string parameters = Parentheses.Inner(line, parenthesis).Trim();

                if (parameters.Length == 0)
                    return OperatorType.OpUnaryNegation;

                if (LineTools.SplitOutsideBrackets(parameters, ',', false).Length == 1)
                    return OperatorType.OpSubtraction;
            }

            // Conversion operators have no symbol and are recognized only by the word "explicit".
            // A conversion operator without it ends as OpNotConverted.
            if (LineTools.IndexOfWord(line, "explicit", 0, true) > -1)
                return OperatorType.OpExplicitCast;

            return OperatorType.OpNotConverted;
        }

        /// <summary>
        /// Turns an operator declaration into a Python def with a named method and a leading self
        /// parameter, and moves the opening brace off the header line.
        /// </summary>
        public static void convertFunctionOperator(ref string line, List<string> lines, int lineIndex)
        {
            OperatorType oper = identifyOperator(line);

            // Unconverted operators keep their original text. No def is added and the brace stays.
            if (oper == OperatorType.OpNotConverted)
                return;

            int parenthesis;

            // Convert operator into applicable method name
            // This will allow us to create a 1-for-1 mapping between C++ and all other languages
            // Only applicable to lines being converted that contain the 'operator' keyword
            if (oper == OperatorType.OpExplicitCast)
            {
                // With "explicit " removed, the text from the keyword up to '(' can be replaced by
                // the return type and the method name.
                line = LineTools.ReplaceWords(line, "explicit ", "", false, true);

                int indexOfOperator = TextTools.IndexOf(line, "operator ");
                int indexOfAfterOperator = indexOfOperator + Keywords.Operator.Length + 1;

                parenthesis = line.IndexOf('(', indexOfAfterOperator);

                // Only a parameterless conversion operator is renamed. Otherwise the keyword text
                // stays, but self, def and the colon are still added below.
                if (Parentheses.Inner(line, parenthesis).Trim().Length == 0)
                {
                    string returnType = line.Substring(indexOfAfterOperator, parenthesis - indexOfAfterOperator);

                    string method = getFunctionOperatorMethodName(returnType);

                    line = LineTools.ReplaceAt(line, indexOfOperator, parenthesis - indexOfOperator, returnType + " " + method);
                }
            }
            else
            {
                string method = getFunctionOperatorMethodName(oper);

                // The final name is whatever OperatorConversion.PythonMethodName returns for this
                // operator and its generic name.
                method = OperatorConversion.PythonMethodName(oper, method);

                // Needs exactly one space between the keyword and the token, matching the tests in
                // identifyOperator. Every occurrence on the line is replaced.
                line = line.Replace("operator " + getOperatorString(oper), method);

                parenthesis = line.IndexOf('(');
            }

            // add the instance parameter
            if (parenthesis > -1)
            {
                // "()" becomes "(self)" and "(int x)" becomes "(self, int x)".
                if (LineTools.NextNonSpaceChar(line, parenthesis + 1) == ')')
                    line = line.Insert(parenthesis + 1, "self");
                else
                    line = line.Insert(parenthesis + 1, "self, ");
            }

            // def goes between the indent and the rest of the line. The return type and parameter
            // types are left in place here.
            line = LineTools.GetIndent(line) + "def " + line.TrimStart();

            // The colon goes at the very end, after any trailing qualifier such as const.
            line = line + ":";

            // Python opens the block with the colon, so the C++ opening brace is removed from the
            // lines being converted.
            ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
        }

        public static string getFunctionOperatorMethodName(OperatorType oper)
        {
            switch (oper)
            {
                case OperatorType.OpAddition: return "add";
                case OperatorType.OpSubtraction: return "subtract";
                case OperatorType.OpMultiply: return "multiply";
                case OperatorType.OpDivision: return "divide";
                case OperatorType.OpBitwiseAnd: return "bitwiseAnd";
                case OperatorType.OpBitwiseOr: return "bitwiseOr";
                case OperatorType.OpExclusiveOr: return "exclusiveOr";
                case OperatorType.OpDecrement: return "decrement";
                case OperatorType.OpIncrement: return "increment";
                case OperatorType.OpEquality: return "equalsTo";
                case OperatorType.OpInequality: return "notEqualsTo";
                case OperatorType.OpGreaterThan: return "greaterThan";
                case OperatorType.OpGreaterThanOrEqual: return "greaterThanOrEqualTo";
                case OperatorType.OpLessThan: return "lessThan";
                case OperatorType.OpLessThanOrEqual: return "lessThanOrEqualTo";
                case OperatorType.OpLeftShift: return "leftShift";
                case OperatorType.OpRightShift: return "rightShift";
                case OperatorType.OpLogicalAnd: return "logicalAnd";
                case OperatorType.OpLogicalOr: return "logicalOr";
                case OperatorType.OpLogicalNot: return "logicalNot";
                case OperatorType.OpModulus: return "modulus";
                case OperatorType.OpOnesComplement: return "onesComplement";
                case OperatorType.OpUnaryNegation: return "unaryNegation";
                case OperatorType.OpUnaryPlus: return "unaryPlus";
                case OperatorType.OpAdditionAssignment: return "addAssignment";
                case OperatorType.OpSubtractionAssignment: return "subtractAssignment";
                case OperatorType.OpMultiplyAssignment: return "multiplyAssignment";
                case OperatorType.OpDivisionAssignment: return "divideAssignment";
                case OperatorType.OpExclusiveOrAssignment: return "exclusiveOrAssignment";
                case OperatorType.OpModulusAssignment: return "modulusAssignment";
                case OperatorType.OpBitwiseAndAssignment: return "bitwiseAndAssignment";
                case OperatorType.OpBitWiseOrAssignment: return "bitwiseOrAssignment";
                case OperatorType.OpLeftShiftAssignment: return "leftShiftAssignment";
                case OperatorType.OpRightShiftAssignment: return "rightShiftAssignment";
                case OperatorType.OpIndirection: return "indirection";
                case OperatorType.OpDereference: return "dereference";
            }

            // OpFunctorMethod, OpExplicitCast and OpNotConverted have no entry and get "".
            return "";
        }

        /// <summary>
        /// Gives the exact C++ token that convertFunctionOperator replaces. Unary and binary forms
        /// share a token: "-" for negation and subtraction, "+" for unary plus and addition, "*"
        /// for indirection and multiply.
        /// </summary>
        public static string getOperatorString(OperatorType oper)
        {
            switch (oper)
            {
                case OperatorType.OpAddition: return "+";
                case OperatorType.OpBitwiseAnd: return "&";
                case OperatorType.OpBitwiseOr: return "|";
                case OperatorType.OpLogicalAnd: return "&&";
                case OperatorType.OpLogicalOr: return "||";
                case OperatorType.OpIndirection: return "*";
                case OperatorType.OpDereference: return "->";
                case OperatorType.OpAdditionAssignment: return "+=";
                case OperatorType.OpSubtractionAssignment: return "-=";
                case OperatorType.OpMultiplyAssignment: return "*=";
                case OperatorType.OpDivisionAssignment: return "/=";
                case OperatorType.OpExclusiveOrAssignment: return "^=";
                case OperatorType.OpModulusAssignment: return "%=";
                case OperatorType.OpBitwiseAndAssignment: return "&=";
                case OperatorType.OpBitWiseOrAssignment: return "|=";
                case OperatorType.OpLeftShiftAssignment: return "<<=";
                case OperatorType.OpRightShiftAssignment: return ">>=";
                case OperatorType.OpFunctorMethod: return "()";
                case OperatorType.OpDecrement: return "--";
                case OperatorType.OpDivision: return "/";
                case OperatorType.OpEquality: return "==";
                case OperatorType.OpExclusiveOr: return "^";
                case OperatorType.OpGreaterThan: return ">";
                case OperatorType.OpGreaterThanOrEqual: return ">=";
                case OperatorType.OpIncrement: return "++";
                case OperatorType.OpInequality: return "!=";
                case OperatorType.OpLeftShift: return "<<";
                case OperatorType.OpLessThan: return "<";
                case OperatorType.OpLessThanOrEqual: return "<=";
                case OperatorType.OpLogicalNot: return "!";
                case OperatorType.OpModulus: return "%";
                case OperatorType.OpMultiply: return "*";
                case OperatorType.OpOnesComplement: return "~";
                case OperatorType.OpRightShift: return ">>";
                case OperatorType.OpSubtraction: return "-";
                case OperatorType.OpUnaryNegation: return "-";
                case OperatorType.OpUnaryPlus: return "+";
            }

            // OpExplicitCast and OpNotConverted have no token, so their text is never replaced
            // through this table.
            return "";
        }

        public static string getFunctionOperatorMethodName(string returnType)
        {
            return "to" + capitalizedTypeName(returnType);
        }

        /// <summary>
        /// The type name as one capitalized word for a method name: "unsigned int" gives
        /// "UnsignedInt" and "std::string" gives "String".
        /// </summary>
        private static string capitalizedTypeName(string typeName)
        {
            string name = "";
            // "const " and "std::" are removed before splitting on runs of non-identifier
            // characters. "const unsigned long&" becomes "unsigned long&", splits into "unsigned",
            // "long" and an empty part, and gives "UnsignedLong".
            foreach (string part in System.Text.RegularExpressions.Regex.Split(typeName.Replace("std::", "").Replace("const ", ""), @"[^A-Za-z0-9_]+"))
            {
                if (part.Length > 0)
                    name += char.ToUpperInvariant(part[0]) + part.Substring(1);
            }
            return name;
        }
    }
}
