internal enum ControlBlockType
{
    /// <summary>
    /// Control-flow block kinds, with NoBlock for none and OtherBlock for the rest.
    /// </summary>
    NoBlock,
    IfBlock,
    ElseIfBlock,
    ForBlock,
    WhileBlock,
    DoWhileBlock,
    SwitchBlock,
    OtherBlock
}
