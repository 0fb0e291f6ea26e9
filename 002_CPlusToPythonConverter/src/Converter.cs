/// <summary>
/// Holds the conversion state of one statement: its ConvertStatement kind, a StatementType, end
/// text that is fixed at construction, and a Python conditional string. The first two constructors
/// start in HeaderState, and the third takes the type directly. MarkAsWaitingForOpeningBrace sets
/// WaitingForClosingBrace. MarkElseIfAsElse changes only ElseIfBlock, and Clone returns a shallow
/// memberwise copy.
/// </summary>
internal class Converter {
    public ConvertStatement Statement { get; private set; }
    public StatementType StatementType { get; private set; }
    public readonly string EndStatementText = "";
    public string PythonConditional { get; private set; } = "";
    public Converter(ConvertStatement newValue) {
        Statement = newValue;
        StatementType = StatementType.HeaderState;
    }

    public Converter(ConvertStatement newValue, string endText) {
        Statement = newValue;
        StatementType = StatementType.HeaderState;
        EndStatementText = endText;
    }

    public Converter(ConvertStatement newValue, StatementType newType) {
        Statement = newValue;
        StatementType = newType;
    }

    public Converter Clone => (Converter)MemberwiseClone();

    public void SetPythonConditional(string newValue) {
        PythonConditional = newValue;
    }

    public void MarkAsWaitingForOpeningBrace() {
        StatementType = StatementType.WaitingForClosingBrace;
    }

    public void MarkElseIfAsElse() {
        if (Statement == ConvertStatement.ElseIfBlock) {
            Statement = ConvertStatement.ElseBlock;
        }
    }
}
