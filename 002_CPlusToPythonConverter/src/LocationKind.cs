/// <summary>
/// Tells apart a location in a sample from one in a file.
/// </summary>
internal enum LocationKind
{
	SampleLocation,
	FileLocation
}
