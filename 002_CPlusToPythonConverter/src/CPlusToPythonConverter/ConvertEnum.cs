/*
 * Converts C++ enum declarations into Python Enum classes. convertEnumLine rewrites the header
 * line and pushes an enum block on the stack, and convertEnumBlock then handles each body line,
 * writing one "name = value" member for each comma-separated value. _lastEnumValue carries over
 * between calls, so a member with no explicit value is derived from the member before it, even
 * when that member was on an earlier line. resetClassVariables puts both fields back to their
 * starting values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CPlusToPythonConverter
{
    internal class ConvertEnum
    {
        // class variables

        string _className = "";
        /// <summary>
        /// Source text of the value given to the most recent member. Each implicit member is
        /// derived from it, starting from "-1".
        /// </summary>
        string _lastEnumValue = "-1";

        public void resetClassVariables()
        {
            _className = "";
            _lastEnumValue = "-1";
        }

        public void convertEnumLine(ref string line, FileConverter.CodeBlockStack blockStack)
        {
            // An anonymous enum yields an empty name here and gets a placeholder below.
            _className = GeneralUtility.getFirstUserDefinedWord(line);

            if (_className.Length == 0)
            {
                _className = "AnonymousEnum";
                // The placeholder is passed by ref, so the name used afterwards is whatever
                // ConversionData leaves in it.
                ConversionData.Instance.updateAnonymousEnumName(ref _className);
                ErrorLogger.logErrorWithStringMessage(ErrorCode.EnumsMustBeNamed_CPlusSource);
            }

            // example: "  enum DrawCommandIndices {" is converted to "  class DrawCommandIndices(Enum):"
            line = ParseUtility.getLeadingWhitespace(line) + "class " + _className + "(Enum):";

            // Records the enum block and its name on the stack for the body lines that follow.
            blockStack.Blocks.Push(new CodeBlockInfo(SectionBlockType.EnumBlock, _className));
        }

        public void convertEnumBlock(string line, FileConverter.CodeBlockStack blockStack, List<string> attributes, int memberAccessBlockStart, StringBuilder writer, string trailingComments, ref string blockTrailingComments, out bool handled)
        {
            handled = false;

            // Blank lines, a lone "{" and the closing "};" leave handled false, so the caller
            // deals with them.
            if (line.Trim().Length > 0 && line.Trim() != "{" && line.Trim() != "};")
            {
                string indentation = ParseUtility.getLeadingWhitespace(line);

                // Attributes are not converted. The error is logged once for the line, and its
                // values are still written.
                if (attributes != null && attributes.Count > 0)
                {
                    ErrorLogger.logErrorWithStringMessage(ErrorCode.Attributes_CPlusToPython);
                    ErrorLogger.logErrorWithPartialLine(writer);
                }

                // One source line may hold several members, e.g. "A, B = 4, C", and each is
                // written on its own output line.
                foreach (string enumValue in ParseUtility.splitDelimiterSeparatedValues(line, ',', false))
                {
                    string trimmedEnumValue = enumValue.Trim();

                    if (trimmedEnumValue.Length == 0)
                        continue;

                    // removeTempKeyword runs only when the value contains '['. Its trailing
                    // comments are discarded.
                    if (StringUtility.contains(trimmedEnumValue, '['))
                    {
                        string trailingTempBracketComments;
                        CodeCleanup.removeTempKeyword(ref trimmedEnumValue, out trailingTempBracketComments);
                    }

                    int assignmentOperator = trimmedEnumValue.IndexOf('=');

                    // An explicit value goes through expression conversion. The member is rebuilt
                    // only if conversion changed the text, and the '=' index is looked up again
                    // because the rebuild changes the spacing around it.
                    if (assignmentOperator > -1)
                    {
                        CodeCleanup.removePrefix_This(ref trimmedEnumValue);

                        string rightOfAssignmentOperator = trimmedEnumValue.Substring(assignmentOperator + 1);

                        string initialValue = rightOfAssignmentOperator;

                        Expressions.convertExpressionOrLambdaExpression(ref initialValue, false, blockStack.NearestClassName, _className);

                        if (initialValue != rightOfAssignmentOperator)
                        {
                            trimmedEnumValue = trimmedEnumValue.Substring(0, assignmentOperator).TrimEnd() + " = " + initialValue.TrimStart();
                        }

                        assignmentOperator = trimmedEnumValue.IndexOf('=');
                    }

                    // The line's trailing comment is written before every member taken from this
                    // line, not just the first.
                    if (trailingComments.Length > 0)
                        writer.Append("\r\n" + indentation + App.commentStartString + trailingComments);

                    string member;

                    // Worked example with _lastEnumValue "-1" and the line "A, B = 4, C": A gets
                    // the incremented form of "-1", B stores "4", and C gets the incremented form
                    // of "4".
                    if (assignmentOperator > -1)
                    {
                        _lastEnumValue = trimmedEnumValue.Substring(assignmentOperator + 1).TrimStart();
                        member = trimmedEnumValue.Substring(0, assignmentOperator).TrimEnd() + " = " + _lastEnumValue;
                    }
                    else
                    {
                        string nextEnumValue = CSharpToPythonPostProcessor.incrementIntegralConstantExpressionValue(_lastEnumValue);
                        member = trimmedEnumValue + " = " + nextEnumValue;
                        _lastEnumValue = nextEnumValue;
                    }

                    writer.Append("\r\n" + indentation + member);
                }

                // The block's trailing comment goes once, after the last member written, and is
                // cleared so later lines do not repeat it.
                if (blockTrailingComments.Length > 0)
                {
                    writer.Append(" " + App.commentStartString + blockTrailingComments);
                    blockTrailingComments = "";
                }

                handled = true;
            }
        }
    }
}
