/// <summary>
/// OpNotConverted is the last value and marks an operator with no conversion. OpFunctorMethod is
/// the function-call operator form.
/// </summary>
internal enum OperatorKind
{
    OpAddition,
    OpBitwiseAnd,
    OpBitwiseOr,
    OpFunctorMethod,
    OpLogicalAnd,
    OpLogicalOr,
    OpIndirection,
    OpDereference,
    OpAdditionAssignment,
    OpSubtractionAssignment,
    OpMultiplyAssignment,
    OpDivisionAssignment,
    OpExclusiveOrAssignment,
    OpModulusAssignment,
    OpBitwiseAndAssignment,
    OpBitWiseOrAssignment,
    OpLeftShiftAssignment,
    OpRightShiftAssignment,
    OpDecrement,
    OpDivision,
    OpEquality,
    OpExclusiveOr,
    OpExplicitCast,
    OpGreaterThan,
    OpGreaterThanOrEqual,
    OpIncrement,
    OpInequality,
    OpLeftShift,
    OpLessThan,
    OpLessThanOrEqual,
    OpLogicalNot,
    OpModulus,
    OpMultiply,
    OpOnesComplement,
    OpRightShift,
    OpSubtraction,
    OpUnaryNegation,
    OpUnaryPlus,
    /// <summary>
    /// Must stay last if code treats it as the end marker after the real operators.
    /// </summary>
    OpNotConverted
}
