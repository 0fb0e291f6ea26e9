/*
 * Records facts about one C++ class gathered while its declarations are scanned: field
 * initializers to write back into the output, a constructor count, which operators it overloads,
 * and, for function-pointer types, a list of parameter names. AddOperatorMethod classifies an
 * operator declaration, sets the matching flags and adds an entry to an operator list that is
 * created on first use. GetOperatorMethods later returns that list together with three of the
 * flags. SetFunctionPointerInfo stores state that GetFunctionPointerInfo returns only while
 * Category is FunctionPointerType. InsertInitializers writes the collected fields into a caller's
 * line list at a caller-held index.
 */
using System;
using System.Collections.Generic;

internal sealed class ClassDefinition : TypeDefinition
{
	/// <summary>
	/// The word whose presence in a function-pointer declaration marks a pointer returning nothing.
	/// </summary>
	private const string FunctionPointerKeyword = "void";

	/// <summary>
	/// Stays null until the first converted operator is added, so GetOperatorMethods returns null
	/// for a class without one.
	/// </summary>
	private List<OperatorMethod> _operatorMethods;
	private bool _hasLessThanOperator = false;
	/// <summary>
	/// Once a marked call sets this, later unmarked calls leave it true, unlike _hasKeyword, which
	/// every call overwrites.
	/// </summary>
	private bool _isMarked = false;
	private bool _hasKeyword = false;
	private string _parameterNames = "";

	public List<string> InstanceFields { get; private set; } = new List<string>();
	public int ConstructorCount { get; private set; }

	public ClassDefinition(string name, string qualifiedName, TypeCategory category, TypeKind kind, List<BaseClass> baseTypes, List<string> templateParameters) : base(name, qualifiedName, category, templateParameters, kind, baseTypes)
	{
	}

	public void AddInitializer(string initializer)
	{
		this.InstanceFields.Add(initializer);
	}

	public bool HasFieldInitializers
	{
		get
		{
			return this.InstanceFields.Count > 0;
		}
	}

	/// <summary>
	/// Each insert goes after lineIndex and moves it forward, so on return it points at the
	/// trailing blank line. With two fields and lineIndex 5, the header lands at 6, the fields at 7
	/// and 8, the blank at 9, and lineIndex ends at 9. The header and blank are written even when
	/// there are no fields.
	/// </summary>
	public void InsertInitializers(List<string> lines, ref int lineIndex, string indent)
	{
		lineIndex++;
		lines.Insert(lineIndex, indent + "// instance fields found by C++ to Python Converter:");
		foreach (string initializer in this.InstanceFields)
		{
			lineIndex++;
			lines.Insert(lineIndex, indent + initializer);
		}
		lineIndex++;
		lines.Insert(lineIndex, "");
	}

	public void CountConstructor()
	{
		this.ConstructorCount++;
	}

	public void SetFunctionPointerInfo(string declaration, bool mark)
	{
		if (mark)
		{
			this._isMarked = true;
		}
		this._hasKeyword = LineTools.IndexOfWord(declaration, FunctionPointerKeyword, 0, true) > -1;

		// The last ')' is taken as the end of the parameter list; if no matching '(' is found,
		// _parameterNames keeps its earlier value.
		int closeParenPos = declaration.LastIndexOf(')');
		int openParenPos = Parentheses.FindOpening(declaration, closeParenPos);
		if (openParenPos > -1)
		{
			string paramString = Parentheses.Inner(declaration, openParenPos, closeParenPos);

			string newText = "";

			if (paramString.Length > 0)
			{
				string[] parameters = LineTools.SplitOutsideBrackets(paramString, ',', false);

				int paramNameCounter = 0;

				for (int i = 0; i < parameters.Length; i++)
				{
					if (i > 0)
					{
						newText += ", ";
					}

					int arrayPos;
					// An array suffix is cut off, so "int a[10]" is treated as "int a".
					if (parameters[i].TrimEnd().EndsWith("]"))
					{
						arrayPos = parameters[i].IndexOf('[');

						if (arrayPos > -1)
						{
							parameters[i] = parameters[i].Substring(0, arrayPos);
						}
					}

					string trimmedParam = parameters[i].TrimStart().TrimEnd('*', '&', ' ');

					// A parameter with no space after trimming (a bare type such as "int") or
					// containing '>' gets a generated name p1, p2 and so on, counted only over
					// generated names. "int, char" gives "p1, p2". "..." skips this and goes to
					// LastWord.
					if (trimmedParam.IndexOf(' ') == -1 || trimmedParam.IndexOf('>') > -1)
					{
						if (trimmedParam != "...")
						{
							paramNameCounter++;
							newText += "p" + paramNameCounter;
							continue;
						}
					}

					string paramName = IdentifierTools.LastWord(parameters[i].Trim(), -1);
					newText += paramName;
				}
			}

			this._parameterNames = newText;
		}
	}

	public void AddOperatorMethod(string declaration)
	{
		OperatorType operatorType = OperatorConversion.Classify(declaration);
		// Unconverted operators are not stored; among them only operator= (spaces ignored) sets
		// HasAssignmentOperator.
		if (operatorType == OperatorType.OpNotConverted)
		{
			if (declaration.Replace(" ", "").IndexOf("operator=") > -1)
			{
				this.HasAssignmentOperator = true;
			}
		}
		else
		{
			if (operatorType == OperatorType.OpFunctorMethod)
			{
				this.HasFunctorMethod = true;
			}
			else if (operatorType == OperatorType.OpLogicalNot)
			{
				this.HasLogicalNotOperator = true;
			}
			else if (operatorType == OperatorType.OpIndirection)
			{
				this.HasIndirectionOperator = true;
				// Indirection and dereference operators are also registered with
				// MemberRegistry.Current.
				MemberRegistry.Current.RegisterPointerOperator();
			}
			else if (operatorType == OperatorType.OpDereference)
			{
				this.HasDereferenceOperator = true;
				MemberRegistry.Current.RegisterPointerOperator();
			}

			OperatorMethod operatorMethod;

			// A cast operator is stored under its target type. If GetCastType's text does not
			// start with the operator keyword, including the empty result, nothing is added and no
			// flag is set.
			if (operatorType == OperatorType.OpExplicitCast)
			{
				string castTo = GetCastType(declaration);

				if (castTo.StartsWith(Keywords.Operator))
				{
					operatorMethod = new OperatorMethod(castTo.Substring(Keywords.Operator.Length).TrimStart());
				}
				else
				{
					return;
				}
			}
			else
			{
				operatorMethod = new OperatorMethod(operatorType);
			}

			if (this._operatorMethods == null)
			{
				this._operatorMethods = new List<OperatorMethod>();
			}

			this._operatorMethods.Add(operatorMethod);

			if (operatorType == OperatorType.OpLessThan)
			{
				this._hasLessThanOperator = true;
			}
		}
	}

	/// <summary>
	/// The text of a conversion operator from the keyword to its parameter list:
	/// "explicit operator int() const" gives "operator int".
	/// </summary>
	private static string GetCastType(string declaration)
	{
		int operatorIndex = LineTools.IndexOfWord(declaration, Keywords.Operator, 0, true);
		if (operatorIndex == -1)
		{
			return "";
		}
		// Without a '(' the rest of the declaration after the keyword is taken.
		int parameterIndex = declaration.IndexOf('(', operatorIndex);
		if (parameterIndex == -1)
		{
			parameterIndex = declaration.Length;
		}
		return declaration.Substring(operatorIndex, parameterIndex - operatorIndex).Trim();
	}

	public bool HasLessThanOperator
	{
		get
		{
			return this._hasLessThanOperator;
		}
	}

	/// <summary>
	/// For any other category, neutral values are returned whatever was stored.
	/// </summary>
	public void GetFunctionPointerInfo(out bool isMarked, out bool hasKeyword, out string parameterNames)
	{
		if (this.Category == TypeCategory.FunctionPointerType)
		{
			isMarked = this._isMarked;
			hasKeyword = this._hasKeyword;
			parameterNames = this._parameterNames;
		}
		else
		{
			isMarked = false;
			hasKeyword = false;
			parameterNames = "";
		}
	}

	public List<OperatorMethod> GetOperatorMethods(out bool hasLogicalNotOperator, out bool hasIndirectionOperator, out bool hasDereferenceOperator)
	{
		hasLogicalNotOperator = this.HasLogicalNotOperator;
		hasIndirectionOperator = this.HasIndirectionOperator;
		hasDereferenceOperator = this.HasDereferenceOperator;
		return this._operatorMethods;
	}
}
