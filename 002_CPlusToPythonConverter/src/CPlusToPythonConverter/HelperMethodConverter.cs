using System;

namespace CPlusToPythonConverter
{
    internal static class HelperMethodConverter
    {
        /// <summary>
        /// Returns the Python literal used as a default for a C++ return type. Integral types are
        /// handled before the switch, so they give "0".
        /// </summary>
        public static string getDefaultValue(string returnType)
        {
            DataType type = DataTypeUtility.getDataType(returnType);

            if (DataTypeUtility.isIntegralType(type))
            {
                return "0";
            }

            switch (type)
            {
                case DataType.String:
                case DataType.Object:
                    return "None";
                case DataType.Boolean:
                    return "False";
                case DataType.Double:
                case DataType.Float:
                    // Floating types also give "0", not "0.0".
                    return "0";
                case DataType.Char:
                    return "'\\0'";
            }

            // A known class or struct name also gives "0"; any type not recognized here gives
            // None.
            if (ConversionData.Instance.isClassOrStructName(returnType))
            {
                return "0";
            }
            else
            {
                return "None";  // unknown
            }
        }

        /// <summary>
        /// Classifies the text before a brace: braceBlockIsMethod stays true only for the listed
        /// keywords or a lone brace, and each flag says what kind of declaration the block may
        /// contain.
        /// </summary>
        public static void determineMethodBraceBlockType(string line, out bool braceBlockIsMethod, out bool blockCanContainMethodProperty, out bool blockCanContainLocalEnum, out bool blockCanContainProperty, out bool blockCanContainLocalStruct, out bool openBraceOnNextLine, out bool closeBlock)
        {
            // Trailing semicolons and spaces are removed so "};" matches as "}".
            string trimmedLine = line.TrimEnd(';', ' ').Trim();

            braceBlockIsMethod = true;  // changed to false if block type is undetermined
            openBraceOnNextLine = false;
            closeBlock = false;
            blockCanContainMethodProperty = false;
            blockCanContainLocalEnum = false;
            blockCanContainProperty = false;
            blockCanContainLocalStruct = false;

            if (trimmedLine == "{")
            {
                openBraceOnNextLine = true;
            }
            else if (trimmedLine == "}")
            {
                closeBlock = true;
            }
            else if (trimmedLine == KeyWord.EnumKeyword)
            {
                blockCanContainLocalEnum = true;
            }
            else if (trimmedLine == KeyWord.ElseKeyword)
            {
                // brace block does not contain property or local type, so no check required
            }
            else if (trimmedLine == KeyWord.ForKeyword)
            {
                blockCanContainMethodProperty = true;
            }
            else if (trimmedLine == KeyWord.UsingKeyword)
            {
                blockCanContainProperty = true;
            }
            else if (trimmedLine == KeyWord.DoKeyword)
            {
                // brace block does not contain property or local type, so no check required
            }
            else if (trimmedLine == KeyWord.StructKeyword)
            {
                blockCanContainLocalStruct = true;
            }
            else if (trimmedLine == KeyWord.TryKeyword)
            {
                // brace block does not contain property or local type, so no check required
            }
            else
            {
                braceBlockIsMethod = false;
            }
        }
    }
}
