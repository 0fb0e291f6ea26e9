/*
 * Holds one statement's kind, header text, parse state and label; the state starts as HeaderState
 * unless a constructor is given one.
 */
namespace CPlusToPythonConverter
{
	internal class Statement
	{
		public StatementKind Kind { get; private set; }
		public string HeaderText { get; private set; } = "";
		public StatementState State { get; private set; }
		public string Label { get; private set; } = "";

		public Statement(StatementKind kind)
		{
			this.Kind = kind;
			this.State = StatementState.HeaderState;
		}
		public Statement(StatementKind kind, string headerText)
		{
			this.Kind = kind;
			this.State = StatementState.HeaderState;
			this.HeaderText = headerText;
		}

		/// <summary>
		/// HeaderText stays empty here.
		/// </summary>
		public Statement(StatementKind kind, StatementState state)
		{
			this.Kind = kind;
			this.State = state;
		}

		/// <summary>
		/// This is a shallow copy, so the clone can change its own kind, state and label without
		/// affecting the original.
		/// </summary>
		public Statement Clone => (Statement) this.MemberwiseClone();
		public void SetLabel(string label)
		{
			this.Label = label;
		}

		public void WaitForClosingBrace()
		{
			this.State = StatementState.WaitingForClosingBrace;
		}

		/// <summary>
		/// Any kind other than ElseIfBlock is left unchanged.
		/// </summary>
		public void ConvertElseIfToElse()
		{
			if (this.Kind == StatementKind.ElseIfBlock)
				this.Kind = StatementKind.ElseBlock;
		}
	}
}
