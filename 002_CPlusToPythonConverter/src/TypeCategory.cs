/// <summary>
/// Broad classification of a C++ type.
/// </summary>
internal enum TypeCategory
{
    None,
    FundamentalType,
    EnumType,
    TemplateTypeParameter,
    ClassicUserDefinedType,
    FunctionPointerType
}
