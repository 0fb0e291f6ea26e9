/// <summary>
/// Lists operator precedence tiers in declared order, from UnaryOps through bitwise-and-logical,
/// then None.
/// </summary>
internal enum PrecedenceCategory
{
    UnaryOps,
    MultiplicativeOrHigher,
    VBIntegerDivisionOrHigher,
    VBModulusOrHigher,
    AdditiveOrHigher,
    BitShiftsOrHigher,
    RelationalOrHigher,
    EqualityOrHigher,
    BitwiseAndLogicalOrHigher,
    None
}
