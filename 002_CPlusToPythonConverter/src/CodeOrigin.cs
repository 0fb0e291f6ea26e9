internal enum CodeOrigin
{
    /// <summary>
    /// Whether code is the user's own, or comes from a custom or a system assembly.
    /// </summary>
    UserCode,
    CustomAssemblyCode,
    SystemAssemblyCode
}
