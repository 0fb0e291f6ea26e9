/*
 * Classifies a code block by the construct that opens it, from namespace, class and method blocks
 * to control-flow and try/catch blocks, with UnknownBlock as the zero default.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625
#pragma warning disable CS8651
#pragma warning disable CS8653


internal enum CodeBlockType
{
    UnknownBlock,
    ConvertedLockBlock,
    ExternBlock,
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
