/*
 * Keeps two pieces of static state for one conversion: the registered global functions and
 * variables, and one output buffer per namespace for namespace-scope code. The caller registers
 * members with AddMember and then calls QualifyGlobalMembers for each statement line. Every member
 * rewrites its uses on that line into a class-qualified Python form where needed, judging each use
 * by the current namespace and class in TypeScope.Current. SwitchToGlobalOutput redirects
 * namespace-scope output into a buffer, and GetAllClasses wraps each buffer in a class header and
 * empties them all. Reset clears both between conversions.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Collects free functions and variables into one generated class per namespace (Globals in the
/// Python output), and rewrites references so they go through that class.
/// </summary>
internal static class GlobalScope
{
    /// <summary>
    /// Prefix for members of the unnamed namespace, as in "DorbevoGlobalScope.f(x)"; a member of a
    /// named namespace gets that namespace, with "::" turned into ".", instead.
    /// </summary>
    public const string GlobalMembersClassName = "DorbevoGlobalScope";

    /// <summary>
    /// All registered members in registration order; QualifyGlobalMembers walks the whole list for
    /// every line.
    /// </summary>
    private static readonly List<GlobalMember> members = new List<GlobalMember>();
    /// <summary>
    /// One buffer per namespace name, "" for the unnamed one; the builders are handed out by
    /// reference, so text written through SwitchToGlobalOutput's builder lands here.
    /// </summary>
    private static readonly Dictionary<string, StringBuilder> classesByNamespace = new Dictionary<string, StringBuilder>();

    /// <summary>
    /// The converter writes Python only. The other target languages this class once served are
    /// never chosen, and no notes are written in place of a Java package.
    /// </summary>
    private const bool TargetIsPython = true;
    private const bool TargetIsCSharp = false;
    private const bool TargetIsJava = false;
    private const bool TargetIsVB = false;
    private const bool InsertNotes = false;

    public static void ClearClasses()
    {
        classesByNamespace.Clear();
    }

    public static void ClearMembers()
    {
        members.Clear();
    }

    /// <summary>
    /// Forgets the registered members and the collected global code; run at the start of each
    /// conversion.
    /// </summary>
    public static void Reset()
    {
        ClearMembers();
        ClearClasses();
    }

    public static void AddMember(string name, string namespaceName, bool isFunction, int minParameters, int maxParameters)
    {
        members.Add(new GlobalMember(name, namespaceName, isFunction, minParameters, maxParameters));
    }

    /// <summary>
    /// A fresh list of the namespaces that have a buffer, so it stays usable after GetAllClasses
    /// clears them.
    /// </summary>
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

    /// <summary>
    /// Joins the class text of every buffer with a blank line between, then clears the buffers, so
    /// a second call without new output returns "". The partial flag has no effect on the Python
    /// form.
    /// </summary>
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
            classesByNamespace.Clear();
            return result;
        }
        return "";
    }

    /// <summary>
    /// Swaps the caller's builder for the current namespace's buffer, creating it on first use. The
    /// previous builder is not kept here, so the caller must hold it to switch back.
    /// </summary>
    public static void SwitchToGlobalOutput(ref StringBuilder builder)
    {
        string namespaceName = TypeScope.Current.CurrentNamespace;
        if (!classesByNamespace.ContainsKey(namespaceName))
        {
            classesByNamespace.Add(namespaceName, new StringBuilder());
        }
        builder = classesByNamespace[namespaceName];
    }

    /// <summary>
    /// Compares references, so another builder holding the same text reports false.
    /// </summary>
    public static bool IsGlobalOutput(StringBuilder builder)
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

    /// <summary>
    /// Qualifies the uses of global members on a statement line. excludedName is the name the line
    /// declares: it is not qualified here, and from the next line on it is a local that hides a
    /// global member of the same name.
    /// </summary>
    public static void QualifyGlobalMembers(ref string line, string excludedName)
    {
        LocalVariables.Add(excludedName);
        // Members rewrite the line in turn, so each one sees the text the earlier ones already
        // qualified.
        foreach (GlobalMember member in members)
        {
            member.Qualify(ref line, excludedName);
        }
    }

    /// <summary>
    /// Only the Python branch is reached. It returns "class Globals:" followed by the buffer text
    /// as written; no indentation is added and the namespace name does not appear. A namespace
    /// without a buffer gives "".
    /// </summary>
    public static string GetClassText(string namespaceName, bool partial = false)
    {
        if (classesByNamespace.ContainsKey(namespaceName))
        {
            if (TargetIsCSharp)
            {
                if (namespaceName.Length > 0)
                {
                    return "namespace " + namespaceName + "\r\n{\r\n" + OutputFormat.IndentUnit + (partial ? "public partial class " : "public static class ") + "GlobalMembers\r\n" + OutputFormat.IndentUnit + "{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n" + OutputFormat.IndentUnit + "}\r\n}";
                }
                return (partial ? "public partial class " : "public static class ") + "GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
            }
            if (TargetIsJava)
            {
                if (namespaceName.Length > 0)
                {
                    return "package " + namespaceName + ";\r\n\r\npublic class GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
                }
                if (InsertNotes)
                {
                    return "package <missing>;\r\n\r\npublic class GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
                }
                return "public class GlobalMembers\r\n{\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n}";
            }
            if (TargetIsVB)
            {
                if (namespaceName.Length > 0)
                {
                    return "Namespace " + namespaceName + "\r\n" + OutputFormat.IndentUnit + (partial ? "Public Partial Class " : "Public Class ") + "GlobalMembers\r\n" + classesByNamespace[namespaceName].ToString() + "\r\n" + OutputFormat.IndentUnit + "End Class\r\nEnd Namespace";
                }
                return (partial ? "Public Partial Class " : "Public Class ") + "GlobalMembers\r\n" + classesByNamespace[namespaceName].ToString() + "\r\nEnd Class";
            }
            if (TargetIsPython)
            {
                return "class Globals:\r\n" + classesByNamespace[namespaceName].ToString();
            }
            return "";
        }
        return "";
    }

    /// <summary>
    /// The full qualifier in front of the identifier at index, such as "a::b" for "a::b::f", with
    /// "::" kept between its parts; "" when the identifier is not qualified.
    /// </summary>
    private static string GetQualifier(string line, int index)
    {
        int end = index;
        int start = index;
        while (true)
        {
            // Each turn moves one qualifier part to the left: skip spaces, expect "::" or ".",
            // take the identifier before it. For "x = a::b::f(1)" traced from f, start moves to b,
            // then to a, then stops at "=", giving "a::b".
            int i = start - 1;
            while (i >= 0 && char.IsWhiteSpace(line[i]))
            {
                i--;
            }
            int separatorLength = 0;
            if (i >= 1 && line[i] == ':' && line[i - 1] == ':')
            {
                separatorLength = 2;
            }
            else if (i >= 0 && line[i] == '.')
            {
                separatorLength = 1;
            }
            if (separatorLength == 0)
            {
                break;
            }
            int wordEnd = i - separatorLength + 1;
            int wordStart = wordEnd;
            while (wordStart > 0 && (char.IsLetterOrDigit(line[wordStart - 1]) || line[wordStart - 1] == '_'))
            {
                wordStart--;
            }
            // A separator with no identifier before it, as in the global "::f", ends the walk; if
            // nothing was taken, start equals end and the result is "".
            if (wordStart == wordEnd)
            {
                break;
            }
            start = wordStart;
        }
        if (start == end)
        {
            return "";
        }
        // The collected text ends in its last separator, which is removed along with all spaces:
        // "a :: b ::" gives "a::b" and "obj." gives "obj".
        string qualifier = line.Substring(start, end - start).Trim();
        if (qualifier.EndsWith("::"))
        {
            return qualifier.Substring(0, qualifier.Length - 2).Trim().Replace(" ", "");
        }
        return qualifier.TrimEnd('.').Trim().Replace(" ", "");
    }

    /// <summary>
    /// Whether an unqualified use of name at the current place means the member of namespaceName:
    /// the innermost enclosing namespace that declares the name wins; with none enclosing (a use
    /// through a using directive) the name must belong to one namespace only.
    /// </summary>
    private static bool OwnsUnqualifiedUse(string name, string namespaceName)
    {
        string current = TypeScope.Current.CurrentNamespace;
        string owner = null;
        bool single = true;
        foreach (GlobalMember member in members)
        {
            if (member.Name != name)
                continue;
            single &= member.NamespaceName == namespaceName;
            // The unnamed namespace, the current one, or a prefix ending at a "::" boundary
            // encloses; "ab" does not enclose "abc".
            bool encloses = member.NamespaceName.Length == 0 || current == member.NamespaceName || current.StartsWith(member.NamespaceName + "::");
            if (encloses && (owner == null || member.NamespaceName.Length > owner.Length))
                owner = member.NamespaceName;
        }
        // Example: f is registered in "" and in "a". In namespace "a::b" both enclose and the
        // longer "a" wins; in "c" only "" encloses, so the global f owns the use. When nothing
        // encloses, single is true only if every member of that name is in namespaceName.
        return owner != null ? owner == namespaceName : single;
    }

    private class GlobalMember
    {
        public string Name { get { return name; } }
        public string NamespaceName { get { return namespaceName; } }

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

        public void Qualify(ref string line, string excludedName)
        {
            if (name != excludedName)
            {
                // Python methods do not see the names of their class, so there every use is qualified;
                // elsewhere an unqualified use at namespace scope in the member's own namespace is left.
                bool sameScope = !TargetIsPython && TypeScope.Current.CurrentClassName().Length == 0 && namespaceName == TypeScope.Current.CurrentNamespace;
                // An unqualified use is left to the member of the innermost enclosing namespace that has the name.
                sameScope |= !OwnsUnqualifiedUse(name, namespaceName);
                // The Python class that holds the member: Globals, or the class a namespace becomes ("a.b").
                string prefix = namespaceName.Length == 0 ? GlobalMembersClassName + "." : namespaceName.Replace("::", ".") + ".";
                // A function use is rewritten only if its call has between minParameters and
                // maxParameters arguments. A name not followed by "(", such as one passed as a
                // pointer, always counts as matching.
                if (isFunction)
                {
                    int index = -1;
                    // Every rewrite moves index past the inserted text, and the search restarts at
                    // index + 1, so the same use is never found twice.
                    while ((index = LineTools.IndexOfWord(line, name, index + 1, true)) > -1)
                    {
                        // Cancelling stops at once and leaves the uses rewritten so far in line.
                        if (App.CancelRequested)
                        {
                            return;
                        }
                        bool isQualified = LineTools.IsQualifiedAt(line, index);
                        int qualifierIndex;
                        if (isQualified)
                        {
                            // A qualified use is taken only when its whole qualifier equals this
                            // member's non-empty namespace. Uses qualified by another namespace,
                            // by an object, or by a bare "::" are skipped.
                            if (namespaceName.Length == 0 || GetQualifier(line, index) != namespaceName)
                            {
                                continue;
                            }
                            // The last occurrence of the namespace text before the name starts the
                            // span that is replaced. For namespace "a::b", "a::b::f(x)" has
                            // "a::b::" replaced by "a.b.", giving "a.b.f(x)".
                            qualifierIndex = line.LastIndexOf(namespaceName, index - 1, System.StringComparison.Ordinal);
                            if (qualifierIndex == -1)
                            {
                                return;
                            }
                        }
                        else
                        {
                            qualifierIndex = -1;
                        }

                        bool argumentsMatch = false;
                        if (LineTools.NextNonSpaceChar(line, index + name.Length) == '(')
                        {
                            int openParen = line.IndexOf('(', index + name.Length);
                            string arguments = Parentheses.Inner(line, openParen);
                            // An empty argument list matches only a member whose minParameters is
                            // zero.
                            if (arguments.Length == 0)
                            {
                                if (minParameters == 0)
                                {
                                    argumentsMatch = true;
                                }
                            }
                            else
                            {
                                string[] argumentList = LineTools.SplitOutsideBrackets(arguments, ',', false);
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
                                line = LineTools.ReplaceAt(line, qualifierIndex, index - qualifierIndex, prefix);
                                index = qualifierIndex + prefix.Length;
                            }
                            else if (!sameScope)
                            {
                                if (namespaceName.Length == 0)
                                {
                                    line = line.Insert(index, GlobalMembersClassName + ".");
                                    index += GlobalMembersClassName.Length + 1;
                                }
                                else
                                {
                                    line = line.Insert(index, prefix);
                                    index += prefix.Length;
                                }
                            }
                        }
                    }
                    return;
                }

                // A local of the same name, including a name declared on an earlier line through
                // QualifyGlobalMembers, hides this variable and leaves the line untouched.
                if (LocalVariables.Contains(name))
                {
                    return;
                }
                // So does a field of the class whose method the line is in.
                string fieldClass, fieldArguments, fieldSuffix;
                MemberRegistry.Current.GetMemberType(name, out fieldClass, out fieldArguments, out fieldSuffix);
                if (TypeScope.Current.CurrentClassName().Length > 0 && fieldClass.Length > 0)
                {
                    return;
                }

                // "&&" is spaced first so that the next step, which turns "&name" into the bare
                // name, cannot take one '&' of a logical and: "a&&x" becomes "a&& x", while "&x"
                // becomes "x".
                line = LineTools.ReplaceWords(line, "&&" + name, "&& " + name, true, true);
                line = LineTools.ReplaceWords(line, "&" + name, name, true, true);
                if (!sameScope)
                {
                    // Right after qualifying, a use following new is put back to its bare form.
                    line = LineTools.ReplaceUnqualifiedWords(line, name, prefix + name);
                    line = LineTools.ReplaceWords(line, "new " + prefix + name, "new " + name, true, true);
                }
                // Uses written as "a::x" get the same '&' handling and become "a.x" through
                // prefix.
                if (namespaceName.Length > 0)
                {
                    line = LineTools.ReplaceWords(line, "&&" + namespaceName + "::" + name, "&& " + namespaceName + "::" + name, true, true);
                    line = LineTools.ReplaceWords(line, "&" + namespaceName + "::" + name, namespaceName + "::" + name, true, true);
                    line = LineTools.ReplaceWords(line, namespaceName + "::" + name, prefix + name, true, true);
                    line = LineTools.ReplaceWords(line, "new " + prefix + name, "new " + name, true, true);
                }
                // Any use of the declared name that goes through the global class, in either
                // spelling, becomes the bare name again, so the declaration keeps its own name.
                if (excludedName.Length > 0)
                {
                    if (LineTools.IndexOfWord(line, GlobalMembersClassName + "." + excludedName, 0, true) > -1)
                    {
                        line = LineTools.ReplaceWords(line, GlobalMembersClassName + "." + excludedName, excludedName, false, true);
                    }
                    if (namespaceName.Length > 0 && LineTools.IndexOfWord(line, namespaceName + "." + GlobalMembersClassName + "." + excludedName, 0, true) > -1)
                    {
                        line = LineTools.ReplaceWords(line, namespaceName + "." + GlobalMembersClassName + "." + excludedName, excludedName, false, true);
                    }
                }
            }
        }
    }
}
