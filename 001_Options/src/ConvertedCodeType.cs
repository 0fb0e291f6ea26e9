/// <summary>
/// None comes last here, so it is not the default value of this enum.
/// </summary>
internal enum ConvertedCodeType // converted code type
{
    Field,
    Method,
    Local,
    None
}
