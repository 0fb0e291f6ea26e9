namespace Options
{
    /// <summary>
    /// The copy-detection setting under the name the function records use; it is the
    /// SourceOptions setting with the same key.
    /// </summary>
    public static class Current
    {
        public static bool AddCopyConstructorCalls { get { return SourceOptions.DetectCopyAssignmentOrConstruction; } set { SourceOptions.DetectCopyAssignmentOrConstruction = value; } }
    }
}
