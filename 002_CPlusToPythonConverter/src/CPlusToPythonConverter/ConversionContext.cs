namespace CPlusToPythonConverter
{
    /// <summary>
    /// The per-conversion line filter that the engine hands from the preparation to the main pass.
    /// </summary>
    internal class ConversionContext : LineFilter
    {
    }
}
