internal enum OperatorPrecedence
{
    /// <summary>
    /// Precedence levels listed from unary operators, the tightest, down to bitwise and logical,
    /// then None.
    /// </summary>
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
