using System.Collections.Generic;
using System.Text;

/// <summary>
/// Collects free functions and variables into one generated GlobalMembers class per namespace, and
/// rewrites references so they go through that class.
/// </summary>
internal static class GlobalMembersClasses
{
    public const string GlobalMembersClassName = "GlobalMembers";

    private static readonly List<GlobalMember> members = new List<GlobalMember>();
    private static readonly Dictionary<string, StringBuilder> classesByNamespace = new Dictionary<string, StringBuilder>();

    public static void ClearClasses()
    {
        classesByNamespace.Clear();
    }

    public static void ClearMembers()
    {
        members.Clear();
    }

    public static void AddMember(string name, string namespaceName, bool isFunction, int minParameters, int maxParameters)
    {
        members.Add(new GlobalMember(name, namespaceName, isFunction, minParameters, maxParameters));
    }

    public static List<string> Namespaces
    {
        get
        {
            List<string> namespaces = new List<string>();
            foreach (string namespaceName in classesByNamespace.Keys)
            {
                namespaces.Add(namespaceName);
            }
            return namespaces;
        }
    }

    public static string GetAllClasses()
    {
        if (classesByNamespace.Count > 0)
        {
            string result = "";
            foreach (string namespaceName in classesByNamespace.Keys)
            {
                if (result.Length > 0)
                {
                    result += "\r\n\r\n";
                }
                result += GetClassText(namespaceName, true);
            }
            // Reading all classes consumes them. A second call returns an empty string until
            // builders are requested again.
            classesByNamespace.Clear();
            return result;
        }
        return "";
    }

    /// <summary>
    /// Creates the namespace's builder on first use. The empty string stands for the global
    /// namespace, and GetClassText emits no namespace wrapper for it.
    /// </summary>
    public static void GetBuilderForCurrentNamespace(ref StringBuilder builder)
    {
        string namespaceName = ConversionContext.Instance.CurrentNamespace;
        if (!classesByNamespace.ContainsKey(namespaceName))
        {
            classesByNamespace.Add(namespaceName, new StringBuilder());
        }
        builder = classesByNamespace[namespaceName];
    }

    /// <summary>
    /// Compares by reference, because two builders with equal text must still count as different.
    /// </summary>
    public static bool IsGlobalMembersBuilder(StringBuilder builder)
    {
        foreach (string namespaceName in classesByNamespace.Keys)
        {
            if (ReferenceEquals(classesByNamespace[namespaceName], builder))
            {
                return true;
            }
        }
        return false;
    }

    public static bool HasClasses
    {
        get
        {
            return classesByNamespace.Count > 0;
        }
    }

    public static void QualifyReferences(ref string line, string excludedName)
    {
        foreach (GlobalMember member in members)
        {
            member.Qualify(ref line, excludedName);
        }
    }

    /// <summary>
    /// Returns an empty string when the namespace has no builder or the target language is not
    /// handled. "partial" applies only to C# and VB; otherwise C# emits a static class.
    /// </summary>
    public static string GetClassText(string namespaceName, bool partial = false)
    {
        if (classesByNamespace.ContainsKey(namespaceName))
        {
            if (App.TargetIsCSharp)
            {
                if (namespaceName.Length > 0)
                {
                    return "namespace " + namespaceName + "\r\n{\r\n" + IndentSettings.OneLevel + (partial ? "public partial class " : "public static class ") + "GlobalMembers\r\n" + IndentSettings.OneLevel + "{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n" + IndentSettings.OneLevel + "}\r\n}";
                }
                return (partial ? "public partial class " : "public static class ") + "GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
            }
            if (App.TargetIsJava)
            {
                if (namespaceName.Length > 0)
                {
                    return "package " + namespaceName + ";\r\n\r\npublic class GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
                }
                // Java needs a package, so with notes enabled a placeholder package line is
                // emitted for the global namespace.
                if (App.InsertNotes)
                {
                    return "package <missing>;\r\n\r\npublic class GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
                }
                return "public class GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
            }
            if (App.TargetIsVB)
            {
                if (namespaceName.Length > 0)
                {
                    return "Namespace " + namespaceName + "\r\n" + IndentSettings.OneLevel + (partial ? "Public Partial Class " : "Public Class ") + "GlobalMembers\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n" + IndentSettings.OneLevel + "End Class\r\nEnd Namespace";
                }
                return (partial ? "Public Partial Class " : "Public Class ") + "GlobalMembers\r\n" + classesByNamespace[namespaceName].ToString() + "\r\nEnd Class";
            }
            if (App.TargetIsPython)
            {
                return "class GlobalMembers(object):\r\n" + classesByNamespace[namespaceName].ToString();
            }
            return "";
        }
        return "";
    }

    private class GlobalMember
    {
        private readonly string name;
        private readonly string namespaceName;
        private readonly bool isFunction;
        private readonly int minParameters;
        private readonly int maxParameters;

        public GlobalMember(string name, string namespaceName, bool isFunction, int minParameters, int maxParameters)
        {
            this.name = name;
            this.namespaceName = namespaceName;
            this.isFunction = isFunction;
            this.minParameters = minParameters;
            this.maxParameters = maxParameters;
        }

        /// <summary>
        /// Rewrites uses of this member on a line so they go through GlobalMembers. The member
        /// named excludedName is skipped, and any GlobalMembers qualification left for it is
        /// stripped again at the end.
        /// </summary>
        public void Qualify(ref string line, string excludedName)
        {
            if (name != excludedName)
            {
                // Unqualified references need no prefix only at namespace scope outside any class,
                // in the member's own namespace.
                bool sameScope = ConversionContext.Instance.GetCurrentClassName().Length == 0 && namespaceName == ConversionContext.Instance.CurrentNamespace;
                if (isFunction)
                {
                    int index = -1;
                    while ((index = StringHelper.IndexOfIdentifier(line, name, index + 1, false, true)) > -1)
                    {
                        if (App.CancelRequested)
                        {
                            return;
                        }
                        bool isQualified = IdentifierHelper.IsQualified(line, index);
                        int qualifierIndex;
                        if (isQualified)
                        {
                            // An already-qualified use is rewritten only when its qualifier is
                            // exactly this member's namespace. Uses in other namespaces are left
                            // alone.
                            if (namespaceName.Length == 0 || LineHelper.GetQualifier(line, index) != namespaceName)
                            {
                                continue;
                            }
                            qualifierIndex = StringSearch.LastIndexOf(line, namespaceName, index - 1);
                            if (qualifierIndex == -1)
                            {
                                return;
                            }
                        }
                        else
                        {
                            qualifierIndex = -1;
                        }

                        // A use without parentheses, such as a function pointer, always counts as
                        // a match. A call matches only when its argument count lies between
                        // minParameters and maxParameters, and empty parentheses need
                        // minParameters of 0.
                        bool argumentsMatch = false;
                        if (StringHelper.NextNonWhitespaceChar(line, index + name.Length) == '(')
                        {
                            int openParen = line.IndexOf('(', index + name.Length);
                            string arguments = ParenthesisHelper.GetContents(line, openParen);
                            if (arguments.Length == 0)
                            {
                                if (minParameters == 0)
                                {
                                    argumentsMatch = true;
                                }
                            }
                            else
                            {
                                string[] argumentList = StringHelper.SplitOutsideBrackets(arguments, ',', false);
                                if (argumentList.Length <= maxParameters && argumentList.Length >= minParameters)
                                {
                                    argumentsMatch = true;
                                }
                            }
                        }
                        else
                        {
                            argumentsMatch = true;
                        }

                        if (argumentsMatch)
                        {
                            if (isQualified)
                            {
                                line = StringHelper.ReplaceRange(line, qualifierIndex, index - qualifierIndex, namespaceName + ".GlobalMembers.");
                                // Moves index past the inserted text, so the next search does not
                                // find the same name again and loop forever.
                                index += GlobalMembersClassName.Length + 1;
                            }
                            else if (!sameScope)
                            {
                                if (namespaceName.Length == 0)
                                {
                                    line = line.Insert(index, "GlobalMembers.");
                                    index += GlobalMembersClassName.Length + 1;
                                }
                                else
                                {
                                    line = line.Insert(index, namespaceName + ".GlobalMembers.");
                                    index += namespaceName.Length + GlobalMembersClassName.Length + 2;
                                }
                            }
                        }
                    }
                    return;
                }

                // A local symbol with the same name hides the global, so the line is left
                // unchanged.
                if (SymbolTable.Instance.IsLocalSymbol(name))
                {
                    return;
                }

                // "&&name" is spaced out first so the following address-of strip does not eat one
                // ampersand of a logical and.
                line = StringHelper.ReplaceWord(line, "&&" + name, "&& " + name, true, true);
                line = StringHelper.ReplaceWord(line, "&" + name, name, true, true);
                if (!sameScope)
                {
                    line = StringHelper.ReplaceWord(line, name, "GlobalMembers." + name, true, true);
                    // Undoes the prefix after the new keyword, because there the name is a type
                    // being constructed, not a member access.
                    line = StringHelper.ReplaceWord(line, App.NewKeyword + " GlobalMembers." + name, App.NewKeyword + " " + name, true, true);
                }
                if (namespaceName.Length > 0)
                {
                    line = StringHelper.ReplaceWord(line, "&&" + namespaceName + "::" + name, "&& " + namespaceName + "::" + name, true, true);
                    line = StringHelper.ReplaceWord(line, "&" + namespaceName + "::" + name, namespaceName + "::" + name, true, true);
                    line = StringHelper.ReplaceWord(line, namespaceName + "::" + name, namespaceName + ".GlobalMembers." + name, true, true);
                    line = StringHelper.ReplaceWord(line, App.NewKeyword + " " + namespaceName + ".GlobalMembers." + name, App.NewKeyword + " " + name, true, true);
                }
                if (excludedName.Length > 0)
                {
                    if (StringHelper.ContainsToken(line, 0, "GlobalMembers." + name, true, false, true))
                    {
                        line = StringHelper.ReplaceWord(line, "GlobalMembers." + name, name, false, true);
                    }
                    if (namespaceName.Length > 0 && StringHelper.ContainsToken(line, 0, namespaceName + ".GlobalMembers." + name, true, false, true))
                    {
                        line = StringHelper.ReplaceWord(line, namespaceName + ".GlobalMembers." + name, name, false, true);
                    }
                }
            }
        }
    }
}
