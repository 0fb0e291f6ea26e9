/*
 * Rewrites calls to the member named by _g402, or to another given method name, inside a line of
 * source text, while keeping the surrounding line list and output builder in step. The public
 * Replace methods differ in the name, scope and starting position they use to locate a call
 * through _g2128._g2135, and each located call is passed to ProcessBaseCall. ProcessBaseCall
 * adjusts the qualifier and rewrites arguments: brace lists, by-reference arguments held in
 * numbered temp_ref_ variables, and copies. It then fills in defaults, drops one doubled pair of
 * parentheses, lets BaseClass rewrite the call, and applies BaseCallReplacement or a prefix. The
 * text is passed by ref together with start, name and end indexes, and every insert or removal
 * must shift those indexes to match.
 */
using System.Collections.Generic;
using System.Text;

internal class ClassInheritanceForConversion : InheritanceForConversion
{
	/// <summary>
	/// Prefix of the temporaries made for by-reference arguments; ProcessBaseCall also tests each
	/// argument against it before wrapping one.
	/// </summary>
	public const string TempRefVarPrefix = "temp_ref_";

	public readonly bool FirstFlag, SecondFlag;
	/// <summary>
	/// Set once in the constructor from a trimmed application-wide string.
	/// </summary>
	public readonly string IndentText;

	/// <summary>
	/// Stays null unless the constructor builds it; afterwards only UpdateBaseClass replaces it.
	/// </summary>
	public BaseClassInfo BaseClass { get; private set;}
	public Copyright_LorriVik_g3531 NameSpace { get; private set; }
	/// <summary>
	/// When non-empty, ProcessBaseCall writes this text over the method name of a matched call.
	/// </summary>
	public string BaseCallReplacement { get; private set; }

	/// <summary>
	/// Whether className equals otherName is passed to the base constructor as its own flag, and
	/// the last base argument is always false.
	/// </summary>
	public ClassInheritanceForConversion(string className, string otherName, string text, bool flagA, bool flagB, bool flagC, int count1, int count2, List<_g3370> parameters, bool baseFlag, string baseName, string baseText1, string baseText2, bool hasBase, bool flagD, bool baseFlag1, bool baseFlag2, _g609 baseKind, _g2032 baseInfo, bool baseFlag3, Copyright_LorriVik_g3531 nameSpace, string baseCallReplacement, bool firstFlag, bool secondFlag) : base(className, flagC, flagA, flagB, otherName, text, hasBase, className == otherName, flagD, count1, count2, parameters, false)
	{
		IndentText = App.Copyright_LorriVik_g16.Trim();
		NameSpace = nameSpace;
		BaseCallReplacement = baseCallReplacement;
		this.FirstFlag = firstFlag;
		SecondFlag = secondFlag;

		// A base record is built when hasBase is set, or when _g342 is set and baseName is
		// non-empty; otherwise BaseClass stays null.
		if (hasBase || (_g342 && baseName.Length > 0))
			BaseClass = new BaseClassInfo(baseName, baseFlag1, baseFlag2, baseKind, baseFlag, baseText1, baseText2, baseInfo, baseFlag3);
	}

	/// <summary>
	/// Hides the inherited property with a cast to this type, so a value of another type throws
	/// InvalidCastException here.
	/// </summary>
	public new ClassInheritanceForConversion Copyright_LorriVik_g216 => (ClassInheritanceForConversion)base.Copyright_LorriVik_g216;

	/// <summary>
	/// True exactly when a base record exists.
	/// </summary>
	public override bool _g2458 => BaseClass != null;

	/// <summary>
	/// Both lookups forward to BaseClass directly, so BaseClass must be non-null (_g2458 true)
	/// before they are called.
	/// </summary>
	public override bool _g2308(string name, bool flag, out string result1, out string result2, out string result3) => BaseClass._g2308(name, flag, out result1, out result2, out result3);

	public override bool _g2449(string name, out string result1, out string result2, out string result3) => BaseClass._g2449(name, out result1, out result2, out result3, false);

	/// <summary>
	/// True only when the inherited flag tested here is off, a base record exists and one of the
	/// record's two flags is set.
	/// </summary>
	private bool hasBaseClass => !Copyright_LorriVik_g341 && BaseClass != null && (BaseClass.Copyright_LorriVik_g2481 || BaseClass._g2482);

	/// <summary>
	/// Tries a single call of _g402 at position in global scope and returns true only when a call
	/// was located and ProcessBaseCall reported success.
	/// </summary>
	public bool ReplaceBaseCallAt(ref string text, ref int position, string context, Dictionary<string, int> tempVarCounts, StringBuilder builder, List<string> lines, ref int lineIndex, bool flag, Dictionary<string, List<int>> skippedArguments, bool addBaseClone, Copyright_LorriVik_g3376._g3377 state)
	{
		// Does nothing when the inherited flag is set or _g2335 is empty.
		if (!Copyright_LorriVik_g341 && _g2335.Length > 0)
		{
			// A base-clone rewrite is refused when no usable base record exists, leaving the call
			// untouched.
			if (addBaseClone && !hasBaseClass)
				return false;

			string qualifier, typeArguments;
			int startIndex, endIndex;
			if (_g2128._g2135(text, _g402, position, _g220.Global, _g343, _g2447, _g2448, Copyright_LorriVik_g2446, out qualifier, out typeArguments, context, out startIndex, out endIndex, _g2455, flag, _g218.UserCode, _g2405, Copyright_LorriVik_g2456, _g2457))
			{
				// With _g343 set, _g477._g485 may move the call and its qualifier, so all indexes
				// go to it by ref before processing.
				if (_g343)
                    _g477._g485(ref text, ref qualifier, _g402, _g2447, ref startIndex, ref endIndex, ref position);

                if (ProcessBaseCall(ref text, _g402, qualifier, addBaseClone, typeArguments, skippedArguments, lines, ref lineIndex, builder, tempVarCounts, ref startIndex, ref position, ref endIndex, state, flag))
					return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Checks cheaply that _g402 occurs anywhere from index 0 before scanning every class-level
	/// occurrence.
	/// </summary>
	public void ReplaceClassLevelBaseCalls(ref string text, string context, Dictionary<string, int> tempVarCounts, StringBuilder builder, List<string> lines, ref int lineIndex, bool flag, Dictionary<string, List<int>> skippedArguments, bool addBaseClone, Copyright_LorriVik_g3376._g3377 state)
	{
		if (!Copyright_LorriVik_g341 && _g2569._g2615(text, _g402, 0, false, true) > -1)
			ReplaceBaseMethodCall(ref text, _g402, _g220.ClassLevel, context, lines, ref lineIndex, builder, tempVarCounts, flag, skippedArguments, addBaseClone, state);
	}
	/// <summary>
	/// Picks the scope and context from the flags: class-level with classContext under _g343,
	/// otherwise global with globalContext when _g2444 or _g2445 is set, otherwise nothing.
	/// </summary>
	public void ReplaceBaseCalls(ref string text, string classContext, string globalContext, Dictionary<string, int> tempVarCounts, StringBuilder builder, List<string> lines, ref int lineIndex, bool flag, Dictionary<string, List<int>> skippedArguments, bool addBaseClone, Copyright_LorriVik_g3376._g3377 state)
    {
        if (Copyright_LorriVik_g341)
        {
            return;
        }

        if (_g343)
        {
            if (_g2569._g2615(text, _g402, 0, false, true) > -1)
            {
	            ReplaceBaseMethodCall(ref text, _g402, _g220.ClassLevel, classContext, lines, ref lineIndex, builder, tempVarCounts, flag, skippedArguments, addBaseClone, state);
            }
        }
        else if (_g2444 || _g2445)
        {
            if (_g2569._g2615(text, _g402, 0, false, true) > -1)
            {
	            ReplaceBaseMethodCall(ref text, _g402, _g220.Global, globalContext, lines, ref lineIndex, builder, tempVarCounts, flag, skippedArguments, addBaseClone, state);
            }
        }
    }

	/// <summary>
	/// Like ReplaceBaseCallAt, but matches the _g1120._g1168 name at class-level scope and has no
	/// guard on the inherited flag or _g2335; position is a copy, so index shifts stay local.
	/// </summary>
	public bool ReplaceSelfCall(ref string text, int position, string context, Dictionary<string, int> tempVarCounts, StringBuilder builder, List<string> lines, ref int lineIndex, bool flag, Dictionary<string, List<int>> skippedArguments, bool addBaseClone, Copyright_LorriVik_g3376._g3377 state)
	{
		if (_g2128._g2135(text, _g1120._g1168, position, _g220.ClassLevel, _g343, _g2447, _g2448, Copyright_LorriVik_g2446, out string qualifier, out string typeArguments, context, out int startIndex, out int endIndex, _g2455, flag, _g218.UserCode, _g2405, Copyright_LorriVik_g2456, _g2457) && ProcessBaseCall(ref text, _g1120._g1168, qualifier, addBaseClone, typeArguments, skippedArguments, lines, ref lineIndex, builder, tempVarCounts, ref startIndex, ref position, ref endIndex, state, flag))
			return true;
		else
			return false;
	}

	/// <summary>
	/// Applies only when _g2447 equals className, then processes a class-level call named
	/// _g1120._g1123 at position.
	/// </summary>
	public bool ReplaceCopyCall(ref string text, int position, string context, string className, Dictionary<string, int> tempVarCounts, StringBuilder builder, List<string> lines, ref int lineIndex, bool flag, Dictionary<string, List<int>> skippedArguments, bool addBaseClone, Copyright_LorriVik_g3376._g3377 state)
	{
		if (_g2447 == className && _g2128._g2135(text, _g1120._g1123, position, _g220.ClassLevel, _g343, _g2447, _g2448, Copyright_LorriVik_g2446, out string qualifier, out string typeArguments, context, out int startIndex, out int endIndex, _g2455, flag, _g218.UserCode, _g2405, Copyright_LorriVik_g2456, _g2457) && ProcessBaseCall(ref text, _g1120._g1123, qualifier, addBaseClone, typeArguments, skippedArguments, lines, ref lineIndex, builder, tempVarCounts, ref startIndex, ref position, ref endIndex, state, flag))
			return true;
		else
			return false;
	}

	/// <summary>
	/// Looks up methodName from position and uses that index instead of position; if the name is
	/// absent, -1 is passed on to _g2135 unchanged.
	/// </summary>
	public bool ReplaceNamedCall(ref string text, string methodName, int position, string context, Dictionary<string, int> tempVarCounts, StringBuilder builder, List<string> lines, ref int lineIndex, bool flag, Dictionary<string, List<int>> skippedArguments, bool addBaseClone, Copyright_LorriVik_g3376._g3377 state)
	{
		if (!Copyright_LorriVik_g341 && _g2335.Length > 0)
		{
			int nameIndex = _g2569._g2615(text, methodName, position, false, true);

			if (_g2128._g2135(text, methodName, nameIndex, _g220.ClassLevel, _g343, _g2447, _g2448, Copyright_LorriVik_g2446, out string qualifier, out string typeArguments, context, out int startIndex, out int endIndex, _g2455, flag, _g218.UserCode, _g2405, Copyright_LorriVik_g2456, _g2457) && ProcessBaseCall(ref text, methodName, qualifier, addBaseClone, typeArguments, skippedArguments, lines, ref lineIndex, builder, tempVarCounts, ref startIndex, ref nameIndex, ref endIndex, state, flag))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Handles every occurrence of methodName in turn, ignoring ProcessBaseCall's result.
	/// </summary>
	private void ReplaceBaseMethodCall(ref string text, string methodName, _g220 scope, string context, List<string> lines, ref int lineIndex, StringBuilder builder, Dictionary<string, int> tempVarCounts, bool flag, Dictionary<string, List<int>> skippedArguments, bool addBaseClone, Copyright_LorriVik_g3376._g3377 state)
	{
		if (addBaseClone && !hasBaseClass)
			return;

		int nameIndex = -1;
		// Each search starts one past nameIndex as ProcessBaseCall left it, so text inserted
		// before the name is not matched again.
		while ((nameIndex = _g2569._g2615(text, methodName, nameIndex + 1, false, true)) > -1)
		{
			// Setting App._g83 stops the loop between occurrences, and calls already rewritten
			// stay rewritten.
			if (App._g83)
				return;

            if (_g2128._g2135(text, methodName, nameIndex, scope, _g343, _g2447, _g2448, Copyright_LorriVik_g2446, out string qualifier, out string typeArguments, context, out int startIndex, out int endIndex, _g2455, flag, _g218.UserCode, _g2405, Copyright_LorriVik_g2456, _g2457))
				ProcessBaseCall(ref text, methodName, qualifier, addBaseClone, typeArguments, skippedArguments, lines, ref lineIndex, builder, tempVarCounts, ref startIndex, ref nameIndex, ref endIndex, state, flag);
		}
	}

	/// <summary>
	/// Rewrites one located call in place: startIndex marks the call including its qualifier,
	/// nameIndex the method name and endIndex its end. Every step that inserts or removes
	/// characters shifts these so later steps still hit the call. Returns false when the
	/// parentheses are missing, the name is lost after lines are added, or with _g342 a '(' follows
	/// the name; otherwise true.
	/// </summary>
	private bool ProcessBaseCall(ref string text, string methodName, string qualifier, bool fDoAddBaseClone, string typeArguments, Dictionary<string, List<int>> skippedArguments, List<string> lines, ref int lineIndex, StringBuilder builder, Dictionary<string, int> tempVarCounts, ref int startIndex, ref int nameIndex, ref int endIndex, Copyright_LorriVik_g3376._g3377 state, bool flag)
	{
		if (state._g3384)
		{
			// An unqualified call gets _g2447 and a dot inserted before the name under the shown
			// conditions; e.g. with "Globals" the text grows by 8, nameIndex and endIndex move by
			// 8, and startIndex stays on the new qualifier.
			if (qualifier.Length == 0)
            {
                if ((_g343 && (Copyright_LorriVik_g3421._g3422._g2352 > 0 || _g800._g815(builder))) ||
                    (_g343 && Copyright_LorriVik_g3421._g3422.Copyright_LorriVik_g2356 > 0) || (state._g3385 && _g2447 == "Globals"))
                {
                    qualifier = _g2447;
                    var prefix = _g2447 + ".";
                    text = text.Insert(nameIndex, prefix);
                    nameIndex += prefix.Length;
                    endIndex += prefix.Length;
                }
            }
            else if (_g343 && _g2447.Length > qualifier.Length && _g2569._g2594(_g2447, -1, qualifier, false, false, true) && Copyright_LorriVik_g3421._g3422._g2352 == 0 && Copyright_LorriVik_g3421._g3422.Copyright_LorriVik_g2356 > 0)
            {
	            text = _g2569._g2610(text, startIndex, qualifier.Length, _g2447);
	            nameIndex += _g2447.Length - qualifier.Length;
	            endIndex += _g2447.Length - qualifier.Length;
	            qualifier = _g2447;
            }
		}

		// In base-clone mode the base record rewrites the call and true is returned at once,
		// skipping arguments, defaults, parentheses and replacement.
		if (fDoAddBaseClone)
		{
			if (BaseClass != null)
			{
				// Type arguments are derived from the call only when _g340 is set, none were found
				// and _g808 is positive.
				if (_g340 && typeArguments.Length == 0 && _g808 > 0)
					typeArguments = _g2004._g2007(text, nameIndex, endIndex, _g2405);

				int oldStartIndex = startIndex;
				BaseClass._g3524(ref text, qualifier, _g343, true, lines, ref lineIndex, ref startIndex, ref endIndex, typeArguments, true, flag);
				// The base rewrite may move startIndex, and nameIndex follows by the same amount.
				nameIndex += startIndex - oldStartIndex;
			}

			return true;
		}
		else if (_g342)
		{
			// With _g342, a '(' right after the name leaves the text alone and returns false.
			if (_g2569.Copyright_LorriVik_g2631(text, nameIndex + _g402.Length) == '(')
				return false;

			_g2203._g2212(ref text, _g402, Copyright_LorriVik_g611._g642(_g402), Copyright_LorriVik_g611.Copyright_LorriVik_g641(_g402), nameIndex);
		}

		if (!_g342)
		{
			// _g2738._g2777 returns the opening parenthesis index and fills typeArguments; -1, or
			// no matching close, ends processing with false.
			int openIndex = _g2738._g2777(text, nameIndex, methodName, out typeArguments);

			if (openIndex == -1)
				return false;

			int closeIndex = _g172._g180(text, openIndex);

			if (closeIndex == -1)
				return false;

			string argumentText = _g172._g178(text, openIndex, closeIndex);

			// Arguments are rewritten only when the list is non-empty and a parameter list exists;
			// each is trimmed, passed through its parameter's mapping if one exists, and then
			// handled by one of three cases.
			if (argumentText.Length > 0 && _g2405 != null)
			{
				string[] arguments = _g2569._g2614(argumentText, ',', false);
				string newArguments = "";

				for (int index = 0; index < arguments.Length; index++)
                {
                    if (index > 0)
                        newArguments += ", ";

					string argument = arguments[index].Trim();
                    string converted = argument;

					// _g2405 is indexed by argument position, so it needs at least as many entries
					// as there are arguments.
					_g3414 mapping = _g2405[index]._g3375(qualifier, typeArguments);
					if (mapping != null)
                        mapping._g3418(ref converted, false);

					// For a parameter with this flag, a brace-wrapped argument becomes a bracket
					// list, e.g. "{x}" becomes "[x]".
					if (_g2405[index].Copyright_LorriVik_g2321 && Copyright_LorriVik_g2536._g2538(argument, '{') && Copyright_LorriVik_g2536._g2539(argument, '}'))
						converted = "[" + argument.Substring(1, argument.Length - 2) + "]";
                    else if (_g2405[index]._g2318)
					{
						if (!Copyright_LorriVik_g2536._g2540(argument, TempRefVarPrefix))
						{
							// Leading spaces and '&' are dropped, so "&count" is handled as
							// "count".
							argument = argument.TrimStart(' ', '&');

							// An argument that already ends in a dot plus the value field name is
							// cut back to the holder, e.g. "x.<field>" becomes "x".
							if (Copyright_LorriVik_g2536._g2542(argument, "." + HelperClassesCPlusToPython.RefArgValueFieldName))
								converted = argument.Substring(0, argument.Length - (".".Length + HelperClassesCPlusToPython.RefArgValueFieldName.Length));
							else if (_g2072._g2077(argument))
                            {
                                _g2737 blockKind = _g2738.Copyright_LorriVik_g2821(text);

	                            // A temporary is introduced only outside any block, or in an if
	                            // header whose App._g15 line does not start with "case ", or in an
	                            // else-if, for or while header.
	                            if (blockKind == _g2737.None || (blockKind == _g2737.IfBlock && !Copyright_LorriVik_g2536._g2540(App._g15.TrimStart(), "case ") || blockKind == _g2737.ElseIfBlock || blockKind == _g2737.ForBlock || 
	                                                                                            blockKind == _g2737.WhileBlock))
                                {
	                                // e.g. argument "obj.count" gives temp_ref_count the first
	                                // time and temp_ref_count2 the next.
	                                var tempVar = GetTempRefVarName(argument, true, tempVarCounts);
	                                var declaration = tempVar + " = " + HelperClassesCPlusToPython.RefObjectClassName + "(" + argument + ");";

									var blockAdded = false;
									// _g2738._g2823 places the declaration according to blockKind
									// and sets blockAdded when it created a block.
									_g2738._g2823(ref text, blockKind, builder, declaration, lines, lineIndex, ref blockAdded, "", _g800._g815(builder) ? Copyright_LorriVik_g3211._g3220 : "");
                                    // When a block was added, the top of the state stack is
                                    // updated twice and an IfBlock entry is pushed, so block
                                    // tracking matches the new structure.
                                    if (blockAdded)
                                    {
	                                    state._g3379.Peek()._g3309();
	                                    state._g3379.Peek()._g3308();
	                                    state._g3379.Push(new _g3302(Copyright_LorriVik_g3301.IfBlock));
                                    }

	                                converted = tempVar;

	                                // Unless _g2764 or _g2798 matches the argument, a line
	                                // assigning the temporary's value field back to the argument
	                                // is also added.
	                                var assignment = "";
	                                if (!(_g2738._g2764(argument) || _g2738._g2798(argument)))
		                                assignment = argument + " = " + tempVar + "." + HelperClassesCPlusToPython.RefArgValueFieldName + ";";
                                    var assignmentAdded = false;
                                    if (assignment.Length > 0)
                                        _g2738._g2824(ref text, blockKind, lines, lineIndex, assignment, ref assignmentAdded, true);

	                                // Added lines changed the text, so the name is found again
	                                // from 0 and the indexes are rebuilt; startIndex backs up over
	                                // the qualifier and its dot, e.g. qualifier "obj" with the
	                                // name at 10 gives 6.
	                                if (blockAdded || assignmentAdded)
                                    {
										nameIndex = _g2569._g2615(text, methodName, 0, false, true);

										if (nameIndex == -1)
                                            return false;
										if (qualifier.Length > 0)
											startIndex = nameIndex - qualifier.Length - 1;
										else
											startIndex = nameIndex;
										openIndex = _g2738._g2777(text, nameIndex, methodName, out typeArguments);
                                        closeIndex = _g172._g180(text, openIndex);
                                        endIndex = closeIndex + 1;
                                    }
                                }
                            }
						}
					}
					else
                        ConvertArgumentToCopy(index, argument, ref converted, skippedArguments);

					newArguments += converted;
				}

				// The rebuilt list replaces the old text between the parentheses, the close is
				// found again, and endIndex moves by the change, e.g. a close moving from 20 to 24
				// adds 4.
				text = _g2569._g2610(text, openIndex + 1, closeIndex - openIndex - 1, newArguments);
				int oldCloseIndex = closeIndex;
				closeIndex = _g172._g180(text, openIndex);

				if (closeIndex < oldCloseIndex)
					endIndex -= oldCloseIndex - closeIndex;
				else if (closeIndex > oldCloseIndex)
					endIndex += closeIndex - oldCloseIndex;
			}
			closeIndex = _g172._g180(text, openIndex);

			string allArguments = _g172._g178(text, openIndex, closeIndex);

			int argumentCount;

			// An empty list counts as zero arguments rather than one empty piece.
			if (allArguments.Length == 0)
				argumentCount = 0;
			else
				argumentCount = _g2569._g2614(allArguments, ',', false).Length;

			// Missing trailing arguments up to _g808 are filled from each parameter's default text
			// just before the closing parenthesis; e.g. f(a, b) with defaults 0 and None for the
			// third and fourth parameters becomes f(a, b, 0, None).
			if (argumentCount < _g808)
			{
				string defaults = "";

				for (int index = argumentCount; index < _g808; index++)
				{
					if (index > 0)
						defaults += ", ";
					defaults += _g2405[index]._g2317;
				}

				text = text.Insert(closeIndex, defaults);
				endIndex += defaults.Length;
			}
		}

		// When "((" ends just before the call and "))" starts at its end, one pair is dropped. The
		// later ')' is removed first so the position of the earlier '(' is still valid.
		if (startIndex > 0 && endIndex < text.Length && _g2569._g2594(text, startIndex - 1, "((", true, true, true) && _g2569._g2593(text, endIndex, "))", true, true, true))
		{
			int closeParen = text.IndexOf(')', endIndex);
			text = text.Remove(closeParen, 1);

			int openParen = text.LastIndexOf('(', startIndex - 1);
			text = text.Remove(openParen, 1);

			startIndex -= 1; // since the parens were removed ...
			nameIndex -= 1;
			endIndex -= 1;
		}

		// If the name is still at nameIndex, the base record rewrites the call again, this time
		// with false as its tenth argument.
		if (BaseClass != null && nameIndex < text.Length && _g2569._g2593(text, nameIndex, methodName, false, true, true))
		{
			if (_g340 && typeArguments.Length == 0 && _g808 > 0)
				typeArguments = _g2004._g2007(text, nameIndex, endIndex, _g2405);

			int oldStartIndex = startIndex;
			BaseClass._g3524(ref text, qualifier, _g343, true, lines, ref lineIndex, ref startIndex, ref endIndex, typeArguments, false, flag);
			nameIndex += startIndex - oldStartIndex;
		}

		// Only when the name is still in place: a non-empty BaseCallReplacement overwrites it, and
		// an unqualified call without _g343 also gets _g1120._g1168 and a dot inserted at
		// nameIndex, in front of the replaced name.
		if (!Copyright_LorriVik_g341 && nameIndex < text.Length && _g2569._g2593(text, nameIndex, methodName, false, true, true))
		{
			string prefix = "";
			if (BaseCallReplacement.Length > 0)
            {
                if (qualifier.Length == 0 && !_g343)
                    prefix = _g1120._g1168;

	            text = _g2569._g2610(text, nameIndex, methodName.Length, BaseCallReplacement);
			}
			else if (qualifier.Length == 0 && !_g343)
				prefix = _g1120._g1168;

			if (prefix.Length > 0)
			{
				text = text.Insert(nameIndex, prefix + ".");
				nameIndex += (prefix + ".").Length;
			}
		}

		// Type arguments are searched for from startIndex and removed only when they lie before
		// endIndex.
		if (typeArguments.Length > 0)
		{
			int typeArgumentsIndex = Copyright_LorriVik_g2536._g2545(text, typeArguments, startIndex);

			if (typeArgumentsIndex > -1 && typeArgumentsIndex < endIndex)
			{
				text = text.Remove(typeArgumentsIndex, typeArguments.Length);
				endIndex -= typeArguments.Length;
			}
		}

		return true;
	}

	/// <summary>
	/// Builds a temporary name unique within tempVarCounts. Verbose mode takes the text after the
	/// last dot ("a.b.count" gives "count"; a trailing dot keeps the whole name), and otherwise the
	/// base is "object". The first use has no number, and later uses add 2, 3 and so on.
	/// </summary>
	private static string GetTempRefVarName(string name, bool fBeVerbose, Dictionary<string, int> tempVarCounts)
	{
		string varName;

		if (fBeVerbose)
		{
			int dotIndex = name.LastIndexOf('.');

			if (dotIndex > -1 && dotIndex < name.Length - 1)
				varName = name.Substring(dotIndex + 1);
			else
				varName = name;
		}
		else
			varName = "object";

		if (tempVarCounts.ContainsKey(varName))
			tempVarCounts[varName]++;
		else
			tempVarCounts.Add(varName, 1);

		return TempRefVarPrefix + varName + (tempVarCounts[varName] != 1 ? tempVarCounts[varName].ToString() : "");
	}

	/// <summary>
	/// Wraps an argument in a copy expression when the option is on, the inherited flag is off, the
	/// parameter's _g2319 is false, the argument resolves to a class whose base name differs from
	/// _g402, and _g402 differs from _g707. The new text is the _g2084 text, a space, the base
	/// name, _g2970 and the argument in parentheses.
	/// </summary>
	private void ConvertArgumentToCopy(int index, string argument, ref string converted, Dictionary<string, List<int>> skippedArguments)
	{
		if (Options.Copyright_LorriVik_g841._g860 && !Copyright_LorriVik_g341 && !_g2405[index]._g2319 && _g3532._g3422.Copyright_LorriVik_g1056(argument, out Copyright_LorriVik_g3481 argumentClass) && argumentClass.BaseClass._g155 != _g402 && _g402 != Copyright_LorriVik_g611._g707)
        {
			// A null skippedArguments skips nothing; otherwise the indexes listed under _g402 keep
			// their text.
			if (skippedArguments == null || !skippedArguments.ContainsKey(_g402) || !skippedArguments[_g402].Contains(index))
			{
                converted = _g2084.Copyright_LorriVik_g2121 + " " + argumentClass.BaseClass._g155 + argumentClass.BaseClass._g2970 + "(" + argument + ")";
                _g3464 baseClassInfo = _g3532._g3422._g2664(argumentClass.BaseClass._g155);
				// When the base class info is found and its _g2478 is false, _g2147._g2170 is
				// called with _g365.CopyConstructor.
				if (baseClassInfo != null && !baseClassInfo._g2478)
                    _g2147._g2170(_g365.CopyConstructor);
            }
        }
	}

	/// <summary>
	/// On the first old name equal to the current base name, the matching new name is split by
	/// _g2738._g2779 and a fresh record is built with all flags false and its kind looked up by
	/// name. Null or unequal lists change nothing, and BaseClass must be set whenever the lists are
	/// usable.
	/// </summary>
	public void UpdateBaseClass(List<string> oldNames, List<string> newNames)
	{
		if (oldNames != null && newNames != null && oldNames.Count == newNames.Count)
		{
			for (int index = 0; index < oldNames.Count; index++)
            {
				if (BaseClass._g155 == oldNames[index])
				{
					_g2738._g2779(newNames[index], out string baseName, out string baseText1, out string baseText2);
					BaseClass = new BaseClassInfo(baseName, false, false, _g3532._g3422._g1054(baseName), false, baseText1, baseText2, new _g2032(), false);
					return;
				}
            }
		}
	}
}
