/*
 * Reasons an identifier may be renamed; None, value zero, is the default.
 */
#pragma warning disable CS8618

internal enum RenameKind {
    None,
    MemberNamedSameAsNestedType,
    MethodSameNameAsChangedMethodName,
}
