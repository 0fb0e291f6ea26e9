/// <summary>
/// Records what kind of block a brace opened and whether its header has been seen or the converter
/// now expects the closing brace.
/// </summary>
internal sealed class Block
{
    public BlockType Type { get; private set; }
    public BlockStatus Status { get; private set; }

    /// <summary>
    /// Stays empty unless the class-name constructor is used.
    /// </summary>
    public readonly string Name = "";
    public string Leading_Whitespace { get; private set; } = "";

    public Block(BlockType block_type)
    {
        this.Type = block_type;
        // New blocks start in the header state; ExpectClosingBrace moves them on.
        this.Status = BlockStatus.None;
    }

    public Block(BlockType block_type, string class_name)
    {
        this.Type = block_type;
        this.Status = BlockStatus.None;
        Name = class_name;
    }

    public Block(BlockType block_type, BlockStatus block_status)
    {
        this.Type = block_type;
        this.Status = block_status;
    }

    public Block Clone
    {
        get
        {
            // Shallow copy: every field is a string or an enum value, so the copy can change state
            // without touching the original.
            return (Block)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Text that BlockEnd.WriteEnd puts in front of the block's closing line, such as the increment
    /// of a for loop that became a while loop.
    /// </summary>
    public void SetCondition(string condition)
    {
        Leading_Whitespace = condition;
    }

    public void ExpectClosingBrace()
    {
        Status = BlockStatus.WaitingForClosingBrace;
    }

    /// <summary>
    /// Only an else-if block is changed; every other block type keeps its type.
    /// </summary>
    public void ConvertToElse()
    {
        if (Type == BlockType.ElseIfBlock)
        {
            Type = BlockType.ElseBlock;
        }
    }
}
