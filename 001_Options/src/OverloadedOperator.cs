/// <summary>
/// OpAddition and OpUnaryPlus are both operator+, and OpSubtraction and OpUnaryNegation are both
/// operator-, so the operator text alone does not tell them apart.
/// </summary>
internal enum OverloadedOperator
{
    OpAddition, // operator+
    OpBitwiseAnd, // operator&
    OpBitwiseOr, // operator|
    OpFunctorMethod, // operator()
    OpLogicalAnd, // operator&&
    OpLogicalOr, // operator||
    OpIndirection, // operator->
    /// <summary>
    /// OpDereference and OpMultiply are both operator*, so the arity decides which one applies.
    /// </summary>
    OpDereference, // operator*
    OpAdditionAssignment, // operator+=
    OpSubtractionAssignment, // operator-=
    OpMultiplyAssignment, // operator*=
    OpDivisionAssignment, // operator/=
    OpExclusiveOrAssignment, // operator^=
    OpModulusAssignment, // operator%=
    OpBitwiseAndAssignment, // operator&=
    OpBitWiseOrAssignment, // operator|=
    OpLeftShiftAssignment, // operator<<=
    OpRightShiftAssignment, // operator>>=
    OpDecrement, // operator--
    OpDivision, // operator/
    OpEquality, // operator==
    OpExclusiveOr, // operator^
    /// <summary>
    /// OpExplicitCast has no single symbol to show.
    /// </summary>
    OpExplicitCast,
    OpGreaterThan, // operator>
    OpGreaterThanOrEqual, // operator>=
    OpIncrement, // operator++
    OpInequality, // operator!=
    OpLeftShift, // operator<<
    OpLessThan, // operator<
    OpLessThanOrEqual, // operator<=
    OpLogicalNot, // operator!
    OpModulus, // operator%
    OpMultiply, // operator*
    OpOnesComplement, // operator~
    OpRightShift, // operator>>
    OpSubtraction, // operator-
    OpUnaryNegation, // operator-
    OpUnaryPlus, // operator+
    /// <summary>
    /// OpNotConverted comes last, after every real operator.
    /// </summary>
    OpNotConverted
}
