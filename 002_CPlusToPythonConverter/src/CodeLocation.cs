internal enum CodeLocation
{
    /// <summary>
    /// Three places code is taken from: a sample, a test or a file.
    /// </summary>
    SampleLocation,
    TestLocation,
    FileLocation
}
