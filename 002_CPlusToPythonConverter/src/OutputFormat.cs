using System.Collections.Generic;

/// <summary>
/// Layout of the Python output, and the saving of the conversion state across preprocessor
/// conditionals.
/// </summary>
internal static class OutputFormat
{
	/// <summary>
	/// Name of the method that holds the field initializers when a class has several constructors.
	/// </summary>
	public const string InitializerMethodName = "_initialize_instance_fields";

	/// <summary>
	/// One indent level: a tab, or Options.Common.NumberOfSpaces spaces. Read from the settings each
	/// time, so a change applies to the next conversion.
	/// </summary>
	public static string IndentUnit
	{
		get
		{
			if (Options.Common.UseTabs)
			{
				return "\t";
			}
			return new string(' ', Options.Common.NumberOfSpaces);
		}
	}

	/// <summary>
	/// Gives each branch of #if/#ifdef/#ifndef ... #elif/#else ... #endif the same starting state:
	/// #if saves copies of the conversion state and of the type scope, #elif and #else go back to
	/// copies of the saved ones, and #endif drops them, keeping the state the last branch left.
	/// Other directives change nothing.
	/// </summary>
	public static void ProcessConditional(string directive, List<string> lines, int lineIndex, Stack<ConversionPasses.ConversionState> savedStates, ref ConversionPasses.ConversionState state, Stack<TypeScope> savedScopes)
	{
		string keyword = IdentifierTools.FirstWord(directive.TrimStart().TrimStart('#'), 0);
		switch (keyword)
		{
		case "if":
		case "ifdef":
		case "ifndef":
			savedStates.Push(state.Clone);
			savedScopes.Push(TypeScope.Current.Clone);
			break;
		case "elif":
		case "else":
			if (savedStates.Count > 0)
			{
				state = savedStates.Peek().Clone;
			}
			if (savedScopes.Count > 0)
			{
				TypeScope.Current = savedScopes.Peek().Clone;
			}
			break;
		case "endif":
			if (savedStates.Count > 0)
			{
				savedStates.Pop();
			}
			if (savedScopes.Count > 0)
			{
				savedScopes.Pop();
			}
			break;
		}
	}
}
