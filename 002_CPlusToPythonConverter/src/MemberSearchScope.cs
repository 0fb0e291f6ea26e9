internal enum MemberSearchScope
{
    /// <summary>
    /// Four lookup scopes: types and statics, base classes, members, base-class members.
    /// </summary>
    TypesAndStaticMembers,
    BaseClasses,
    Members,
    BaseClassMembers
}
