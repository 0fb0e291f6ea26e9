internal enum CodeBlockType
{
    /// <summary>
    /// Kinds of code block: namespaces, types, methods, branches, switch, loops, and try, catch and
    /// except blocks, plus UnknownBlock.
    /// </summary>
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
