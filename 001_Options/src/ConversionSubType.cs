/// <summary>
/// Splits a conversion into fields, methods or properties; None is explicitly zero, so it is the
/// default.
/// </summary>
internal enum ConversionSubType // conversionSubType
{
    None = 0,
    Fields,
    Methods,
    Properties
}
