internal enum LineType
{
    /// <summary>
    /// Classifies a C++ source line: method, class, struct, enum and union headers, declarations,
    /// namespace statements, and more, with Other otherwise.
    /// </summary>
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
