internal sealed class FunctionInfo : CallableInfo
{
    public const string TempRefPrefix = "temp_ref_";
    public readonly bool IsVirtual;
    public readonly bool IsPureVirtual;
    public readonly string SourceLine;

	public DataTypeInfo DataType {get; private set;}
	public FunctionKind Kind {get; private set;}
	public string ConvertedName {get; private set;}

	public FunctionInfo(string name, string className,
        string classNamespace, bool isStatic, bool isConst, bool isGlobal, int startLine, int endLine,
		System.Collections.Generic.List<ParameterInfo> parameters, bool typeIsArray, string typeName, string typeArguments,
        string typeSuffix, bool hasDataType, bool isTemplate, bool typeIsConst, bool typeIsPointer,
        TypeCategory typeCategory, TypeModifiers modifiers,
        bool typeIsDeduced, FunctionKind kind, string convertedName, bool isVirtual, bool isPureVirtual)
        : base(name, isGlobal, isStatic, isConst, className, classNamespace, hasDataType, name == className, isTemplate, startLine, endLine, parameters, false, modifiers.Flags)
    {
        // The trimmed source line being read is captured when the function is recorded.
        SourceLine = App.CurrentLine.Trim();
        Kind = kind;
        ConvertedName = convertedName;
        IsVirtual = isVirtual;
        IsPureVirtual = isPureVirtual;
		// A property keeps a return type even without a declared data type, as long as a type name
		// is given.
		if (hasDataType || (IsProperty && typeName.Length > 0))
		{
            DataType = new DataTypeInfo(typeName, typeIsConst, typeIsPointer, typeCategory, typeIsArray,
                typeArguments, typeSuffix, modifiers, typeIsDeduced);
		}
    }

	public new FunctionInfo Copy {get {return (FunctionInfo)base.Copy;}}
	public override bool HasDataType {get {return DataType != null;}}

    private bool ReturnsByReference
    {
        get
        {
            return !IsMacro && DataType != null &&
                (DataType.IsByReference || DataType.IsByRvalueReference);
        }
    }

    public bool ConvertGlobalCall(ref string code, ref int position, string currentClassName,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, CodeConverter.ConversionState state)
    {
        if (!IsMacro && Definition.Length > 0)
        {
            // Same rule as in ConvertAllCalls: declaration-only handling only applies to functions
            // returning by reference.
            if (declarationOnly && !ReturnsByReference) return false;

			string qualifier;
            int qualifierStart;
            int callEnd;
            string templateArguments;

            if (CallMatcher.TryParseCall(code, Name, position, Namespace, out qualifier, out qualifierStart, out callEnd, out templateArguments))
            {
                if (CallMatcher.IsMatchingCall(code, Name, position, Scope.Global, IsStatic, ClassName, ClassNamespace, ClassQualifiedName,
                    qualifier, currentClassName, Namespace, inClassContext, CodeSource.UserCode, Parameters, MinimumArgumentCount,
                    MaximumArgumentCount, false, false))
                {
                    // The static qualifier is fixed before conversion because ConvertCall uses the
                    // qualifier and offsets it is given.
                    if (IsStatic) StaticCallFixer.FixQualifier(ref code, ref qualifier, Name, ClassName, ref callEnd, ref position);

                    if (ConvertCall(ref code, Name, ref qualifier, declarationOnly, templateArguments,
                        lines, ref lineIndex, output, ref qualifierStart, ref position, ref callEnd, state, inClassContext))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void ConvertClassLevelCalls(ref string code, string currentClassName, System.Text.StringBuilder output,
        System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, CodeConverter.ConversionState state)
    {
        if (!IsMacro && TextSearch.IndexOfWord(code, Name, 0, false, true) > -1)
        {
            ConvertAllCalls(ref code, Name, Scope.ClassLevel, currentClassName, lines, ref lineIndex, output, inClassContext,
                declarationOnly, state);
        }
    }

    public void ConvertCalls(ref string code, string currentClassName, string currentNamespace,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, CodeConverter.ConversionState state)
    {
        if (IsMacro) return;

        if (IsStatic)
        {
            if (TextSearch.IndexOfWord(code, Name, 0, false, true) > -1)
            {
                ConvertAllCalls(ref code, Name, Scope.ClassLevel, currentClassName, lines, ref lineIndex, output, inClassContext,
                    declarationOnly, state);
            }
        }
        else if (IsGlobalFunction || IsNamespaceFunction)
        {
            if (TextSearch.IndexOfWord(code, Name, 0, false, true) > -1)
            {
                ConvertAllCalls(ref code, Name, Scope.Global, currentNamespace, lines, ref lineIndex, output, inClassContext,
                    declarationOnly, state);
            }
        }
    }

    public bool ConvertSelfCall(ref string code, int position, string currentClassName,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, bool inClassContext, bool declarationOnly, CodeConverter.ConversionState state)
    {
        string qualifier;
        int qualifierStart;
        int callEnd;
        string templateArguments;
        if (CallMatcher.TryParseCall(code, PythonKeywords.Self, position, Namespace,
            out qualifier, out qualifierStart, out callEnd, out templateArguments))
        {
            if (CallMatcher.IsMatchingCall(code, PythonKeywords.Self, position, Scope.ClassLevel, IsStatic, ClassName, ClassNamespace, ClassQualifiedName,
                qualifier, currentClassName, Namespace, inClassContext, CodeSource.UserCode, Parameters, MinimumArgumentCount,
                MaximumArgumentCount, false, false) &&
                ConvertCall(ref code, PythonKeywords.Self, ref qualifier, declarationOnly, templateArguments, lines, ref lineIndex, output, ref qualifierStart,
                    ref position, ref callEnd, state, inClassContext))
            {
                return true;
            }
        }
        return false;
    }

    public bool ConvertSuperCall(ref string code, int position, string currentClassName,
        string baseClassName, System.Text.StringBuilder output, System.Collections.Generic.List<string> lines,
        ref int lineIndex, bool inClassContext, bool declarationOnly, CodeConverter.ConversionState state)
    {
        string qualifier;
        int qualifierStart;
        int callEnd;
        string templateArguments;
        // Only functions declared in the named base class can match a super call.
        if (ClassName == baseClassName && CallMatcher.TryParseCall(code, PythonKeywords.Super, position, Namespace,
            out qualifier, out qualifierStart, out callEnd, out templateArguments))
        {
            if (CallMatcher.IsMatchingCall(code, PythonKeywords.Super, position, Scope.ClassLevel, IsStatic, ClassName, ClassNamespace, ClassQualifiedName,
                qualifier, currentClassName, Namespace, inClassContext, CodeSource.UserCode, Parameters, MinimumArgumentCount,
                MaximumArgumentCount, false, false) &&
                ConvertCall(ref code, PythonKeywords.Super, ref qualifier, declarationOnly, templateArguments, lines, ref lineIndex,
                output, ref qualifierStart, ref position, ref callEnd, state, inClassContext))
            {
                return true;
            }
        }
        return false;
    }

    public bool ConvertMacroCall(ref string code, string name, int startIndex, string currentClassName,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines,
        ref int lineIndex, bool inClassContext, bool declarationOnly, CodeConverter.ConversionState state)
    {
        if (IsMacro && Definition.Length > 0)
        {
            int position = TextSearch.IndexOfWord(code, name, startIndex, false, true);

            string qualifier;
            int qualifierStart;
            int callEnd;
            string templateArguments;
            if (CallMatcher.TryParseCall(code, name, position, Namespace,
                out qualifier, out qualifierStart, out callEnd, out templateArguments))
            {
                if (CallMatcher.IsMatchingCall(code, name, position, Scope.ClassLevel, IsStatic, ClassName, ClassNamespace, ClassQualifiedName,
                    qualifier, currentClassName, Namespace, inClassContext, CodeSource.UserCode, Parameters, MinimumArgumentCount,
                    MaximumArgumentCount, false, false) &&
                    ConvertCall(ref code, name, ref qualifier, declarationOnly, templateArguments, lines, ref lineIndex, output,
                    ref qualifierStart, ref position, ref callEnd, state, inClassContext))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void ConvertAllCalls(ref string code, string name, Scope scope, string currentClassName,
        System.Collections.Generic.List<string> lines, ref int lineIndex, System.Text.StringBuilder output,
        bool inClassContext, bool declarationOnly, CodeConverter.ConversionState state)
    {
        // Declaration-only passes only matter for functions that return by reference; any other
        // function has nothing to do here.
        if (declarationOnly && !ReturnsByReference) return;

        int position = -1;
        // The search restarts one past the last match, even after the conversion has changed the
        // text, so text inserted before the match can make the same call be found again.
        while ((position = TextSearch.IndexOfWord(code, name, position + 1, false, true)) > -1)
        {
            if (App.CancelRequested) break;

            string qualifier;
            int qualifierStart;
            int callEnd;
            string templateArguments;

            if (CallMatcher.TryParseCall(code, name, position, Namespace,
                out qualifier, out qualifierStart, out callEnd, out templateArguments))
            {
                if (CallMatcher.IsMatchingCall(code, name, position, scope, IsStatic, ClassName, ClassNamespace, ClassQualifiedName,
                    qualifier, currentClassName, Namespace, inClassContext, CodeSource.UserCode, Parameters, MinimumArgumentCount,
                    MaximumArgumentCount, false, false))
                {
                    ConvertCall(ref code, name, ref qualifier, declarationOnly,
                        templateArguments, lines, ref lineIndex, output, ref qualifierStart, ref position, ref callEnd, state, inClassContext);
                }
            }
        }
    }

    private bool ConvertCall(ref string code, string name, ref string qualifier, bool declarationOnly, string templateArguments,
        System.Collections.Generic.List<string> lines, ref int lineIndex, System.Text.StringBuilder output,
        ref int qualifierStart, ref int nameStart, ref int callEnd, CodeConverter.ConversionState state, bool inClassContext)
    {
        #region Fix declaration

        if (state.FixDeclarations)
        {
            if (qualifier.Length == 0)
            {
                // Unqualified static calls made from inside a class or its body, and calls to the
                // Globals class from within it, get the class name put in front, so nameStart and
                // callEnd shift by its length plus the dot.
                if ((IsStatic && (ClassRegistry.Current.InstanceScopeCount > 0 || OutputHelper.IsClassBody(output))) ||
                    (IsStatic && ClassRegistry.Current.StaticScopeCount > 0) || (state.InGlobalsClass && ClassName == "Globals"))
                {
                    qualifier = ClassName;
                    string classPrefix = ClassName + ".";
                    code = code.Insert(nameStart, classPrefix); nameStart += classPrefix.Length;
                    callEnd += classPrefix.Length;
                }
            }
            else if (IsStatic && ClassName.Length > qualifier.Length && TextSearch.EndsWithAt(ClassName, -1, qualifier, false, false, true) && ClassRegistry.Current.InstanceScopeCount == 0 && ClassRegistry.Current.StaticScopeCount > 0)
            {
                code = StringHelper.ReplaceAt(code, qualifierStart, qualifier.Length, ClassName);
                nameStart += ClassName.Length - qualifier.Length;
                callEnd += ClassName.Length - qualifier.Length;
                qualifier = ClassName;
            }
        }

        #endregion

        #region Convert data type

        DataTypeInfo dataType = null;
		if (DataType != null)
		{
            // When a template is called without explicit arguments, they are inferred from the
            // call's argument text so the return type can still be substituted.
            if (IsTemplate && templateArguments.Length == 0 && TemplateParameterCount > 0)
            {
                templateArguments = TemplateHelper.InferTemplateArguments(code, nameStart, callEnd, Parameters);
            }

			string typeName = DataType.TypeName;
			string typeArguments = DataType.TypeArguments;
			string typeSuffix = DataType.TypeSuffix;

			// A substituted return type is rebuilt without const, pointer, array or modifier
			// flags, and its category is looked up again for the new type name.
			if (TemplateHelper.SubstituteTemplateArguments(templateArguments, DataType.TemplateParameters, qualifier, ref typeName, ref typeArguments, ref typeSuffix, false))
			{
				TypeCategory category = SymbolTable.Current.GetTypeCategory(typeName);
				dataType = new DataTypeInfo(typeName, false, false, category, false, typeArguments, typeSuffix, new TypeModifiers(), false);
			}
			else if (DataType.InheritsQualifierArguments)
			{
				string qualifierArguments = SymbolTable.Current.GetQualifierTemplateArguments(qualifier);

				dataType = new DataTypeInfo(DataType.TypeName,
					DataType.IsConst, DataType.IsPointer,
                            DataType.Category,
                            DataType.IsArray, qualifierArguments, DataType.TypeSuffix, new TypeModifiers(), false);
			}
			else
			{
				dataType = DataType;
			}
		}

		#endregion

		// In declaration-only mode only the return type conversion is applied; arguments and names
		// are left as they are, and the call counts as converted.
		if (declarationOnly)
        {
			if (dataType != null)
			{
				int previousQualifierStart = qualifierStart;

				DataTypeInfo.InsertConversionCode(dataType, ref code, true, lines, ref lineIndex, ref qualifierStart, ref callEnd, true, inClassContext);
				nameStart += qualifierStart - previousQualifierStart;
			}

            return true;
        }

        #region Fix function call

        if (IsProperty)
        {
            // A property followed by "(" is a real call, not a property access, so it is not
            // converted here.
            if (TextSearch.NextNonSpaceChar(code, Name.Length + nameStart) == '(')
            {
                return false;
            }
            else
            {
                PropertyConverter.ConvertAccess(ref code, Name, NameHelper.GetGetterName(Name), NameHelper.GetSetterName(Name), nameStart);
            }
        }

        #endregion

        if (!IsProperty)
        {
			#region Find call to the function

			int openParen = StatementHelper.FindCallOpenParen(code, nameStart, name, out templateArguments);
            if (openParen == -1) return false;
            int closeParen = BracketHelper.FindClosing(code, openParen);
            if (closeParen == -1) return false;
            string argumentList = BracketHelper.GetContents(code, openParen, closeParen);

			#endregion

			#region Fix function call

			if (argumentList.Length > 0 && Parameters != null)
            {
                string[] arguments = TextSearch.SplitTopLevel(argumentList, ',', false);
                string convertedArguments = "";
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (i > 0)
                    {
                        convertedArguments += ", ";
                    }

                    string argument = arguments[i].Trim();
                    string convertedArgument = argument;

					ArgumentConverter converter;
					// Parameters is indexed by argument position, so a call with more arguments
					// than parameters would run past the end of the list.
					string paramTypeName = Parameters[i].TypeName;
					string paramTemplateArguments = Parameters[i].TemplateArguments;
					string paramTypeSuffix = Parameters[i].TypeSuffix;

					if (TemplateHelper.SubstituteTemplateArguments(templateArguments, Parameters[i].TemplateParameters, qualifier, ref paramTypeName, ref paramTemplateArguments, ref paramTypeSuffix, false))
					{
						converter = new ArgumentConverter(paramTypeName, paramTemplateArguments, paramTypeSuffix, false);
					}
                    else
                    {
						converter = Parameters[i].Converter;
					}

                    if (converter != null)
                    {
						converter.Convert(ref convertedArgument, false);
					}

                    // A brace-initialized argument for a list parameter becomes a Python list,
                    // e.g. "{1, 2}" becomes "[1, 2]"; the converter output is dropped in that
                    // case.
                    if (Parameters[i].IsList && StringHelper.StartsWithChar(argument, '{') && StringHelper.EndsWithChar(argument, '}'))
                    {
                        convertedArgument = "[" + argument.Substring(1, argument.Length - 2) + "]";
                    }
                    else if (Parameters[i].IsReference)
                    {
                        // Arguments that already carry the temp prefix are holders made earlier
                        // and are passed through unchanged.
                        if (!StringHelper.StartsWithText(argument, TempRefPrefix))
                        {
                            argument = argument.TrimStart(new char[] { ' ', '&' });

                            // An argument that already ends in the holder's value field is
                            // unwrapped back to the holder itself, so a reference passed on to
                            // another reference parameter is not wrapped twice.
                            if (StringHelper.EndsWithText(argument, "." + HelperClasses.RefArgValueFieldName))
                            {
                                convertedArgument = argument.Substring(0, argument.Length - (".".Length + HelperClasses.RefArgValueFieldName.Length));
                            }
                            else if (ExpressionHelper.IsAssignable(argument))
                            {
                                BlockType blockType = StatementHelper.GetBlockType(code);

                                // Holders are only inserted in plain statements and in if,
                                // else-if, for and while headers; an if block whose current
                                // statement starts with "case " is left alone.
                                if (blockType == BlockType.None || (blockType == BlockType.IfBlock && !StringHelper.StartsWithText(App.CurrentStatement.TrimStart(System.Array.Empty<char>()), "case ")) ||
                                    blockType == BlockType.ElseIfBlock || blockType == BlockType.ForBlock || blockType == BlockType.WhileBlock)
                                {
                                    // A by-reference argument becomes a holder object declared
                                    // before the statement, and its value field is copied back
                                    // into the original variable after the call, which is how C++
                                    // reference semantics carry over to Python.
                                    string tempRefName = FunctionInfo.GetTempRefName(argument, true, state.TempRefCounts);
                                    string declaration = tempRefName + " = " + HelperClasses.RefObjectClassName + "(" + argument + ")";
                                    bool insertedBefore;
                                    StatementHelper.InsertBefore(ref code, blockType, output, declaration, lines, lineIndex, out insertedBefore, state, "", OutputHelper.IsClassBody(output) ? Indentation.Unit : "");
                                    convertedArgument = tempRefName;
                                    string assignment;
                                    // A literal or constant argument can't take the value written
                                    // back through the holder, so it only gets the holder
                                    // declaration and no assignment after the call.
                                    if (StatementHelper.IsLiteral(argument) || StatementHelper.IsConstantExpression(argument))
                                    {
                                        assignment = "";
                                    }
                                    else
                                    {
                                        assignment = argument + " = " + tempRefName + "." + HelperClasses.RefArgValueFieldName + ";";
                                    }

                                    bool insertedAfter = false;
                                    if (assignment.Length > 0)
                                    {
                                        StatementHelper.InsertAfter(ref code, blockType, lines, lineIndex, assignment, ref insertedAfter, true);
                                    }

                                    if (insertedBefore || insertedAfter)
                                    {
                                        // Text was inserted before or after the statement, so
                                        // every stored offset is stale; the call is found again as
                                        // the first whole-word match of the name, and the
                                        // qualifier start, parentheses and call end are rebuilt
                                        // from there.
                                        nameStart = TextSearch.IndexOfWord(code, name, 0, false, true);
                                        if (nameStart == -1) return false;
                                        if (qualifier.Length > 0)
                                        {
                                            // The minus one accounts for the single separator
                                            // character between qualifier and name, e.g. "A.f"
                                            // gives qualifierStart = nameStart - 2.
                                            qualifierStart = nameStart - qualifier.Length - 1;
                                        }
                                        else
                                        {
                                            qualifierStart = nameStart;
                                        }
                                        openParen = StatementHelper.FindCallOpenParen(code, nameStart, name, out templateArguments);
                                        closeParen = BracketHelper.FindClosing(code, openParen);
                                        callEnd = closeParen + 1;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        AddCopyConstructorCall(i, argument, ref convertedArgument, state.SkippedCopyArguments);
                    }

                    convertedArguments += convertedArgument;
                }

                // All converted arguments replace the text between the parentheses in one step;
                // the new closing parenthesis is then found again so callEnd moves by the change
                // in length, e.g. a closing parenthesis moving from 20 to 27 adds 7.
                code = StringHelper.ReplaceAt(code, openParen + 1, closeParen - openParen - 1, convertedArguments);

                int previousCloseParen = closeParen;
                closeParen = BracketHelper.FindClosing(code, openParen);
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

		// A call wrapped as "((q.f(x)))" loses one pair of parentheses; the three positions move
		// back by one because the removed opening parenthesis lies before them.
		if (qualifierStart > 0 && callEnd < code.Length && TextSearch.EndsWithAt(code, qualifierStart - 1,
            "((", true, true, true)
            && TextSearch.StartsWithAt(code, callEnd,
                "))", true, true, true))
        {
            // The closing parenthesis is removed first so that removing the earlier opening one
            // can't shift its index.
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

		// Conversion code and renaming only run when the name is still at nameStart; a property
		// access rewrite or a failed rescan may have moved it.
		if (dataType != null && nameStart < code.Length && TextSearch.StartsWithAt(code, nameStart, name, false, true, true))
		{
			int originalQualifierStart = qualifierStart;

			DataTypeInfo.InsertConversionCode(dataType, ref code, true, lines, ref lineIndex, ref qualifierStart, ref callEnd, false, inClassContext);
			nameStart += qualifierStart - originalQualifierStart;
		}

		if (!IsMacro && nameStart < code.Length && TextSearch.StartsWithAt(code, nameStart, name, false, true, true))
		{
			string prefix = "";
			if (ConvertedName.Length > 0)
			{
				// An unqualified call to an instance member needs "self." in Python, whether or
				// not the name is also converted.
				if (qualifier.Length == 0 && !IsStatic)
				{
					prefix = PythonKeywords.Self;
				}

				code = StringHelper.ReplaceAt(code, nameStart, name.Length, ConvertedName);
			}
			else if (qualifier.Length == 0 && !IsStatic)
			{
				prefix = PythonKeywords.Self;
			}

			if (prefix.Length > 0)
			{
				code = code.Insert(nameStart, prefix + ".");
				nameStart += (prefix + ".").Length;
			}
		}

		// Explicit template arguments have no meaning in Python and are removed, but only when
		// found inside the call span, i.e. before callEnd.
		if (templateArguments.Length > 0)
		{
			int templateArgumentsIndex = StringHelper.IndexOfWholeWord(code, templateArguments, qualifierStart);
			if (templateArgumentsIndex > -1 && templateArgumentsIndex < callEnd)
			{
				code = code.Remove(templateArgumentsIndex, templateArguments.Length);
				callEnd -= templateArguments.Length;
			}
		}

		#endregion

        return true;
    }

    private static string GetTempRefName(string expression, bool useExpressionName,
        System.Collections.Generic.Dictionary<string, int> counts)
    {
        string baseName;
        int dotIndex;

        if (useExpressionName)
        {
            dotIndex = expression.LastIndexOf('.');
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

        // Only the first temp for a base name goes unnumbered; the second becomes temp_ref_x2, the
        // third temp_ref_x3, so names stay unique within one shared counts dictionary.
        return TempRefPrefix + baseName + (counts[baseName] != 1 ? counts[baseName].ToString() : "");
    }

    private void AddCopyConstructorCall(int index, string argument, ref string convertedArgument,
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> skippedArguments)
    {
        #region Add copy constructor

        VariableInfo variable;
        // A copy call is added only for a non-pointer parameter whose argument is a known
        // variable; constructors, the init method and the mangled-name postfix are excluded, and
        // so are positions listed for this function in skippedArguments.
        if (Options.Current.AddCopyConstructorCalls && !IsMacro && !Parameters[index].IsPointer &&
            SymbolTable.Current.TryGetVariable(argument, out variable) &&
            variable.DataType.TypeName != Name && Name != NameHelper.InitMethodName && !StringHelper.EndsWithText(Name, "DorbevoNameManglePostfix"))
        {
            if (skippedArguments == null || !skippedArguments.ContainsKey(Name) || !skippedArguments[Name].Contains(index))
            {
                convertedArgument = CopyHelper.CopyPrefix + " "
                    + variable.DataType.TypeName + variable.DataType.TypeArguments + "("
                    + argument + ")";
                ClassInfo classInfo = SymbolTable.Current.GetClass(variable.DataType.TypeName);
                // Classes without their own copy constructor depend on the generic helper, so its
                // import is recorded.
                if (classInfo != null && !classInfo.HasCopyConstructor)
                {
                    ImportTracker.Add(HelperCode.CopyConstructor);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Parameters are copied before template arguments are applied, so the original parameter
    /// objects shared with the primary template stay unchanged.
    /// </summary>
    public void AddTemplateSpecializationArguments(System.Collections.Generic.List<string> templateParameters, System.Collections.Generic.List<string> templateArguments)
    {
        if (Parameters == null || Parameters.Count == 0) return;

        // Nothing is applied unless each template parameter has exactly one argument.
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
            for (int i = 0; i < templateParameters.Count; i++)
            {
                // Only the first parameter that matches the return type name replaces it, and the
                // new type loses const, pointer and array flags.
                if (DataType.TypeName == templateParameters[i])
                {
                    string typeName;
                    string typeArguments;
                    string typeSuffix;
                    StatementHelper.SplitTypeName(templateArguments[i], out typeName, out typeArguments, out typeSuffix);
                    DataType = new DataTypeInfo(typeName, false, false, SymbolTable.Current.GetTypeCategory(typeName), false, typeArguments, typeSuffix, new TypeModifiers(), false);
                    return;
                }
            }
        }
    }
}
