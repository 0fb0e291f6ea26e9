/// <summary>
/// Sorts a declared type into fundamental, enum, template-parameter, user-defined or
/// function-pointer kinds.
/// </summary>
internal enum DeclaredTypeKind
{
    None,
    FundamentalType,
    EnumType,
    TemplateTypeParameter,
    ClassicUserDefinedType,
    FunctionPointerType
}
