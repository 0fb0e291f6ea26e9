/*
 * Enumerates Python block kinds, from namespace, class and method through branches, loops and
 * exception handling.
 */
namespace CPlusToPythonConverter
{
	internal enum PythonBlockKind
	{
		UnknownBlock,
		ExceptBlock,
		NamespaceBlock,
		ClassBlock,
		EnumBlock,
		InterfaceBlock,
		MethodBlock,
		IfBlock,
		ElseIfBlock,
		ElseBlock,
		SwitchBlock,
		DoWhileBlock,
		WhileBlock,
		ForBlock,
		TryBlock,
		CatchBlock
	}
}
