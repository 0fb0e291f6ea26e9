/// <summary>
/// One switch statement being converted: the expression its case labels are compared with, and
/// how far the conversion of its labels has got. The main pass pushes one per switch line;
/// the case and default conversions read the top one.
/// </summary>
internal class SwitchInfo
{
	/// <summary>
	/// The text inside the parentheses of the switch line, as in "switch (x + 1) {" giving "x + 1";
	/// "" when the line has no parentheses.
	/// </summary>
	public string Expression { get; private set; }

	/// <summary>
	/// The case labels converted so far. The first one becomes an "if", the later ones "elif".
	/// </summary>
	public int CaseCount { get; set; }

	/// <summary>
	/// Set once the default label has been converted.
	/// </summary>
	public bool HasDefault { get; set; }

	public SwitchInfo(string line)
	{
		Expression = "";
		string code = line;
		string comment;
		Comments.Split(ref code, out comment);
		int open = code.IndexOf('(');
		if (open > -1)
		{
			int close = Parentheses.FindClosing(code, open);
			if (close > open)
			{
				Expression = code.Substring(open + 1, close - open - 1).Trim();
			}
			else
			{
				Expression = code.Substring(open + 1).TrimEnd(' ', '{', ')').Trim();
			}
		}
	}

	/// <summary>
	/// A copy for a saved conversion state, so later labels do not change the saved one.
	/// </summary>
	public SwitchInfo Clone
	{
		get
		{
			return (SwitchInfo)MemberwiseClone();
		}
	}
}
