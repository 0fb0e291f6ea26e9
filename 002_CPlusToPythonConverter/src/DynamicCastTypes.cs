using System.Collections.Generic;

/// <summary>
/// The target types of the dynamic_cast expressions converted while tracking is on.
/// </summary>
internal static class DynamicCastTypes
{
	private static readonly List<string> names = new List<string>();

	public static bool IsTracking { get; set; }

	public static void Add(string typeName)
	{
		if (!names.Contains(typeName))
		{
			names.Add(typeName);
		}
	}
}
