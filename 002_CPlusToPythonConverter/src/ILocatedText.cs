/// <summary>
/// Pairs a piece of text with an integer position, both read-only.
/// </summary>
internal interface ILocatedText
{
	int Position
	{
		get;
	}
	string Text
	{
		get;
	}
}
