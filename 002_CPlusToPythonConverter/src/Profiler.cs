using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Optional tracing of the conversion passes through System.Diagnostics.Trace. It is off unless
/// Enabled is switched on.
/// </summary>
internal static class Profiler
{
	private static readonly Dictionary<string, int> TotalTimes = new Dictionary<string, int>();

	public static bool Enabled { get; set; }

	/// <summary>
	/// Traces a line as a pass reads it.
	/// </summary>
	public static void TraceLine(string line, string pass, string fileName, bool isFragment)
	{
		if (!Enabled)
		{
			return;
		}
		Trace.WriteLine(pass + (isFragment ? " (fragment) " : " ") + fileName + ": " + line);
	}

	/// <summary>
	/// Traces the time a pass took on a file, with the running total for that file and pass.
	/// </summary>
	public static void RecordTime(string fileName, int milliseconds, string tag)
	{
		if (!Enabled)
		{
			return;
		}
		string key = tag + " " + fileName;
		int total;
		TotalTimes.TryGetValue(key, out total);
		total += milliseconds;
		TotalTimes[key] = total;
		Trace.WriteLine(key + ": " + milliseconds + " ms (total " + total + " ms)");
	}
}
