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
}
