/// <summary>
/// Records a C++ method, free function or constructor read from a header line, and rewrites calls
/// to it in a line of code into Python form. The public entry points find candidate call sites by
/// whole-word search and CallMatcher, check scope, static-ness and argument count, and pass each
/// accepted site to ConvertCall. ConvertCall qualifies the name, works out the return type with any
/// template arguments, rewrites the arguments, adds "self.", a class or a namespace prefix, and
/// strips explicit template arguments. The code string and the offsets qualifierStart, nameStart
/// and callEnd travel by ref through every step, and any step that inserts or removes text shifts
/// them so that later steps still point at the call. In declaration-only mode only the return type
/// usage is converted. The temp-name counts and the skipped copy positions are dictionaries owned
/// by the caller and shared across calls.
/// </summary>
internal sealed class MethodEntry : CallableInfo
{
    /// <summary>
    /// Holder variables for reference arguments are named with this prefix, and an argument that
    /// already starts with it is passed to a reference parameter unchanged instead of being wrapped
    /// again.
    /// </summary>
    public const string TempRefPrefix = "temp_ref_";
    public readonly bool IsVirtual;
    public readonly bool IsPureVirtual;
    /// <summary>
    /// Trimmed text of the line being read when the entry was built; ConvertGlobalCall and
    /// ConvertCreation ignore entries whose text is empty.
    /// </summary>
    public readonly string SourceLine;

	/// <summary>
	/// Null when there is no return type; the constructor sets it, and ApplyTemplateArguments may
	/// replace it.
	/// </summary>
	public CastInfo DataType {get; private set;}
	public NameConflict NameConflict {get; private set;}
	public string ConvertedName {get; private set;}

	public MethodEntry(string name, string className,
        string typeKey, bool isStatic, bool isConst, bool isGlobal, int minimumArgumentCount, int maximumArgumentCount,
		System.Collections.Generic.List<ParameterInfo> parameters, bool typeIsStringLike, string typeName, string typeArguments,
        string typeSuffix, bool hasDataType, bool isProperty, bool typeIsPointer, bool typeIsReference,
        TypeCategory typeCategory, TemplateInfo templateInfo,
        bool typeIsDeduced, NameConflict nameConflict, string convertedName, bool isVirtual, bool isPureVirtual)
        : base(name, isGlobal, isStatic, isConst, className, typeKey, hasDataType, name == className, isProperty, minimumArgumentCount, maximumArgumentCount, parameters)
    {
        // Reads App.CurrentLine, so an entry must be built while its declaring line is the current
        // one.
        SourceLine = App.CurrentLine.Trim();
        NameConflict = nameConflict;
        ConvertedName = convertedName;
        IsVirtual = isVirtual;
        IsPureVirtual = isPureVirtual;
		// A property keeps a return type when it has a non-empty type name, even if hasDataType is
		// false; in every other case without a type, DataType stays null.
		if (hasDataType || (IsProperty && typeName.Length > 0))
		{
            DataType = new CastInfo(typeName, typeIsPointer, typeIsReference, typeCategory, typeIsStringLike,
                typeArguments, typeSuffix, templateInfo, typeIsDeduced);
		}
    }

	/// <summary>
	/// Hides the base Copy and casts its result, which relies on the base Copy of a MethodEntry
	/// returning a MethodEntry.
	/// </summary>
	public new MethodEntry Copy {get {return (MethodEntry)base.Copy;}}

	/// <summary>
	/// A method recorded from a real header line, which calls to it can be matched against.
	/// </summary>
	public bool IsEnabled {get {return SourceLine.Length > 0;}}

	/// <summary>
	/// Gives an overload the numbered name that its definition and its calls use.
	/// </summary>
	public void SetOverloadName(string overloadName)
	{
		// ConvertCall writes a non-empty ConvertedName over the C++ name at every converted call
		// site.
		ConvertedName = overloadName;
	}

	/// <summary>
	/// The return type as written, or "" for a method without one.
	/// </summary>
	public string ReturnType {get {return DataType == null ? "" : DataType.ClassType + DataType.TemplateArguments + DataType.ArraySuffix;}}
	/// <summary>
	/// Overrides the base flag so that the answer follows DataType, which also covers a typed
	/// property built with hasDataType false.
	/// </summary>
	public override bool HasDataType {get {return DataType != null;}}

    /// <summary>
    /// True only for a non-constructor whose return type is a reference; declaration-only passes
    /// convert calls of such entries and skip all others.
    /// </summary>
    private bool ReturnsByReference
    {
        get
        {
            return !IsConstructor && DataType != null &&
                DataType.IsReference;
        }
    }

    /// <summary>
    /// Tries to convert the single call at position as a global-scope call, and returns true only
    /// when ConvertCall rewrote it; code, position and lineIndex may all change.
    /// </summary>
    public bool ConvertGlobalCall(ref string code, ref int position, string currentClassName,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state)
    {
        // Constructors are left to ConvertCreation, ConvertSelfCall and ConvertSuperCall, and an
        // entry with no source line is never matched.
        if (!IsConstructor && SourceLine.Length > 0)
        {
            // In declaration-only mode ConvertCall touches only the return type usage, which
            // matters here only when the return type is a reference.
            if (declarationOnly && !ReturnsByReference) return false;

			string qualifier;
            int qualifierStart;
            int callEnd;
            string templateArguments;

            // TryParseCall reads the qualifier and its start, the call end and any explicit
            // template arguments; IsMatchingCall then checks scope, static-ness, class and that
            // the argument count lies between the minimum and the maximum.
            if (CallMatcher.TryParseCall(code, Name, position, out qualifier, out qualifierStart, out callEnd, out templateArguments))
            {
                if (CallMatcher.IsMatchingCall(code, Name, position, Scope.Global, IsStatic, ClassName, ClassQualifiedName,
                    qualifier, currentClassName, MinimumArgumentCount, MaximumArgumentCount))
                {
                    // A static call is qualified with its class before conversion, and the offsets
                    // are passed by ref so that they follow the inserted text.
                    if (IsStatic) StaticReferences.Qualify(ref code, ref qualifier, Name, ClassName, ref qualifierStart, ref callEnd, ref position);

                    if (ConvertCall(ref code, Name, ref qualifier, declarationOnly, templateArguments,
                        lines, ref lineIndex, output, ref qualifierStart, ref position, ref callEnd, tempRefCounts, skippedCopyArguments, state, inClassContext))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void ConvertClassLevelCalls(ref string code, string currentClassName, System.Text.StringBuilder output,
        System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state)
    {
        // A cheap whole-word check skips the full scan of lines that never mention the name.
        if (!IsConstructor && LineTools.IndexOfWord(code, Name, 0, true) > -1)
        {
            ConvertAllCalls(ref code, Name, Scope.ClassLevel, currentClassName, lines, ref lineIndex, output, inClassContext,
                declarationOnly, tempRefCounts, skippedCopyArguments, state);
        }
    }

    public void ConvertCalls(ref string code, string currentClassName, string currentNamespace,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state)
    {
        // Calls to instance methods and constructors are not handled by this method; static
        // methods are matched at class level against the current class, and global or namespace
        // functions at global scope against the current namespace.
        if (IsConstructor) return;

        if (IsStatic)
        {
            if (LineTools.IndexOfWord(code, Name, 0, true) > -1)
            {
                ConvertAllCalls(ref code, Name, Scope.ClassLevel, currentClassName, lines, ref lineIndex, output, inClassContext,
                    declarationOnly, tempRefCounts, skippedCopyArguments, state);
            }
        }
        else if (IsGlobalFunction || IsNamespaceFunction)
        {
            if (LineTools.IndexOfWord(code, Name, 0, true) > -1)
            {
                ConvertAllCalls(ref code, Name, Scope.Global, currentNamespace, lines, ref lineIndex, output, inClassContext,
                    declarationOnly, tempRefCounts, skippedCopyArguments, state);
            }
        }
    }

    /// <summary>
    /// Matches a call written with the name "this" at position against this constructor's arity,
    /// and converts it only when the entry is a constructor.
    /// </summary>
    public bool ConvertSelfCall(ref string code, int position, string currentClassName,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state)
    {
        string qualifier;
        int qualifierStart;
        int callEnd;
        string templateArguments;
        if (IsConstructor && CallMatcher.TryParseCall(code, "this", position,
            out qualifier, out qualifierStart, out callEnd, out templateArguments))
        {
            if (CallMatcher.IsMatchingCall(code, "this", position, Scope.ClassLevel, IsStatic, ClassName, ClassQualifiedName,
                    qualifier, currentClassName, MinimumArgumentCount, MaximumArgumentCount) &&
                ConvertCall(ref code, "this", ref qualifier, declarationOnly, templateArguments, lines, ref lineIndex, output, ref qualifierStart,
                    ref position, ref callEnd, tempRefCounts, skippedCopyArguments, state, inClassContext))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only a constructor of baseClassName is considered, and the call must be written with the
    /// Keywords.Base name.
    /// </summary>
    public bool ConvertSuperCall(ref string code, int position, string currentClassName,
        string baseClassName, System.Text.StringBuilder output, System.Collections.Generic.List<string> lines,
        ref int lineIndex, bool inClassContext, bool declarationOnly, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state)
    {
        string qualifier;
        int qualifierStart;
        int callEnd;
        string templateArguments;
        if (IsConstructor && ClassName == baseClassName && CallMatcher.TryParseCall(code, Keywords.Base, position,
            out qualifier, out qualifierStart, out callEnd, out templateArguments))
        {
            if (CallMatcher.IsMatchingCall(code, Keywords.Base, position, Scope.ClassLevel, IsStatic, ClassName, ClassQualifiedName,
                    qualifier, currentClassName, MinimumArgumentCount, MaximumArgumentCount) &&
                ConvertCall(ref code, Keywords.Base, ref qualifier, declarationOnly, templateArguments, lines, ref lineIndex,
                output, ref qualifierStart, ref position, ref callEnd, tempRefCounts, skippedCopyArguments, state, inClassContext))
            {
                return true;
            }
        }
        return false;
    }

    public bool ConvertCreation(ref string code, string name, int startIndex, string currentClassName,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines,
        ref int lineIndex, bool inClassContext, bool declarationOnly, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state)
    {
        if (IsConstructor && SourceLine.Length > 0)
        {
            // The call is looked for at the first whole-word match of name at or after startIndex.
            int position = LineTools.IndexOfWord(code, name, startIndex, true);

            string qualifier;
            int qualifierStart;
            int callEnd;
            string templateArguments;
            if (CallMatcher.TryParseCall(code, name, position,
                out qualifier, out qualifierStart, out callEnd, out templateArguments))
            {
                if (CallMatcher.IsMatchingCall(code, name, position, Scope.ClassLevel, IsStatic, ClassName, ClassQualifiedName,
                    qualifier, currentClassName, MinimumArgumentCount, MaximumArgumentCount) &&
                    ConvertCall(ref code, name, ref qualifier, declarationOnly, templateArguments, lines, ref lineIndex, output,
                    ref qualifierStart, ref position, ref callEnd, tempRefCounts, skippedCopyArguments, state, inClassContext))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void ConvertAllCalls(ref string code, string name, Scope scope, string currentClassName,
        System.Collections.Generic.List<string> lines, ref int lineIndex, System.Text.StringBuilder output,
        bool inClassContext, bool declarationOnly, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state)
    {
        // Same declaration-only filter as in ConvertGlobalCall, applied once before scanning.
        if (declarationOnly && !ReturnsByReference) return;

        int position = -1;
        // Each search starts one character after the previous match; ConvertCall moves position by
        // ref past any prefix it inserts, so the search does not find the same call again inside
        // the new text.
        while ((position = LineTools.IndexOfWord(code, name, position + 1, true)) > -1)
        {
            // A cancel request stops the scan, and the remaining occurrences in this line stay
            // unconverted.
            if (App.CancelRequested) break;

            string qualifier;
            int qualifierStart;
            int callEnd;
            string templateArguments;

            if (CallMatcher.TryParseCall(code, name, position,
                out qualifier, out qualifierStart, out callEnd, out templateArguments))
            {
                // IsBestOverload keeps a call from being converted by an overload when another
                // overload that accepts the same argument count fits the arguments better.
                if (CallMatcher.IsMatchingCall(code, name, position, scope, IsStatic, ClassName, ClassQualifiedName,
                    qualifier, currentClassName, MinimumArgumentCount, MaximumArgumentCount) && IsBestOverload(code, position, name))
                {
                    ConvertCall(ref code, name, ref qualifier, declarationOnly,
                        templateArguments, lines, ref lineIndex, output, ref qualifierStart, ref position, ref callEnd, tempRefCounts, skippedCopyArguments, state, inClassContext);
                }
            }
        }
    }

    /// <summary>
    /// C++ picks among overloads taking the same number of arguments by the argument types, so a
    /// call is left to an overload whose parameters fit its literal or known arguments better.
    /// </summary>
    private bool IsBestOverload(string code, int position, string name)
    {
        // Uses the first '(' after the name; when there is no '(' or no matching ')', the call is
        // accepted without comparing overloads.
        int open = code.IndexOf('(', position + name.Length);
        int close = open > -1 ? Parentheses.FindClosing(code, open) : -1;
        if (close == -1) return true;
        string inner = code.Substring(open + 1, close - open - 1).Trim();
        // Empty parentheses give zero arguments; otherwise the arguments are split at commas
        // outside brackets.
        string[] arguments = inner.Length == 0 ? new string[0] : LineTools.SplitOutsideBrackets(inner, ',', false);
        int score = OverloadScore(arguments);
        // Only a strictly higher score rules this overload out, so a tie leaves it in. Example:
        // for f(1.5) with overloads f(int) and f(double), the argument is "double", f(int) scores
        // 1 and f(double) scores 2, so f(int) gives way.
        foreach (MethodEntry other in MemberRegistry.Current.GetOverloads(this))
            if (other != this && arguments.Length >= other.MinimumArgumentCount && arguments.Length <= other.MaximumArgumentCount && other.OverloadScore(arguments) > score)
                return false;
        return true;
    }

    /// <summary>
    /// How well the arguments fit the parameters: two for each argument of the parameter's kind
    /// (integer, floating or string), one for a numeric conversion; a string for a number or the
    /// reverse rules the overload out.
    /// </summary>
    private int OverloadScore(string[] arguments)
    {
        int score = 0;
        // Only as many arguments as there are parameters are scored; with null Parameters the
        // score is zero.
        for (int i = 0; i < arguments.Length && Parameters != null && i < Parameters.Count; i++)
        {
            string argument = arguments[i].Trim();
            VariableEntry variable;
            // Checked in this order: a string literal or a string-making call gives "string"; an
            // integer literal with u/l suffixes, a character literal, true or false gives "int"; a
            // floating literal with a decimal point gives "double"; otherwise a known variable's
            // type decides, and anything else is unknown. Example: "42u" is int and "3.f" is
            // double, while "-1e5" has no point and matches neither pattern.
            string argumentKind = System.Text.RegularExpressions.Regex.IsMatch(argument, @"^(""|(std::)?(to_)?str(ing)?\s*\()") ? "string" : System.Text.RegularExpressions.Regex.IsMatch(argument, @"^(-?\d+[uUlL]*|'.*'|true|false)$") ? "int" :
                System.Text.RegularExpressions.Regex.IsMatch(argument, @"^-?(\d+\.\d*|\.\d+)([eE][-+]?\d+)?[fFlL]?$") ? "double" : MemberRegistry.Current.TryGetVariable(argument, out variable) ? TypeKind(variable.TypeInfo.ClassType, variable.TypeInfo.IsStringLike) : "";
            // A pointer parameter that is not string-like has no kind, so that position is not
            // scored.
            string parameterKind = Parameters[i].TypeText.Contains("*") && !Parameters[i].IsString ? "" : TypeKind(Parameters[i].TypeName, Parameters[i].IsString);
            // An unknown kind on either side adds nothing, so unresolved arguments cannot tip the
            // choice.
            if (argumentKind.Length == 0 || parameterKind.Length == 0)
                continue;
            // The same kind scores 2, int against double scores 1, and string against a number
            // costs 100, which no number of matches can make up in practice. Example: g(int,
            // string) called with ("1", "\"a\"") scores 4.
            if (argumentKind == parameterKind)
                score += 2;
            else if (argumentKind == "string" || parameterKind == "string")
                score -= 100;
            else
                score += 1;
        }
        return score;
    }

    /// <summary>
    /// Maps a type to "string", "double" (double or float), "int" (any other primitive) or "" for
    /// class and unknown types; the string flag takes precedence over the primitive lookup.
    /// </summary>
    private static string TypeKind(string type, bool isString)
    {
        PrimitiveType primitive = LibraryTypes.GetPrimitiveType(type);
        if (isString || primitive == PrimitiveType.String)
            return "string";
        if (primitive == PrimitiveType.Double || primitive == PrimitiveType.Float)
            return "double";
        return LibraryTypes.IsPrimitive(primitive) ? "int" : "";
    }

    /// <summary>
    /// Rewrites one matched call; returns false when a property is used with parentheses or when
    /// the call's parentheses cannot be found, and true otherwise, including in declaration-only
    /// mode.
    /// </summary>
    private bool ConvertCall(ref string code, string name, ref string qualifier, bool declarationOnly, string templateArguments,
        System.Collections.Generic.List<string> lines, ref int lineIndex, System.Text.StringBuilder output,
        ref int qualifierStart, ref int nameStart, ref int callEnd, System.Collections.Generic.Dictionary<string, int> tempRefCounts, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedCopyArguments, ConversionPasses.ConversionState state, bool inClassContext)
    {
        #region Fix declaration

        if (!declarationOnly)
        {
            // An unqualified call gets ClassName in front when it is static and sits inside a
            // class or in global output, or when it goes to the class named Globals from global
            // output.
            if (qualifier.Length == 0)
            {
                if ((IsStatic && (TypeScope.Current.ClassDepth > 0 || GlobalScope.IsGlobalOutput(output))) ||
                    (GlobalScope.IsGlobalOutput(output) && ClassName == "Globals"))
                {
                    qualifier = ClassName;
                    string classPrefix = ClassName + ".";
                    // qualifierStart is left unchanged and now marks the start of the inserted
                    // class name. Example: for ClassName "Math" with the name at 10, "Math." goes
                    // in at 10, nameStart becomes 15 and callEnd grows by 5.
                    code = code.Insert(nameStart, classPrefix); nameStart += classPrefix.Length;
                    callEnd += classPrefix.Length;
                }
            }
            else if (IsStatic && ClassName.Length > qualifier.Length && CallMatcher.EndsWithAt(ClassName, -1, qualifier) && TypeScope.Current.ClassDepth == 0)
            {
                // A static call outside any class whose qualifier is shorter than ClassName and is
                // found at its end by EndsWithAt gets the full class name, and nameStart and
                // callEnd shift by the length difference.
                code = LineTools.ReplaceAt(code, qualifierStart, qualifier.Length, ClassName);
                nameStart += ClassName.Length - qualifier.Length;
                callEnd += ClassName.Length - qualifier.Length;
                qualifier = ClassName;
            }
        }

        #endregion

        #region Convert data type

        // A per-call type; DataType itself is never changed while converting a call.
        CastInfo dataType = null;
		if (DataType != null)
		{
            if (IsTemplate && templateArguments.Length == 0 && TemplateParameterCount > 0)
            {
                // A template function called without explicit arguments has them inferred from the
                // call text and the parameter types.
                templateArguments = TemplateHelper.InferTemplateArguments(code, nameStart, callEnd, Parameters);
            }

			string typeName = DataType.ClassType;
			string typeArguments = DataType.TemplateArguments;
			string typeSuffix = DataType.ArraySuffix;

			// If the template arguments can be substituted into the declared type, a fresh
			// non-pointer, non-reference type is built with its category looked up; otherwise a
			// type that takes its arguments from the qualifier uses the qualifier's template
			// arguments; otherwise the declared type is used as it is.
			if (TemplateHelper.SubstituteTemplateArguments(templateArguments, DataType.TemplateParameters, ref typeName, ref typeArguments, ref typeSuffix))
			{
				TypeCategory category = MemberRegistry.Current.GetTypeCategory(typeName);
				dataType = new CastInfo(typeName, false, false, category, false, typeArguments, typeSuffix, new TemplateInfo(), false);
			}
			else if (DataType.InheritsQualifierArguments)
			{
				string qualifierArguments = MemberRegistry.Current.GetQualifierTemplateArguments(qualifier);

				dataType = new CastInfo(DataType.ClassType,
					DataType.IsPointer, DataType.IsReference,
                            DataType.Category,
                            DataType.IsStringLike, qualifierArguments, DataType.ArraySuffix, new TemplateInfo(), false);
			}
			else
			{
				dataType = DataType;
			}
		}

		#endregion

		// In declaration-only mode just the return type usage at the call is converted, and
		// nameStart follows the qualifier's shift; the arguments stay as they are.
		if (declarationOnly)
        {
			if (dataType != null)
			{
				int previousQualifierStart = qualifierStart;

				CastInfo.ConvertUsage(dataType, ref code, true, lines, ref lineIndex, ref qualifierStart, ref callEnd, true, inClassContext);
				nameStart += qualifierStart - previousQualifierStart;
			}

            return true;
        }

        #region Fix function call

        if (IsProperty)
        {
            // Name followed by '(' is a call and not a use of this property, so it is left alone;
            // any other use is rewritten with the "get"/"set" accessor names.
            if (LineTools.NextNonSpaceChar(code, Name.Length + nameStart) == '(')
            {
                return false;
            }
            else
            {
                PropertyConversion.ConvertAccessor(ref code, nameStart, Name, "get", "set");
            }
        }

        #endregion

        if (!IsProperty)
        {
			#region Find call to the function

			// Also overwrites templateArguments with those found between the name and '(', which
			// is what the removal at the end of this method strips.
			int openParen = StatementHelper.FindCallOpenParen(code, nameStart, name, out templateArguments);
            if (openParen == -1) return false;
            int closeParen = Parentheses.FindClosing(code, openParen);
            if (closeParen == -1) return false;
            string argumentList = Parentheses.Inner(code, openParen, closeParen);

			#endregion

			#region Fix function call

			// No argument rewriting happens for an empty list or when Parameters is null; argument
			// i is paired with parameter i.
			if (argumentList.Length > 0 && Parameters != null)
            {
                string[] arguments = LineTools.SplitOutsideBrackets(argumentList, ',', false);
                string convertedArguments = "";
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (i > 0)
                    {
                        convertedArguments += ", ";
                    }

                    string argument = arguments[i].Trim();
                    string convertedArgument = argument;

					DefaultValueAdjuster converter;
					string paramTypeName = Parameters[i].TypeName;
					string paramTemplateArguments = Parameters[i].TemplateArguments;
					string paramTypeSuffix = Parameters[i].TypeSuffix;

					// A parameter typed by a template parameter gets a new value adjuster for the
					// substituted type; otherwise the parameter's own converter, which may be
					// null, is used.
					if (TemplateHelper.SubstituteTemplateArguments(templateArguments, Parameters[i].TemplateParameters, ref paramTypeName, ref paramTemplateArguments, ref paramTypeSuffix))
					{
						converter = new DefaultValueAdjuster(paramTypeName, paramTemplateArguments, paramTypeSuffix, false);
					}
                    else
                    {
						converter = Parameters[i].Converter;
					}

                    if (converter != null)
                    {
						converter.Adjust(ref convertedArgument, false);
					}

                    // A braced list passed to a list parameter becomes a Python list, e.g. "{1,
                    // 2}" becomes "[1, 2]"; this is built from the unadjusted argument, so it
                    // replaces anything the adjuster did.
                    if (Parameters[i].IsList && TextTools.StartsWith(argument, "{") && TextTools.EndsWith(argument, '}'))
                    {
                        convertedArgument = "[" + argument.Substring(1, argument.Length - 2) + "]";
                    }
                    else if (Parameters[i].IsReference)
                    {
                        if (!TextTools.StartsWith(argument, TempRefPrefix))
                        {
                            // Leading spaces and '&' characters are dropped, so "&x" is handled as
                            // "x".
                            argument = argument.TrimStart(new char[] { ' ', '&' });

                            if (TextTools.EndsWithText(argument, "." + HelperClassesCPlusToPython.RefArgValueFieldName))
                            {
                                // An argument that already reads a holder's value field passes the
                                // holder itself, e.g. "h.<field>" becomes "h".
                                convertedArgument = argument.Substring(0, argument.Length - (".".Length + HelperClassesCPlusToPython.RefArgValueFieldName.Length));
                            }
                            else if (StatementHelper.IsAssignable(argument))
                            {
                                // A holder is created only when the statement is not a block
                                // header, or is an if header on a line that does not start with
                                // "case ", an else-if, a for or a while header; in all other cases
                                // the adjusted argument is kept.
                                BlockKind blockType = StatementHelper.GetBlockType(code);

                                if (blockType == BlockKind.NoBlock || (blockType == BlockKind.IfBlock && !TextTools.StartsWith(App.CurrentLine.TrimStart(System.Array.Empty<char>()), "case ")) ||
                                    blockType == BlockKind.ElseIfBlock || blockType == BlockKind.ForBlock || blockType == BlockKind.WhileBlock)
                                {
                                    // Example: the first "p.count" gets "temp_ref_count" and the
                                    // second gets "temp_ref_count2"; the declaration wraps the
                                    // argument in the helper reference class and is inserted
                                    // before the statement, indented by one unit when writing
                                    // global output.
                                    string tempRefName = MethodEntry.GetTempRefName(argument, true, tempRefCounts);
                                    string declaration = tempRefName + " = " + HelperClassesCPlusToPython.RefObjectClassName + "(" + argument + ")";
                                    bool insertedBefore;
                                    StatementHelper.InsertBefore(code, output, declaration, out insertedBefore, GlobalScope.IsGlobalOutput(output) ? OutputFormat.IndentUnit : "");
                                    convertedArgument = tempRefName;
                                    string assignment;
                                    // A literal or constant expression cannot receive a value, so
                                    // no write-back is added; otherwise "arg = holder.<field>;" is
                                    // inserted after the statement so that the callee's change
                                    // reaches the variable.
                                    if (StatementHelper.IsLiteral(argument) || StatementHelper.IsConstantExpression(argument))
                                    {
                                        assignment = "";
                                    }
                                    else
                                    {
                                        assignment = argument + " = " + tempRefName + "." + HelperClassesCPlusToPython.RefArgValueFieldName + ";";
                                    }

                                    bool insertedAfter = false;
                                    if (assignment.Length > 0)
                                    {
                                        StatementHelper.InsertAfter(code, blockType, lines, lineIndex, assignment, ref insertedAfter);
                                        // In a while header the assignment after the statement
                                        // would not run on each test, so KeepHolderForLoop is also
                                        // given the holder and the assignment.
                                        if (blockType == BlockKind.WhileBlock)
                                            StatementHelper.KeepHolderForLoop(code, lines, lineIndex, argument, tempRefName + "." + HelperClassesCPlusToPython.RefArgValueFieldName, assignment);
                                    }

                                    if (insertedBefore || insertedAfter)
                                    {
                                        // Text was inserted before or after the statement, so
                                        // every stored offset is stale; the call is found again as
                                        // the first whole-word match of the name from its old
                                        // start, so an earlier call of the same name is not taken
                                        // for it, and the qualifier start, parentheses and call
                                        // end are rebuilt from there.
                                        nameStart = LineTools.IndexOfWord(code, name, nameStart, true);
                                        if (nameStart == -1) return false;
                                        if (qualifier.Length > 0)
                                        {
                                            // Assumes a one-character separator between qualifier
                                            // and name, e.g. qualifier "obj" with the name at 20
                                            // gives 16.
                                            qualifierStart = nameStart - qualifier.Length - 1;
                                        }
                                        else
                                        {
                                            qualifierStart = nameStart;
                                        }
                                        openParen = StatementHelper.FindCallOpenParen(code, nameStart, name, out templateArguments);
                                        closeParen = Parentheses.FindClosing(code, openParen);
                                        // callEnd is recomputed from the new parentheses as the
                                        // index just past ')'.
                                        callEnd = closeParen + 1;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A by-value parameter may get its argument wrapped in a copy.
                        AddCopyConstructorCall(i, argument, ref convertedArgument, skippedCopyArguments);
                    }

                    convertedArguments += convertedArgument;
                }

                // The whole argument list is swapped for the joined converted arguments, then ')'
                // is found again and callEnd moves by the same amount. Example: "(a)" becoming
                // "(temp_ref_a)" moves ')' and callEnd 9 to the right.
                code = LineTools.ReplaceAt(code, openParen + 1, closeParen - openParen - 1, convertedArguments);

                int previousCloseParen = closeParen;
                closeParen = Parentheses.FindClosing(code, openParen);
                if (closeParen < previousCloseParen)
                {
                    callEnd -= previousCloseParen - closeParen;
                }
                else if (closeParen > previousCloseParen)
                {
                    callEnd += closeParen - previousCloseParen;
                }
            }

			#endregion
		}

		#region Remove unnecessary double parentheses

		// A call wrapped in one extra pair of parentheses loses that pair, e.g. "((f(x)))" becomes
		// "(f(x))"; only the removed '(' lies before the call, so each offset drops by one.
		if (qualifierStart > 0 && callEnd < code.Length && CallMatcher.EndsWithAt(code, qualifierStart - 1,
            "((")
            && LineTools.HasAt(code, callEnd,
                "))", true, false, true))
        {
            int closingIndex = code.IndexOf(')', callEnd);
            code = code.Remove(closingIndex, 1);

            int openingIndex = code.LastIndexOf('(', qualifierStart - 1);
            code = code.Remove(openingIndex, 1);

            qualifierStart -= 1;
            nameStart -= 1;
            callEnd -= 1;
        }

		#endregion

		#region Insert additional code

		// The return type usage is converted only while the name is still found at nameStart, and
		// nameStart follows the qualifier's shift.
		if (dataType != null && nameStart < code.Length && LineTools.HasAt(code, nameStart, name, false, false, true))
		{
			int originalQualifierStart = qualifierStart;

			CastInfo.ConvertUsage(dataType, ref code, true, lines, ref lineIndex, ref qualifierStart, ref callEnd, false, inClassContext);
			nameStart += qualifierStart - originalQualifierStart;
		}

		if (!IsConstructor && nameStart < code.Length && LineTools.HasAt(code, nameStart, name, false, false, true))
		{
			string prefix = "";
			if (ConvertedName.Length > 0)
			{
				// An unqualified call to an instance member needs "self." in Python, whether or
				// not the name is also converted; a free function needs none.
				if (qualifier.Length == 0 && !IsStatic && !IsGlobalFunction && !IsNamespaceFunction)
				{
					prefix = "self";
				}

				// Only the name's own characters are replaced; any prefix is then inserted at
				// nameStart in front of the converted name.
				code = LineTools.ReplaceAt(code, nameStart, name.Length, ConvertedName);
			}
			else if (qualifier.Length == 0 && !IsStatic && !IsGlobalFunction && !IsNamespaceFunction)
			{
				prefix = "self";
			}
			// A namespace becomes a class, so its function is called through it.
			if (qualifier.Length == 0 && IsNamespaceFunction)
			{
				// A namespace function called without a qualifier gets the namespace as its
				// prefix; the self checks above already exclude namespace functions.
				prefix = Namespace;
			}

			if (prefix.Length > 0)
			{
				// Example: prefix "self" before "f(x)" at 4 gives "self.f(x)", and nameStart
				// becomes 9.
				code = code.Insert(nameStart, prefix + ".");
				nameStart += (prefix + ".").Length;
			}
			// "Base::f(x)" inside a class calls that class's version on this object: in Python
			// the method is taken from the class and self is passed, "Base.f(self, x)".
			else if (qualifier.Length > 0 && !IsStatic && !IsGlobalFunction && !IsNamespaceFunction && TypeScope.Current.ClassDepth > 0 &&
				(qualifier.Replace("::", ".") == ClassName || ClassQualifiedName.EndsWith("." + qualifier.Replace("::", "."))))
			{
				int selfParen = code.IndexOf('(', nameStart);
				if (selfParen > -1)
				{
					// An empty argument list gets "self" alone, e.g. "Base.f()" becomes
					// "Base.f(self)"; otherwise "self, " goes before the first argument.
					code = code.Insert(selfParen + 1, LineTools.NextNonSpaceChar(code, selfParen + 1) == ')' ? "self" : "self, ");
				}
			}
		}

		if (templateArguments.Length > 0)
		{
			// The explicit template arguments are removed only when their first occurrence after
			// qualifierStart lies before callEnd, e.g. "max<int>(a, b)" becomes "max(a, b)".
			int templateArgumentsIndex = code.IndexOf(templateArguments, qualifierStart, System.StringComparison.Ordinal);
			if (templateArgumentsIndex > -1 && templateArgumentsIndex < callEnd)
			{
				code = code.Remove(templateArgumentsIndex, templateArguments.Length);
				callEnd -= templateArguments.Length;
			}
		}

		#endregion

        return true;
    }

    /// <summary>
    /// Builds a unique holder name from the last dotted part of the expression, or from "object",
    /// and counts uses per base name in the caller's dictionary.
    /// </summary>
    private static string GetTempRefName(string expression, bool useExpressionName,
        System.Collections.Generic.Dictionary<string, int> counts)
    {
        string baseName;
        int dotIndex;

        if (useExpressionName)
        {
            dotIndex = expression.LastIndexOf('.');
            // An expression that ends with '.' or has no dot uses the whole expression as its base
            // name.
            if (dotIndex > -1 && dotIndex < expression.Length - 1)
            {
                baseName = expression.Substring(dotIndex + 1);
            }
            else
            {
                baseName = expression;
            }
        }
        else
        {
            baseName = "object";
        }

        if (counts.ContainsKey(baseName))
        {
            counts[baseName]++;
        }
        else
        {
            counts.Add(baseName, 1);
        }

        // The first use has no number and later uses carry their count, e.g. "a.b.size" gives
        // "temp_ref_size" and then "temp_ref_size2".
        return TempRefPrefix + baseName + (counts[baseName] != 1 ? counts[baseName].ToString() : "");
    }

    private void AddCopyConstructorCall(int index, string argument, ref string convertedArgument,
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedArguments)
    {
        #region Add copy constructor

        VariableEntry variable;
        // A copy call is added only for a non-pointer parameter whose argument is a known
        // variable of a class type (not an array, pointer or basic value); constructors, the init
        // method and the mangled-name postfix are excluded, and so are positions listed for this
        // function in skippedArguments.
        if (Options.Current.AddCopyConstructorCalls && !IsConstructor && !Parameters[index].IsPointer &&
            MemberRegistry.Current.TryGetVariable(argument, out variable) && variable.TypeInfo.IsNonArrayClassType &&
            variable.TypeInfo.ClassType != Name && Name != OutputFormat.InitializerMethodName && !TextTools.EndsWithText(Name, "DorbevoNameManglePostfix"))
        {
            // skippedArguments is keyed by the function name and lists the argument positions to
            // leave uncopied; a null dictionary skips nothing.
            if (skippedArguments == null || !skippedArguments.ContainsKey(Name) || !skippedArguments[Name].Contains(index))
            {
                // Example: a Point variable p becomes "Point(p)".
                convertedArgument = variable.TypeInfo.ClassType + "("
                    + argument + ")";
                ClassDefinition classInfo = MemberRegistry.Current.GetClass(variable.TypeInfo.ClassType);
                // For a known class without a copy constructor the copy goes through Python's copy
                // module, and the helper code for it is requested; an unknown class keeps the
                // constructor form.
                if (classInfo != null && !classInfo.HasCopyConstructor)
                {
                    convertedArgument = "copy.copy(" + argument + ")";
                    CPlusToPythonConverter.HelperCode.Require(CPlusToPythonConverter.HelperCode.CopyConstructor);
                }
            }
        }

        #endregion
    }

    public void AddTemplateSpecializationArguments(System.Collections.Generic.List<string> templateParameters, System.Collections.Generic.List<string> templateArguments)
    {
        // Each parameter is replaced by its Copy before the template arguments are applied to it,
        // and the list is swapped in only once all the copies are made; null lists, unequal counts
        // or no parameters leave Parameters as it is.
        if (Parameters == null || Parameters.Count == 0) return;

        if (templateParameters != null && templateArguments != null && templateParameters.Count == templateArguments.Count)
        {
            System.Collections.Generic.List<ParameterInfo> copies = new System.Collections.Generic.List<ParameterInfo>();
            for (int i = 0; i < Parameters.Count; i++)
            {
                ParameterInfo copy = Parameters[i].Copy;
                copies.Add(copy);
                copy.ApplyTemplateArguments(templateParameters, templateArguments);
            }
            Parameters = copies;
        }
    }

    public void ApplyTemplateArguments(System.Collections.Generic.List<string> templateParameters, System.Collections.Generic.List<string> templateArguments)
    {
        // Update primary template parameter usages to argument values

        if (templateParameters != null && templateArguments != null && templateParameters.Count == templateArguments.Count)
        {
            // Only the return type is replaced, and only when its ClassType equals a template
            // parameter name exactly; the first match wins.
            for (int i = 0; i < templateParameters.Count; i++)
            {
                if (DataType.ClassType == templateParameters[i])
                {
                    string typeName;
                    string typeArguments;
                    string typeSuffix;
                    // The argument text is split into type name, template arguments and suffix,
                    // and the new type is neither pointer nor reference, with its category looked
                    // up by name.
                    VariableTypeBase.SplitType(templateArguments[i], out typeName, out typeArguments, out typeSuffix);
                    DataType = new CastInfo(typeName, false, false, MemberRegistry.Current.GetTypeCategory(typeName), false, typeArguments, typeSuffix, new TemplateInfo(), false);
                    return;
                }
            }
        }
    }
}
