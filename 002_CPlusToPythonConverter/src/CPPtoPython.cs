internal static partial class CPPtoPython
{
	/// <summary>
	/// Each collection field here is static readonly, so its reference can be assigned only in a
	/// field initializer or a static constructor of this class, but the collection's contents can
	/// still be changed, and every caller in the process shares the same instance.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<string, Operator> _parenthesesConditionRemoveOperators;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _startingOperators;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _middleOperators;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _endingOperators;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _middleWithSpacesOperators;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _divisionOperators;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _rightToLeftUnaryOperators;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _endingOppositeOperators;

	private static readonly System.Collections.Generic.List<string> _ReservedKeywords;

	/// <summary>
	/// Unlike the dictionaries above, which map string keys to Operator values, this list holds
	/// PairValue items, a type nested in this class.
	/// </summary>
	private static readonly System.Collections.Generic.List<CPPtoPython.PairValue> _rightToLeftUnaryOperatorValues;

	private static readonly System.Collections.Generic.List<string> _arithmeticOperatorWords;

	private static readonly System.Collections.Generic.List<string> _semiColonNeededWords;

	private static readonly System.Collections.Generic.List<string> _conditionalOperatorWords;

	private static readonly System.Collections.Generic.List<string> _assignmentOperatorWords;

	private static readonly System.Collections.Generic.List<string> _typeKeywords;

	/// <summary>
	/// Contains on a HashSet takes about constant time and ignores duplicates, whereas the List
	/// fields above are searched one item at a time and keep insertion order and repeated entries.
	/// </summary>
	private static readonly System.Collections.Generic.HashSet<string> _equalityConditionalOperators;

	private static readonly System.Collections.Generic.HashSet<string> _lessGreaterConditionalOperators;

	private static readonly System.Collections.Generic.HashSet<string> _classKeywords;

	private static readonly System.Collections.Generic.HashSet<string> _regexKeywords;

	private static readonly System.Collections.Generic.HashSet<string> _accessModifierKeywords;

	private static readonly System.Collections.Generic.HashSet<string> _loopKeywords;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _functionParameterReplaceWords;

	/// <summary>
	/// These four dictionaries map string keys to VariableTypeMap values rather than to Operator
	/// values, so their lookups return type-mapping records.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<string, VariableTypeMap> _variableTypeInfo;

	private static readonly System.Collections.Generic.Dictionary<string, VariableTypeMap> _variableTypeInfoCounts;

	private static readonly System.Collections.Generic.Dictionary<string, VariableTypeMap> _functionTypeInfo;

	private static readonly System.Collections.Generic.Dictionary<string, VariableTypeMap> _classTypeInfo;

	/// <summary>
	/// This flag is the only field in this part of the class that is not readonly, so it can be
	/// reassigned at any time after type initialization, and because it is static, a change made by
	/// one caller is seen by every other caller.
	/// </summary>
	private static bool _variableTypeInfoOn;

	private static readonly System.Collections.Generic.Dictionary<string, Operator> _regexOperators;

	private static readonly System.Collections.Generic.List<string> _skipWords;

	private static readonly System.Collections.Generic.List<string> _prefixWords;

	private static readonly System.Collections.Generic.List<string> _suffixWords;

	private static readonly System.Collections.Generic.List<string> _typeWords;

	private static readonly System.Collections.Generic.List<string> _containerWords;

	private static readonly System.Collections.Generic.List<string> _functionWords;

	private static readonly System.Collections.Generic.List<string> _includeWords;

	private static readonly System.Collections.Generic.List<string> _memberWords;

	private static readonly System.Collections.Generic.List<string> _castWords;

	private static readonly System.Collections.Generic.List<string> _literalWords;

	private static readonly System.Collections.Generic.List<string> _statementWords;

	/// <summary>
	/// Marking the array readonly fixes only the reference, so its individual characters can still
	/// be overwritten in place.
	/// </summary>
	private static readonly char[] _separatorChars;
}
