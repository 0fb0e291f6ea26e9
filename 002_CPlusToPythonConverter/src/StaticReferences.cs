/// <summary>
/// Writes the owning class in front of a use of a static member ("count" becomes "Owner.count"),
/// because Python reaches class attributes only through the class.
/// </summary>
internal static class StaticReferences
{
	/// <summary>
	/// Qualifies an unqualified use with the owner's name and moves the three indexes past the
	/// inserted text; the qualifier is then the owner. Members of the Globals class are left to
	/// the global-scope pass, and a use that already has a qualifier keeps it.
	/// </summary>
	public static void Qualify(ref string statement, ref string qualifier, string name, string ownerClassName, ref int qualifierIndex, ref int nameEnd, ref int nameIndex)
	{
		if (qualifier.Length > 0 || ownerClassName.Length == 0 || ownerClassName == "Globals")
			return;
		string prefix = ownerClassName + ".";
		statement = statement.Insert(nameIndex, prefix);
		qualifier = ownerClassName;
		qualifierIndex = nameIndex;
		nameIndex += prefix.Length;
		nameEnd += prefix.Length;
	}
}
