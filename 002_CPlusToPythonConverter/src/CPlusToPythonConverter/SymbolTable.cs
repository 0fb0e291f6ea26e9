namespace CPlusToPythonConverter
{
    /// <summary>
    /// The per-conversion table of the #define macros that the preparation found outside any
    /// preprocessor conditional; the main pass treats them as known.
    /// </summary>
    internal class SymbolTable : MacroTable
    {
    }
}
