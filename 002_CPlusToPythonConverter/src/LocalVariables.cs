using System.Collections.Generic;

/// <summary>
/// The names declared in the method being converted. A local hides a global member of the same
/// name, so GlobalScope does not qualify it. A name counts from the line after its declaration;
/// the names go when the method ends, and all of them when a class starts or ends.
/// </summary>
internal static class LocalVariables
{
	private static readonly HashSet<string> MethodLocals = new HashSet<string>();

	private static readonly List<string> LineDeclarations = new List<string>();

	/// <summary>
	/// Records a name declared by the line being converted.
	/// </summary>
	public static void Add(string name)
	{
		if (name.Trim().Length > 0)
		{
			LineDeclarations.Add(name.Trim());
		}
	}

	public static bool Contains(string name)
	{
		return MethodLocals.Contains(name);
	}

	/// <summary>
	/// Starts a new line: the names the previous line declared become locals of the method.
	/// </summary>
	public static void BeginLine()
	{
		foreach (string name in LineDeclarations)
		{
			MethodLocals.Add(name);
		}
		LineDeclarations.Clear();
	}

	/// <summary>
	/// Forgets the locals of the method that ended, so that they no longer hide the global
	/// members of the same name.
	/// </summary>
	public static void ClearGlobals()
	{
		MethodLocals.Clear();
		LineDeclarations.Clear();
	}

	/// <summary>
	/// Forgets every recorded name; run when a class starts or ends and at the start of each
	/// conversion.
	/// </summary>
	public static void Clear()
	{
		MethodLocals.Clear();
		LineDeclarations.Clear();
	}
}
