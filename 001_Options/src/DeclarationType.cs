/// <summary>
/// Classifies a parsed declaration, such as method, class, enum or field headers; Other, value
/// zero, is the default.
/// </summary>
internal enum DeclarationType
{
    Other,
    APIDeclaration,
    FunctionPointer,
    DeclspecProperty,
    NamespaceAlias,
    NamespaceStatement,
    AbstractMethodHeader,
    MethodHeader,
    MethodHeaderDeclaration,
    ClassHeader,
    StructureHeader,
    EnumHeader,
    FieldDeclaration,
    AccessRedeclaration,
    UnionHeader
}
