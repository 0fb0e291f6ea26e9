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

	private static MemberReplacement Call(string memberName, string pattern)
	{
		return new MemberReplacement(memberName, pattern, false);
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

		replacements.Add(Call("size", "len({0})"));
		replacements.Add(Call("empty", "(len({0}) == 0)"));
		if (isString)
		{
			replacements.Add(Call("length", "len({0})"));
			replacements.Add(Call("c_str", "{0}"));
			replacements.Add(Call("push_back", "{0} += {1}"));
			replacements.Add(Call("append", "{0} += {1}"));
			replacements.Add(Call("at", "{0}[{1}]"));
			replacements.Add(Call("substr", "{0}[{4}]"));
			return replacements;
		}
		switch (kind)
		{
			case StlContainerKind.STLVector:
			case StlContainerKind.STLDeque:
			case StlContainerKind.STLLinkedList:
				replacements.Add(Call("push_back", "{0}.append({1})"));
				replacements.Add(Call("emplace_back", "{0}.append({1})"));
				replacements.Add(Call("pop_back", "{0}.pop()"));
				replacements.Add(Call("push_front", "{0}.insert(0, {1})"));
				replacements.Add(Call("pop_front", "{0}.pop(0)"));
				replacements.Add(Call("back", "{0}[-1]"));
				replacements.Add(Call("front", "{0}[0]"));
				replacements.Add(Call("at", "{0}[{1}]"));
				replacements.Add(Call("insert", "{0}.insert({1})"));
				replacements.Add(Call("erase", "del {0}[{1}]"));
				break;
			case StlContainerKind.STLMap:
			case StlContainerKind.STLUnorderedMap:
				replacements.Add(Call("count", "(1 if {1} in {0} else 0)"));
				replacements.Add(Call("at", "{0}[{1}]"));
				replacements.Add(Call("erase", "{0}.pop({1})"));
				replacements.Add(Call("find", "{1} {2}in {0}"));
				// insert adds a key-value pair only when the key is not there yet.
				replacements.Add(Call("insert", "{0}.setdefault({3})"));
				break;
			case StlContainerKind.STLSet:
			case StlContainerKind.STLUnorderedSet:
				replacements.Add(Call("insert", "{0}.add({1})"));
				replacements.Add(Call("count", "(1 if {1} in {0} else 0)"));
				replacements.Add(Call("erase", "{0}.discard({1})"));
				replacements.Add(Call("find", "{1} {2}in {0}"));
				break;
			case StlContainerKind.STLStack:
				replacements.Add(Call("push", "{0}.append({1})"));
				replacements.Add(Call("pop", "{0}.pop()"));
				replacements.Add(Call("top", "{0}[-1]"));
				break;
			case StlContainerKind.STLQueue:
				replacements.Add(Call("push", "{0}.append({1})"));
				replacements.Add(Call("pop", "{0}.pop(0)"));
				replacements.Add(Call("front", "{0}[0]"));
				replacements.Add(Call("back", "{0}[-1]"));
				break;
		}
		return replacements;
	}
}
