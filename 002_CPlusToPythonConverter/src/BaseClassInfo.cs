/// <summary>
/// The base clause of a class header as written, for example ": public A, private B". The header
/// parser hands it back beside the list of base classes.
/// </summary>
internal sealed class BaseClassInfo
{
	public string Clause { get; private set; }

	public BaseClassInfo(string clause)
	{
		Clause = clause;
	}
}
