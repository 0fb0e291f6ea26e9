/*
 * Describes one known C++ function or method and rewrites calls to it inside a line being
 * converted to Python. The entry points choose a scope. ConvertCallAt works at one position with
 * global scope. ConvertCalls handles static members at class level and global or friend functions
 * globally, ConvertClassLevelCalls handles class level, and ConvertLocalCalls handles unqualified
 * local calls. Each finds occurrences of Name through CallMatcher, then ConvertCall qualifies
 * static calls, resolves a templated return type, converts arguments through TypeReference, and
 * applies ReplacementName or a self prefix. Positions passed by ref are shifted after every edit
 * so scanning continues over the same text. pointerOperatorsOnly limits the work to return types
 * with indirection or dereference operators.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class FunctionDefinition : MemberDefinition
{
	public TypeReference ReturnType { get; private set; }
	public FunctionSignature Signature { get; private set; }
	public string ReplacementName { get; private set; }

	/// <summary>
	/// The memberFlag arguments reach the base constructor in the order 1, 5, 4, 2, 3, not as
	/// numbered; the return-prefixed arguments build ReturnType.
	/// </summary>
	public FunctionDefinition(string name, bool memberFlag1, string className, string namespaceName, bool memberFlag2, bool memberFlag3, string returnTypeName, bool memberFlag4, bool returnFlag1, bool returnFlag2, TypeKind returnTypeKind, int lineIndex, bool returnFlag3, string returnPointer, string returnConst, bool memberFlag5, TemplateArgumentList returnTemplateArguments, bool returnFlag4, FunctionSignature signature, string replacementName) : base(name, memberFlag1, memberFlag5, memberFlag4, memberFlag2, memberFlag3, className, namespaceName, lineIndex)
	{
		this.Signature = signature;
		this.ReplacementName = replacementName;
		this.ReturnType = new TypeReference(returnTypeName, returnFlag1, returnFlag2, returnTypeKind, returnFlag3, returnPointer, returnConst, returnTemplateArguments, returnFlag4);
	}

	public new FunctionDefinition Parent
	{
		get
		{
			return (FunctionDefinition)base.Parent;
		}
	}

	public bool ConvertCallAt(ref string line, ref int position, string contextName, List<string> lines, ref int lineIndex, StringBuilder output, bool strict, bool pointerOperatorsOnly, CodeConverter.Settings settings)
	{
		// With an empty ReturnTypeText nothing is tried and false is returned.
		if (this.ReturnTypeText.Length > 0)
		{
			if (pointerOperatorsOnly && !this.ReturnType.HasIndirectionOperator && !this.ReturnType.HasDereferenceOperator)
			{
				return false;
			}

			string searchString;
			int startPos, endPos;
			// Three conversions are tried in order, stopping at the first that succeeds: a full
			// call conversion, a static member call through the return type, then arguments alone.
			if (CallMatcher.FindQualifiedCall(line, this.Name, position, out searchString, out startPos, out endPos) && CallMatcher.IsMatchingQualifiedCall(line, this.Name, position, Scope.Global, this.IsStatic, this.ClassName, this.NamespaceName, this.QualifiedName, searchString, contextName, strict, CodeOrigin.UserCode, false))
			{
				if (this.IsStatic)
				{
					StaticCallConverter.QualifyStaticCall(ref line, ref searchString, this.Name, this.ClassName, ref endPos, ref position);
				}

				ConvertCall(ref line, ref searchString, pointerOperatorsOnly, lines, ref lineIndex, output, ref startPos, ref position, ref endPos, strict, settings);

				return true;
			}

			if (this.ReturnType.ConvertStaticMemberCall(ref line, this, Scope.Global, strict, contextName))
			{
				return true;
			}

			if (this.ReturnType.HasArgumentConversions && !pointerOperatorsOnly)
			{
				if (this.ConvertArgumentsAt(ref line, Scope.Global, contextName, strict, lines, ref lineIndex, ref position))
				{
					return true;
				}
			}
		}

		return false;
	}

	private bool ConvertArgumentsAt(ref string line, Scope scope, string contextName, bool strict, List<string> lines, ref int lineIndex, ref int position)
	{
		CallSearchOptions searchFlags = new CallSearchOptions(true, false, false, true, -1, -1, false, false, false);
		string searchString;
		int startPos, endPos;
		string conversion;
		if (CallMatcher.FindCall(line, this.Name, position, searchFlags, out searchString, out startPos, out endPos, out conversion) && CallMatcher.IsMatchingCall(line, this.Name, position, scope, false, this.ClassName, this.NamespaceName, this.QualifiedName, searchString, contextName, searchFlags, strict, CodeOrigin.UserCode, null, false, false, false, false))
		{
			int origStartPos = startPos;
			TypeReference.ConvertArguments(this.ReturnType, ref line, true, lines, ref lineIndex, ref startPos, ref endPos, false, strict);
			// Position moves by however far ConvertArguments shifted startPos, so it still points
			// at the same text after edits.
			position += startPos - origStartPos;

			return true;
		}

		return false;
	}

	public void ConvertClassLevelCalls(ref string line, string contextName, List<string> lines, ref int lineIndex, StringBuilder output, bool strict, bool pointerOperatorsOnly, CodeConverter.Settings settings)
	{
		if (CodeText.IndexOfIdentifier(line, this.Name, 0, false, true) > -1)
		{
			this.ConvertCallsInScope(ref line, Scope.ClassLevel, contextName, lines, ref lineIndex, output, strict, pointerOperatorsOnly, settings);
		}
	}

	public void ConvertCalls(ref string line, string classContextName, string globalContextName, List<string> lines, ref int lineIndex, StringBuilder output, bool strict, bool pointerOperatorsOnly, CodeConverter.Settings settings)
	{
		// Static functions are matched at class level with the class context, global or friend
		// functions at global scope; other members are not handled here.
		if (this.IsStatic)
		{
			if (CodeText.IndexOfIdentifier(line, this.Name, 0, false, true) > -1)
			{
				this.ConvertCallsInScope(ref line, Scope.ClassLevel, classContextName, lines, ref lineIndex, output, strict, pointerOperatorsOnly, settings);
			}
		}
		else if (this.IsGlobal || this.IsFriend)
		{
			if (CodeText.IndexOfIdentifier(line, this.Name, 0, false, true) > -1)
			{
				this.ConvertCallsInScope(ref line, Scope.Global, globalContextName, lines, ref lineIndex, output, strict, pointerOperatorsOnly, settings);
			}
		}
	}

	public void ConvertLocalCalls(ref string line, List<string> lines, ref int lineIndex, StringBuilder output, bool strict, bool pointerOperatorsOnly, CodeConverter.Settings settings)
	{
		// Local lookup uses IndexOfWord rather than IndexOfIdentifier, both for this check and for
		// the scan that follows.
		if (CodeText.IndexOfWord(line, this.Name, 0, true) > -1)
		{
			this.ConvertCallsInScope(ref line, Scope.Local, "", lines, ref lineIndex, output, strict, pointerOperatorsOnly, settings);
		}
	}

	private void ConvertCallsInScope(ref string line, Scope scope, string contextName, List<string> lines, ref int lineIndex, StringBuilder output, bool strict, bool pointerOperatorsOnly, CodeConverter.Settings settings)
	{
		if (pointerOperatorsOnly && !this.ReturnType.HasIndirectionOperator && !this.ReturnType.HasDereferenceOperator)
		{
			return;
		}

		// Starting at -1 makes the first search begin at 0. Each search resumes one past startPos,
		// which ConvertCall advances past any text it inserts before the name.
		int startPos = -1;

		if (scope == Scope.Local)
		{
			while ((startPos = CodeText.IndexOfWord(line, this.Name, startPos + 1, true)) > -1)
			{
				if (App.IsCancelled)
				{
					return;
				}

				int searchStartPos = startPos;
				int searchEndPos = startPos + this.Name.Length;
				// A local call has no qualifier, so an empty one is passed; ConvertCall may fill
				// it in.
				string conversion = "";

				if (CallMatcher.IsUnqualifiedCall(line, this.Name, startPos, strict, false))
				{
					ConvertCall(ref line, ref conversion, pointerOperatorsOnly, lines, ref lineIndex, output, ref searchStartPos, ref startPos, ref searchEndPos, strict, settings);
				}
			}
		}
		else
		{
			string searchString;
			int searchStartPos2, searchEndPos2;

			while ((startPos = CodeText.IndexOfIdentifier(line, this.Name, startPos + 1, false, true)) > -1)
			{
				if (App.IsCancelled)
				{
					return;
				}

				if (CallMatcher.FindQualifiedCall(line, this.Name, startPos, out searchString, out searchStartPos2, out searchEndPos2))
				{
					if (CallMatcher.IsMatchingQualifiedCall(line, this.Name, startPos, scope, this.IsStatic, this.ClassName, this.NamespaceName, this.QualifiedName, searchString, contextName, strict, CodeOrigin.UserCode, false))
					{
						ConvertCall(ref line, ref searchString, pointerOperatorsOnly, lines, ref lineIndex, output, ref searchStartPos2, ref startPos, ref searchEndPos2, strict, settings);
					}
				}
			}
		}

		// These passes run over the whole line whether or not any occurrence above was converted.
		this.ReturnType.ConvertStaticMemberCall(ref line, this, scope, strict, contextName);

		if (this.ReturnType.HasArgumentConversions && !pointerOperatorsOnly)
		{
			this.ConvertArgumentLists(ref line, scope, contextName, strict, lines, ref lineIndex);
		}
	}

	private void ConvertArgumentLists(ref string line, Scope scope, string contextName, bool strict, List<string> lines, ref int lineIndex)
	{
		int startPos = -1;

		while ((startPos = CodeText.IndexOfIdentifier(line, this.Name, startPos + 1, false, true)) > -1)
		{
			if (App.IsCancelled)
			{
				return;
			}

			CallSearchOptions searchFlags = new CallSearchOptions(true, false, false, true, -1, -1, false, false, false);
			string searchString;
			int searchStartPos, searchEndPos;
			string conversion;
			if (CallMatcher.FindCall(line, this.Name, startPos, searchFlags, out searchString, out searchStartPos, out searchEndPos, out conversion) && CallMatcher.IsMatchingCall(line, this.Name, startPos, scope, false, this.ClassName, this.NamespaceName, this.QualifiedName, searchString, contextName, searchFlags, strict, CodeOrigin.UserCode, null, false, false, false, false))
			{
				int origStartPos = searchStartPos;
				TypeReference.ConvertArguments(this.ReturnType, ref line, true, lines, ref lineIndex, ref searchStartPos, ref searchEndPos, false, strict);
				// Shifted by the same amount as the argument span so the next search starts past
				// the edited call.
				startPos += searchStartPos - origStartPos;
			}
		}
	}

	private void ConvertCall(ref string line, ref string qualifier, bool pointerOperatorsOnly, List<string> lines, ref int lineIndex, StringBuilder output, ref int qualifierPos, ref int namePos, ref int endPos, bool strict, CodeConverter.Settings settings)
	{
		if (settings.QualifyMemberCalls)
		{
			if (qualifier.Length == 0)
			{
				// An unqualified static call inside a class body or nested type, or any call to a
				// "Globals" class when that setting is on, gets the class name in front. With
				// ClassName "Util", "foo(1)" becomes "Util.foo(1)", and namePos and endPos move by
				// 5.
				if ((this.IsStatic && (this.DeclaringScope.TypeRegistry.ClassDepth > 0 || ClassBlockTracker.IsInsideClassBody(output))) || (this.IsStatic && this.DeclaringScope.TypeRegistry.NestedTypeDepth > 0) || (settings.UseGlobalsClass && this.ClassName == "Globals"))
				{
					// Qualify the call with the class name.
					qualifier = this.ClassName;
					string toInsert = this.ClassName + ".";
					line = line.Insert(namePos, toInsert);
					namePos += toInsert.Length;
					endPos += toInsert.Length;
				}
			}
			else if (this.IsStatic && this.ClassName.Length > qualifier.Length && CodeText.EndsWithText(this.ClassName, -1, qualifier, false, false, true) && this.DeclaringScope.TypeRegistry.ClassDepth == 0 && this.DeclaringScope.TypeRegistry.NestedTypeDepth > 0)
			{
				// Replace the qualifier with the full class name.
				line = StringUtil.ReplaceAt(line, qualifierPos, qualifier.Length, this.ClassName);
				namePos += this.ClassName.Length - qualifier.Length;
				endPos += this.ClassName.Length - qualifier.Length;
				qualifier = this.ClassName;
			}
		}

		TypeReference returnType;
		// Copies of the return type's parts are passed by ref so ResolveType can rewrite them
		// without touching ReturnType. On success a new TypeReference is built with the resolved
		// kind and empty template arguments.
		string origClass = this.ReturnType.TypeName;
		string origPointer = this.ReturnType.PointerText;
		string origConst = this.ReturnType.ConstText;
		if (TemplateResolver.ResolveType("", this.ReturnType.TemplateArguments, qualifier, ref origClass, ref origPointer, ref origConst, false))
		{
			TypeKind typeKind = this.SourceFile.TypeRegistry.GetTypeKind(origClass);

			returnType = new TypeReference(origClass, false, false, typeKind, false, origPointer, origConst, new TemplateArgumentList(), false);
		}
		else
		{
			returnType = this.ReturnType;
		}

		int origQualifierPos = qualifierPos;
		TypeReference.ConvertArguments(returnType, ref line, false, lines, ref lineIndex, ref qualifierPos, ref endPos, pointerOperatorsOnly, strict);

		// namePos follows qualifierPos by the amount ConvertArguments moved it.
		namePos += qualifierPos - origQualifierPos;

		if (pointerOperatorsOnly)
		{
			return;
		}

		// For a non-static call that ConvertSpecialCall rewrites, no renaming or self prefix
		// follows.
		if (!this.IsStatic && StaticCallConverter.ConvertSpecialCall(ref line, this.Name, returnType, namePos, endPos))
		{
			return;
		}

		returnType.ConvertMemberAccess(ref line, this.Name, namePos, endPos);

		// Renaming and prefixing happen only if Name still stands at namePos after the edits
		// above, and never for "this" or "base".
		if (this.Name != "this" && this.Name != "base" && namePos < line.Length && CodeText.MatchesAt(line, namePos, this.Name, false, true, true))
		{
			string className = "";
			if (this.ReplacementName.Length > 0)
			{
				// An instance method called with no qualifier, outside a constructor, gets the
				// Keywords.Self prefix whether or not it is renamed.
				if (this.IsMethod && qualifier.Length == 0 && !this.IsStatic && !this.IsConstructor)
				{
					className = Keywords.Self;
				}
				line = StringUtil.ReplaceAt(line, namePos, this.Name.Length, this.ReplacementName);
			}
			else if (this.IsMethod && qualifier.Length == 0 && !this.IsStatic && !this.IsConstructor)
			{
				className = Keywords.Self;
			}

			if (className.Length > 0)
			{
				// The prefix goes in at namePos after any renaming, giving text such as
				// "self.newName(".
				line = line.Insert(namePos, className + ".");
				namePos += (className + ".").Length;
			}
		}
	}

	public void ResolveTemplateReturnType(List<string> templateParameters, List<string> templateArguments)
	{
		// Resolution runs only when both lists exist and have equal counts. The first parameter
		// equal to the return type's name wins, and its argument's element type replaces
		// ReturnType, dropping its template arguments.
		if (templateParameters != null && templateArguments != null && templateParameters.Count == templateArguments.Count)
		{
			for (int i = 0; i < templateParameters.Count; i++)
			{
				if (this.ReturnType.TypeName == templateParameters[i])
				{
					string elementName;
					string pointer;
					string containerConst;
					ContainerTypeParser.GetElementType(templateArguments[i], out elementName, out pointer, out containerConst);
					this.ReturnType = new TypeReference(elementName, false, false, this.SourceFile.TypeRegistry.GetTypeKind(elementName), false, pointer, containerConst, new TemplateArgumentList(), false);
					break;
				}
			}
		}
	}
}
