/// <summary>
/// One overloaded operator of a class, recorded when its declaration is scanned. A conversion
/// operator ("operator int()") has the kind OpExplicitCast and keeps its target type as the return
/// type; other operators keep only their kind.
/// </summary>
internal sealed class OperatorMethod
{
	public OperatorType Kind { get; private set; }
	public string ReturnType { get; private set; }

	public OperatorMethod(OperatorType kind)
	{
		Kind = kind;
		ReturnType = "";
	}

	public OperatorMethod(string castType)
	{
		Kind = OperatorType.OpExplicitCast;
		ReturnType = castType;
	}
}
