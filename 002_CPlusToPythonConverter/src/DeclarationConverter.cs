using System.Collections.Generic;
using System.Text;

internal static class DeclarationConverter
{
	/// <summary>
	/// Converts one field or global declaration into "name = value" and records it. A class member
	/// is added to the registry as a field of className; a static one is also listed as a static
	/// member of the current class, and a non-static one gets a "this.name = value;" initializer on
	/// that class. A global is added under the class name "" with its global flag set. When
	/// ParseField asks for a skip, the method returns before anything is registered, so fieldName
	/// and declarationRemainder hold whatever ParseField left in them.
	/// </summary>
	public static void ConvertField(ref string line, List<string> lines, int lineIndex, ref int currentLineIndex, string className, string scopeName, out string fieldName, string accessModifier, bool isClassMember, ConversionPasses.ConversionState context, out string declarationRemainder, out bool isStatic, out bool shouldSkip, out string typeHint)
	{
		isStatic = false;
		typeHint = "";

		string type;
		bool isStaticField, isSharedField, isConstantField, isVolatile;
		DeclarationHelper.SplitFollowingStatements(ref line, lines, currentLineIndex);
		DeclarationHelper.ParseField(ref line, className, scopeName, lines, lineIndex, out fieldName, out type, out declarationRemainder, out isStaticField, out isSharedField, out isConstantField, out shouldSkip, out isVolatile);
		if (shouldSkip)
		{
			return;
		}
		// Static and shared fields both count as static here. Only a true static field
		// (isStaticField) gets the ClassVar hint below, so a shared field is stored as static but
		// keeps a plain hint.
		isStatic = isStaticField || isSharedField;

		TypeCategory fieldEntryType = MemberRegistry.Current.GetTypeCategory(type);

		bool isReference, isReferenceToConst, isPointerArray, isArray, isMultiIndexArray, isStringValue, isCharPointer, isArrayLiteral;
		string templateArguments;
		string arrayBrackets;
		int arraySize;
		bool isAutoTypeResolved;
		string resolvedType, resolvedTemplateArguments, resolvedPointerType;
		// Shared and constant fields are passed as constant, static fields separately, and true
		// marks the declaration as a class field so ConvertFieldDeclaration treats it that way.
		ConvertDeclaration(ref line, fieldName, type, lines, lineIndex, ref currentLineIndex, out isReference, out isReferenceToConst, out isPointerArray, out isArray, out isMultiIndexArray, out isStringValue, out isCharPointer, out isArrayLiteral, fieldEntryType, out templateArguments, isSharedField || isConstantField, isStaticField, isVolatile, out arrayBrackets, out arraySize, true, out isAutoTypeResolved, out resolvedType, out resolvedTemplateArguments, out resolvedPointerType);

		if (isVolatile)
		{
			Notes.Add(ConversionNote.NoEquivalentToVolatileVariables);
		}

		if (fieldName.Length > 0 && type.Length > 0)
		{
			// The initializer is read from the line as ConvertDeclaration left it, not from the
			// source text. For "    total = 5;" it is "5", with the trailing semicolon and spaces
			// trimmed; a line without '=' yields "".
			int indexOfEquals = line.IndexOf('=');
			string initValue;
			if (indexOfEquals > -1)
			{
				initValue = line.Substring(indexOfEquals + 1).Trim().TrimEnd(';', ' ');
			}
			else
			{
				initValue = "";
			}

			if (isPointerArray)
			{
				PointerConverter.ConvertArrayVariable(ref line, fieldName, type, "");
			}
			else if (isReference)
			{
				PointerConverter.ConvertReferenceVariable(ref line, fieldName, type, isStringValue | isCharPointer, isArrayLiteral, isArray, arrayBrackets, lines, lineIndex, true);
			}

			// A default is chosen only when there was no initializer. Arrays get None,
			// function-pointer types a construction of their own class, and any other type gets
			// TryGetDefaultValue's answer, falling back to getDefaultValue for the type name.
			if (initValue.Length == 0)
			{
				if (isArray)
				{
					initValue = "None";
				}
				else if (fieldEntryType == TypeCategory.FunctionPointerType)
				{
					initValue = "new " + type + "()";
				}
				else
				{
					string valueInDeclaration;
					if (TypeAnalyzer.TryGetDefaultValue(type, templateArguments, isArray, isPointerArray, isReference, false, out valueInDeclaration))
					{
						initValue = valueInDeclaration;
					}
					else
					{
						initValue = CPlusToPythonConverter.HelperMethodConverter.getDefaultValue(type);
					}
				}
			}

			// The line is rebuilt from its indent alone, so everything ConvertDeclaration produced
			// apart from the initializer is dropped. "    int total = 5;" leaves only "    total =
			// 5", without a semicolon.
			line = LineTools.GetIndent(line) + fieldName;
			line = line + " = " + initValue;

			if (Options.Python.UseTypeHints)
			{
				if (isStaticField)
				{
					typeHint = ": ClassVar[" + clsCommonUtility.CheckForNullableType(type, templateArguments, arrayBrackets, context, false) + "]";
				}
				else
				{
					typeHint = ": " + clsCommonUtility.CheckForNullableType(type, templateArguments, arrayBrackets, context, false);
				}
			}
			else
			{
				typeHint = "";
			}

			if (isClassMember)
			{
				bool isPublic = accessModifier == Keywords.Public;
				// Any field converted to a string value is stored with array size 0, because its
				// char-array dimensions no longer apply.
				MemberRegistry.Current.AddField(fieldName, isStatic, false, className, type, false, isReference, isPointerArray, fieldEntryType, isStringValue | isCharPointer, templateArguments, arrayBrackets, isStringValue ? 0 : arraySize, isSharedField, false, false, null);

				ClassDefinition classEntry = MemberRegistry.Current.CurrentClass;
				if (classEntry != null)
				{
					if (isStatic)
					{
						classEntry.AddStaticMember(fieldName, false, CodeOrigin.UserCode, isPublic);
					}
					else
					{
						// A brace initializer on an array member is converted only when the whole
						// initial value is one brace group. The dimension count is one more than
						// the number of "][" seams: "[2][3]" gives 2. The braces then become
						// Python list brackets before the value is stored as an initializer.
						if (arrayBrackets.Length > 0 && TextTools.StartsWith(initValue, "{") && Parentheses.FindClosing(initValue, 0) == initValue.Length - 1)
						{
							int dimensionCount = 1 + StringHelper.CountOccurrences(arrayBrackets, "][");
							int closingIndex = initValue.Length - 1;
							DeclarationHelper.ConvertInitializer(ref initValue, type, InitializerKind.ArrayType, dimensionCount, isReference | isReferenceToConst, 0, ref closingIndex);
							ConvertBracesToBrackets(ref initValue, 0);
						}

						if (typeHint.Length > 0)
						{
							// The type hint travels at the end of the stored initializer, after a
							// comment marker, so it is not lost when the initializer is written
							// out later.
							classEntry.AddInitializer("this." + fieldName + " = " + initValue + "; //Dorbevo type hint: " + typeHint);
						}
						else
						{
							classEntry.AddInitializer("this." + fieldName + " = " + initValue + ";");
						}
					}
				}
			}
			else
			{
				string renamedName;
				VariableTraits typeTraits;
				// If the name is already known with non-zero traits, those traits are set again
				// before the global is added.
				if (MemberRegistry.Current.TryGetVariable(fieldName, out renamedName, out typeTraits) && typeTraits != 0)
				{
					MemberRegistry.Current.SetTraits(fieldName, typeTraits);
				}
				// A global is recorded as a field of the global-scope class, so that its uses see its type.
				MemberRegistry.Current.AddField(fieldName, false, false, "", type, true, isReference, isPointerArray, fieldEntryType, isStringValue | isCharPointer, templateArguments, arrayBrackets, isStringValue ? 0 : arraySize, isSharedField, false, false, null);

				if (arrayBrackets.Length > 0 && indexOfEquals > -1)
				{
					// The position of '=' is looked up again because the line was rebuilt after
					// the first lookup. Only an initializer that begins with '{' right after '='
					// is converted, and only when its closing brace can be found.
					indexOfEquals = line.IndexOf('=');
					if (LineTools.NextNonSpaceChar(line, indexOfEquals + 1) == '{')
					{
						int braceOpenIndex = line.IndexOf('{', indexOfEquals + 1);
						int braceCloseIndex = Parentheses.FindClosing(line, braceOpenIndex);
						if (braceCloseIndex > -1)
						{
							int dimensionCount = 1 + StringHelper.CountOccurrences(arrayBrackets, "][");
							DeclarationHelper.ConvertInitializer(ref line, type, InitializerKind.ArrayType, dimensionCount, isReference | isReferenceToConst, braceOpenIndex, ref braceCloseIndex);
							ConvertBracesToBrackets(ref line, braceOpenIndex);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Rewrites a declaration in place into "Type name ..." text and reports through its out flags
	/// what kind of variable it is. It extracts template arguments, normalizes the text, then lets
	/// TypeAnalyzer.ConvertFieldDeclaration split off the declarator (convertedDeclaration) and the
	/// position of '='. The rest of the method chooses between a constructor-style declarator
	/// ending in ')' and the general path for arrays, strings and plain values. At the end the
	/// array flags are set from the bracket text, and a semicolon is appended if the input ended
	/// with one.
	/// </summary>
	private static void ConvertDeclaration(ref string line, string variableName, string type, List<string> lines, int lineIndex, ref int currentLineIndex, out bool isReference, out bool isReferenceToConst, out bool isPointerArray, out bool isArray, out bool isMultiIndexArray, out bool isStringValue, out bool isCharPointer, out bool isArrayLiteral, TypeCategory typeCategory, out string templateArguments, bool isConstant, bool isStatic, bool isVolatile, out string arrayBrackets, out int arraySize, bool isClassField, out bool isAutoTypeResolved, out string resolvedType, out string resolvedTemplateArguments, out string resolvedPointerType)
	{
		isArray = false;
		isMultiIndexArray = false;
		isStringValue = false;
		isCharPointer = false;
		isArrayLiteral = false;
		isAutoTypeResolved = false;
		resolvedType = "";
		resolvedTemplateArguments = "";
		resolvedPointerType = "";
		arrayBrackets = "";
		arraySize = 0;

		// The semicolon is remembered now because the line is rebuilt below from its indent and
		// type, and it is added back at the end only if the input had one.
		bool hasSemicolon = TextTools.EndsWith(line, ';');

		string leadingWhitespace = LineTools.GetIndent(line);
		DeclarationHelper.ExtractTemplateArguments(ref line, type, out templateArguments);

		DeclarationHelper.NormalizeDeclaration(ref line, type, templateArguments, isStatic, isConstant, isVolatile, lines, ref currentLineIndex);

		string declarationPrefix;
		int equalsIndex;
		string convertedDeclaration = TypeAnalyzer.ConvertFieldDeclaration(line, variableName, type, isClassField, lines, lineIndex, typeCategory, templateArguments, out declarationPrefix, isConstant, isStatic, isVolatile, out isReference, out isReferenceToConst, out isPointerArray, out equalsIndex);

		bool isAuto;
		string arrayDimensions;
		string bracketPart;
		// For auto, the type is taken from the value: the text after '=' in "auto x = make()", or
		// the parenthesized argument in "auto x(make())". When GetTypeFromInitializer finds
		// nothing, the line keeps "auto" as its type and isAutoTypeResolved stays false.
		if (type == "auto")
		{
			isAuto = true;

			// Leading spaces, '*' and '&' are trimmed so that the first word is the variable name
			// and the character after it shows which form is used.
			string trimmedDeclaration = convertedDeclaration.TrimStart(' ', '*', '&');
			string firstWord = IdentifierTools.FirstWord(trimmedDeclaration, 0);
			int indexAfterFirstWord = TextTools.IndexOf(trimmedDeclaration, firstWord) + firstWord.Length;

			char charAfterFirstWord = LineTools.NextNonSpaceChar(trimmedDeclaration, indexAfterFirstWord);
			if (charAfterFirstWord == '=' || charAfterFirstWord == '(')
			{
				string valueForAuto;
				if (charAfterFirstWord == '=')
				{
					valueForAuto = convertedDeclaration.Substring(equalsIndex + 1).Trim();
				}
				else
				{
					int indexOfLeftParenthesis = convertedDeclaration.IndexOf('(', indexAfterFirstWord);
					valueForAuto = Parentheses.Inner(convertedDeclaration, indexOfLeftParenthesis).Trim();
				}

				TypeAnalyzer.GetTypeFromInitializer(valueForAuto, out resolvedType, out resolvedTemplateArguments, out resolvedPointerType);
				if (resolvedType.Length > 0)
				{
					isAutoTypeResolved = true;
					type = resolvedType;
					templateArguments = resolvedTemplateArguments;
					// A resolved pointer suffix is kept with the type, so a pointer result is
					// declared as a pointer.
					line = leadingWhitespace + type + templateArguments + resolvedPointerType;
				}
			}

			if (!isAutoTypeResolved)
			{
				line = leadingWhitespace + "auto";
			}
		}
		else
		{
			isAuto = false;
			line = leadingWhitespace + type + templateArguments;
		}

		// A template initialization is one whose value starts with the declared type itself, as in
		// "v = vector<int>" for type vector. When the declarator ends in '>' and the text between
		// '=' and the last '<' is exactly the type, "()" is appended, so "v = vector<int>" becomes
		// "v = vector<int>()" and is then handled as a constructor call.
		bool isTemplateInitialization = equalsIndex > -1 && IdentifierTools.FirstWord(convertedDeclaration.Substring(equalsIndex + 1), 0).Trim() == type;
		if (isTemplateInitialization && TextTools.EndsWith(convertedDeclaration, '>'))
		{
			int indexOfLastLeftAngleBracket = Parentheses.FindOpening(convertedDeclaration, convertedDeclaration.Length - 1);
			if (indexOfLastLeftAngleBracket > -1 && convertedDeclaration.Substring(equalsIndex + 1, indexOfLastLeftAngleBracket - equalsIndex - 1).Trim() == type)
			{
				convertedDeclaration += "()";
			}
		}

		if (TextTools.EndsWith(convertedDeclaration, ')'))
		{
			int indexOfFirstLeftParenthesis = convertedDeclaration.IndexOf('(');
			// The constructor form applies only when the first '(' closes at the very end of the
			// declarator and either there is no '=' or the value is a template initialization.
			// "p(3, 4)" qualifies; "x = f(y)" does not.
			if (indexOfFirstLeftParenthesis > -1 && Parentheses.FindClosing(convertedDeclaration, indexOfFirstLeftParenthesis) == convertedDeclaration.Length - 1 && (equalsIndex == -1 || isTemplateInitialization))
			{
				DeclarationHelper.ExtractArrayBrackets(ref convertedDeclaration, out arrayDimensions, out bracketPart);
				indexOfFirstLeftParenthesis = convertedDeclaration.IndexOf('(');
				if (indexOfFirstLeftParenthesis > -1)
				{
					string constructorArgs = Parentheses.Inner(convertedDeclaration, indexOfFirstLeftParenthesis).Trim();

					// The text placed between the type and the name depends on the kind: the
					// bracket part for arrays, the reference prefix (with a space only if the
					// prefix has none), " &" for pointer arrays, and otherwise one space.
					if (bracketPart.Length > 0)
					{
						line = line + declarationPrefix + bracketPart + " ";
					}
					else if (isReference)
					{
						if (declarationPrefix.IndexOf(' ') > -1)
						{
							line = line + declarationPrefix;
						}
						else
						{
							line = line + declarationPrefix + " ";
						}
					}
					else if (isPointerArray)
					{
						line = line + " &";
					}
					else
					{
						line = line + " ";
					}

					string[] constructorArgParts;
					if (constructorArgs.Length > 0)
					{
						constructorArgParts = LineTools.SplitOutsideBrackets(constructorArgs, ',', false);
					}
					else
					{
						constructorArgParts = null;
					}

					bool isConstructorHandled = false;
					// A primitive or struct with no arguments or exactly one becomes a plain
					// assignment: "n(5)" gives "n = 5", and "n()" gives "n = 0", because empty
					// arguments leave constructorArgParts null.
					if (arrayDimensions.Length == 0)
					{
						if (TypeNames.IsPrimitive(type) || MemberRegistry.Current.IsStructType(type))
						{
							if (constructorArgParts == null || constructorArgParts.Length == 1)
							{
								if (constructorArgs.Length == 0)
								{
									line = line + variableName + " = 0";
								}
								else
								{
									line = line + variableName + " = " + constructorArgs;
								}
								isConstructorHandled = true;
							}
						}
					}

					if (!isConstructorHandled && constructorArgParts != null)
					{
						// A String built from three arguments takes its first one as a char array:
						// "s(buf, 0, 4)" becomes "s = new String(buf.toCharArray(), 0, 4)". This
						// happens only when the first argument's type is unknown, String or a char
						// pointer.
						if (type == "String" && constructorArgParts.Length == 3)
						{
							string firstArgType = TypeNames.GetExpressionType(constructorArgParts[0].Trim(), false);
							if (firstArgType.Length == 0 || firstArgType == "String" || firstArgType == TypeAnalyzer.CharPointer)
							{
								isConstructorHandled = true;
								string arguments = constructorArgParts[0].Trim() + ".toCharArray(), " + constructorArgParts[1].Trim() + ", " + constructorArgParts[2].Trim();
								line = line + variableName + " = " + "new " + type + arrayDimensions + "(" + arguments + ")";
							}
						}
						else if (isAuto && constructorArgParts.Length == 1)
						{
							isConstructorHandled = true;
							line = line + variableName + " = " + constructorArgs;
						}
					}

					if (!isConstructorHandled)
					{
						// When the argument is itself a construction of the same type around a
						// brace list, the inner list is unwrapped. For type vector with "<int>",
						// the argument "vector<int>({1,2})" is reduced to "{1,2}", giving "v = new
						// vector<int>({1,2})".
						if (TextTools.StartsWith(TextTools.RemoveSpaces(constructorArgs), TextTools.RemoveSpaces(type + templateArguments + arrayDimensions) + "("))
						{
							int leftParenthesis = constructorArgs.IndexOf('(', type.Length + templateArguments.Length + arrayDimensions.Length);
							if (LineTools.NextNonSpaceChar(constructorArgs, leftParenthesis + 1) == '{')
							{
								int rightParenthesis = Parentheses.FindClosing(constructorArgs, leftParenthesis);
								if (rightParenthesis > -1 && rightParenthesis == constructorArgs.Length - 1)
								{
									constructorArgs = Parentheses.Inner(constructorArgs, leftParenthesis, rightParenthesis).Trim();
								}
							}
						}
						line = line + variableName + " = " + "new " + type + templateArguments + arrayDimensions + "(" + constructorArgs + ")";
					}
				}
				else if (bracketPart.Length > 0)
				{
					line = line + declarationPrefix + bracketPart + " " + convertedDeclaration.Trim();
				}
				else if (isReference)
				{
					if (declarationPrefix.IndexOf(' ') > -1)
					{
						line = line + declarationPrefix + convertedDeclaration.Trim();
					}
					else
					{
						line = line + declarationPrefix + " " + convertedDeclaration.Trim();
					}
				}
				else if (isPointerArray)
				{
					line = line + " &" + convertedDeclaration.Trim();
				}
				else
				{
					line = line + " " + convertedDeclaration.Trim();
				}
			}
			else
			{
				// The declarator ends in ')' but is not a whole-declarator constructor call, for
				// instance "x = f(y)". It is appended as it stands after the usual separator.
				DeclarationHelper.ExtractArrayBrackets(ref convertedDeclaration, out arrayDimensions, out bracketPart);
				if (bracketPart.Length > 0)
				{
					line = line + declarationPrefix + bracketPart + " " + convertedDeclaration.Trim();
				}
				else if (isReference)
				{
					if (declarationPrefix.IndexOf(' ') > -1)
					{
						line = line + declarationPrefix + convertedDeclaration.Trim();
					}
					else
					{
						line = line + declarationPrefix + " " + convertedDeclaration.Trim();
					}
				}
				else if (isPointerArray)
				{
					line = line + " &" + convertedDeclaration.Trim();
				}
				else
				{
					line = line + " " + convertedDeclaration.Trim();
				}
			}
		}
		else
		{
			// This path covers declarators that do not end in ')': arrays, strings and plain
			// values, with or without initializers.
			DeclarationHelper.ExtractArrayBrackets(ref convertedDeclaration, out arrayDimensions, out bracketPart);

			if (arrayDimensions.Length > 0 && !arrayDimensions.Contains("]["))
			{
				// Only a single dimension is parsed as a size: "[10]" gives 10. "[2][3]" is
				// skipped, and a non-numeric size such as "[N]" fails TryParse, which leaves 0.
				int.TryParse(Parentheses.Inner(arrayDimensions, 0, arrayDimensions.Length - 1).Trim(), out arraySize);
			}

			// For a reference whose brackets were found but whose dimensions are empty, the
			// pointer-array spellings are normalized. "T *[" and its spaced forms become "T*[",
			// and "new T*[" becomes "new T[", so the initializer allocates elements of T.
			if (isReference && arrayDimensions.Length == 0 && bracketPart.Length > 0)
			{
				declarationPrefix = "";

				if (equalsIndex > -1)
				{
					convertedDeclaration = StringHelper.Replace(convertedDeclaration, type + " *[", type + "*[", false, false, true);
					convertedDeclaration = StringHelper.Replace(convertedDeclaration, type + " * [", type + "*[", false, false, true);
					convertedDeclaration = StringHelper.Replace(convertedDeclaration, type + "* [", type + "*[", false, false, true);
					convertedDeclaration = StringHelper.Replace(convertedDeclaration, "new " + type + "*[", "new " + type + "[", false, false, true);
				}
			}

			bool hasAssignment;
			if (equalsIndex > -1)
			{
				hasAssignment = true;
			}
			else
			{
				hasAssignment = false;
			}

			string arrayLiteralBrackets = "";
			string charArrayDimensions = "";
			if (bracketPart.Length == 0)
			{
				if (TypeAnalyzer.IsCharType(type))
				{
					if (isReference)
					{
						isCharPointer = true;
					}
				}
			}
			else if ((isReference && TypeAnalyzer.IsCharType(type)) || (!isReference && TypeAnalyzer.IsCharArrayType(type)))
			{
				if ((isReference || bracketPart != "[]") && TextTools.IndexOf(TextTools.RemoveSpaces(convertedDeclaration), "={\"") > -1)
				{
					isArrayLiteral = true;
					arrayLiteralBrackets = "[]";
				}
				else if (TextTools.IndexOf(TextTools.RemoveSpaces(convertedDeclaration), "={'") > -1)
				{
					// Quote parity counted up to each "','" tells a separator between two char
					// literals apart from a comma literal, and a space is inserted after each
					// separator. For "'a','b','\0'" the first match sees one quote (odd) and gives
					// "'a', 'b','\0'"; the next sees a running count of three and gives "'a', 'b',
					// '\0'".
					equalsIndex = LineTools.IndexOfCode(convertedDeclaration, "=", 0, false, true);
					int leftCurly = TextTools.IndexOf(convertedDeclaration, "{", equalsIndex);
					int rightCurly = Parentheses.FindClosing(convertedDeclaration, leftCurly);
					if (rightCurly > -1)
					{
						string curlyContents = Parentheses.Inner(convertedDeclaration, leftCurly, rightCurly);
						if (TextTools.EndsWithText(curlyContents.TrimEnd(), "'\\0'"))
						{
							int indexOfQuote = -1;
							int quoteCount = 0;
							int previousQuoteIndex = 0;
							while ((indexOfQuote = TextTools.IndexOf(curlyContents, "','", indexOfQuote + 1)) > -1)
							{
								if (App.CancelRequested)
								{
									return;
								}

								quoteCount += StringHelper.CountChar(curlyContents.Substring(previousQuoteIndex, indexOfQuote - previousQuoteIndex), '\'');
								if (quoteCount % 2 != 0)
								{
									curlyContents = curlyContents.Insert(indexOfQuote + 2, " ");
								}
								previousQuoteIndex = indexOfQuote;
							}

							string[] elementParts = LineTools.SplitOutsideBrackets(curlyContents, ',', false);
							string stringLiteral = "\"";
							// Elements are joined without their quotes until a '\0' or 0 element
							// is reached, so {'a','b','\0'} becomes "ab" and replaces the whole
							// brace group.
							for (int x = 0; x < elementParts.Length; x++)
							{
								if (elementParts[x].Trim() == "'\\0'" || elementParts[x].Trim() == "0")
								{
									break;
								}
								stringLiteral += elementParts[x].Trim().Substring(1, elementParts[x].Trim().Length - 2);
							}
							stringLiteral += "\"";
							convertedDeclaration = LineTools.ReplaceAt(convertedDeclaration, leftCurly, 1 + rightCurly - leftCurly, stringLiteral);

							isStringValue = true;
						}
					}
				}
				else if (TextTools.IndexOf(TextTools.RemoveSpaces(convertedDeclaration), "=\"") > -1)
				{
					isStringValue = true;
				}
				else if (TextTools.IndexOf(TextTools.RemoveSpaces(convertedDeclaration), "={") > -1)
				{
					int leftCurly = convertedDeclaration.IndexOf('{', 0);
					int rightCurly = Parentheses.FindClosing(convertedDeclaration, leftCurly);
					if (rightCurly > -1 && rightCurly == convertedDeclaration.Length - 1)
					{
						string curlyContents = Parentheses.Inner(convertedDeclaration, leftCurly, rightCurly).Trim();
						// An empty brace list becomes "", and a brace list holding one string
						// literal becomes that literal. A list that starts with nested string
						// lists marks an array literal of String with one extra dimension per
						// nesting level.
						if (curlyContents.Length == 0)
						{
							isStringValue = true;
							convertedDeclaration = StringHelper.Replace(convertedDeclaration, "{}", "\"\"", false, false, true);
						}
						else if (StringHelper.IsStringLiteral(curlyContents))
						{
							isStringValue = true;
							convertedDeclaration = convertedDeclaration.Substring(0, leftCurly) + curlyContents;
						}
						else
						{
							string curlyContentsWithoutSpaces = TextTools.RemoveSpaces(curlyContents);
							if (TextTools.StartsWith(curlyContentsWithoutSpaces, "{\""))
							{
								isArrayLiteral = true;
								arrayLiteralBrackets = "[][]";
							}
							else if (TextTools.StartsWith(curlyContentsWithoutSpaces, "{{\""))
							{
								isArrayLiteral = true;
								arrayLiteralBrackets = "[][][]";
							}
						}
					}
				}
				else if (isReference)
				{
					isArrayLiteral = true;
					// A char reference with brackets becomes an array literal of String with as
					// many dimensions as the brackets: "[]" gives "[]", and "[][]" gives one "]["
					// seam inside the outer brackets, "[][]".
					int dimensionCount = 1 + StringHelper.CountOccurrences(bracketPart, "][");
					if (dimensionCount == 1)
					{
						arrayLiteralBrackets = "[]";
					}
					else
					{
						arrayLiteralBrackets = "[" + StringHelper.Repeat(dimensionCount - 1, "][") + "]";
					}
				}
				else if (1 + StringHelper.CountOccurrences(bracketPart, "][") <= 1)
				{
					// A one-dimension char array is treated as a string unless it has a brace
					// initializer that does not end in '\0'. An uninitialized "char name[20]"
					// becomes a string, and its dimensions are remembered so it can be given ""
					// below.
					bool isNullTerminated = true;
					if (TextTools.EndsWith(convertedDeclaration, '}'))
					{
						int leftCurly = Parentheses.FindOpening(convertedDeclaration, convertedDeclaration.Length - 1);
						if (leftCurly > -1 && !TextTools.EndsWithText(Parentheses.Inner(convertedDeclaration, leftCurly, convertedDeclaration.Length - 1).Trim(), "'\\0'"))
						{
							isNullTerminated = false;
						}
					}

					if (isNullTerminated)
					{
						isStringValue = true;
						// An uninitialized sized char array becomes an empty string, whatever its
						// size.
						if (convertedDeclaration.IndexOf('=') == -1 && arrayDimensions.Length > 0)
						{
							charArrayDimensions = arrayDimensions;
						}
					}
				}

				// Once the value is a string, the bracket and dimension text is cleared, so the
				// variable is no longer reported as an array.
				if (isStringValue)
				{
					bracketPart = "";
					arrayDimensions = "";
				}
			}

			// For strings and char pointers, the char-pointer type word on the line becomes String
			// and the initializer goes through ConvertStringInitializer before the declarator is
			// appended.
			if (isStringValue || isCharPointer)
			{
				line = LineTools.ReplaceWords(line, TypeAnalyzer.CharPointer, "String", false, true);
				DeclarationHelper.ConvertStringInitializer(ref convertedDeclaration);
				line = line + " " + convertedDeclaration.Trim();
			}
			else if (isArrayLiteral)
			{
				line = LineTools.ReplaceWords(line, TypeAnalyzer.CharPointer, "String" + arrayLiteralBrackets, false, true);
				line = line + " " + convertedDeclaration.Trim();
			}
			else if (bracketPart.Length > 0)
			{
				// An array with an empty brace list is allocated instead: with dimensions "[5]",
				// "a = {}" becomes "a = new int[5]" for int. Any other brace list goes through
				// ConvertArrayInitializer.
				if (TextTools.IndexOf(TextTools.RemoveSpaces(convertedDeclaration), "={") > -1)
				{
					if (TextTools.EndsWithText(TextTools.RemoveSpaces(convertedDeclaration), "={}"))
					{
						int indexOfEquals = convertedDeclaration.LastIndexOf('=');
						convertedDeclaration = convertedDeclaration.Substring(0, indexOfEquals).TrimEnd() + " = new " + type + arrayDimensions;
					}
					else
					{
						DeclarationHelper.ConvertArrayInitializer(ref convertedDeclaration, arrayDimensions, type, templateArguments, isReference);
					}
				}
				else if (isReference && convertedDeclaration.IndexOf('=') == -1 && StringHelper.CountOccurrences(bracketPart, "][") == 0)
				{
					convertedDeclaration += " = { None }";
					hasAssignment = true;
					DeclarationHelper.ConvertArrayInitializer(ref convertedDeclaration, arrayDimensions, type, templateArguments, isReference);
				}
				line = line + bracketPart + " " + convertedDeclaration.Trim();
			}
			else if (isReference)
			{
				if (declarationPrefix.IndexOf(' ') > -1)
				{
					line = line + declarationPrefix + convertedDeclaration.Trim();
				}
				else
				{
					line = line + declarationPrefix + " " + convertedDeclaration.Trim();
				}
			}
			else if (isPointerArray)
			{
				line = line + " &" + convertedDeclaration.Trim();
			}
			else
			{
				line = line + " " + convertedDeclaration.Trim();
			}

			// A declaration without '=' gets a value: "" for a sized char array that became a
			// string, or an allocation of its dimensions, using String as the element type for
			// string, char-pointer and array-literal kinds.
			if (!hasAssignment)
			{
				if (charArrayDimensions.Length > 0)
				{
					line = line + " = \"\"";
				}
				else if (arrayDimensions.Length > 0)
				{
					if (isStringValue || isCharPointer || isArrayLiteral)
					{
						line = line + " = " + "new String" + arrayDimensions;
					}
					else
					{
						line = line + " = " + "new " + type + templateArguments + arrayDimensions;
					}
				}
			}
		}

		isArray = bracketPart.Length > 0;
		// A comma in the brackets, as in "[,]", marks a multi-index array.
		isMultiIndexArray = bracketPart.IndexOf(',') > -1;

		arrayBrackets = bracketPart;

		if (hasSemicolon && !TextTools.EndsWith(line, ';'))
		{
			line = line + ";";
		}
	}

	/// <summary>
	/// Converts one local declaration. When no type can be guessed, variableName is "" and the
	/// method returns early. Otherwise the flow matches ConvertField, but the variable is
	/// registered as a local at the current block depth. With addDefaultValue false and no
	/// initializer, the line ends in " = " with nothing after it; ConvertForLoop calls it this way
	/// and only uses the name.
	/// </summary>
	public static void ConvertLocalVariable(ref string line, List<string> lines, int lineIndex, ref int currentLineIndex, bool addDefaultValue, ConversionPasses.ConversionState context, out string variableName, out string typeHint)
	{
		typeHint = "";

		DeclarationHelper.SplitFollowingStatements(ref line, lines, currentLineIndex);
		bool isConstant, isVolatile;
		// const and volatile are stripped before guessing the type, so the guess sees only the
		// type words.
		DeclarationHelper.StripModifiers(ref line, out isConstant, out isVolatile);

		bool matchedFunctionDeclaration;
		string typeText = TypeAnalyzer.GuessType(line, out matchedFunctionDeclaration);
		if (typeText.Length == 0)
		{
			variableName = "";
			return;
		}

		if (TypeAnalyzer.IsLockGuard(line))
		{
			Notes.Add(ConversionNote.LockGuardBlock);
		}

		string variableSuffix;
		variableName = TypeAnalyzer.GetVariableName(line, typeText, out variableSuffix);

		string variableType;
		if (matchedFunctionDeclaration)
		{
			variableType = typeText;
		}
		else
		{
			variableType = TypeAnalyzer.GetTypeName(typeText);
		}

		TypeCategory variableCategory = MemberRegistry.Current.GetTypeCategory(variableType);

		bool isReference, isReferenceToConst, isPointerArray, isArray, isMultiIndexArray, isStringValue, isCharPointer, isArrayLiteral;
		string templateArguments, arrayBrackets;
		int arraySize;
		bool isAutoTypeResolved;
		string resolvedType, resolvedTemplateArguments, resolvedPointerType;
		ConvertDeclaration(ref line, variableName, variableType, lines, lineIndex, ref currentLineIndex, out isReference, out isReferenceToConst, out isPointerArray, out isArray, out isMultiIndexArray, out isStringValue, out isCharPointer, out isArrayLiteral, variableCategory, out templateArguments, isConstant, false, isVolatile, out arrayBrackets, out arraySize, false, out isAutoTypeResolved, out resolvedType, out resolvedTemplateArguments, out resolvedPointerType);

		if (variableName.Length > 0 && variableType.Length > 0)
		{
			if (isAutoTypeResolved)
			{
				// After auto is resolved, the category follows the resolved type, so the default
				// chosen below and the registry entry match what the value really is.
				variableCategory = MemberRegistry.Current.GetTypeCategory(resolvedType);
			}

			int indexOfEquals = line.IndexOf('=');
			string initValue;
			if (indexOfEquals > -1)
			{
				initValue = line.Substring(indexOfEquals + 1).Trim().TrimEnd(';', ' ');
			}
			else
			{
				initValue = "";
			}

			if (isPointerArray)
			{
				PointerConverter.ConvertArrayVariable(ref line, variableName, variableType, initValue);
			}
			else if (isReference)
			{
				PointerConverter.ConvertReferenceVariable(ref line, variableName, variableType, isStringValue | isCharPointer, isArrayLiteral, isArray, arrayBrackets, lines, lineIndex, false);
			}

			if (initValue.Length == 0)
			{
				if (addDefaultValue)
				{
					if (isArray)
					{
						initValue = "None";
					}
					else if (variableCategory == TypeCategory.FunctionPointerType)
					{
						initValue = "new " + variableType + "()";
					}
					else
					{
						string valueInDeclaration;
						if (TypeAnalyzer.TryGetDefaultValue(variableType, templateArguments, isArray, isPointerArray, isReference, false, out valueInDeclaration))
						{
							initValue = valueInDeclaration;
						}
						else if (templateArguments.Length == 0)
						{
							initValue = CPlusToPythonConverter.HelperMethodConverter.getDefaultValue(variableType);
						}
						else
						{
							initValue = "None";
						}
					}
				}
			}

			line = LineTools.GetIndent(line) + variableName;
			if (Options.Python.UseTypeHints)
			{
				typeHint = ": " + clsCommonUtility.CheckForNullableType(variableType, templateArguments, arrayBrackets, context, false);
			}
			else
			{
				typeHint = "";
			}

			line = line + " = " + initValue;

			// With a resolved auto, the local is registered under the resolved type, its template
			// arguments and its pointer suffix; otherwise the bracket text is passed in the same
			// argument.
			if (isAutoTypeResolved)
			{
				variableCategory = MemberRegistry.Current.GetTypeCategory(resolvedType);
				MemberRegistry.Current.AddLocal(variableName, resolvedType, context.Blocks.Count, isReference, isPointerArray, variableCategory, isStringValue | isCharPointer, resolvedTemplateArguments, resolvedPointerType, isConstant, false);
			}
			else
			{
				MemberRegistry.Current.AddLocal(variableName, variableType, context.Blocks.Count, isReference, isPointerArray, variableCategory, isStringValue | isCharPointer, templateArguments, arrayBrackets, isConstant, false);
			}

			// Brace initializers are converted for arrays and also for auto variables resolved to
			// a pointer type.
			if (arrayBrackets.Length > 0 || resolvedPointerType.Length > 0)
			{
				if (indexOfEquals > -1)
				{
					indexOfEquals = line.IndexOf('=');
					if (LineTools.NextNonSpaceChar(line, indexOfEquals + 1) == '{')
					{
						int braceOpenIndex = line.IndexOf('{', indexOfEquals + 1);
						int braceCloseIndex = Parentheses.FindClosing(line, braceOpenIndex);
						if (braceCloseIndex > -1)
						{
							int dimensionCount = 1 + StringHelper.CountOccurrences(arrayBrackets, "][");
							DeclarationHelper.ConvertInitializer(ref line, variableType, InitializerKind.ArrayType, dimensionCount, isReference | isReferenceToConst, braceOpenIndex, ref braceCloseIndex);
							ConvertBracesToBrackets(ref line, braceOpenIndex);
						}
					}
				}
			}
		}

		if (isVolatile)
		{
			Notes.Add(ConversionNote.NoEquivalentToVolatileVariables);
		}
	}

	/// <summary>
	/// Rewrites each "new" word on the line. Template arguments go first: "new list&lt;int&gt;()"
	/// becomes "new list()". Then an array with a brace initializer becomes a Python list, a sized
	/// array becomes a list built by BuildArrayInitializer, and a constructor call loses "new ".
	/// String becomes str, and an argument-less list or dict becomes "[]" or "{}". The search
	/// restarts one past each match on the rewritten line.
	/// </summary>
	public static void ConvertNewExpressions(ref string line)
	{
		int indexOfNew = -1;
		while ((indexOfNew = LineTools.IndexOfWord(line, "new ", indexOfNew + 1, true)) > -1)
		{
			string newObjectText = line.Substring(indexOfNew + "new ".Length);
			string newTypeName = IdentifierTools.FirstWord(newObjectText, 0);

			if (newObjectText.StartsWith(newTypeName + "<") || newObjectText.StartsWith(newTypeName + " <"))
			{
				int indexOfLeftAngleBracket = LineTools.IndexOfCode(line, "<", indexOfNew, false, true);
				int indexOfRightAngleBracket = Parentheses.FindClosing(line, indexOfLeftAngleBracket);
				if (indexOfRightAngleBracket > -1)
				{
					line = line.Substring(0, indexOfLeftAngleBracket).TrimEnd() + line.Substring(indexOfRightAngleBracket + 1).TrimStart();
					newObjectText = line.Substring(indexOfNew + "new ".Length);
				}
			}

			// brackets of an array, like "new Object[] {"Test", 3};"
			if (newObjectText.StartsWith(newTypeName + "[") || newObjectText.StartsWith(newTypeName + " ["))
			{
				int indexOfFirstLeftBracket = line.IndexOf('[', indexOfNew);
				int indexOfLastRightBracket = Brackets.FindLastClosingSquare(line, indexOfFirstLeftBracket);

				string originalArray = line.Substring(indexOfFirstLeftBracket, 1 + indexOfLastRightBracket - indexOfFirstLeftBracket);
				int dimensionCount = 1 + StringHelper.CountOccurrences(originalArray, "][");

				if (LineTools.NextNonSpaceChar(line, indexOfLastRightBracket + 1) == '{')
				{
					int indexOfLeftCurly = LineTools.IndexOfCode(line, "{", indexOfLastRightBracket + 1, false, true);
					int indexOfRightCurly = Parentheses.FindClosing(line, indexOfLeftCurly);
					if (indexOfRightCurly > -1)
					{
						// The brace list is converted as an array literal and turned into
						// brackets, then everything from "new" up to the list is removed. "x = new
						// Object[] {"Test", 3};" ends as "x = ["Test", 3];" after the spacing
						// fixes.
						bool isArrayLiteral = true;
						DeclarationHelper.ConvertInitializer(ref line, newTypeName, InitializerKind.ArrayType, dimensionCount, isArrayLiteral, indexOfLeftCurly, ref indexOfRightCurly);
						ConvertBracesToBrackets(ref line, indexOfLeftCurly);
						line = line.Remove(indexOfNew, indexOfLeftCurly - indexOfNew);
						StringHelper.CollapseSpaces(ref line);
						line = StringHelper.Replace(line, "=[", "= [", true, false, true);
						line = StringHelper.Replace(line, "( [", "([", true, false, true);
					}
				}
				else // the array is only sized, like "new Token[10]"
				{
					string arrayInitializer;
					// Non-empty first brackets build a filled list from the element type's default
					// value; empty brackets give "[]".
					if (Parentheses.Inner(line, indexOfFirstLeftBracket).Trim().Length > 0)
					{
						arrayInitializer = LoopConverter.BuildArrayInitializer(originalArray, CPlusToPythonConverter.HelperMethodConverter.getDefaultValue(newTypeName));
					}
					else
					{
						arrayInitializer = "[]";
					}
					line = LineTools.ReplaceAt(line, indexOfNew, 1 + indexOfLastRightBracket - indexOfNew, arrayInitializer);
				}
			}
			else
			{
				int indexAfterNew = indexOfNew + "new".Length;

				string typeName;
				string constructorCall = Tokens.GetTypeAfter(line, indexAfterNew, TokenOptions.None);
				bool isConstructorHandled = false;

				if (TextTools.EndsWith(constructorCall, ')'))
				{
					int indexOfLeftParenthesis = Parentheses.FindOpening(constructorCall, constructorCall.Length - 1);
					if (indexOfLeftParenthesis > -1)
					{
						typeName = constructorCall.Substring(0, indexOfLeftParenthesis).TrimEnd();

						if (Parentheses.FindClosing(constructorCall, indexOfLeftParenthesis) > -1)
						{
							int typeIndex = TextTools.IndexOf(line, constructorCall, indexAfterNew);
							int endIndex = typeIndex + constructorCall.Length;
							// The name is only changed here; "new " is removed further down, so
							// "new String(x)" ends as "str(x)".
							if (typeName == "String")
							{
								line = LineTools.ReplaceAt(line, typeIndex, typeName.Length, "str");
							}
							else if (typeName == "list")
							{
								if (constructorCall == typeName + "()")
								{
									isConstructorHandled = true;
									line = LineTools.ReplaceAt(line, indexOfNew, endIndex - indexOfNew, "[]");
								}
								else
								{
									line = LineTools.ReplaceAt(line, typeIndex, typeName.Length, "list");
								}
							}
							else if (typeName == "dict")
							{
								if (constructorCall == typeName + "()")
								{
									isConstructorHandled = true;
									line = LineTools.ReplaceAt(line, indexOfNew, endIndex - indexOfNew, "{}");
								}
								else
								{
									line = LineTools.ReplaceAt(line, typeIndex, typeName.Length, "dict");
								}
							}
						}
					}
					else
					{
						typeName = constructorCall;
					}
				}
				else
				{
					typeName = constructorCall;
				}

				// An unhandled call loses its template arguments and then its "new ", so "new
				// Foo<int>(1)" becomes "Foo(1)".
				if (!isConstructorHandled)
				{
					if (TextTools.EndsWith(typeName, '>'))
					{
						int indexOfLeftAngleBracket = line.IndexOf('<', indexAfterNew);
						if (indexOfLeftAngleBracket > -1)
						{
							int indexOfRightAngleBracket = Parentheses.FindClosing(line, indexOfLeftAngleBracket);
							if (indexOfRightAngleBracket > -1)
							{
								line = line.Remove(indexOfLeftAngleBracket, 1 + indexOfRightAngleBracket - indexOfLeftAngleBracket);
							}
						}
					}

					line = line.Remove(indexOfNew, "new ".Length);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the brace group starting at braceOpenIndex, and every brace nested inside it, with
	/// square brackets: "{{1,2},{3}}" becomes "[[1,2],[3]]", and "{ }" becomes "[]". Nothing
	/// changes when the group has no closing brace.
	/// </summary>
	private static void ConvertBracesToBrackets(ref string line, int braceOpenIndex)
	{
		int braceCloseIndex = Parentheses.FindClosing(line, braceOpenIndex);
		if (braceCloseIndex > -1)
		{
			string rawInitializer = Parentheses.Inner(line, braceOpenIndex, braceCloseIndex).Trim();
			if (rawInitializer.Trim().Length > 0)
			{
				rawInitializer = StringHelper.Replace(rawInitializer, "{", "[", true, false, true);
				rawInitializer = StringHelper.Replace(rawInitializer, "}", "]", true, false, true);
				line = LineTools.ReplaceAt(line, braceOpenIndex, 1 + braceCloseIndex - braceOpenIndex, "[" + rawInitializer.Trim() + "]");
			}
			else
			{
				line = LineTools.ReplaceAt(line, braceOpenIndex, 1 + braceCloseIndex - braceOpenIndex, "[]");
			}
		}
	}

	/// <summary>
	/// Converts the parameter texts in place and returns the Python parameter list. Each parameter
	/// gets a ParameterInfo, and the list is read back by position, so parameterInfos must start
	/// empty. Names, type hints and defaults are gathered first; the second loop joins them as
	/// "name: hint=default". Forward-declared struct and rvalue-reference parameters are recorded
	/// early and skipped, so they have no name or hint. Registration as locals happens only outside
	/// the pre-scan and for non-prototypes.
	/// </summary>
	private static string ConvertParameterList(string line, ConversionPasses.ConversionState context, List<string> lines, int lineIndex, StringBuilder output, string[] parameters, List<ParameterInfo> parameterInfos, string methodName, bool isPreScan, bool isPrototype, ref bool hasVariableArguments, bool isLambda, int blockDepth, List<string> refParameterNames)
	{
		string[] parameterNames = new string[parameters.Length];
		string[] typeHints = new string[parameters.Length];
		string[] attributes = new string[parameters.Length];
		int unnamedParameterCount = 0;
		List<string> defaultValues = new List<string>();
		for (int x = 0; x < parameters.Length; x++)
		{
			bool isReference = false;
			bool hasAmpersand = false;
			bool isTemplateReference = false;
			string dereferencedExpression = "";

			parameters[x] = parameters[x].Trim();
			// A forward-declared struct parameter is recorded only with the type "struct"; it gets
			// no name, hint or default.
			if (TypeAnalyzer.IsForwardStructDeclaration(parameters[x]))
			{
				// a forward declared struct, so just specify "struct"
				parameterInfos.Add(new ParameterInfo("struct", "", "", false, false, false, false, "", new TemplateInfo(), ""));
				continue;
			}

			DeclarationHelper.NormalizeParameter(ref parameters[x], !isPreScan, true);

			string arrayBracketPart = "";
			bool isArray = false;
			bool isString = false;

			string functionPointerDeclaration;
			// A function-pointer parameter is renamed to its name plus "Delegate" and converted
			// through ConvertMethodHeader as a function pointer, which emits the delegate class.
			// The parameter is then reduced to a typed name: with the name cb it becomes
			// "cbDelegate cb".
			if (TypeAnalyzer.IsFunctionPointer(parameters[x], true, out functionPointerDeclaration))
			{
				if (functionPointerDeclaration.Length > 0)
				{
					parameters[x] = functionPointerDeclaration;
				}

				DeclarationHelper.NormalizeFunctionPointer(ref parameters[x], lines, ref lineIndex, false, true, false, Keywords.Public);

				string functionPointerNameOnly = TypeAnalyzer.GetFunctionPointerName(parameters[x]);
				string delegateName = functionPointerNameOnly + "Delegate";

				string parameterForDelegate = LineTools.GetIndent(line) + parameters[x];
				parameterForDelegate = LineTools.ReplaceWords(parameterForDelegate, functionPointerNameOnly, delegateName, false, true);

				ConvertMethodHeader(ref parameterForDelegate, context, lines, ref lineIndex, output, delegateName, out _, "", null, false, false, "", out _, false, null, isPreScan, LineType.FunctionPointer, "", false, out _, "");

				parameters[x] = parameterForDelegate.TrimStart();

				if (parameters[x].IndexOf('(') > -1)
				{
					parameters[x] = delegateName + " " + functionPointerNameOnly;
				}
			}

			// A leading bracketed attribute is cut off and kept. It is not converted; the second
			// loop only adds a note for it.
			if (TextTools.StartsWith(parameters[x], "["))
			{
				int attributeEnd = Parentheses.FindClosing(parameters[x], 0);
				if (attributeEnd > -1)
				{
					attributes[x] = parameters[x].Substring(0, attributeEnd + 1);
					parameters[x] = parameters[x].Substring(attributeEnd + 1).TrimStart();
				}
			}

			parameters[x] = LineTools.ReplaceWords(parameters[x], "volatile ", "", false, true);

			bool isConst = LineTools.IndexOfWord(parameters[x], "const", 0, true) > -1;
			if (isConst)
			{
				DeclarationHelper.RemoveConst(ref parameters[x]);
			}

			bool isNonConstReference = false;
			// For an rvalue reference, a note is added outside the pre-scan and only the first
			// word is recorded as the type; the parameter is not processed further.
			if (TextTools.IndexOf(parameters[x], "&&") > -1)
			{
				if (!isPreScan)
				{
					Notes.Add(ConversionNote.RValueReference);
				}
				parameterInfos.Add(new ParameterInfo(IdentifierTools.FirstWord(parameters[x], 0), "", "", isReference, hasAmpersand, isString, isTemplateReference, dereferencedExpression, new TemplateInfo(), ""));
				continue;
			}

			int indexOfAmpersand = parameters[x].IndexOf('&');
			hasAmpersand = indexOfAmpersand > -1;
			// An ampersand without const marks the parameter as a reference. Every '&' is removed,
			// and a space is put back where the removal joined two words: "int&x" becomes "intx",
			// and a space inserted at the old ampersand position restores "int x".
			if (hasAmpersand)
			{
				if (!isConst)
				{
					isNonConstReference = true;
					isReference = true;
				}

				parameters[x] = StringHelper.Replace(parameters[x], " & ", " ", false, false, true);
				parameters[x] = StringHelper.Replace(parameters[x], "&", "", false, false, true);
				if (indexOfAmpersand < parameters[x].Length && parameters[x][indexOfAmpersand] != ' ' && parameters[x][indexOfAmpersand - 1] != ' ' && parameters[x][indexOfAmpersand - 1] != '*')
				{
					parameters[x] = parameters[x].Insert(indexOfAmpersand, " ");
				}

				StringHelper.CollapseSpaces(ref parameters[x]);
			}

			string strippedParameter = parameters[x];
			DeclarationHelper.RemoveCallingConventions(ref strippedParameter);
			if (strippedParameter != parameters[x])
			{
				parameters[x] = strippedParameter;
			}

			// In a prototype a parameter with only a type gets a generated name: the first is
			// "UnnamedParameter", the second "UnnamedParameter2". A type ending in '>' counts as
			// type-only even if it contains spaces, and "..." is left alone.
			if (isPrototype)
			{
				string trimmedParameter = parameters[x].TrimStart().TrimEnd('*', '&', ' ');
				if (trimmedParameter.IndexOf(' ') == -1 || TextTools.EndsWith(trimmedParameter, '>'))
				{
					if (trimmedParameter != "...")
					{
						unnamedParameterCount++;
						parameters[x] = parameters[x].TrimEnd() + " UnnamedParameter" + (unnamedParameterCount == 1 ? "" : unnamedParameterCount.ToString());
					}
				}
			}

			// A default value is split off: "int n = 5" keeps "int n" and records "5". A "..."
			// after defaulted parameters records an empty default, so the defaults stay one
			// trailing run, which the second loop relies on when it computes firstDefaultIndex.
			int equalIndex = LineTools.IndexOfCode(parameters[x], "=", 0, false, true);

			bool hasDefaultValue;
			string defaultValue;
			if (equalIndex > -1)
			{
				string parameterDefault = parameters[x].Substring(equalIndex + 1).Trim();
				defaultValues.Add(parameterDefault);
				parameters[x] = parameters[x].Substring(0, equalIndex).Trim();
				hasDefaultValue = true;
				defaultValue = parameterDefault;
			}
			else if (parameters[x] == "..." && defaultValues.Count > 0)
			{
				defaultValues.Add("");
				hasDefaultValue = true;
				defaultValue = "";
			}
			else
			{
				hasDefaultValue = false;
				defaultValue = "";
			}

			// hasVariableArguments is shared through ref, and once it is set the pointer and array
			// handling below is skipped for this parameter.
			if (parameters[x] == "...") // variable arguments cannot be named, so give them a special name
			{
				hasVariableArguments = true;
				parameters[x] = "Object... LegacyParamArray";
			}

			string baseTypeName;
			// For a type-only pointer such as "Foo *", the base type is all the text before the
			// stars; otherwise it is the first word.
			if (TextTools.EndsWith(parameters[x], '*'))
			{
				baseTypeName = parameters[x].TrimEnd('*', '&', ' ');
			}
			else
			{
				baseTypeName = IdentifierTools.FirstWord(parameters[x], 0);
			}

			bool isBasicType = TypeAnalyzer.IsBasicType(baseTypeName);

			if (!hasVariableArguments)
			{
				// For "**", the number of levels is taken from how the name is indexed in the body
				// through IsUsedAsArray, unless the text already has brackets. A note is added
				// when that number differs from the written stars for a basic type that is not a
				// char array.
				int indexOfRepeatedPointer = TextTools.IndexOf(parameters[x], "**");
				if (indexOfRepeatedPointer > -1)
				{
					string indirection = parameters[x].Substring(indexOfRepeatedPointer);

					int indirectionCount = 0;
					if (parameters[x].IndexOf('[') == -1)
					{
						TypeAnalyzer.IsUsedAsArray(IdentifierTools.LastWord(parameters[x], -1), lines, lineIndex, baseTypeName, line, false, out indirectionCount);
					}

					int originalIndirection = StringHelper.CountRun(indirection, '*', 0);
					indirection = TypeAnalyzer.ConvertIndirection(indirection, baseTypeName, indirectionCount);
					parameters[x] = parameters[x].Substring(0, indexOfRepeatedPointer).TrimEnd() + " " + indirection;

					if (originalIndirection != indirectionCount && isBasicType && !TypeAnalyzer.IsCharArrayType(baseTypeName))
					{
						Notes.Add(ConversionNote.NoEquivalentToPointersToValueTypes);
					}
				}

				// An array parameter without a name is given one before its brackets: "int[10]"
				// becomes "int UnnamedParameter[10]".
				if (TextTools.EndsWith(parameters[x], ']'))
				{
					int indexOfLeftBracket = parameters[x].IndexOf('[');
					if (indexOfLeftBracket > -1) // array without a name
					{
						string arrayTypeName = parameters[x].Substring(0, indexOfLeftBracket).TrimEnd();
						if (arrayTypeName.TrimEnd('*', ' ') == IdentifierTools.FirstWord(parameters[x], 0))
						{
							int closeBracket = parameters[x].LastIndexOf(']');
							string arrayPart = parameters[x].Substring(indexOfLeftBracket, 1 + closeBracket - indexOfLeftBracket);
							unnamedParameterCount++;
							parameters[x] = arrayTypeName + " UnnamedParameter" + (unnamedParameterCount == 1 ? "" : unnamedParameterCount.ToString()) + arrayPart;
						}
					}
				}

				if (TextTools.EndsWith(parameters[x], ']'))
				{
					isArray = true;
					string arrayDimensions, bracketPart;
					DeclarationHelper.ExtractArrayBrackets(ref parameters[x], out arrayDimensions, out bracketPart);
					arrayBracketPart = bracketPart;

					parameters[x] = parameters[x].Replace(" *", " * ");
					parameters[x] = parameters[x].Replace(" * *", " **");

					// With char-array conversion on, a pointer form becomes String plus the
					// brackets. A multi-dimension char array gives one dimension to the String:
					// "char names[][10]" becomes "String[]". A single dimension becomes plain
					// String and sets isString.
					if (Options.Strings.ConvertCharArrays && LineTools.IndexOfWord(parameters[x], TypeAnalyzer.CharPointer, 0, true) > -1)
					{
						if (parameters[x].IndexOf('*') > -1)
						{
							parameters[x] = LineTools.ReplaceWords(parameters[x], TypeAnalyzer.CharPointer, "String" + bracketPart, false, true);
						}
						else if (TextTools.IndexOf(bracketPart, "][") > -1)
						{
							int dimensionCount = 1 + StringHelper.CountOccurrences(bracketPart, "][");
							string newBracketPart;
							if (dimensionCount == 2)
							{
								newBracketPart = "[]";
							}
							else
							{
								newBracketPart = "[" + StringHelper.Repeat(dimensionCount - 2, "][") + "]";
							}

							parameters[x] = LineTools.ReplaceWords(parameters[x], TypeAnalyzer.CharPointer, "String" + newBracketPart, false, true);
						}
						else
						{
							parameters[x] = LineTools.ReplaceWords(parameters[x], TypeAnalyzer.CharPointer, "String", false, true);
							isString = true;
						}
						baseTypeName = "String";
					}
					else
					{
						// A parenthesized declarator such as "int (*rows)[4]" loses its outer
						// parentheses. "(*" adds an extra "[]" for the pointer, and the parameter
						// is no longer treated as a reference.
						if (TextTools.EndsWith(parameters[x], ')'))
						{
							int indexOfLastLeftParenthesis = Parentheses.FindOpening(parameters[x], parameters[x].Length - 1);
							if (indexOfLastLeftParenthesis > -1)
							{
								isReference = false;
								if (parameters[x].Contains("(*"))
								{
									bracketPart = "[]" + bracketPart;
								}
								parameters[x] = parameters[x].Replace("(*", "(* ");
								parameters[x] = parameters[x].Replace("(&", "(& ");
								parameters[x] = parameters[x].Remove(parameters[x].Length - 1, 1); // remove last parenthesis
								parameters[x] = parameters[x].Remove(indexOfLastLeftParenthesis, 1);
							}
						}
						else
						{
							// Each '*' beyond the first adds another "[]", and a pointer to a
							// basic type adds a note.
							int pointerCount = StringHelper.CountChar(parameters[x], '*');
							if (pointerCount > 1)
							{
								bracketPart += StringHelper.Repeat(pointerCount - 1, "[]");
							}
							if (pointerCount > 0 && isBasicType)
							{
								Notes.Add(ConversionNote.NoEquivalentToPointersToValueTypes);
							}
						}

						// The brackets go before the name and the stars are removed, so the type
						// reads like an array type: "int a" with "[]" becomes "int[] a".
						string arrayName = IdentifierTools.LastWord(parameters[x], -1);
						if (arrayName.Length == 0)
						{
							parameters[x] += bracketPart;
						}
						else
						{
							parameters[x] = parameters[x].Insert(parameters[x].Length - arrayName.Length, bracketPart + " ");
						}

						parameters[x] = parameters[x].Replace("*", "");
						parameters[x] = parameters[x].Replace("  [", "[");
						parameters[x] = parameters[x].Replace(" [", "[");

						StringHelper.CollapseSpaces(ref parameters[x]);
					}
				}
			}

			// Template arguments lose their '*' and '&': "vector<Foo*>" becomes "vector<Foo>".
			// ConvertSmartPointerParameter may then change the base type and report a dereference
			// expression.
			string templatePart = "";
			int indexOfFirstLeftAngleBracket = parameters[x].IndexOf('<');
			if (indexOfFirstLeftAngleBracket > -1)
			{
				int indexOfLastRightAngleBracket = Parentheses.FindClosing(parameters[x], indexOfFirstLeftAngleBracket);
				if (indexOfLastRightAngleBracket > -1)
				{
					string template = parameters[x].Substring(indexOfFirstLeftAngleBracket, 1 + indexOfLastRightAngleBracket - indexOfFirstLeftAngleBracket);

					templatePart = template;
					templatePart = templatePart.Replace("*", "");
					templatePart = templatePart.Replace("&", "");

					parameters[x] = parameters[x].Replace(template, templatePart);

					DeclarationHelper.ConvertSmartPointerParameter(ref parameters[x], out isTemplateReference, out dereferencedExpression, ref baseTypeName, templatePart);
				}
			}

			string parameterName;
			// A parameter that is only its type gets no name in a prototype, and a generated name
			// everywhere else. The counter is shared with the earlier unnamed cases, so generated
			// names do not repeat.
			if (parameters[x].TrimEnd('*', '&', ' ') == baseTypeName + templatePart)
			{
				if (isPrototype)
				{
					parameterName = "";
				}
				else
				{
					unnamedParameterCount++;
					parameterName = "UnnamedParameter" + (unnamedParameterCount == 1 ? "" : unnamedParameterCount.ToString());
					parameters[x] = parameters[x] + " " + parameterName;
				}
			}
			else
			{
				parameterName = IdentifierTools.LastWord(parameters[x], -1);
			}

			parameterNames[x] = parameterName;
			if (parameterName.Length != 0 || isPrototype)
			{
				if (baseTypeName.Length != 0)
				{
					TypeCategory typeCategory = MemberRegistry.Current.GetTypeCategory(baseTypeName);

					bool isValueType = TypeNames.IsValueType(baseTypeName);

					int indexOfAsterisk = parameters[x].IndexOf('*');
					bool isPointer = indexOfAsterisk > -1 && !Brackets.IsInside(parameters[x], indexOfAsterisk, BracketType.Angle);
					if (isPointer)
					{
						DeclarationHelper.SeparatePointer(ref parameters[x], indexOfAsterisk);
					}

					int assignmentLineIndex;
					// A non-const reference to a non-value, non-pointer type stays a reference
					// only if a later line assigns "name =" or "name="; otherwise the object is
					// passed as it is.
					if (isNonConstReference && isReference && !isValueType && !isPointer && !CodeBlocks.FindLine(lines, new string[] { parameterName + " =", parameterName + "=" }, lineIndex + 1, false, true, out assignmentLineIndex, false))
					{
						isReference = false;
					}

					if (isPointer)
					{
						// A type-only pointer in a prototype is reduced to its type, and a
						// non-const pointer to a value type becomes a reference.
						if (isPrototype && parameterName.Length == 0)
						{
							parameters[x] = parameters[x].TrimEnd('*', ' ');
							if (!isConst && isValueType)
							{
								isReference = true;
							}
						}
						else
						{
							string parameterBeforePointerRemoval = parameters[x];
							// For a named pointer, the checks run in order. A char pointer may
							// become String. A pointer indexed in the body becomes an array.
							// Pointer arithmetic restores the original text and adds a note. A
							// non-const value-type pointer used by the body becomes a reference.
							if (PointerConverter.RemovePointer(ref parameters[x], parameterName))
							{
								if (Options.Strings.ConvertCharPointers && LineTools.IndexOfWord(parameters[x], TypeAnalyzer.CharPointer, 0, true) > -1)
								{
									parameters[x] = LineTools.ReplaceWords(parameters[x], TypeAnalyzer.CharPointer, "String", false, true);
									isString = true;
								}

								int arrayUsage;
								if (!isString && parameters[x].IndexOf('[') == -1 && TypeAnalyzer.IsUsedAsArray(parameterName, lines, lineIndex, baseTypeName, "", false, out arrayUsage))
								{
									isPointer = false;
									isArray = true;

									string lastWord = IdentifierTools.LastWord(parameters[x], -1);
									// "[] " is inserted just before the space that precedes the
									// name: "int p" becomes "int[]  p", and the space collapse
									// leaves "int[] p".
									parameters[x] = parameters[x].Insert(parameters[x].Length - lastWord.Length - 1, "[] ");

									parameters[x] = parameters[x].Replace("  [", "[");
									parameters[x] = parameters[x].Replace(" [", "[");

									arrayBracketPart = "[]";

									StringHelper.CollapseSpaces(ref parameters[x]);
								}
								else if (TypeAnalyzer.HasPointerArithmetic(parameterName, lines, lineIndex + 1, false))
								{
									isPointer = false;
									isString = false;
									parameters[x] = parameterBeforePointerRemoval;
									Notes.Add(ConversionNote.PointerArithmeticDetectedOnParameter);
								}
								// A pointer the body never uses (only stored by the member
								// initializers) is passed by value.
								else if (!isConst && isValueType && CodeBlocks.BodyUses(lines, lineIndex, parameterName))
								{
									isReference = true;
								}
							}
						}
					}

					// Outside the pre-scan and for non-array parameters, the default value has its
					// type names converted and is adjusted to the parameter's type before being
					// stored back.
					if (hasDefaultValue && !isPreScan && arrayBracketPart.Length == 0)
					{
						string processedDefault = defaultValues[defaultValues.Count - 1];
						if (context != null)
						{
							TypeNameConversion.Convert(ref processedDefault, false, context.NamespaceName, "");
						}

						DefaultValueAdjuster adjuster = new DefaultValueAdjuster(baseTypeName, templatePart, arrayBracketPart, isPointer);
						adjuster.Adjust(ref processedDefault, false);

						defaultValues[defaultValues.Count - 1] = processedDefault;
					}

					if (!isPrototype && !isPreScan)
					{
						// Lambda parameters are registered at the lambda's block depth and others
						// at depth 0. If the registry renames the local, the new name replaces the
						// old one in the text and in the recorded names.
						VariableEntry variableEntry = MemberRegistry.Current.AddLocal(parameterName, baseTypeName, isLambda ? blockDepth : 0, isPointer, hasAmpersand, typeCategory, isString, templatePart, isArray ? arrayBracketPart : "", false, false);
						if (variableEntry != null && variableEntry.RenamedName.Length > 0)
						{
							parameters[x] = LineTools.ReplaceWords(parameters[x], parameterName, variableEntry.RenamedName, false, true);
							parameterName = variableEntry.RenamedName;
							parameterNames[x] = parameterName;
						}
					}
				}
			}

			if (Options.Python.UseTypeHints)
			{
				// An ampersand parameter is hinted as the reference wrapper class, with its base
				// type and brackets as the wrapper's argument.
				if (hasAmpersand)
				{
					typeHints[x] = ": " + clsCommonUtility.CheckForNullableType(HelperClassesCPlusToPython.RefObjectClassName, "<" + baseTypeName + arrayBracketPart + ">", "", context, false);
				}
				else
				{
					typeHints[x] = ": " + clsCommonUtility.CheckForNullableType(baseTypeName, templatePart, arrayBracketPart, context, false);
				}
			}

			TemplateInfo templateInfo = new TemplateInfo(baseTypeName, templatePart);
			parameterInfos.Add(new ParameterInfo(baseTypeName, templatePart, arrayBracketPart, isReference, hasAmpersand, isString, isTemplateReference, dereferencedExpression, templateInfo, defaultValue));
		}

		// Defaults belong to the last parameters: with three parameters and one default,
		// firstDefaultIndex is 2, so only the third gets "=value". With hints off, "int a, int b =
		// 5" gives "a, b=5".
		int firstDefaultIndex = parameters.Length - defaultValues.Count;
		string parameterList = "";
		for (int x = 0; x < parameters.Length; x++)
		{
			if (x > 0)
			{
				parameterList += ", ";
			}

			// For a reference parameter, the type text is saved in its ParameterInfo and the name
			// is added to refParameterNames. The wrapped text written into parameters[x] is not
			// part of the returned list, which uses only names, hints and defaults.
			if (parameterInfos[x].IsReference && parameterNames[x].Length > 0 && TextTools.EndsWithText(parameters[x], parameterNames[x]))
			{
				parameterInfos[x].SetTypeText(parameters[x].Substring(0, parameters[x].Length - parameterNames[x].Length).Trim());
				parameters[x] = HelperClassesCPlusToPython.RefObjectClassName + "<" + parameterInfos[x].TypeText + "> " + parameterNames[x];

				if (refParameterNames != null)
				{
					refParameterNames.Add(parameterNames[x]);
				}
			}

			if (attributes[x] != null && attributes[x].Length > 0 && !isPreScan)
			{
				Notes.Add(ConversionNote.AttributesNotConverted);
			}

			if (hasVariableArguments && x == parameters.Length - 1)
			{
				// The variable-arguments parameter is written with a leading "*", as in
				// "*LegacyParamArray".
				parameterList = parameterList + "*" + parameterNames[x];
			}
			else
			{
				parameterList += parameterNames[x];
			}

			if (Options.Python.UseTypeHints)
			{
				parameterList += typeHints[x];
			}

			// The starred parameter takes no default, even after defaulted ones.
			if (x >= firstDefaultIndex && x - firstDefaultIndex < defaultValues.Count && !(hasVariableArguments && x == parameters.Length - 1))
			{
				parameterList = parameterList + "=" + defaultValues[x - firstDefaultIndex];
			}
		}

		return parameterList;
	}

	/// <summary>
	/// Rewrites a header line as "indent + name + (python parameters)". Calling conventions,
	/// modifiers and any initializer call are removed, and the parameter list is converted. A
	/// constructor initializer list is split off into statements inserted after the opening brace.
	/// The return type is read from the text before the name. In the pre-scan the method is
	/// registered; for a function pointer, a class with an invoke method is emitted and the method
	/// returns with returnType still null. Otherwise returnType holds the return type name, its
	/// template arguments and its array suffix.
	/// </summary>
	public static void ConvertMethodHeader(ref string line, ConversionPasses.ConversionState context, List<string> lines, ref int lineIndex, StringBuilder output, string methodName, out bool hasVariableArguments, string className, List<BaseClass> baseClasses, bool isPrototype, bool isGlobalFunction, string ownerName, out bool returnsPointer, bool skipReturnType, List<string> refParameterNames, bool isPreScan, LineType declarationKind, string accessModifier, bool isClassMember, out MethodSignature returnType, string declarationSuffix)
	{
		hasVariableArguments = false;
		returnsPointer = false;
		returnType = null;

		// The list is shared with the caller, so names from a previous header are cleared
		// before this header adds its own.
		if (refParameterNames != null)
		{
			refParameterNames.Clear();
		}

		bool returnsReference = false;
		// The header as written: its modifiers (static, virtual) are removed below.
		string headerAsWritten = line;

		DeclarationHelper.RemoveCallingConventions(ref line);

		bool isOverride;
		DeclarationHelper.RemoveMethodModifiers(ref line, methodName, isPrototype, isPreScan, out isOverride);

		// Constructor arguments written after the header are removed up to their closing
		// parenthesis.
		int initializerCallIndex = TypeAnalyzer.GetInitializerCallIndex(line);

		if (initializerCallIndex > -1)
		{
			// remove any constructor arguments
			int indexOfLeftParenthesis = line.IndexOf('(', initializerCallIndex);
			int indexOfRightParenthesis = Parentheses.FindClosing(line, indexOfLeftParenthesis);
			if (indexOfRightParenthesis > -1)
			{
				line = line.Remove(initializerCallIndex, indexOfRightParenthesis - initializerCallIndex + 1);
				line = line.TrimEnd();
			}
		}

		int parameterListIndex;
		string parameterText = "";

		// For the call operator, the first parenthesis pair belongs to the operator name, so the
		// parameter list is found from the last ')'.
		if (TextTools.IndexOf(TextTools.RemoveSpaces(line), Keywords.Operator + "()") > -1) // the call operator, so use the last parenthesis
		{
			int indexOfRightParenthesis = line.LastIndexOf(')');
			if (indexOfRightParenthesis > -1)
			{
				parameterListIndex = Parentheses.FindOpening(line, indexOfRightParenthesis);
				parameterText = Parentheses.Inner(line, parameterListIndex);
			}
			else
			{
				parameterListIndex = -1;
			}
		}
		else
		{
			parameterListIndex = line.IndexOf('(');
			if (parameterListIndex > -1)
			{
				parameterText = Parentheses.Inner(line, parameterListIndex);

				// If RemoveReturnParentheses changes the line, the parameter list is found again,
				// since its position moved.
				if (DeclarationHelper.RemoveReturnParentheses(ref line, parameterListIndex))
				{
					parameterListIndex = line.IndexOf('(');
				}
			}
		}

		string[] parameterParts = null;
		List<ParameterInfo> parameterInfos = null;
		string parameters;
		// "(void)" declares no parameters, as "()" does.
		if (parameterText.Length > 0 && parameterText.Trim() != Keywords.EmptyParameterList)
		{
			string originalParameterText = parameterText;
			string convertedParameters;

			// A trailing "..." is given a comma, so it splits off as its own parameter: "int n
			// ..." becomes "int n, ...".
			if (TextTools.EndsWithText(parameterText.TrimEnd(), "...") && parameterText.Trim() != "...")
			{
				int indexOfEllipsis = parameterText.LastIndexOf("...", System.StringComparison.Ordinal);
				if (LineTools.PreviousNonSpaceChar(parameterText, indexOfEllipsis - 1) != ',')
				{
					parameterText = parameterText.Insert(indexOfEllipsis, ",");
				}
			}

			// Template arguments stay together: "map<string, int>& m" is one parameter; a shift or
			// comparison in a default value ("int mask = 1 << 3") leaves '<' and '>' unpaired, and
			// the text is then split at every outer comma.
			parameterParts = LineTools.SplitOutsideBrackets(parameterText, ',', true);
			if (System.Array.Exists(parameterParts, part => part.Split('<').Length != part.Split('>').Length))
			{
				parameterParts = LineTools.SplitOutsideBrackets(parameterText, ',', false);
			}

			parameterInfos = new List<ParameterInfo>();

			// Without a context, no ref-parameter names are collected.
			if (context == null)
			{
				convertedParameters = ConvertParameterList(line, null, lines, lineIndex, output, parameterParts, parameterInfos, methodName, isPreScan, isPrototype, ref hasVariableArguments, false, -1, null);
			}
			else
			{
				convertedParameters = ConvertParameterList(line, context, lines, lineIndex, output, parameterParts, parameterInfos, methodName, isPreScan, isPrototype, ref hasVariableArguments, false, -1, refParameterNames);
			}

			// The converted list replaces the original parameter text inside the parentheses; an
			// empty result leaves "()".
			if (convertedParameters.Length > 0)
			{
				line = LineTools.ReplaceAt(line, parameterListIndex + 1, originalParameterText.Length, convertedParameters);
			}
			else
			{
				line = line.Remove(parameterListIndex + 1, originalParameterText.Length);
			}

			parameters = "(" + convertedParameters + ")";
		}
		else
		{
			parameters = "()";
		}

		if (parameterListIndex > -1)
		{
			DeclarationHelper.FindParameterList(ref line, ref parameterListIndex);

			int closingIndex = -1;
			// The closing position is found from the character FindParameterList settled on, which
			// may be '(' or '['.
			if (line[parameterListIndex] == '(')
			{
				closingIndex = Parentheses.FindClosing(line, parameterListIndex);
			}
			else if (line[parameterListIndex] == '[')
			{
				closingIndex = Parentheses.FindClosing(line, parameterListIndex);
			}

			int colonIndex;
			if (closingIndex > -1)
			{
				colonIndex = LineTools.IndexOfCode(line, ":", closingIndex, false, true);
				// A ':' directly followed by another ':' is a scope operator, not the start of an
				// initializer list.
				if (colonIndex > -1 && line.Length > colonIndex + 1 && line[colonIndex + 1] == ':')
				{
					colonIndex = -1;
				}
			}
			else
			{
				colonIndex = -1;
			}

			if (colonIndex > -1 && declarationKind != LineType.MethodHeaderDeclaration)
			{
				int openingBraceLine;
				CodeBlocks.FindLine(lines, "{", lineIndex + 1, true, false, out openingBraceLine, "", false);

				int endIfLine;
				// When an #endif lies between the header and its opening brace, the brace is moved
				// into the conditional block. The original line is marked "ignore" and a copy goes
				// just before the #endif. Walking back, each #elif or #else at the same nesting
				// level gets its own copy, and if no #else exists one is added holding a copy, so
				// a brace exists whichever branch is kept. lineIndex moves down for each insertion
				// at or above it, and the brace line is looked up again afterwards.
				if (openingBraceLine > lineIndex + 1 && Tokens.FindLine(lines, "#endif", lineIndex + 1, openingBraceLine - lineIndex, true, false, out endIfLine))
				{
					string braceLine = lines[openingBraceLine];
					lines[openingBraceLine] = "ignore";
					lines.Insert(endIfLine, braceLine);

					int innerLevels = 0;
					bool hasElseBranch = false;
					for (int x = endIfLine - 1; x >= 0; x--)
					{
						if (LineTools.HasAt(lines[x], 0, "#endif", true, true, true))
						{
							innerLevels++;
						}
						else if (LineTools.HasAt(lines[x], 0, "#elif", true, true, true) && innerLevels == 0)
						{
							lines.Insert(x, braceLine);
							endIfLine++;
							if (lineIndex >= x)
							{
								lineIndex = lineIndex + 1;
							}
						}
						else if (LineTools.HasAt(lines[x], 0, "#else", true, true, true) && innerLevels == 0)
						{
							hasElseBranch = true;
							lines.Insert(x, braceLine);
							endIfLine++;
							if (lineIndex >= x)
							{
								lineIndex = lineIndex + 1;
							}
						}
						else if (LineTools.HasAt(lines[x], 0, "#if", true, true, true))
						{
							if (innerLevels == 0)
							{
								if (hasElseBranch)
								{
									break;
								}
								lines.Insert(endIfLine, "#else");
								lines.Insert(endIfLine, braceLine);
								hasElseBranch = true;
								break;
							}
							innerLevels--;
						}
					}

					CodeBlocks.FindLine(lines, "{", lineIndex + 1, true, false, out openingBraceLine, "", false);
				}

				string constructorInitializer = line.Substring(colonIndex + 1);
				line = line.Substring(0, colonIndex);

				// Statements from the initializer list are indented one unit deeper than the
				// current indent.
				string insertedLinePrefix = LineTools.CurrentIndent + OutputFormat.IndentUnit;

				string[] initializerParts = LineTools.SplitOutsideBrackets(constructorInitializer, ',', false);

				int baseConstructorCallCount = 0;
				int baseConstructorIndex = -1;
				bool[] isBaseConstructorCall = new bool[initializerParts.Length];
				int delegatingConstructorIndex = -1;
				if (className.Length > 0 || baseClasses != null && baseClasses.Count > 0)
				{
					// A part calling the class's own name is a delegating constructor and is
					// written as "this(...)". A part calling a qualified name or a listed base
					// class is a base constructor call and is written with Keywords.Base.
					for (int x = 0; x < initializerParts.Length; x++)
					{
						int leftParen = initializerParts[x].IndexOf('(');
						if (leftParen > -1)
						{
							string calledName = initializerParts[x].Substring(0, leftParen).Trim();
							if (calledName == className)
							{
								delegatingConstructorIndex = x;
							}
							else if (baseClasses != null)
							{
								if (calledName.Contains("::"))
								{
									baseConstructorCallCount++;
									isBaseConstructorCall[x] = true;
									baseConstructorIndex = x;
								}
								else
								{
									foreach (BaseClass baseClass in baseClasses)
									{
										if (calledName == baseClass.Name || calledName == baseClass.QualifiedName || calledName == baseClass.NameWithTemplate)
										{
											baseConstructorCallCount++;
											isBaseConstructorCall[x] = true;
											baseConstructorIndex = x;
											break;
										}
									}
								}

								// With more than one base constructor call, none of them is
								// emitted as the base call. All are still flagged and skipped as
								// member initializers, and the note is added once.
								if (baseConstructorCallCount > 1 && !isPreScan)
								{
									if (baseConstructorCallCount == 2)
										Notes.Add(ConversionNote.ConstructorHasCallsToMultipleBaseClassConstructors);

									baseConstructorIndex = -1;
								}
							}
						}
					}
				}

				int insertedLineCount = 0;
				for (int x = 0; x < initializerParts.Length; x++)
				{
					int leftParen = initializerParts[x].IndexOf('(');
					// A member may be initialized with braces: "x{3}", "v{1, 2}".
					int leftBrace = initializerParts[x].IndexOf('{');
					// With a brace before any parenthesis, the brace marks the end of the member
					// name: "x{3}" gives the name x.
					bool isBracedMember = leftBrace > -1 && (leftParen == -1 || leftBrace < leftParen);
					if (isBracedMember)
					{
						leftParen = leftBrace;
					}
					if (leftParen > -1)
					{
						if (delegatingConstructorIndex == x)
						{
							int leftParenthesis = initializerParts[x].IndexOf('(');
							string constructorArguments;
							if (leftParenthesis > -1)
							{
								constructorArguments = initializerParts[x].Substring(leftParenthesis).Trim();
							}
							else
							{
								constructorArguments = initializerParts[x].Trim();
							}

							lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + "this" + constructorArguments + ";");
							insertedLineCount++;
						}
						else if (baseConstructorIndex == x)
						{
							int leftParenthesis = initializerParts[x].IndexOf('(');
							string constructorArguments;
							if (leftParenthesis > -1)
							{
								constructorArguments = initializerParts[x].Substring(leftParenthesis).Trim();
							}
							else
							{
								constructorArguments = initializerParts[x].Trim();
							}

							lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + Keywords.Base + constructorArguments + ";");
							insertedLineCount++;
						}
						else if (!isBaseConstructorCall[x])
						{
							string memberName = initializerParts[x].Substring(0, leftParen).Trim();
							string memberValue = Parentheses.Inner(initializerParts[x], leftParen).Trim();
							if (isBracedMember)
							{
								memberValue = "{" + memberValue + "}";
							}
							bool hasBraces = TextTools.StartsWith(memberValue, "{");
							string[] memberValueParts;
							string memberClassName, memberTemplateArguments, memberArrayType;

							if (hasBraces)
							{
								string insideBraces = Parentheses.Inner(memberValue, 0).Trim();
								if (insideBraces.Length > 0)
								{
									memberValueParts = LineTools.SplitOutsideBrackets(insideBraces, ',', false);
								}
								else
								{
									memberValueParts = new string[0];
								}
							}
							else if (memberValue.Length == 0)
							{
								memberValueParts = new string[0];
							}
							else
							{
								memberValueParts = LineTools.SplitOutsideBrackets(memberValue, ',', false);
							}

							MemberRegistry.Current.GetMemberType(memberName, out memberClassName, out memberTemplateArguments, out memberArrayType);

							// A brace list on an array-typed member becomes one assignment per
							// element: "arr{1, 2}" gives "arr[0] = 1;" and "arr[1] = 2;".
							if (hasBraces && memberArrayType.Length > 0)
							{
								for (int n = 0; n < memberValueParts.Length; n++)
								{
									lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + "[" + n.ToString() + "] = " + memberValueParts[n] + ";");
									insertedLineCount++;
								}
							}
							else
							{
								if (!isGlobalFunction)
								{
									memberName = "this." + memberName;
								}

								// One outer brace pair around the whole value is dropped.
								if (memberValue.Length > 0 && memberValue[0] == '{' && Parentheses.FindClosing(memberValue, 0) == memberValue.Length - 1)
								{
									memberValue = memberValue.Substring(1, memberValue.Length - 2);
								}

								// A list, dict or set member is built like a local of its type:
								// cells(n, 0) becomes [0] * n.
								string containerValue = TypeAnalyzer.ConvertMemberContainerInitializer(memberName, memberClassName, memberTemplateArguments, hasBraces ? "{" + memberValue + "}" : "(" + memberValue + ")");
								if (containerValue != null)
								{
									lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + " = " + containerValue + ";");
									insertedLineCount++;
									continue;
								}

								// A single value is assigned directly, except for a member of a
								// class type, which gets a construction: "pos(3)" with member
								// class Point gives "this.pos = new Point(3);".
								if (memberValueParts.Length == 1 && memberValue.Length > 0)
								{
									if (MemberRegistry.Current.IsPrimitiveMember(memberName))
									{
										lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + " = " + memberValue + ";");
									}
									else if (MemberRegistry.Current.IsPointerMember(memberName))
									{
										lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + " = " + memberValue + ";");
									}
									else if (memberClassName.Length > 0 && MemberRegistry.Current.IsClassType(memberClassName))
									{
										lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + " = " + "new " + memberClassName + memberTemplateArguments + "(" + memberValue + ");");
									}
									else
									{
										lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + " = " + memberValue + ";");
									}
								}
								else if (memberClassName.Length > 0)
								{
									lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + " = " + "new " + memberClassName + memberTemplateArguments + "(" + memberValue + ");");
								}
								else
								{
									lines.Insert(openingBraceLine + 1 + insertedLineCount, insertedLinePrefix + memberName + " = " + "new <type missing>(" + memberValue + ");");
								}
								// Each insertion goes one line further down, so the statements
								// keep their source order.
								insertedLineCount++;
							}
						}
					}
				}
			}
		}

		string returnTypeName = "";
		string returnTemplateArguments = "";
		string returnArraySuffix = "";
		bool returnsString = false;

		if (methodName.Length > 0 && !skipReturnType)
		{
			int nameIndex;
			if (parameterListIndex > -1)
			{
				// The method name is searched for as a word before the parameter list. If it is
				// not found there, the method name is searched for anywhere in the code, and the
				// start of the word containing it is used.
				nameIndex = TextTools.LastIndexOfWord(line, methodName, parameterListIndex);
			}
			else
			{
				nameIndex = TextTools.LastIndexOfWord(line, methodName, line.Length - 1);
			}
			if (nameIndex == -1)
			{
				// find the preceding space
				nameIndex = LineTools.IndexOfCode(line, methodName, 0, false, true);
				if (nameIndex > -1)
				{
					int spaceIndex = line.LastIndexOf(' ', nameIndex);
					if (spaceIndex > -1)
					{
						nameIndex = spaceIndex + 1;
					}
				}
			}

			if (nameIndex > -1 && line.Length > nameIndex - 1)
			{
				char charBeforeName = LineTools.PreviousNonSpaceChar(line, nameIndex - 1);
				if (charBeforeName == '*') // the method returns a pointer
				{
					// Stars are counted back from the name: "Foo **make()" gives pointerCount 2
					// and return type Foo. The stars are removed, and GetArraySuffix(2) supplies
					// the array suffix. A single pointer becomes an array only when ReturnsArray
					// says so and the type is not char.
					int pointerCount = 1;
					int pointerIndex = line.LastIndexOf('*', nameIndex);
					for (; LineTools.PreviousNonSpaceChar(line, pointerIndex - 1) == '*'; pointerIndex = line.LastIndexOf('*', pointerIndex - 1))
					{
						pointerCount++;
					}
					returnTypeName = Tokens.GetTypeBefore(line, pointerIndex, TokenOptions.None).Trim();
					if (returnTypeName.Length > 0)
					{
						line = line.Remove(pointerIndex, pointerCount);

						StringHelper.RemoveSpaceAt(ref line, pointerIndex);

						StringHelper.CollapseSpaces(ref line);

						returnsPointer = true;
						bool isBasicType = TypeAnalyzer.IsBasicType(returnTypeName);
						bool isCharType = TypeAnalyzer.IsCharType(returnTypeName);

						if (pointerCount == 1)
						{
							if (!isCharType && TypeAnalyzer.ReturnsArray(lines, lineIndex))
							{
								returnArraySuffix = "[]";
								int spaceIndex = line.IndexOf(' ', pointerIndex - 2);
								line = line.Insert(spaceIndex, returnArraySuffix);
							}
						}
						else if (pointerCount > 1)
						{
							returnArraySuffix = TypeAnalyzer.GetArraySuffix(pointerCount);

							int insertIndex = line.IndexOf(' ', pointerIndex - 2);
							line = line.Insert(insertIndex, returnArraySuffix);
						}

						// A char pointer return becomes String, while a single pointer to another
						// basic type adds a note.
						if (isCharType)
						{
							line = LineTools.ReplaceWords(line, TypeAnalyzer.CharPointer, "String", false, true);
							returnsString = true;
						}
						else if (isBasicType && pointerCount == 1)
						{
							Notes.Add(ConversionNote.MethodReturningPointerToValueType);
						}
					}
				}
				else if (charBeforeName == '&') // the method returns a reference
				{
					// A reference return loses its '&' and is otherwise treated as its base type.
					int indexOfAmpersand = line.LastIndexOf('&', nameIndex);
					returnTypeName = Tokens.GetTypeBefore(line, indexOfAmpersand, TokenOptions.None).Trim();

					line = line.Remove(indexOfAmpersand, 1);

					StringHelper.RemoveSpaceAt(ref line, indexOfAmpersand);

					StringHelper.CollapseSpaces(ref line);

					returnsReference = true;
				}
				else
				{
					returnTypeName = Tokens.GetTypeBefore(line, nameIndex, TokenOptions.None).Trim();
				}

				// A template return type is split into name and arguments, and '*' is removed from
				// the arguments in the line too: "map<int, Foo*>" gives "map" and "<int, Foo>".
				if (TextTools.EndsWith(returnTypeName, '>'))
				{
					int leftAngleBracket = Parentheses.FindOpening(returnTypeName, returnTypeName.Length - 1);
					if (leftAngleBracket > -1)
					{
						returnTemplateArguments = returnTypeName.Substring(leftAngleBracket);
						if (returnTemplateArguments.IndexOf('*') > -1)
						{
							string originalTemplateArguments = returnTemplateArguments;
							returnTemplateArguments = returnTemplateArguments.Replace("*", "");

							StringHelper.CollapseSpaces(ref returnTemplateArguments);

							line = line.Replace(originalTemplateArguments, returnTemplateArguments);
						}

						returnTypeName = returnTypeName.Substring(0, leftAngleBracket).TrimEnd();
					}
				}
				else if (returnTypeName.IndexOf('>') > -1)
				{
					string originalReturnTypeName = returnTypeName;
					returnTypeName = returnTypeName.Replace("*", "");
					line = line.Replace(originalReturnTypeName, returnTypeName);
				}
				else if (returnTypeName == "auto")
				{
					// An auto return type is replaced by the type found in the body, with its
					// template arguments and pointer suffix; if none is found, a note is added.
					string baseType, templateArguments, pointerType;
					TypeAnalyzer.GetAutoReturnType(lines, lineIndex, out baseType, out templateArguments, out pointerType);
					if (baseType.Length > 0)
					{
						line = LineTools.ReplaceWords(line, "auto", baseType + templateArguments + pointerType, false, true);
						returnTypeName = baseType;
						returnTemplateArguments = templateArguments;
						returnArraySuffix = pointerType;
					}
					else
					{
						Notes.Add(ConversionNote.AutoFunctionTypeNotDetermined);
					}
				}
			}
		}

		// Everything except the indent, the name and the converted parameters is dropped here: "
		// static int add(int a, int b)" becomes "    add(a, b)" with hints off.
		line = LineTools.GetIndent(line) + methodName + parameters;

		if (returnTypeName == "void")
		{
			returnTypeName = "";
		}

		if (methodName.Length > 0)
		{
			if (isPreScan)
			{
				int parameterCount = parameterParts == null ? 0 : parameterParts.Length;
				// A method is registered only when every split parameter produced an info. The
				// required count is the number of parameters before the first default. virtual and
				// static are read from the header as written, because the modifiers have been
				// removed from the line by now.
				if (parameterInfos == null || parameterCount == parameterInfos.Count)
				{
					int requiredParameterCount = 0;
					if (parameterInfos != null)
					{
						for (int x = 0; x < parameterInfos.Count; x++)
						{
							if (parameterInfos[x].HasDefaultValue)
							{
								break;
							}
							requiredParameterCount++;
						}
					}

					bool isDeclspecProperty = declarationKind == LineType.DeclspecProperty;
					bool hasReturnVariable = returnTypeName.Length > 0 && !isDeclspecProperty;
					TypeCategory returnCategory;
					if (returnTypeName.Length > 0)
					{
						returnCategory = MemberRegistry.Current.GetTypeCategory(returnTypeName);
					}
					else
					{
						returnCategory = TypeCategory.None;
					}

					bool isVirtual = LineTools.IndexOfWord(headerAsWritten, Keywords.Virtual, 0, true) > -1;
					bool isStatic = LineTools.IndexOfWord(headerAsWritten, Keywords.Static, 0, true) > -1;
					MemberRegistry.Current.AddMethod(methodName, className, isStatic, methodName == className, isGlobalFunction, requiredParameterCount, parameterCount, parameterInfos, hasVariableArguments, returnTypeName, returnTemplateArguments + returnArraySuffix, declarationSuffix, isVirtual, false, false, false, returnCategory, false, false, null, "", false, false, false);
				}
			}
		}

		if (!isPreScan && declarationKind == LineType.FunctionPointer && output != null)
		{
			// Pending notes are written before the emitted class. The name is replaced by
			// "invoke", and each distinct signature is emitted once, when a context is given.
			Notes.Write(output);

			line = LineTools.ReplaceWords(line, methodName, "invoke", false, true);

			string delegateSignature = methodName + line.TrimStart().TrimEnd(';');

			if (context != null)
			{
				if (FunctionPointerClasses.Current.Count == 0 || !FunctionPointerClasses.Current.Contains(delegateSignature))
				{
					FunctionPointerClasses.Current.Add(delegateSignature);

					string delegateClassName = FunctionPointerClasses.Current.CurrentClassName;
					string innerType;
					if (delegateClassName.Length > 0)
					{
						innerType = delegateClassName + "." + methodName;
					}
					else
					{
						innerType = methodName;
					}

					MemberRegistry.Current.AddType(methodName, innerType, TypeCategory.FunctionPointerType, null);

					// "self" is put first in the method's parameters: for "cbDelegate" with "(a)",
					// the class is "class cbDelegate:" holding "def invoke(self, a):" and "pass".
					// Class members go to the deferred lines; others are appended to the output at
					// the line's indent.
					string functionPointerBody = line.TrimStart().TrimEnd(';');

					int leftParenthesis = functionPointerBody.IndexOf('(');
					if (leftParenthesis > -1)
					{
						int rightParenthesis = Parentheses.FindClosing(functionPointerBody, leftParenthesis);
						if (rightParenthesis > -1)
						{
							string arguments = Parentheses.Inner(functionPointerBody, leftParenthesis, rightParenthesis).Trim();

							string newArguments;
							if (arguments.Length == 0)
							{
								newArguments = "self";
							}
							else
							{
								newArguments = "self, " + arguments;
							}

							functionPointerBody = LineTools.ReplaceAt(functionPointerBody, leftParenthesis + 1, rightParenthesis - leftParenthesis - 1, newArguments);
						}
					}

					if (isClassMember)
					{
						context.DeferredLines.Add("");
						context.DeferredLines.Add("class " + methodName + ":");
						context.DeferredLines.Add(OutputFormat.IndentUnit + "def " + functionPointerBody + ":");
						context.DeferredLines.Add(OutputFormat.IndentUnit + OutputFormat.IndentUnit + "pass");
					}
					else
					{
						string leadingWhitespace = LineTools.GetIndent(line);
						output.Append("\r\n" + leadingWhitespace + "class " + methodName + ":");
						output.Append("\r\n" + leadingWhitespace + OutputFormat.IndentUnit + "def " + functionPointerBody + ":");
						output.Append("\r\n" + leadingWhitespace + OutputFormat.IndentUnit + OutputFormat.IndentUnit + "pass");
						output.Append("\r\n");
					}
				}
			}
			return;
		}

		returnType = new MethodSignature(returnTypeName, returnTemplateArguments, returnArraySuffix);
	}

	/// <summary>
	/// Renames "operator[]" (with or without a leading '&amp;') to get. With addSetter, a set
	/// method taking the indexer parameters plus a value of the return type is inserted after the
	/// getter's closing brace. Its body is built from the getter's first return statement at the
	/// outer level: "expr = value;" when the indexed member has a pointer type, "member.set(key,
	/// value);" for a vector, and a task comment otherwise. The indexer parameters are read from
	/// App.CurrentLine.
	/// </summary>
	public static void ConvertIndexer(ref string line, bool addSetter, List<string> lines, int lineIndex, MethodSignature returnType)
	{
		line = line.Replace("& " + Keywords.Operator, "&" + Keywords.Operator);

		line = line.Replace(Keywords.Operator + " [", Keywords.Operator + "[");
		line = line.Replace(Keywords.Operator + "[ ", Keywords.Operator + "[");
		string getMethodName = "get";
		line = StringHelper.Replace(line, "&" + Keywords.Operator + "[]", getMethodName, false, false, true);
		line = StringHelper.Replace(line, Keywords.Operator + "[]", getMethodName, false, false, true);

		if (addSetter)
		{
			BlockTracker blockTracker = new BlockTracker();
			string returnedExpression = "";
			for (int i = lineIndex + 1; i < lines.Count; i++)
			{
				string bodyLine = lines[i];

				if (!LineTools.HasAt(bodyLine, 0, Comments.Marker, true, true, true))
				{
					string comment;
					Comments.Split(ref bodyLine, out comment);
					bool isBlockLine;
					// Lines that open or close blocks only update the depth; the scan stops when
					// the getter's own block closes at depth 0.
					if (blockTracker.Track(bodyLine.Trim(), out isBlockLine))
					{
						if (CodeBlocks.IsBlockEnd(bodyLine.Trim()) && blockTracker.Depth == 0)
						{
							break;
						}

						continue;
					}

					if (LineTools.HasAt(lines[i], 0, Keywords.Return, true, false, true))
					{
						returnedExpression = lines[i].TrimStart().Substring(Keywords.Return.Length).Trim().TrimEnd(';', ' ');
						break;
					}
				}
			}

			if (line.IndexOf('(') > -1)
			{
				int firstParenthesis = App.CurrentLine.IndexOf('(');
				string indexerParameters = Parentheses.Inner(App.CurrentLine, firstParenthesis).Trim();
				string setterParameters = "(" + indexerParameters + ", " + returnType.TypeName + returnType.TemplateArguments + returnType.ArraySuffix + " value)";
				string leadingWhitespace = LineTools.GetIndent(line);
				int blockEnd = BraceTools.FindClosingBrace(lines, lineIndex);

				if (blockEnd > -1)
				{
					string setMethodName = "set";
					lines.Insert(blockEnd + 1, leadingWhitespace + "void " + setMethodName + setterParameters);
					lines.Insert(blockEnd + 2, leadingWhitespace + "{");

					bool isSetterWritten = false;
					// Only a return of the form "member[...]" is used; the member's type decides
					// the setter body.
					if (returnedExpression.Length > 0 && TextTools.EndsWith(returnedExpression, ']'))
					{
						int indexOfLeftBracket = Parentheses.FindOpening(returnedExpression, returnedExpression.Length - 1);
						if (indexOfLeftBracket > -1)
						{
							string member = returnedExpression.Substring(0, indexOfLeftBracket).TrimEnd();
							string memberType, memberTemplateArguments, memberPointerType;
							if (TypeNames.TryParse(member, out memberType, out memberTemplateArguments, out memberPointerType, false, false))
							{
								if (memberPointerType.Length > 0)
								{
									isSetterWritten = true;
									lines.Insert(blockEnd + 3, leadingWhitespace + OutputFormat.IndentUnit + returnedExpression + " = value;");
								}
								else if (memberType == "vector")
								{
									isSetterWritten = true;
									// The key is the last word of the indexer parameters, which is
									// the parameter name: "(int i)" gives i.
									string key = IdentifierTools.LastWord(indexerParameters, -1);
									lines.Insert(blockEnd + 3, leadingWhitespace + OutputFormat.IndentUnit + member + ".set(" + key + ", value);");
								}
							}
						}
					}

					if (!isSetterWritten)
					{
						lines.Insert(blockEnd + 3, Comments.Marker + " " + Options.Comments.TaskPrefix + App.ProductName + " cannot determine the 'set' logic for this indexer:");
					}

					lines.Insert(blockEnd + 4, leadingWhitespace + "}");
				}
			}
		}
	}

	public static void ConvertDynamicCasts(ref string line)
	{
		int indexOfDynamicCast = -1;
		while ((indexOfDynamicCast = LineTools.IndexOfCode(line, "dynamic_cast", indexOfDynamicCast + 1, false, true)) > -1)
		{
			if (App.CancelRequested)
			{
				return;
			}

			int leftAngleBracketIndex = TextTools.IndexOf(line, "<", indexOfDynamicCast);
			if (leftAngleBracketIndex != -1)
			{
				int rightAngleBracketIndex = Parentheses.FindClosing(line, leftAngleBracketIndex);
				if (rightAngleBracketIndex != -1)
				{
					string objectType = Parentheses.Inner(line, leftAngleBracketIndex, rightAngleBracketIndex).Trim();

					bool hasPointerType;
					// A pointer target type also drops a leading '&' from the argument, so
					// "dynamic_cast<Foo*>(&b)" becomes "(b) if isinstance(b, Foo) else None".
					if (TextTools.EndsWith(objectType, '*'))
					{
						hasPointerType = true;
					}
					else
					{
						hasPointerType = false;
					}

					objectType = objectType.TrimEnd(' ', '*');

					int leftParenthesisIndex = line.IndexOf('(', rightAngleBracketIndex);
					if (leftParenthesisIndex != -1)
					{
						int rightParenthesisIndex = Parentheses.FindClosing(line, leftParenthesisIndex);
						if (rightParenthesisIndex != -1)
						{
							// When tracking is on, each target type is recorded before the cast is
							// rewritten.
							if (DynamicCastTypes.IsTracking)
							{
								DynamicCastTypes.Add(objectType);
							}

							string castObject = Parentheses.Inner(line, leftParenthesisIndex, rightParenthesisIndex).Trim();
							if (hasPointerType)
							{
								castObject = castObject.TrimStart('&', ' ');
							}

							// dynamic_cast<T*>(p) becomes "(p) if isinstance(p, T) else None".
							// Comparisons of that result with None or 0 are then reduced to a
							// plain isinstance test.
							string conversion = "(" + castObject + ") if isinstance(" + castObject + ", " + objectType + ") else None";
							line = LineTools.ReplaceAt(line, indexOfDynamicCast, rightParenthesisIndex - indexOfDynamicCast + 1, conversion);

							line = StringHelper.Replace(line, conversion + " is not None", "isinstance(" + castObject + ", " + objectType + ")", false, false, true);
							line = StringHelper.Replace(line, conversion + " != 0", "isinstance(" + castObject + ", " + objectType + ")", false, false, true);
							line = StringHelper.Replace(line, conversion + " is None", "not isinstance(" + castObject + ", " + objectType + ")", false, false, true);
							line = StringHelper.Replace(line, conversion + " == 0", "not isinstance(" + castObject + ", " + objectType + ")", false, false, true);
						}
					}
				}
			}
		}
	}

	public static void ConvertStaticCasts(ref string line)
	{
		// The named cast runs before the C-style pass, so the C-style pass sees the line after the
		// named casts have been rewritten.
		DeclarationHelper.ConvertNamedCast(ref line, "static_cast");
		DeclarationHelper.ConvertCStyleCasts(ref line);
	}

	public static void ConvertCastMemberAccess(ref string line)
	{
		// Without '(' or '<' no cast call can be on the line.
		if (line.IndexOf('(') == -1)
		{
			return;
		}
		if (line.IndexOf('<') == -1)
		{
			return;
		}

		int indexOfCast = -1;
		int indexOfStatic = -1;
		int indexOfDynamic = -1;
		// Both searches run each time, and the nearer cast, static or dynamic, picks the
		// position.
		while ((indexOfStatic = LineTools.IndexOfCode(line, "static_cast<", indexOfCast + 1, false, true)) > -1 | (indexOfDynamic = LineTools.IndexOfCode(line, "dynamic_cast<", indexOfCast + 1, false, true)) > -1)
		{
			if (App.CancelRequested)
			{
				return;
			}

			if (indexOfStatic > -1 && (indexOfDynamic == -1 || indexOfStatic < indexOfDynamic))
			{
				indexOfCast = indexOfStatic;
			}
			else if (indexOfDynamic > -1)
			{
				indexOfCast = indexOfDynamic;
			}
			else
			{
				break;
			}

			// The first pass puts parentheses around a cast followed by '.' or '->' that is not
			// already in parentheses: "static_cast<Foo*>(p)->x" becomes
			// "(static_cast<Foo*>(p))->x". The index is moved past the inserted '(' so the same
			// cast is not found again.
			if (indexOfCast == 0 || LineTools.PreviousNonSpaceChar(line, indexOfCast - 1) != '(')
			{
				int leftAngleBracketIndex = line.IndexOf('<', indexOfCast);
				int rightAngleBracketIndex = Parentheses.FindClosing(line, leftAngleBracketIndex);
				if (rightAngleBracketIndex > -1 && LineTools.NextNonSpaceChar(line, rightAngleBracketIndex + 1) == '(')
				{
					int leftParen = line.IndexOf('(', rightAngleBracketIndex + 1);
					int rightParen = Parentheses.FindClosing(line, leftParen);
					if (rightParen > -1)
					{
						int indexAfterCast = rightParen + 1;
						if (indexAfterCast < line.Length)
						{
							if (LineTools.NextNonSpaceChar(line, indexAfterCast) == '.' || LineTools.HasAt(line, indexAfterCast, "->", false, true, true))
							{
								line = line.Insert(indexAfterCast, ")");
								line = line.Insert(indexOfCast, "(");
								indexOfCast++;
							}
						}
					}
				}
			}
		}

		indexOfCast = -1;
		while ((indexOfStatic = LineTools.IndexOfCode(line, "(static_cast<", indexOfCast + 1, false, true)) > -1 | (indexOfDynamic = LineTools.IndexOfCode(line, "(dynamic_cast<", indexOfCast + 1, false, true)) > -1)
		{
			if (App.CancelRequested)
			{
				return;
			}

			if (indexOfStatic > -1 && (indexOfDynamic == -1 || indexOfStatic < indexOfDynamic))
			{
				indexOfCast = indexOfStatic;
			}
			else if (indexOfDynamic > -1)
			{
				indexOfCast = indexOfDynamic;
			}
			else
			{
				break;
			}

			// The second pass finds each parenthesized cast's closing parenthesis from the '('
			// before it; if none can be found, the loop stops.
			int rightParen = Parentheses.FindClosing(line, indexOfCast);
			if (rightParen == -1)
			{
				break;
			}
			int indexAfterCast = rightParen + 1;

			bool periodFound = LineTools.NextNonSpaceChar(line, indexAfterCast) == '.';

			// An arrow after the cast becomes a period, so both member-access forms are handled
			// the same way below.
			if (!periodFound && LineTools.HasAt(line, indexAfterCast, "->", false, true, true))
			{
				line = LineTools.ReplaceAt(line, indexAfterCast, "->".Length, ".");
				periodFound = true;
			}

			if (periodFound)
			{
				int leftAngleBracketIndex = line.IndexOf('<', indexOfCast);

				string castType = Parentheses.Inner(line, leftAngleBracketIndex).Trim();

				bool hasPointer = TextTools.EndsWith(castType, '*');
				bool hasReference = TextTools.EndsWith(castType, '&');
				castType = castType.TrimEnd('*', '&', ' ');
				if (castType.Length == 0)
				{
					break;
				}

				string baseType;
				string templateArguments;
				string pointerType;
				Tokens.SplitType(castType, out baseType, out templateArguments, out pointerType);

				// The cast is described as a user-defined class type, and ConvertUsage rewrites
				// the access. Pointer and reference casts get an extra ConvertUsage call first,
				// with the flag set to true.
				CastInfo castInfo = new CastInfo(baseType, hasPointer, hasReference, TypeCategory.ClassicUserDefinedType, false, templateArguments, pointerType, new TemplateInfo(), false);

				int warningCode = 0;
				if (castInfo.IsPointer || castInfo.IsReference)
				{
					CastInfo.ConvertUsage(castInfo, ref line, false, null, ref warningCode, ref indexOfCast, ref indexAfterCast, true, false);
				}
				CastInfo.ConvertUsage(castInfo, ref line, false, null, ref warningCode, ref indexOfCast, ref indexAfterCast, false, false);
			}
		}
	}

	/// <summary>
	/// Converts a for header into a Python for line. A C++20 init statement is emitted on its own
	/// line first. A range-based loop becomes "for x in items:". An iterator loop is left to
	/// TryConvertIteratorLoop, which may return special text. A counting loop becomes enumerate or
	/// range. isUnconvertible tells the caller the loop was not converted.
	/// </summary>
	public static void ConvertForLoop(ref string line, List<string> lines, int lineIndex, ref int currentLineIndex, StringBuilder output, ConversionPasses.ConversionState context, bool isNested, out string loopVariable, out bool isSpecialLoop, out string specialLoopText, out bool isUnconvertible)
	{
		loopVariable = "";
		isSpecialLoop = false;
		specialLoopText = "";
		isUnconvertible = false;

		int forParenthesis = line.IndexOf('(');
		string loopHeader = Parentheses.Inner(line, forParenthesis);

		if (loopHeader.Length == 0)
		{
			return;
		}

		if (TextTools.StartsWith(loopHeader, "const "))
		{
			loopHeader = loopHeader.Substring("const ".Length);
		}

		string[] headerParts = LineTools.SplitOutsideBrackets(loopHeader, ';', false);

		// Two parts mean an init statement before a range loop, as in "for (int i = 0; auto& x :
		// v)". "int i = 0;" is converted and written out first, one indent deeper when nested.
		if (headerParts.Length == 2)
		{
			string initStatement = headerParts[0].Trim() + ";";
			loopHeader = headerParts[1].Trim();

			headerParts = LineTools.SplitOutsideBrackets(loopHeader, ';', false);

			initStatement = ConversionPasses.ConvertFragment(initStatement, true, context, false);
			if (isNested)
			{
				output.Append("\r\n" + LineTools.GetIndent(line) + OutputFormat.IndentUnit + initStatement.TrimStart());
			}
			else
			{
				output.Append("\r\n" + LineTools.GetIndent(line) + initStatement.TrimStart());
			}
		}

		if (headerParts.Length == 1)
		{
			int indexOfColon = -1;
			// The search skips every "::" pair, so in "std::string s : names" the colon found is
			// the one before names.
			while (true)
			{
				indexOfColon = loopHeader.IndexOf(':', indexOfColon + 1);
				if (indexOfColon == loopHeader.Length || loopHeader[indexOfColon + 1] != ':')
				{
					break;
				}
				indexOfColon++;
			}

			// range-based for loop
			if (indexOfColon > -1)
			{
				string declaration = loopHeader.Substring(0, indexOfColon).Trim();
				// Reference marks are dropped: "auto& x" becomes "auto x".
				declaration = declaration.Replace("&", " ");
				StringHelper.CollapseSpaces(ref declaration);

				bool hasAuto = LineTools.HasAt(declaration, 0, "auto", false, false, true);
				string collection = loopHeader.Substring(indexOfColon + 1).Trim();
				string declarationStatement;

				if (TextTools.StartsWith(collection, "{"))
				{
					if (hasAuto)
					{
						string collectionContents = Parentheses.Inner(collection, 0).Trim();
						if (collectionContents.Length > 0)
						{
							collection = "[" + collectionContents + "]";
						}
					}
				}

				// A map is walked by its items, so an auto element is the map's pair type.
				string pairArguments;
				// GetMapItems supplies the text to loop over and, for a map, its pair arguments.
				// An auto element of a map is declared as "std::pair" with those arguments, unless
				// it is a structured binding.
				string items = TypeAnalyzer.GetMapItems(collection, out pairArguments);
				if (hasAuto && pairArguments.Length > 0 && declaration.IndexOf('[') < 0)
				{
					declaration = "std::pair" + pairArguments + declaration.Substring("auto".Length);
					hasAuto = false;
				}

				if (hasAuto)
				{
					// An auto element is declared as "x = collection[0]" so that auto can be
					// resolved from the element type; ConvertLocalVariable is called without a
					// default and only the name is kept.
					declarationStatement = declaration + " = " + collection + "[0];";
				}
				else
				{
					declarationStatement = declaration + ";";
				}

				// Structured bindings such as auto [a, b] unpack each element: "for a, b in ...".
				if (!hasAuto || !TextTools.StartsWith(declarationStatement, "auto[") && !TextTools.StartsWith(declarationStatement, "auto ["))
				{
					string typeHint;
					ConvertLocalVariable(ref declarationStatement, lines, lineIndex, ref currentLineIndex, false, context, out loopVariable, out typeHint);
					// The loop variable belongs to the loop's block, which ends its scope.
					VariableEntry loopLocal;
					// A loop variable registered at the current depth is moved one level deeper,
					// so its scope ends with the loop body.
					if (MemberRegistry.Current.TryGetVariable(loopVariable, out loopLocal) && loopLocal.Depth == context.Blocks.Count)
					{
						loopLocal.Depth++;
					}
				}
				else
				{
					loopVariable = StatementConversion.DeclareBindings(Parentheses.Inner(declaration, declaration.IndexOf('[')), context.Blocks.Count + 1);
				}

				line = LineTools.GetIndent(line) + "for " + loopVariable + " in " + items + ":";
				return;
			}
		}

		string loopType;
		// When the iterator-loop conversion accepts the header but gives no special text, the loop
		// is reported as unconvertible.
		if (TypeAnalyzer.TryConvertIteratorLoop(line, headerParts, context.Blocks.Count, lines, lineIndex, out isSpecialLoop, out specialLoopText, out loopType))
		{
			if (!isSpecialLoop)
			{
				isUnconvertible = true;
			}
			return;
		}

		string limitExpression, stepExpression, loopVariableName, initialValue, elementType, collectionName;
		LoopConverter.AnalyzeForLoop(headerParts[0].Trim(), headerParts[1].Trim(), headerParts[2].Trim(), lines, lineIndex, out isUnconvertible, out limitExpression, out stepExpression, out loopVariableName, out initialValue, out elementType, out collectionName);
		if (isUnconvertible)
		{
			return;
		}
		// A loop variable declared in the header is a local of the loop's block, renamed like any
		// other. One that hides an outer local of its name gets the same new name, so the outer
		// entry is kept for the uses after the loop.
		if (elementType.Length > 0 && !MemberRegistry.Current.IsLocalName(loopVariableName))
		{
			MemberRegistry.Current.AddLocal(loopVariableName, elementType, context.Blocks.Count + 1, false, false, MemberRegistry.Current.GetTypeCategory(elementType), false, "", "", false, false);
		}

		// A zero-based loop stepping by one up to ".size()" becomes enumerate: "for (int i = 0; i
		// < v.size(); i++)" gives "for i, _ in enumerate(v):".
		if (collectionName.Length > 0 && stepExpression == "+1" && initialValue == "0" && TextTools.EndsWithText(limitExpression, ".size()"))
		{
			line = LineTools.GetIndent(line) + "for " + loopVariableName + ", _ in enumerate(" + collectionName + "):";
			return;
		}

		// Otherwise the loop becomes range(start, limit), plus the step when it is not "+1". A
		// char loop is wrapped in map(chr, ...) so the variable takes characters.
		bool isCharLoop = LibraryTypes.GetPrimitiveType(elementType) == PrimitiveType.Char;
		line = LineTools.GetIndent(line) + "for " + loopVariableName + " in " + (isCharLoop ? "map(chr, range(" : "range(") + initialValue + ", " + limitExpression;

		if (stepExpression != "+1")
		{
			line = line + ", " + stepExpression;
		}

		line = line + (isCharLoop ? ")):" : "):");
	}

	/// <summary>
	/// Rewrites a preprocessor line into a reduced form. "#else if" becomes "#elif", each "defined"
	/// is removed together with its parentheses, #ifdef and #ifndef become #if and "#if !", and a
	/// bare "#if 0" or "#elif 0" becomes false. "#if defined(A) &amp;&amp; !defined B" ends as "#if
	/// A &amp;&amp; ! B".
	/// </summary>
	public static void ConvertPreprocessorLine(ref string line)
	{
		line = StringHelper.Replace(line, "#else if", "#elif", true, false, true);

		int definedIndex;
		while ((definedIndex = LineTools.IndexOfWord(line, "defined", 0, true)) > -1)
		{
			if (App.CancelRequested)
			{
				return;
			}

			// For "defined(X)" the parentheses are removed first, then the word itself; "defined
			// X" loses only the word.
			if (LineTools.NextNonSpaceChar(line, definedIndex + "defined".Length) == '(') // syntax: defined(SYMBOL)
			{
				int leftParenthesis = line.IndexOf('(', definedIndex);
				if (leftParenthesis > -1)
				{
					int rightParenthesis = Parentheses.FindClosing(line, leftParenthesis);
					if (rightParenthesis > -1)
					{
						line = line.Remove(rightParenthesis, 1);
						line = line.Remove(leftParenthesis, 1);
					}
				}
			}
			line = line.Remove(definedIndex, "defined".Length);
		}

		StringHelper.CollapseSpaces(ref line);

		line = StringHelper.Replace(line, "#ifdef ", "#if ", true, false, true);
		line = StringHelper.Replace(line, "#ifndef", "#if !", true, false, true);
		line = StringHelper.Replace(line, "#elifdef ", "#elif ", true, false, true);
		line = StringHelper.Replace(line, "#elifndef", "#elif !", true, false, true);

		if (LineTools.HasAt(line, 0, "#if", true, true, true) || LineTools.HasAt(line, 0, "#elif", true, true, true))
		{
			if (line.Trim() == "#if 0")
			{
				line = StringHelper.Replace(line, "#if 0", "#if false", false, false, true);
			}
			else if (line.Trim() == "#elif 0")
			{
				line = StringHelper.Replace(line, "#elif 0", "#elif false", false, false, true);
			}
		}
	}

	/// <summary>
	/// Collects every attribute block from the line into one string. Each block loses its first and
	/// last character, and its items are split at outer commas, passed through HandleEncodingPrefix
	/// and joined with ", ". Each non-empty block is wrapped in "[...]", and blocks are separated
	/// by one space. Empty blocks add nothing.
	/// </summary>
	public static void ExtractAttributes(ref string line, out string attributes)
	{
		attributes = "";

		List<string> attributeBlocks;
		Attributes.Extract(ref line, out attributeBlocks);

		foreach (string attributeBlock in attributeBlocks)
		{
			string attributeContents = attributeBlock.Substring(1, attributeBlock.Length - 2).Trim();

			if (attributeContents.Length == 0)
			{
				continue;
			}

			// split them up by comma
			string convertedAttributes = "";

			foreach (string attribute in LineTools.SplitOutsideBrackets(attributeContents, ',', false))
			{
				string trimmedAttribute = attribute.Trim();
				DeclarationHelper.HandleEncodingPrefix(ref trimmedAttribute);
				if (convertedAttributes.Length > 0)
				{
					convertedAttributes += ", ";
				}
				convertedAttributes += trimmedAttribute;
			}

			if (convertedAttributes.Length > 0)
			{
				if (attributes.Length > 0)
				{
					attributes = attributes + " ";
				}

				attributes = attributes + "[" + convertedAttributes + "]";
			}
		}
	}

	/// <summary>
	/// Converts a function-pointer declaration line through ConvertMethodHeader, as
	/// ConvertParameterList does for parameters, which emits the delegate class. The line is then
	/// rewritten from its start through the parenthesis group closing its first '(': with the name
	/// handler, "    void (*handler)(int);" becomes "    handlerDelegate handler(int);".
	/// </summary>
	public static void ConvertFunctionPointerParameter(ref string line, ref string parameter, ConversionPasses.ConversionState context, List<string> lines, int lineIndex, ref int currentLineIndex, StringBuilder output, string accessModifier)
	{
		DeclarationHelper.NormalizeFunctionPointer(ref parameter, lines, ref currentLineIndex, false, false, true, accessModifier);

		string functionPointerName = TypeAnalyzer.GetFunctionPointerName(parameter);
		string delegateClassName = functionPointerName + "Delegate";

		string parameterForDelegate = LineTools.GetIndent(line) + parameter;
		parameterForDelegate = LineTools.ReplaceWords(parameterForDelegate, functionPointerName, delegateClassName, false, true);

		ConvertMethodHeader(ref parameterForDelegate, context, lines, ref lineIndex, output, delegateClassName, out _, "", null, false, false, "", out _, false, null, false, LineType.FunctionPointer, accessModifier, false, out _, "");
		parameter = parameterForDelegate.TrimStart();

		int leftParenthesis = parameter.IndexOf('(');

		if (leftParenthesis > -1)
		{
			// A space left before the parameter list in the converted parameter is removed.
			if (parameter[leftParenthesis - 1] == ' ')
			{
				parameter = parameter.Remove(leftParenthesis - 1, 1);
			}

			int indexOfLeftParenthesis = line.IndexOf('(');
			int rightParenthesis = Parentheses.FindClosing(line, indexOfLeftParenthesis);
			if (rightParenthesis > -1)
			{
				line = LineTools.ReplaceAt(line, 0, rightParenthesis + 1, LineTools.GetIndent(line) + delegateClassName + " " + functionPointerName);
			}
		}
	}

	/// <summary>
	/// Converts each lambda found on the line. Attributes, the capture list and any trailing return
	/// type are removed first. A body of exactly "{", "return ...;", "}" on the following lines is
	/// folded onto the lambda line as an expression; any other block body is handed to
	/// ConvertBlockLambda, and the method returns. A single-expression lambda gets converted
	/// parameters, ref-parameter dereferences and " =&gt; " after its parameter list.
	/// </summary>
	public static void ConvertLambdas(ref string line, List<string> lines, int lineIndex, ConversionPasses.ConversionState context, StringBuilder output)
	{
		int lambdaIndex = -1;
		while (true)
		{
			bool isOpen;
			if ((lambdaIndex = Lambdas.Find(line, lambdaIndex + 1, lines, lineIndex, out isOpen)) <= -1)
			{
				break;
			}

			if (App.CancelRequested)
			{
				return;
			}

			Lambdas.RemoveAttributes(ref line, lambdaIndex);
			Lambdas.RemoveCaptureList(ref line, ref lambdaIndex);
			Lambdas.RemoveTrailingReturnType(ref line, lambdaIndex);

			// A body that is one return statement on the lambda's own line is folded like the
			// three-line form below.
			bool isSingleReturnLambda = !isOpen;
			int nextLineIndex = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
			if (isOpen && nextLineIndex > -1 && TextTools.StartsWith(lines[nextLineIndex].TrimStart(), "{"))
			{
				int firstBraceLineIndex = nextLineIndex;

				int lastBraceLineIndex = BraceTools.FindClosingBrace(lines, firstBraceLineIndex);
				if (lastBraceLineIndex > -1)
				{
					if (lastBraceLineIndex == firstBraceLineIndex + 2) // a single statement body may be a plain return
					{
						string returnLine = lines[firstBraceLineIndex + 1].Trim();
						if (TextTools.StartsWith(returnLine, "return "))
						{
							// The returned expression, without "return " and ';', goes after the
							// lambda's parameter list when one follows, or else right after the
							// bracket group at the lambda's position.
							int closingBracket = Parentheses.FindClosing(line, lambdaIndex);
							int insertIndex;

							if (LineTools.HasAt(line, closingBracket + 1, '(', true))
							{
								int leftParen = line.IndexOf('(', closingBracket + 1);
								int indexOfClosingParenthesis = Parentheses.FindClosing(line, leftParen);
								if (indexOfClosingParenthesis <= -1)
								{
									break;
								}
								insertIndex = indexOfClosingParenthesis + 1;
							}
							else
							{
								insertIndex = closingBracket + 1;
							}

							line = line.Insert(insertIndex, " " + returnLine.Substring("return ".Length).TrimEnd(';', ' '));

							isSingleReturnLambda = true;

							// Text after the closing brace, such as ");", stays on the lambda
							// line. The three folded lines are marked "ignore", and a following
							// line starting with ")" or "," is pulled up too.
							string closingLine = lines[lastBraceLineIndex].Trim();
							if (closingLine.Length > 1)
							{
								line = line + closingLine.Substring(1);
							}

							lines[firstBraceLineIndex] = "ignore";
							lines[firstBraceLineIndex + 1] = "ignore";
							lines[lastBraceLineIndex] = "ignore";

							if (lastBraceLineIndex + 1 < lines.Count)
							{
								string followingLine = lines[lastBraceLineIndex + 1].Trim();
								if (TextTools.StartsWith(followingLine, ")") || TextTools.StartsWith(followingLine, ","))
								{
									line = line + followingLine;
									lines[lastBraceLineIndex + 1] = "ignore";
								}
							}
						}
					}

					if (!isSingleReturnLambda)
					{
						Notes.Add(ConversionNote.BlockLambda);

						CodeBlocks.ConvertBlockLambda(ref line, lines, lineIndex);

						string previousLine = "";
						// After a block lambda, following lines that begin with ")", "," or ";"
						// are commented out. A brace that opens a nested lambda, found by joining
						// it to the line before, has its braces removed. The scan stops at any
						// other code.
						for (int i = lastBraceLineIndex + 1; i < lines.Count; i++)
						{
							string trimmedLine = lines[i].TrimStart();
							if (trimmedLine.TrimEnd().Length == 0 || LineTools.HasAt(trimmedLine, 0, Comments.Marker, true, true, true))
							{
								continue;
							}

							if (TextTools.StartsWith(trimmedLine, ")") || TextTools.StartsWith(trimmedLine, ",") || TextTools.StartsWith(trimmedLine, ";"))
							{
								lines[i] = Comments.CommentOut(lines[i]);
							}
							else
							{
								string previousAndCurrentLine = previousLine.TrimEnd() + " " + trimmedLine;
								bool isNestedOpen;
								if (!TextTools.StartsWith(trimmedLine, "{") || Lambdas.Find(previousAndCurrentLine, 0, lines, i, out isNestedOpen) <= -1)
								{
									break;
								}

								int nestedBlockEnd = BraceTools.FindClosingBrace(lines, i);
								CodeBlocks.RemoveBraces(lines, i - 1);
								previousLine = lines[nestedBlockEnd].TrimStart();
								continue;
							}
							previousLine = trimmedLine;
						}

						return;
					}
				}
			}

			if (isSingleReturnLambda)
			{
				Lambdas.Validate(line, lambdaIndex);
				Lambdas.RemoveSpecifiers(ref line, lambdaIndex);

				if (LineTools.HasAt(line, lambdaIndex, '(', true)) // convert the parameter list
				{
					int leftParenthesis = line.IndexOf('(', lambdaIndex);
					int rightParenthesis = Parentheses.FindClosing(line, leftParenthesis);
					string lambdaParameters = Parentheses.Inner(line, leftParenthesis, rightParenthesis).Trim();

					if (lambdaParameters.Length > 0)
					{
						string[] parameterParts = LineTools.SplitOutsideBrackets(lambdaParameters, ',', false);
						List<ParameterInfo> parameterInfos = new List<ParameterInfo>();
						bool hasVariableArguments = false;
						List<string> refParameterNames = new List<string>();
						string convertedParameters = ConvertParameterList(line, null, lines, lineIndex, output, parameterParts, parameterInfos, "", false, false, ref hasVariableArguments, true, context.Blocks.Count, refParameterNames);
						// Parameters passed by reference are read through their wrapper in the
						// body, which is rewritten before the parameter list is replaced.
						if (refParameterNames.Count > 0)
						{
							string lambdaBody = line.Substring(rightParenthesis + 1);
							DereferenceRefArguments(ref lambdaBody, refParameterNames);
							line = line.Substring(0, rightParenthesis + 1) + lambdaBody;
						}
						line = LineTools.ReplaceAt(line, leftParenthesis + 1, Parentheses.Inner(line, leftParenthesis).Length, convertedParameters);
						rightParenthesis = Parentheses.FindClosing(line, leftParenthesis);
					}

					Lambdas.PrepareBody(ref line, rightParenthesis);

					// The arrow is appended when the parameter list ends the line; otherwise a
					// lone ";" after it is trimmed, and the arrow is inserted right after the
					// list.
					if (rightParenthesis == line.Length - 1)
					{
						line = line + " => ";
					}
					else
					{
						if (line.Substring(rightParenthesis + 1).Trim() == ";")
						{
							line = line.TrimEnd(';', ' ');
						}

						line = line.Insert(rightParenthesis + 1, " => ");
					}
				}
				else
				{
					// A lambda without a parameter list gets "() => " at its position.
					Lambdas.PrepareBody(ref line, lambdaIndex);
					line = line.Insert(lambdaIndex, "() => ");
				}

				StringHelper.CollapseSpaces(ref line);
			}
		}
	}

	/// <summary>
	/// Replaces every whole-word use of each name with the name followed by "." and the wrapper's
	/// value field, so "x + 1" reads the wrapped value. It runs once per name over the whole line.
	/// </summary>
	public static void DereferenceRefArguments(ref string line, List<string> refParameterNames)
	{
		foreach (string parameterName in refParameterNames)
		{
			line = LineTools.ReplaceWords(line, parameterName, parameterName + "." + HelperClassesCPlusToPython.RefArgValueFieldName, true, true);
		}
	}

	/// <summary>
	/// Rewrites each raw string literal into an ordinary quoted literal holding marker words, which
	/// DecodeRawStrings later turns into a Python triple-quoted string. The 'R' is removed, then
	/// the delimiter and '(' are removed and an open marker is inserted after the quote. Following
	/// lines are joined until the end sequence is found. Inside, backslashes and quotes become
	/// markers, so other passes treat the text as a literal without escapes. R"(a"b)" becomes a
	/// quote, the open marker, a, a quote marker, b, the close marker and a quote.
	/// </summary>
	public static void EncodeRawStrings(ref string line, List<string> lines, int lineIndex)
	{
		int nextLine = lineIndex + 1;
		int offset = -2;

		while ((offset = LineTools.IndexOfCode(line, "R\"", offset + 2, true, true)) > -1)
		{
			if (App.CancelRequested)
			{
				return;
			}

			line = line.Remove(offset, 1);

			int indexOfStartParenthesis = line.IndexOf('(', offset);
			if (indexOfStartParenthesis == -1)
			{
				return;
			}

			string delimiter;
			if (indexOfStartParenthesis == offset + 1)
			{
				delimiter = "";
				line = line.Remove(indexOfStartParenthesis, 1);
			}
			else
			{
				delimiter = line.Substring(offset + 1, indexOfStartParenthesis - offset - 1);
				line = line.Remove(offset + 1, indexOfStartParenthesis - offset);
			}

			// find the closing sequence first, joining following lines until it is found
			string endSequence = ")" + delimiter + "\"";

			line = line.Insert(offset + 1, "DorbevoTempRawStringOpenTag");

			int endIndex;
			if (offset + 1 < line.Length)
			{
				endIndex = TextTools.IndexOf(line, endSequence, offset);
			}
			else
			{
				endIndex = -1;
			}

			if (endIndex == -1)
			{
				// Each following line is appended after a line-join marker and marked "ignore".
				// The search starts after the marker just added, and the next literal continues
				// from the line after the one that closed this one.
				for (int x = nextLine; x < lines.Count; x++)
				{
					int previousEnd = line.Length - 1;
					line = line + "DorbevoTempRawStringStringLiteralLineJoin" + lines[x].TrimEnd('\r');
					lines[x] = "ignore";

					endIndex = TextTools.IndexOf(line, endSequence, 1 + previousEnd + "DorbevoTempRawStringStringLiteralLineJoin".Length);
					if (endIndex > -1)
					{
						nextLine = x + 1;
						break;
					}
				}
			}

			if (endIndex > -1)
			{
				// All of the end sequence but the final quote is replaced by the close marker, so
				// the literal still ends with a quote.
				line = line.Remove(endIndex, endSequence.Length - 1);
				line = line.Insert(endIndex, "DorbevoTempRawStringCloseTag");
				endIndex += "DorbevoTempRawStringCloseTag".Length;

				int concatenationIndex = -1;
				// Empty concatenations ("+ \"\" +") are reduced to "+", and the end position is
				// moved back by the removed length.
				while ((concatenationIndex = LineTools.IndexOfCode(line, "+ \"\" +", concatenationIndex + 1, false, true)) > -1)
				{
					if (App.CancelRequested)
					{
						return;
					}

					line = LineTools.ReplaceAt(line, concatenationIndex, "+ \"\" +".Length, "+");
					endIndex -= "+ \"\" +".Length - "+".Length;
				}

				// Backslashes and quotes are replaced only up to the end position, which grows by
				// each marker's added length. The search starts just after the opening quote, so
				// the opening quote itself is kept.
				int backslashIndex = offset - 1;

				while (backslashIndex + 2 < line.Length && (backslashIndex = TextTools.IndexOf(line, "\\", backslashIndex + 2)) > -1)
				{
					if (App.CancelRequested)
					{
						return;
					}

					if (backslashIndex > endIndex)
					{
						break;
					}

					line = LineTools.ReplaceAt(line, backslashIndex, 1, "DorbevoTempRawStringBackslash");
					endIndex += "DorbevoTempRawStringBackslash".Length - 1;
				}

				int quoteIndex = offset;

				while (quoteIndex + 1 < line.Length && (quoteIndex = TextTools.IndexOf(line, "\"", quoteIndex + 1)) > -1)
				{
					if (App.CancelRequested)
					{
						return;
					}

					if (quoteIndex >= endIndex)
					{
						break;
					}

					line = LineTools.ReplaceAt(line, quoteIndex, 1, "DorbevoTempRawStringDoubleQuote");
					endIndex += "DorbevoTempRawStringDoubleQuote".Length - 1;
				}
			}
		}
	}

	/// <summary>
	/// Turns each encoded literal into a triple-quoted Python string. It takes the text between the
	/// open marker (after its quote) and the close marker, and replaces everything from the opening
	/// quote to the next quote after the close marker. Quote markers become \" and backslash
	/// markers \\, and line-join markers become CRLF. It stops when a close marker or its quote is
	/// missing.
	/// </summary>
	public static void DecodeRawStrings(ref string line)
	{
		int openIndex = -1;
		while ((openIndex = TextTools.IndexOf(line, "\"DorbevoTempRawStringOpenTag", openIndex + 1)) > -1)
		{
			if (App.CancelRequested)
			{
				return;
			}

			int closeIndex = TextTools.IndexOf(line, "DorbevoTempRawStringCloseTag", openIndex + "DorbevoTempRawStringOpenTag".Length);
			if (closeIndex == -1)
			{
				break;
			}

			int endQuoteIndex = TextTools.IndexOf(line, "\"", closeIndex);
			if (endQuoteIndex == -1)
			{
				break;
			}

			int contentStart = openIndex + "\"".Length + "DorbevoTempRawStringOpenTag".Length;
			string content = line.Substring(contentStart, closeIndex - contentStart);
			content = content.Replace("DorbevoTempRawStringDoubleQuote", "\\\"");
			content = content.Replace("DorbevoTempRawStringBackslash", "\\\\");
			content = content.Replace("DorbevoTempRawStringStringLiteralLineJoin", "\r\n");

			line = LineTools.ReplaceAt(line, openIndex, 1 + endQuoteIndex - openIndex, "\"\"\"" + content + "\"\"\"");
		}
	}

	/// <summary>
	/// Converts a C output call that makes up the whole line into a Python print call:
	/// "printf("%d\n", x);" becomes print("%d" % (x)), and puts, putchar and fprintf to stdout
	/// likewise. Output that does not end with a newline gets end="". Stream output ("cout &lt;&lt;")
	/// is converted before, by ExpressionConversion.ConvertOutput.
	/// </summary>
	public static void ConvertPrint(ref string line)
	{
		string indent = LineTools.GetIndent(line);
		string code = line.Trim();
		bool hasSemicolon = code.EndsWith(";");
		code = code.TrimEnd(';').TrimEnd();
		string print;

		// The call may carry a "std::" or "std." prefix; group 3 holds the function name.
		System.Text.RegularExpressions.Match call = System.Text.RegularExpressions.Regex.Match(code, @"^(std\s*(::|\.)\s*)?(printf|puts|putchar|fprintf)\s*\(");
		if (!call.Success)
		{
			return;
		}
		int open = call.Index + call.Length - 1;
		// Only a call that is the whole statement is converted, so "printf(...) + 1;" stays
		// unchanged.
		if (Parentheses.FindClosing(code, open) != code.Length - 1)
		{
			return;
		}
		string[] arguments = LineTools.SplitOutsideBrackets(Parentheses.Inner(code, open).Trim(), ',', false);
		if (!TryConvertFormattedOutput(call.Groups[3].Value, arguments, out print))
		{
			return;
		}
		line = indent + print + (hasSemicolon ? ";" : "");
	}

	private static bool TryConvertFormattedOutput(string function, string[] arguments, out string print)
	{
		print = "";
		List<string> values = new List<string>();
		foreach (string argument in arguments)
		{
			values.Add(argument.Trim());
		}
		// fprintf is converted only when its first argument is stdout, with or without the std
		// prefix; the stream is dropped and the rest is treated as printf.
		if (function == "fprintf")
		{
			if (values.Count == 0 || System.Text.RegularExpressions.Regex.Replace(values[0], @"^std\s*(::|\.)\s*", "") != "stdout")
			{
				return false;
			}
			values.RemoveAt(0);
			function = "printf";
		}
		if (values.Count == 0)
		{
			return false;
		}
		// puts becomes print, whose newline matches puts; putchar prints with end="" so no newline
		// is added.
		if (function == "puts")
		{
			print = "print(" + values[0] + ")";
			return true;
		}
		if (function == "putchar")
		{
			print = "print(" + values[0] + ", end=\"\")";
			return true;
		}

		string format = values[0];
		// The format must be a plain quoted literal; a prefixed or computed format is left
		// unconverted.
		if (!IsPlainStringLiteral(format))
		{
			return false;
		}
		// C length modifiers have no meaning in Python, and %u, %lu, %zu print as %d.
		format = System.Text.RegularExpressions.Regex.Replace(format, @"%([-+ #0]*\d*(\.\d+)?)(hh|h|ll|l|L|z|j|t)?([diouxXeEfgGcs])", m => "%" + m.Groups[1].Value + (m.Groups[4].Value == "u" ? "d" : m.Groups[4].Value));
		// A trailing "\n" is removed, because print adds its own newline; "%lu items\n" becomes
		// "%d items".
		bool endsWithNewline = format.EndsWith("\\n\"");
		if (endsWithNewline)
		{
			format = format.Substring(0, format.Length - 3) + "\"";
		}
		string result;
		// With no arguments "%%" is reduced to "%", since no % operator will run. With arguments
		// the values form a tuple, with a trailing comma for one value: printf("%lu items\n", n)
		// gives print("%d items" % (n,)).
		if (values.Count == 1)
		{
			result = format.Replace("%%", "%");
		}
		else
		{
			values.RemoveAt(0);
			result = format + " % (" + string.Join(", ", values) + (values.Count == 1 ? "," : "") + ")";
		}
		if (!endsWithNewline)
		{
			result += ", end=\"\"";
		}
		print = "print(" + result + ")";
		return true;
	}

	/// <summary>
	/// True for a literal that starts with a quote, so prefixed literals such as L"x" fail; text
	/// shorter than two characters fails too.
	/// </summary>
	private static bool IsPlainStringLiteral(string text)
	{
		return text.Length >= 2 && text[0] == '"' && StringHelper.IsStringLiteral(text);
	}
}
