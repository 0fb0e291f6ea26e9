/// <summary>
/// Enumerates control block kinds, plus none and an other catch-all.
/// </summary>
internal enum BlockKind
{
	NoBlock,
	IfBlock,
	ElseIfBlock,
	ForBlock,
	WhileBlock,
	DoWhileBlock,
	SwitchBlock,
	OtherBlock
}
