/// <summary>
/// Names identifier casing styles; LowerCamelCase, value zero, is the default, not None.
/// </summary>
public enum IdentifierCasing
{
    LowerCamelCase,
    UpperCamelCase,
    SnakeCase,
    AllCaps,
    None
}
