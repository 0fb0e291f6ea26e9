/*
 * Two independent helpers for converting C++ methods. getDefaultValue picks a Python literal for a
 * C++ return type, classifying the type through getDataType and isIntegralType.
 * determineMethodBraceBlockType compares a line with a few keywords and sets flags that tell the
 * caller what the following brace block may contain. Neither keeps any state between calls.
 */
using System;

namespace CPlusToPythonConverter
{
    internal static class HelperMethodConverter
    {
        public static string getDefaultValue(string returnType)
        {
            // Examples: "const unsigned int&" classifies as UnsignedInt and gives "0". "char*"
            // classifies as String and gives "None". "bool" gives "False".
            PrimitiveTypeKind type = getDataType(returnType);

            if (isIntegralType(type))
            {
                return "0";
            }

            switch (type)
            {
                // Every type that is not primitive classifies as Object and gets "None" here.
                case PrimitiveTypeKind.String:
                case PrimitiveTypeKind.Object:
                    return "None";
                case PrimitiveTypeKind.Boolean:
                    return "False";
                case PrimitiveTypeKind.Double:
                case PrimitiveTypeKind.Float:
                    return "0";
                case PrimitiveTypeKind.Char:
                    // The C# escape yields the Python literal '\0'.
                    return "'\\0'";
            }

            if (SourcePreparation.IsDeclaredType(returnType))
            {
                return "0";
            }
            else
            {
                return "None";  // unknown
            }
        }

        public static void determineMethodBraceBlockType(string line, out bool braceBlockIsMethod, out bool blockCanContainMethodProperty, out bool blockCanContainLocalEnum, out bool blockCanContainProperty, out bool blockCanContainLocalStruct, out bool openBraceOnNextLine, out bool closeBlock)
        {
            // Trailing semicolons and spaces are removed first, so "};" compares as "}".
            string trimmedLine = line.TrimEnd(';', ' ').Trim();

            // All out flags are given values before the comparisons, and at most one other flag is
            // turned on. The comparisons are exact, so a line such as "for (i = 0; i < n; i++)"
            // matches no keyword and takes the last branch.
            braceBlockIsMethod = true;  // changed to false if block type is undetermined
            openBraceOnNextLine = false;
            closeBlock = false;
            blockCanContainMethodProperty = false;
            blockCanContainLocalEnum = false;
            blockCanContainProperty = false;
            blockCanContainLocalStruct = false;

            // A lone brace still leaves braceBlockIsMethod true, as the keyword cases do.
            if (trimmedLine == "{")
            {
                openBraceOnNextLine = true;
            }
            else if (trimmedLine == "}")
            {
                closeBlock = true;
            }
            else if (trimmedLine == "enum")
            {
                blockCanContainLocalEnum = true;
            }
            else if (trimmedLine == "else")
            {
                // brace block does not contain property or local type, so no check required
            }
            else if (trimmedLine == "for")
            {
                blockCanContainMethodProperty = true;
            }
            else if (trimmedLine == "using")
            {
                blockCanContainProperty = true;
            }
            else if (trimmedLine == "do")
            {
                // brace block does not contain property or local type, so no check required
            }
            else if (trimmedLine == "struct")
            {
                blockCanContainLocalStruct = true;
            }
            else if (trimmedLine == "try")
            {
                // brace block does not contain property or local type, so no check required
            }
            else
            {
                // Any other text, including a method header, marks the block type as undetermined.
                braceBlockIsMethod = false;
            }
        }

        /// <summary>
        /// Classifies a C++ type name; qualifiers such as const, unsigned or std:: do not change the
        /// kind, and anything not primitive is Object.
        /// </summary>
        private static PrimitiveTypeKind getDataType(string typeName)
        {
            // Example: "const std::string&" becomes "std::string&", then "string&", and after the
            // '&' is trimmed, "string".
            string name = typeName.Replace("const ", "").Replace("std::", "").Trim().TrimEnd('&').Trim();
            // A pointer or array counts as a string only when its text starts with "char". "const
            // char*" is String, but "unsigned char*" and "int*" are Object.
            if (name.EndsWith("*") || name.EndsWith("]"))
            {
                return name.StartsWith("char") ? PrimitiveTypeKind.String : PrimitiveTypeKind.Object;
            }
            // Matching is exact on the stripped text. Other spellings, such as "long unsigned", or
            // extra inner spaces fall to Object.
            switch (name)
            {
                case "int":
                case "signed":
                case "signed int":
                case "size_t":
                case "ptrdiff_t":
                case "int32_t":
                    return PrimitiveTypeKind.Int;
                case "unsigned":
                case "unsigned int":
                case "uint32_t":
                    return PrimitiveTypeKind.UnsignedInt;
                case "long":
                case "long int":
                case "long long":
                case "long long int":
                case "int64_t":
                    return PrimitiveTypeKind.Long;
                case "unsigned long":
                case "unsigned long long":
                case "uint64_t":
                    return PrimitiveTypeKind.UnsignedLong;
                case "short":
                case "short int":
                case "int16_t":
                    return PrimitiveTypeKind.Short;
                case "unsigned short":
                case "uint16_t":
                    return PrimitiveTypeKind.UnsignedShort;
                case "unsigned char":
                case "uint8_t":
                    return PrimitiveTypeKind.Byte;
                case "signed char":
                case "int8_t":
                    return PrimitiveTypeKind.SByte;
                case "char":
                case "wchar_t":
                case "char16_t":
                case "char32_t":
                    return PrimitiveTypeKind.Char;
                case "bool":
                    return PrimitiveTypeKind.Boolean;
                case "float":
                    return PrimitiveTypeKind.Float;
                case "double":
                case "long double":
                    return PrimitiveTypeKind.Double;
                case "string":
                case "wstring":
                    return PrimitiveTypeKind.String;
            }
            return PrimitiveTypeKind.Object;
        }

        private static bool isIntegralType(PrimitiveTypeKind type)
        {
            // Char and Boolean are not integral here, so getDefaultValue gives them '\0' and False
            // instead of 0.
            switch (type)
            {
                case PrimitiveTypeKind.Int:
                case PrimitiveTypeKind.Long:
                case PrimitiveTypeKind.Short:
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.UnsignedInt:
                case PrimitiveTypeKind.UnsignedLong:
                case PrimitiveTypeKind.UnsignedShort:
                    return true;
            }
            return false;
        }
    }
}
