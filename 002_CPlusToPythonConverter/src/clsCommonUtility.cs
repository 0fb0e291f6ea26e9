using System;
using System.Collections.Generic;

internal static class clsCommonUtility
{
    /// <summary>
    /// Maps a type name to a Python type hint. Primitive names map directly. Other types are
    /// wrapped in Optional unless the outer-level-only option limits it. A non-empty typeSuffix
    /// adds a List layer. Imports are recorded only when context is non-null.
    /// </summary>
    internal static string CheckForNullableType(string typeArg, string argValue, string typeSuffix, clsMethods.ConversionContext context, bool isValueType = false)
    {
        bool nullableCheckOnly = true;
        var replacement = "";
        switch (typeArg)
        {
            case "String":
            case "str":
            case "char":
                replacement = "str";
                nullableCheckOnly = false;
                break;
            case "int": case "long": case "byte": case "short":
                replacement = "int";
                nullableCheckOnly = false;
                break;
            case "double": case "float":
                replacement = "float";
                nullableCheckOnly = false;
                break;
            case "bool":
                replacement = "bool";
                nullableCheckOnly = false;
                break;
            default:
                string typeArgsString = "";
                if (argValue.Length > 0)
                {
                    List<string> typeArgContents = TypeUtility.GetContentsWithinOutermostBrackets(argValue);
                    for (int typeArgIndex = 0; typeArgIndex < typeArgContents.Count; ++typeArgIndex)
                    {
                        if (typeArgIndex > 0)
                            typeArgsString += ", ";
                        string currTypeArgName, currTypeArgsString, currTypeNullSuffix;
                        CSharpUtilities.GetNameArgsAndNullableSuffix(typeArgContents[typeArgIndex], out currTypeArgName, out currTypeArgsString, out currTypeNullSuffix);
                        // Type arguments are converted as value types, so with the
                        // outer-level-only option they are not wrapped in Optional.
                        typeArgsString += CheckForNullableType(currTypeArgName, currTypeArgsString, currTypeNullSuffix, context, true);
                    }
                }

                if (typeArg == "list")
                {
                    replacement = "List";
                    nullableCheckOnly = false;
                    if (context != null)
                        context.TypingImports.AddList();
                }
                else if (typeArg == "dict")
                {
                    replacement = "Dict";
                    nullableCheckOnly = false;
                    if (context != null)
                        context.TypingImports.AddDict();
                }
                else if (typeArg == "optional" || typeArg == "std::optional")
                {
                    // The optional wrapper is replaced by its converted argument. The Optional
                    // test below then avoids wrapping it twice.
                    replacement = typeArgsString;
                    typeArgsString = "";
                }
                else
                {
                    clsStructOrClass possibleStructInfo = CodeDOM.NamedTypesFoundInCode.IsExtantType(typeArg, TypeUtility.IsGenericTypeToLeft(argValue));
                    if (possibleStructInfo != null && possibleStructInfo.TypeEnumIdentity == enumTypeIdentities.FunctionPointerType)
                    {
                        replacement = "Callable";
                        if (context != null)
                            context.TypingImports.AddCallable();
                    }
                    else
                    {
                        replacement = typeArg;
                    }
                }

                if (typeArgsString.Length > 0)
                    replacement = replacement + "[" + typeArgsString + "]";
                break;
        }

        if (nullableCheckOnly)
        {
            if (!isValueType || !Options.MiscOptions.OuterPythonTypeHintLevelOnly)
            {
                // With the outer-level-only option and a suffix, this inner wrap is skipped
                // because the List layer below adds Optional itself.
                if (typeSuffix.Length == 0 || !Options.MiscOptions.OuterPythonTypeHintLevelOnly)
                {
                    if (!clsBaseUtil.StartsWith(replacement, "Optional["))
                    {
                        replacement = "Optional[" + replacement + "]";
                        if (context != null)
                            context.TypingImports.AddOptional();
                    }
                }
            }
        }

        if (typeSuffix.Length > 0)
        {
            if (isValueType && Options.MiscOptions.OuterPythonTypeHintLevelOnly)
            {
                // With both conditions true, for example int with a suffix, the result is
                // "List[int]" and not "Optional[List[int]]".
                replacement = "List[" + replacement + "]";
            }
            else
            {
                replacement = "Optional[List[" + replacement + "]]";
                if (context != null)
                    context.TypingImports.AddOptional();
            }

            if (context != null)
                context.TypingImports.AddList();
        }

        return replacement;
    }
}
