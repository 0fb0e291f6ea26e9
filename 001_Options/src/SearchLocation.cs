/// <summary>
/// Names where to search, sample, test or file locations; SampleLocation is the zero default.
/// </summary>
internal enum SearchLocation
{
    SampleLocation,
    TestLocation,
    FileLocation,
}
