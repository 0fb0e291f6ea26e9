using System;
using System.Collections.Generic;

internal static class clsCommonUtility
{
    /// <summary>
    /// Names from Python's typing module that the type hints of this conversion use, for a
    /// "from typing import ..." line.
    /// </summary>
    public static readonly SortedSet<string> TypingImports = new SortedSet<string>();

    /// <summary>
    /// Forgets the typing names; run at the start of each conversion.
    /// </summary>
    public static void Reset()
    {
        TypingImports.Clear();
    }

    /// <summary>
    /// The comma-separated arguments inside the outermost angle brackets: "&lt;int, map&lt;K, V&gt;&gt;"
    /// gives "int" and "map&lt;K, V&gt;". Text without brackets is taken as the list itself.
    /// </summary>
    private static List<string> GetContentsWithinOutermostBrackets(string text)
    {
        List<string> arguments = new List<string>();
        string inner = text.Trim();
        int open = inner.IndexOf('<');
        int close = inner.LastIndexOf('>');
        if (open > -1 && close > open)
        {
            inner = inner.Substring(open + 1, close - open - 1);
        }
        foreach (string argument in LineTools.SplitOutsideBrackets(inner, ',', true))
        {
            if (argument.Trim().Length > 0)
            {
                arguments.Add(argument.Trim());
            }
        }
        return arguments;
    }

    /// <summary>
    /// Splits a type such as "std::vector&lt;int&gt;[]" or "int*" into its name ("std::vector",
    /// "int"), its template arguments ("&lt;int&gt;") and a suffix ("[]" or "*") that marks an
    /// array or pointer, which the hint shows as a list.
    /// </summary>
    private static void GetNameArgsAndNullableSuffix(string type, out string name, out string arguments, out string suffix)
    {
        string text = type.Trim();
        if (text.StartsWith("const "))
        {
            text = text.Substring("const ".Length).Trim();
        }
        suffix = "";
        while (text.EndsWith("[]") || text.EndsWith("*") || text.EndsWith("&"))
        {
            if (!text.EndsWith("&"))
            {
                suffix = (text.EndsWith("[]") ? "[]" : "*") + suffix;
            }
            text = text.EndsWith("[]") ? text.Substring(0, text.Length - 2).TrimEnd() : text.Substring(0, text.Length - 1).TrimEnd();
        }
        int open = text.IndexOf('<');
        if (open > -1 && text.EndsWith(">"))
        {
            name = text.Substring(0, open).Trim();
            arguments = text.Substring(open);
        }
        else
        {
            name = text;
            arguments = "";
        }
    }

    /// <summary>
    /// Maps a type name to a Python type hint. Primitive names map directly. Other types are
    /// wrapped in Optional unless the outer-level-only option limits it. A non-empty typeSuffix
    /// adds a List layer. The typing names used are recorded in TypingImports only when context is non-null.
    /// </summary>
    internal static string CheckForNullableType(string typeArg, string typeArguments, string typeSuffix, ConversionPasses.ConversionState context, bool isValueType = false)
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
                if (typeArguments.Length > 0)
                {
                    List<string> typeArgContents = GetContentsWithinOutermostBrackets(typeArguments);
                    for (int typeArgIndex = 0; typeArgIndex < typeArgContents.Count; ++typeArgIndex)
                    {
                        if (typeArgIndex > 0)
                            typeArgsString += ", ";
                        string currTypeArgName, currTypeArgsString, currTypeNullSuffix;
                        GetNameArgsAndNullableSuffix(typeArgContents[typeArgIndex], out currTypeArgName, out currTypeArgsString, out currTypeNullSuffix);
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
                        TypingImports.Add("List");
                }
                else if (typeArg == "dict")
                {
                    replacement = "Dict";
                    nullableCheckOnly = false;
                    if (context != null)
                        TypingImports.Add("Dict");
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
                    bool isFunctionPointerType = SourcePreparation.IsFunctionPointerType(typeArg);
                    if (isFunctionPointerType)
                    {
                        replacement = "Callable";
                        if (context != null)
                            TypingImports.Add("Callable");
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
                    if (!TextTools.StartsWith(replacement, "Optional["))
                    {
                        replacement = "Optional[" + replacement + "]";
                        if (context != null)
                            TypingImports.Add("Optional");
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
                    TypingImports.Add("Optional");
            }

            if (context != null)
                TypingImports.Add("List");
        }

        return replacement;
    }
}
