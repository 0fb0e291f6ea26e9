/// <summary>
/// Classifies control-flow blocks, with NoBlock as the zero default and OtherBlock for kinds not
/// listed.
/// </summary>
internal enum ControlBlockType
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
