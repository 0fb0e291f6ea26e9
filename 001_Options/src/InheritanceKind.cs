/// <summary>
/// Records the access level of an inheritance; NotApplicable, value zero, is the default.
/// </summary>
internal enum InheritanceKind
{
    NotApplicable,
    PrivateInheritance,
    PublicInheritance,
    ProtectedInheritance
}
