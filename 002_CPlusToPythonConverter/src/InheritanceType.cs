internal enum InheritanceType
{
    /// <summary>
    /// C++ inheritance access (private, public, protected), or NotApplicable when there is none.
    /// </summary>
    NotApplicable,
    PrivateInheritance,
    PublicInheritance,
    ProtectedInheritance
}
