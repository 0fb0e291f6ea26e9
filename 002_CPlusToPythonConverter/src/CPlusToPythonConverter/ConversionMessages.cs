namespace CPlusToPythonConverter
{
    /// <summary>
    /// The messages a conversion writes into its output.
    /// </summary>
    static class ConversionMessages
    {
        /// <summary>
        /// Drops any note still queued from an earlier conversion, so that none of it is written
        /// into the next one. The queue is the per-line one in <see cref="Notes"/>.
        /// </summary>
        public static void Clear()
        {
            Notes.BeginLine();
        }
    }
}
