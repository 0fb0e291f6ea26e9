internal enum BracketType
{
    /// <summary>
    /// Four bracket kinds (round, square, curly, angle), plus None for no bracket.
    /// </summary>
    Round,
    Square,
    Curly,
    Angle
    ,None
}
