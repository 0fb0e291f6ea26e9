namespace Options
{
    /// <summary>
    /// The string conversion settings under the names the declaration code uses; each one is the
    /// SourceOptions setting with the same key.
    /// </summary>
    public static class Strings
    {
        public static bool ConvertCharArrays { get { return SourceOptions.ConvertCharArraysToStrings; } set { SourceOptions.ConvertCharArraysToStrings = value; } }

        public static bool ConvertCharPointers { get { return SourceOptions.ConvertCharPointersToStrings; } set { SourceOptions.ConvertCharPointersToStrings = value; } }
    }
}
