using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Finds C++ lambdas in a line and strips the parts Python has no use for: the capture list,
/// attributes, specifiers and the trailing return type.
/// </summary>
internal static class Lambdas
{
	private static readonly Regex Specifiers = new Regex(@"^\s*(mutable|constexpr|consteval|noexcept(\s*\([^)]*\))?|static)\b");

	/// <summary>
	/// Index of the next lambda's capture list at or after start, or -1. A '[' counts as a
	/// capture list when it does not follow a name, a ')' or a ']' (which would make it an
	/// index) and its ']' is followed by a parameter list, a body, a specifier or the end of the
	/// line. isOpen is false only when the body closes on this line as a single return statement
	/// (or is empty), so that it can become an expression.
	/// </summary>
	public static int Find(string line, int start, List<string> lines, int lineIndex, out bool isOpen)
	{
		isOpen = false;
		int[] kinds = LineTools.CharacterKinds(line);
		int index = start - 1;
		while ((index = line.IndexOf('[', index + 1)) > -1)
		{
			if (kinds[index] == LineTools.LiteralCharacter || (index + 1 < line.Length && line[index + 1] == '['))
			{
				index++;
				continue;
			}
			char previous = LineTools.PreviousNonSpaceChar(line, index - 1);
			if (LineTools.IsWordCharacter(previous) || previous == ')' || previous == ']')
			{
				// "return [..." and "= [" are lambdas, "a[" and "new int[" are not.
				string before = line.Substring(0, index).TrimEnd();
				if (!Regex.IsMatch(before, @"\breturn$"))
				{
					continue;
				}
			}
			int close = Parentheses.FindClosing(line, index);
			if (close == -1)
			{
				continue;
			}
			string after = line.Substring(close + 1).TrimStart();
			if (after.Length == 0 || after[0] == '(' || after[0] == '{' || after.StartsWith("mutable") || after.StartsWith("->") || after.StartsWith("<"))
			{
				int body = line.IndexOf('{', close);
				int bodyEnd = Parentheses.FindClosing(line, body);
				if (body == -1 || bodyEnd == -1)
				{
					isOpen = true;
				}
				else
				{
					string statements = Parentheses.Inner(line, body, bodyEnd).Trim().TrimEnd(';').Trim();
					isOpen = statements.Length > 0 && (!Regex.IsMatch(statements, @"^return\b") || LineTools.SplitOutsideBrackets(statements, ';', false).Length > 1);
				}
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Removes [[...]] attributes that follow the lambda's parameter list.
	/// </summary>
	public static void RemoveAttributes(ref string line, int lambdaIndex)
	{
		int index;
		while ((index = line.IndexOf("[[", lambdaIndex + 1, System.StringComparison.Ordinal)) > -1)
		{
			int close = Parentheses.FindClosing(line, index);
			if (close == -1)
			{
				break;
			}
			line = line.Remove(index, close - index + 1);
		}
	}

	/// <summary>
	/// Removes the capture list and the spaces after it; lambdaIndex then points at what
	/// followed it.
	/// </summary>
	public static void RemoveCaptureList(ref string line, ref int lambdaIndex)
	{
		int close = Parentheses.FindClosing(line, lambdaIndex);
		if (close == -1)
		{
			return;
		}
		int end = close + 1;
		while (end < line.Length && line[end] == ' ')
		{
			end++;
		}
		line = line.Remove(lambdaIndex, end - lambdaIndex);
		// Template parameters of a generic lambda, "[]<typename T>(T x)", go with it.
		if (lambdaIndex < line.Length && line[lambdaIndex] == '<')
		{
			int angleClose = Parentheses.FindClosing(line, lambdaIndex);
			if (angleClose > -1)
			{
				line = line.Remove(lambdaIndex, angleClose - lambdaIndex + 1);
			}
		}
	}

	/// <summary>
	/// Removes "-> type" after the parameter list, up to the body or the end of the line.
	/// </summary>
	public static void RemoveTrailingReturnType(ref string line, int lambdaIndex)
	{
		int parameters = LineTools.HasAt(line, lambdaIndex, '(', true) ? line.IndexOf('(', lambdaIndex) : -1;
		int searchFrom = parameters > -1 ? Parentheses.FindClosing(line, parameters) : lambdaIndex - 1;
		if (searchFrom < -1)
		{
			return;
		}
		int arrow = line.IndexOf("->", searchFrom + 1, System.StringComparison.Ordinal);
		if (arrow == -1)
		{
			return;
		}
		// Only specifiers such as mutable may stand between the parameters and the arrow.
		if (WithoutSpecifiers(line.Substring(searchFrom + 1, arrow - searchFrom - 1)).Trim().Length > 0)
		{
			return;
		}
		int end = line.IndexOf('{', arrow);
		if (end == -1)
		{
			line = line.Substring(0, arrow).TrimEnd();
		}
		else
		{
			line = line.Substring(0, arrow).TrimEnd() + " " + line.Substring(end);
		}
	}

	/// <summary>
	/// Notes the lambda forms Python cannot express: constexpr lambdas and captured parameter
	/// packs.
	/// </summary>
	public static void Validate(string line, int lambdaIndex)
	{
		string lambda = line.Substring(lambdaIndex);
		if (Regex.IsMatch(lambda, @"\bconstexpr\b"))
		{
			Notes.Add(ConversionNote.ConstexprLambda);
		}
		if (lambda.Contains("..."))
		{
			Notes.Add(ConversionNote.LambdasCapturingParameterPacksCannotBeConverted);
		}
	}

	/// <summary>
	/// Removes mutable, constexpr, noexcept and similar specifiers after the parameter list.
	/// </summary>
	public static void RemoveSpecifiers(ref string line, int lambdaIndex)
	{
		int parameters = LineTools.HasAt(line, lambdaIndex, '(', true) ? line.IndexOf('(', lambdaIndex) : -1;
		int close = parameters > -1 ? Parentheses.FindClosing(line, parameters) : -1;
		if (close == -1)
		{
			return;
		}
		line = line.Substring(0, close + 1) + WithoutSpecifiers(line.Substring(close + 1));
	}

	/// <summary>
	/// The text with the specifiers at its start removed.
	/// </summary>
	private static string WithoutSpecifiers(string text)
	{
		Match match;
		while ((match = Specifiers.Match(text)).Success)
		{
			text = text.Substring(match.Length);
		}
		return text;
	}

	/// <summary>
	/// Turns a body written on the line after index, "{ return x; }", into the expression "x".
	/// </summary>
	public static void PrepareBody(ref string line, int index)
	{
		int start = System.Math.Max(index, 0);
		int open = line.IndexOf('{', start);
		if (open == -1 || line.Substring(start, open - start).Trim().Trim(')').Length > 0)
		{
			return;
		}
		int close = Parentheses.FindClosing(line, open);
		if (close == -1)
		{
			return;
		}
		string body = Parentheses.Inner(line, open, close).Trim().TrimEnd(';', ' ');
		if (body.StartsWith("return ") || body == "return")
		{
			body = body.Substring("return".Length).Trim();
		}
		if (body.Length == 0)
		{
			body = "None";
		}
		line = line.Substring(0, open) + body + line.Substring(close + 1);
	}
}
