using System.Collections.Generic;

/// <summary>
/// How a use of a member of a library type is written in Python: "{0}" stands for the object
/// and "{1}" for the arguments of the call, so vector's "push_back" is "{0}.append({1})" and
/// string's "length" is "len({0})". A member without parentheses ("first" of a pair) has
/// IsField set. A "find" compared with the container's end() ("m.find(k) == m.end()") is a
/// membership test: "{2}" stands for "not " where the comparison is "==". "{3}" is a pair
/// argument as its key and value: "k, v" for "make_pair(k, v)", "{k, v}" or "(k, v)". "{4}" is
/// the slice of a "substr(pos, n)" call: "pos:pos + n", or "pos:" without a length.
/// </summary>
internal sealed class MemberReplacement
{
	public string MemberName { get; private set; }
	public string Pattern { get; private set; }
	public bool IsField { get; private set; }

	private MemberReplacement(string memberName, string pattern, bool isField)
	{
		MemberName = memberName;
		Pattern = pattern;
		IsField = isField;
	}

	/// <summary>
	/// Adds call rewrites given as pairs: a member name followed by its pattern.
	/// </summary>
	private static void AddCalls(List<MemberReplacement> replacements, params string[] namesAndPatterns)
	{
		for (int i = 0; i < namesAndPatterns.Length; i += 2)
			replacements.Add(new MemberReplacement(namesAndPatterns[i], namesAndPatterns[i + 1], false));
	}

	/// <summary>
	/// The member rewrites of a library type, or an empty list for any other type.
	/// </summary>
	public static List<MemberReplacement> For(string typeName)
	{
		List<MemberReplacement> replacements = new List<MemberReplacement>();
		string name = typeName.Trim();
		if (name == "std::pair" || name == "pair")
		{
			replacements.Add(new MemberReplacement("first", "{0}[0]", true));
			replacements.Add(new MemberReplacement("second", "{0}[1]", true));
			return replacements;
		}
		bool isString = LibraryTypes.GetPrimitiveType(name) == PrimitiveType.String;
		StlContainerKind kind = LibraryTypes.GetContainerKind(name);
		if (!isString && kind == StlContainerKind.None)
			return replacements;

		AddCalls(replacements, "size", "len({0})", "empty", "(len({0}) == 0)");
		if (isString)
		{
			AddCalls(replacements, "length", "len({0})", "c_str", "{0}", "push_back", "{0} += {1}", "append", "{0} += {1}",
				"at", "{0}[{1}]", "substr", "{0}[{4}]");
			return replacements;
		}
		switch (kind)
		{
			case StlContainerKind.STLVector:
			case StlContainerKind.STLDeque:
			case StlContainerKind.STLLinkedList:
				AddCalls(replacements, "push_back", "{0}.append({1})", "emplace_back", "{0}.append({1})", "pop_back", "{0}.pop()",
					"push_front", "{0}.insert(0, {1})", "pop_front", "{0}.pop(0)", "back", "{0}[-1]", "front", "{0}[0]",
					"at", "{0}[{1}]", "insert", "{0}.insert({1})", "erase", "del {0}[{1}]");
				break;
			case StlContainerKind.STLMap:
			case StlContainerKind.STLUnorderedMap:
				// insert adds a key-value pair only when the key is not there yet.
				AddCalls(replacements, "count", "(1 if {1} in {0} else 0)", "at", "{0}[{1}]", "erase", "{0}.pop({1})",
					"find", "{1} {2}in {0}", "insert", "{0}.setdefault({3})");
				break;
			case StlContainerKind.STLSet:
			case StlContainerKind.STLUnorderedSet:
				AddCalls(replacements, "insert", "{0}.add({1})", "count", "(1 if {1} in {0} else 0)", "erase", "{0}.discard({1})",
					"find", "{1} {2}in {0}");
				break;
			case StlContainerKind.STLStack:
				AddCalls(replacements, "push", "{0}.append({1})", "pop", "{0}.pop()", "top", "{0}[-1]");
				break;
			case StlContainerKind.STLQueue:
				AddCalls(replacements, "push", "{0}.append({1})", "pop", "{0}.pop(0)", "front", "{0}[0]", "back", "{0}[-1]");
				break;
		}
		return replacements;
	}
}
