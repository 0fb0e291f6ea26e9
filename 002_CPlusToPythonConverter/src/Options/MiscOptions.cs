namespace Options
{
    /// <summary>
    /// Type-hint settings under the names the type-hint code uses; each one is the PythonOptions
    /// setting with the same key.
    /// </summary>
    public static class MiscOptions
    {
        /// <summary>
        /// When true, "Optional[...]" wraps only the outermost type of a hint.
        /// </summary>
        public static bool OuterPythonTypeHintLevelOnly { get { return PythonOptions.LimitOptionalTypeHintsToOuterLevel; } set { PythonOptions.LimitOptionalTypeHintsToOuterLevel = value; } }
    }
}
