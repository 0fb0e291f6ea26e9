/// <summary>
/// A piece of text paired with the line number it belongs to.
/// </summary>
internal interface ILineItem
{
    int LineNumber { get; }

    string Text { get; }
}
