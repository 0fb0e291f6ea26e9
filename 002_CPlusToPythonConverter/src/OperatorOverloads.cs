using System.Collections.Generic;

/// <summary>
/// Uses of a variable whose class overloads operators that Python has no operator for.
/// </summary>
internal static class OperatorOverloads
{
	/// <summary>
	/// A C-style cast to the target of the class's conversion operator, "(int)obj", becomes a
	/// call of the target type, "int(obj)". isClassReference tells whether the use dereferences a
	/// pointer to the class ("*p"), so the object itself is meant.
	/// </summary>
	public static void ConvertOperatorUsage(ref string code, string expression, string classType, List<OperatorMethod> operators, List<string> lines, bool isPointer, out bool isClassReference, ref int lineIndex, ref int startIndex, ref int endIndex)
	{
		isClassReference = isPointer && startIndex >= 1 && code[startIndex - 1] == '*' && VariableUsageConverter.IsUnaryAt(code, startIndex - 1);
		foreach (OperatorMethod method in operators)
		{
			if (method.Kind != OperatorType.OpExplicitCast || method.ReturnType.Length == 0)
				continue;
			string cast = "(" + method.ReturnType + ")";
			int castStart = startIndex - cast.Length;
			if (castStart >= 0 && string.CompareOrdinal(code, castStart, cast, 0, cast.Length) == 0)
			{
				code = code.Substring(0, castStart) + method.ReturnType + "(" + expression + ")" + code.Substring(endIndex);
				startIndex = castStart + method.ReturnType.Length + 1;
				endIndex = startIndex + expression.Length;
				return;
			}
		}
	}
}
