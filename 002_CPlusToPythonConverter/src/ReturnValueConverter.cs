using System.Collections.Generic;

/// <summary>
/// Converts the values of the return statements of one method by what the method returns: the
/// return type's name (such as "std::vector"), its template arguments ("&lt;int&gt;"), its array
/// suffix ("[]") and whether it returns a pointer. The main pass builds one per method header.
/// </summary>
internal class ReturnValueConverter
{
	private readonly string typeName;

	private readonly string templateArguments;

	private readonly string arraySuffix;

	private readonly bool returnsPointer;

	private static readonly HashSet<string> ListTypes = new HashSet<string> { "vector", "list", "deque", "array", "forward_list", "stack", "queue" };

	private static readonly HashSet<string> DictionaryTypes = new HashSet<string> { "map", "unordered_map", "multimap" };

	private static readonly HashSet<string> SetTypes = new HashSet<string> { "set", "unordered_set", "multiset" };

	private static readonly HashSet<string> TupleTypes = new HashSet<string> { "pair", "tuple" };

	private static readonly HashSet<string> StringTypes = new HashSet<string> { "string", "wstring" };

	public ReturnValueConverter(string typeName, string templateArguments, string arraySuffix, bool returnsPointer)
	{
		this.typeName = typeName == null ? "" : typeName.Trim();
		this.templateArguments = templateArguments == null ? "" : templateArguments.Trim();
		this.arraySuffix = arraySuffix == null ? "" : arraySuffix.Trim();
		this.returnsPointer = returnsPointer;
	}

	/// <summary>
	/// Converts a returned value in place and tells whether it changed. A null pointer ("0",
	/// "NULL", "nullptr") returned as a pointer or array becomes None. A braced list becomes the
	/// value of the return type: "[...]" for arrays and sequence containers, "{k: v, ...}" for
	/// maps, "set(...)" for sets, a tuple for pair and tuple, "" for strings, and a constructor
	/// call such as "Point(1, 2)" for any other type. keepBraces leaves braced lists alone.
	/// </summary>
	public bool Convert(ref string value, bool keepBraces)
	{
		string text = value.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		if ((returnsPointer || arraySuffix.Length > 0) && (text == "0" || text == "NULL" || text == "nullptr"))
		{
			value = "None";
			return true;
		}
		if (keepBraces || !text.StartsWith("{") || !text.EndsWith("}"))
		{
			return false;
		}
		List<string> items = SplitItems(text.Substring(1, text.Length - 2));
		string name = typeName;
		int separator = name.LastIndexOf("::");
		if (separator > -1)
		{
			name = name.Substring(separator + 2);
		}
		if (arraySuffix.Length > 0 || ListTypes.Contains(name))
		{
			value = "[" + string.Join(", ", items) + "]";
		}
		else if (DictionaryTypes.Contains(name))
		{
			List<string> entries = new List<string>();
			foreach (string item in items)
			{
				List<string> pair = item.StartsWith("{") && item.EndsWith("}") ? SplitItems(item.Substring(1, item.Length - 2)) : null;
				if (pair == null || pair.Count != 2)
				{
					return false;
				}
				entries.Add(pair[0] + ": " + pair[1]);
			}
			value = "{" + string.Join(", ", entries) + "}";
		}
		else if (SetTypes.Contains(name))
		{
			value = items.Count == 0 ? "set()" : "{" + string.Join(", ", items) + "}";
		}
		else if (TupleTypes.Contains(name))
		{
			value = "(" + string.Join(", ", items) + (items.Count == 1 ? ",)" : ")");
		}
		else if (StringTypes.Contains(name) && items.Count == 0)
		{
			value = "\"\"";
		}
		else if (name.Length > 0 && templateArguments.Length == 0 && !returnsPointer)
		{
			value = name + "(" + string.Join(", ", items) + ")";
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The comma-separated items of a braced list, with nested brackets and literals kept whole.
	/// </summary>
	private static List<string> SplitItems(string text)
	{
		List<string> items = new List<string>();
		if (text.Trim().Length == 0)
		{
			return items;
		}
		foreach (string item in LineTools.SplitOutsideBrackets(text, ',', false))
		{
			if (item.Trim().Length > 0)
			{
				items.Add(item.Trim());
			}
		}
		return items;
	}
}
