/// <summary>
/// Names four scan passes, declared as types, base classes, members, then base-class members.
/// </summary>
internal enum ScanPass
{
    TypesAndStaticMembers,
    BaseClasses,
    Members,
    BaseClassMembers
}
