/// <summary>
/// TypesAndStaticMembers comes first, so it is what a new variable of this type holds.
/// </summary>
internal enum ScanPass // LookupScopes
{
    TypesAndStaticMembers,
    BaseClasses,
    Members,
    BaseClassMembers
}
