/// <summary>
/// Where a declaration lives.
/// </summary>
internal enum Scope
{
    Local,
    ClassLevel,
    Global
}
