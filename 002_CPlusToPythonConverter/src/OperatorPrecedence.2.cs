/// <summary>
/// Precedence levels in declared order, so implicit values run from 0 (UnaryOps) to 10 (None).
/// </summary>
internal enum OperatorPrecedence
{
	UnaryOps,
	MultiplicativeOrHigher,
	VBIntegerDivisionOrHigher,
	VBModulusOrHigher,
	AdditiveOrHigher,
	BitShiftsOrHigher,
	RelationalOrHigher,
	EqualityOrHigher,
	BitwiseOrHigher,
	LogicalOrHigher,
	None
}
