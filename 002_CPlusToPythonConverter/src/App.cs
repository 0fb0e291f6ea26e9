/// <summary>
/// Program-wide state that the conversion code and the main window share.
/// </summary>
internal static class App
{
    /// <summary>
    /// The program's own name as its namespace spells it.
    /// </summary>
    public const string ProductName = "CPlusToPythonConverter";

    /// <summary>
    /// Set by the main window's Cancel while a conversion runs; the conversion code checks it
    /// between steps and stops with an empty result. A new conversion clears it.
    /// </summary>
    public static bool CancelRequested { get; set; }

    public static bool ConversionInProgress { get; set; }

    public static bool LoadingSample { get; set; }

    /// <summary>
    /// True while a conversion runs only to collect the type names of the code (TypeCollector).
    /// </summary>
    public static bool IsTypeScan { get; set; }

    /// <summary>
    /// The line being converted, as far as it is converted yet; notes and error reports use it.
    /// </summary>
    public static string CurrentLine { get; set; } = "";

    /// <summary>
    /// The source line being converted, before any rewrite.
    /// </summary>
    public static string CurrentSourceLine { get; set; } = "";

    /// <summary>
    /// Number of code lines the final pass converts before it stops (see LineLimitReached).
    /// </summary>
    public const int ConvertedLineLimit = 100;

    /// <summary>
    /// The free edition converts at most ConvertedLineLimit code lines. Always true: no setting or
    /// key lifts the limit.
    /// </summary>
    public static bool LimitLines
    {
        get { return true; }
    }

    /// <summary>
    /// True once count, the number of the code line about to be converted, is past
    /// ConvertedLineLimit. Then a note saying that the rest of the code was not converted is
    /// appended to output, and the caller stops.
    /// </summary>
    public static bool LineLimitReached(int count, System.Text.StringBuilder output)
    {
        if (count <= ConvertedLineLimit)
        {
            return false;
        }
        output.Append((output.Length > 0 ? "\r\n\r\n" : "") + "# " + ProductName + " converts at most " + ConvertedLineLimit + " lines of code in this edition; the rest of the code was not converted.");
        return true;
    }
}
