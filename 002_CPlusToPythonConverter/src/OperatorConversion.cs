using System;
using System.Text.RegularExpressions;
using CPlusToPythonConverter;

/// <summary>
/// Overloaded operator methods, for ConversionPasses. The operator is identified by
/// CPlusToPythonConverter.ConvertFunction; the method gets the name through which Python calls
/// the operator ("operator +" becomes "__add__").
/// </summary>
internal static class OperatorConversion
{
	/// <summary>
	/// Which operator the header declares; OpNotConverted when it cannot be converted.
	/// </summary>
	public static OperatorType Classify(string line)
	{
		return ConvertFunction.identifyOperator(SpaceOperator(line));
	}

	/// <summary>
	/// Renames "operator +" in the header to the Python method name of the operator. The caller
	/// adds self, def and the colon.
	/// </summary>
	public static void Convert(ref string line)
	{
		string spaced = SpaceOperator(line);
		OperatorType type = ConvertFunction.identifyOperator(spaced);
		if (type == OperatorType.OpNotConverted)
		{
			return;
		}
		if (type == OperatorType.OpExplicitCast)
		{
			spaced = Regex.Replace(spaced, @"\bexplicit\s+", "");
			Match cast = Regex.Match(spaced, @"\boperator\s+([^(]+?)\s*\(");
			if (cast.Success)
			{
				line = spaced.Substring(0, cast.Index) + CastMethodName(cast.Groups[1].Value) + spaced.Substring(cast.Index + cast.Length - 1);
			}
			return;
		}
		line = spaced.Replace("operator " + ConvertFunction.getOperatorString(type), PythonMethodName(type, ConvertFunction.getFunctionOperatorMethodName(type)));
	}

	/// <summary>
	/// The special method through which Python applies the operator, or methodName when Python
	/// has none for it (&amp;&amp;, ||, !, ++, --, -&gt; and unary *).
	/// </summary>
	internal static string PythonMethodName(OperatorType type, string methodName)
	{
		switch (type)
		{
		case OperatorType.OpAddition: return "__add__";
		case OperatorType.OpSubtraction: return "__sub__";
		case OperatorType.OpMultiply: return "__mul__";
		case OperatorType.OpDivision: return "__truediv__";
		case OperatorType.OpModulus: return "__mod__";
		case OperatorType.OpBitwiseAnd: return "__and__";
		case OperatorType.OpBitwiseOr: return "__or__";
		case OperatorType.OpExclusiveOr: return "__xor__";
		case OperatorType.OpLeftShift: return "__lshift__";
		case OperatorType.OpRightShift: return "__rshift__";
		case OperatorType.OpEquality: return "__eq__";
		case OperatorType.OpInequality: return "__ne__";
		case OperatorType.OpLessThan: return "__lt__";
		case OperatorType.OpLessThanOrEqual: return "__le__";
		case OperatorType.OpGreaterThan: return "__gt__";
		case OperatorType.OpGreaterThanOrEqual: return "__ge__";
		case OperatorType.OpUnaryNegation: return "__neg__";
		case OperatorType.OpUnaryPlus: return "__pos__";
		case OperatorType.OpOnesComplement: return "__invert__";
		case OperatorType.OpAdditionAssignment: return "__iadd__";
		case OperatorType.OpSubtractionAssignment: return "__isub__";
		case OperatorType.OpMultiplyAssignment: return "__imul__";
		case OperatorType.OpDivisionAssignment: return "__itruediv__";
		case OperatorType.OpModulusAssignment: return "__imod__";
		case OperatorType.OpBitwiseAndAssignment: return "__iand__";
		case OperatorType.OpBitWiseOrAssignment: return "__ior__";
		case OperatorType.OpExclusiveOrAssignment: return "__ixor__";
		case OperatorType.OpLeftShiftAssignment: return "__ilshift__";
		case OperatorType.OpRightShiftAssignment: return "__irshift__";
		case OperatorType.OpFunctorMethod: return ExpressionConversion.CallOperatorName;
		}
		return methodName;
	}

	/// <summary>
	/// The conversion method Python calls for a cast to the type: int(x) calls __int__, float(x)
	/// __float__, bool(x) __bool__ and str(x) __str__. Other types keep ConvertFunction's "toType"
	/// name.
	/// </summary>
	private static string CastMethodName(string type)
	{
		string plain = Regex.Replace(type, @"\bconst\b|\bstd::|[&*]", "").Trim();
		if (Regex.IsMatch(plain, @"^(unsigned\s+|signed\s+)?(int|long|short|long long|size_t|char)$"))
		{
			return "__int__";
		}
		if (plain == "float" || plain == "double" || plain == "long double")
		{
			return "__float__";
		}
		if (plain == "bool")
		{
			return "__bool__";
		}
		if (plain == "string" || plain == "str")
		{
			return "__str__";
		}
		return ConvertFunction.getFunctionOperatorMethodName(plain);
	}

	/// <summary>
	/// Writes the operator after the keyword with exactly one space ("operator+(" becomes
	/// "operator +("), the spelling ConvertFunction matches on.
	/// </summary>
	private static string SpaceOperator(string line)
	{
		return Regex.Replace(line, @"\boperator\s*(\(\s*\)|<=>|->|<<=|>>=|<<|>>|&&|\|\||\+\+|--|[-+*/%^&|~!=<>,]=?|new\b|delete\b)\s*(?=\()", delegate (Match m)
		{
			return "operator " + Regex.Replace(m.Groups[1].Value, @"\s+", "");
		});
	}
}
