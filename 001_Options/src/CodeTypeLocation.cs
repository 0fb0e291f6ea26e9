/// <summary>
/// Tells whether a type comes from user code, a custom assembly, or a system assembly.
/// </summary>
internal enum CodeTypeLocation
{
    UserCode,
    CustomAssemblyCode,
    SystemAssemblyCode
}
