/*
 * Holds the shared static state of the partial class _g2978: string-keyed dictionaries, string
 * lists, a list of nested _g3010 entries, two string sets and a one-space separator array. Because
 * every field is static readonly, each collection is created once when the type initializes and
 * its reference never changes, but its contents stay mutable and are shared by all code in every
 * part of this class.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal static partial class _g2978
{
	/// <summary>
	/// These nine maps and the two declared further down share one value type; each uses the
	/// default case-sensitive string comparer, so keys differing only in letter case are stored
	/// separately.
	/// </summary>
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap1 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap2 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap3 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap4 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap5 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap6 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap7 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap8 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap9 = new Dictionary<string, Copyright_LorriVik_g221>();
	private static readonly List<string> nameList1 = new List<string>();
	/// <summary>
	/// Unlike the string lists around it, this list holds instances of the nested type _g3010.
	/// </summary>
	private static readonly List<_g2978._g3010> entryList = new List<_g2978._g3010>();
	private static readonly List<string> nameList2 = new List<string>();
	private static readonly List<string> nameList3 = new List<string>();
	private static readonly List<string> nameList4 = new List<string>();
	private static readonly List<string> nameList5 = new List<string>();
	private static readonly List<string> nameList6 = new List<string>();
	/// <summary>
	/// A HashSet keeps each string once; adding a duplicate leaves the set unchanged and returns
	/// false.
	/// </summary>
	private static readonly HashSet<string> nameSet1 = new HashSet<string>();
	private static readonly HashSet<string> nameSet2 = new HashSet<string>();
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap10 = new Dictionary<string, Copyright_LorriVik_g221>();
	/// <summary>
	/// These four maps share the value type _g354; Dictionary.Add throws on a duplicate key, while
	/// indexer assignment overwrites.
	/// </summary>
	private static readonly Dictionary<string, _g354> lookupMap1 = new Dictionary<string, _g354>();
	private static readonly Dictionary<string, _g354> lookupMap2 = new Dictionary<string, _g354>();
	private static readonly Dictionary<string, _g354> lookupMap3 = new Dictionary<string, _g354>();
	private static readonly Dictionary<string, _g354> lookupMap4 = new Dictionary<string, _g354>();
	/// <summary>
	/// The array is allocated once and shared, so changing its element would affect every user.
	/// </summary>
	private static readonly char[] spaceSeparator = new[] { ' ' };
	private static readonly Dictionary<string, Copyright_LorriVik_g221> replacementMap11 = new Dictionary<string, Copyright_LorriVik_g221>();
}
