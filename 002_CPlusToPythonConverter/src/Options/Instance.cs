namespace Options
{
    /// <summary>
    /// The copy-detection setting under the name the type analyser uses; it is the SourceOptions
    /// setting with the same key.
    /// </summary>
    public static class Instance
    {
        public static bool AddCopyConstructorCalls { get { return SourceOptions.DetectCopyAssignmentOrConstruction; } set { SourceOptions.DetectCopyAssignmentOrConstruction = value; } }
    }
}
