using System.Collections.Generic;

/// <summary>
/// The function pointer signatures that already have a Python class written for them, so that
/// each signature gets one class only.
/// </summary>
internal sealed class FunctionPointerClasses
{
	public static readonly FunctionPointerClasses Current = new FunctionPointerClasses();

	private readonly List<string> signatures = new List<string>();

	public int Count
	{
		get
		{
			return signatures.Count;
		}
	}

	/// <summary>
	/// The class the function pointer classes are nested in, or "" at the top level.
	/// </summary>
	public string CurrentClassName
	{
		get
		{
			return TypeScope.Current.CurrentClassName();
		}
	}

	public void Add(string signature)
	{
		signatures.Add(signature);
	}

	public bool Contains(string signature)
	{
		return signatures.Contains(signature);
	}

	public void Clear()
	{
		signatures.Clear();
	}
}
