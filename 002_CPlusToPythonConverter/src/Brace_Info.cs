/// <summary>
/// Records what kind of block a brace opened and whether its header has been seen or the converter
/// now expects the closing brace.
/// </summary>
internal sealed class Brace_Info
{
    public Block_Type_Python Block_Type { get; private set; }
    public Block_Now Block_Now { get; private set; }

    /// <summary>
    /// Stays empty unless the class-name constructor is used.
    /// </summary>
    public readonly string Class_Name = "";
    public string Leading_Whitespace { get; private set; } = "";

    public Brace_Info(Block_Type_Python block_type)
    {
        this.Block_Type = block_type;
        // New blocks start in the header state; Now_Waiting_For_Closing_Brace moves them on.
        this.Block_Now = Block_Now.HeaderState;
    }

    public Brace_Info(Block_Type_Python block_type, string class_name)
    {
        this.Block_Type = block_type;
        this.Block_Now = Block_Now.HeaderState;
        Class_Name = class_name;
    }

    public Brace_Info(Block_Type_Python block_type, Block_Now block_now)
    {
        this.Block_Type = block_type;
        this.Block_Now = block_now;
    }

    public Brace_Info Clone
    {
        get
        {
            // Shallow copy: every field is a string or an enum value, so the copy can change state
            // without touching the original.
            return (Brace_Info)this.MemberwiseClone();
        }
    }

    public void Set_Leading_Whitespace(string leading_whitespace)
    {
        Leading_Whitespace = leading_whitespace;
    }

    public void Now_Waiting_For_Closing_Brace()
    {
        Block_Now = Block_Now.WaitingForClosingBrace;
    }

    /// <summary>
    /// Only an else-if block is changed; every other block type keeps its type.
    /// </summary>
    public void Treat_As_Else_Block_For_Remaining_Else_Ifs()
    {
        if (Block_Type == Block_Type_Python.ElseIfBlock)
        {
            Block_Type = Block_Type_Python.ElseBlock;
        }
    }
}
