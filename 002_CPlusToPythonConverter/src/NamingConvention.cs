public enum NamingConvention
{
    /// <summary>
    /// Identifier casing styles: lower and upper camel case, snake case, all caps, or None.
    /// </summary>
    LowerCamelCase,
    UpperCamelCase,
    SnakeCase,
    AllCaps,
    None
}
