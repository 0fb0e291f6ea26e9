using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Control statements in Python form: condition headers, switch/case as if/elif chains, the
/// while form of counted for loops, jumps, and the operator words of the final pass.
/// </summary>
internal static class ControlFlowConversion
{
	private static readonly Regex ConditionHeader = new Regex(@"^(if|else\s+if|elif|while|switch)\s*\(");

	/// <summary>
	/// C math functions that live in Python's math module.
	/// </summary>
	private static readonly string[] MathFunctions = { "sqrt", "pow", "fabs", "floor", "ceil", "sin", "cos", "tan", "asin", "acos", "atan", "atan2", "sinh", "cosh", "tanh", "exp", "log", "log10", "log2", "hypot", "fmod", "trunc", "cbrt" };

	/// <summary>
	/// "if (c)" becomes "if c", likewise for else if, while and switch. A brace after the
	/// condition is dropped from the line (RemoveOpeningBrace takes it out of the source lines).
	/// </summary>
	public static void RemoveConditionParentheses(ref string line)
	{
		string indent = LineTools.GetIndent(line);
		string text = line.Trim();
		Match header = ConditionHeader.Match(text);
		if (!header.Success)
		{
			return;
		}
		int open = header.Length - 1;
		int close = Parentheses.FindClosing(text, open);
		if (close < 0)
		{
			return;
		}
		string condition = text.Substring(open + 1, close - open - 1).Trim();
		string rest = text.Substring(close + 1).Trim();
		if (rest.StartsWith("{"))
		{
			rest = rest.Substring(1).Trim();
		}
		line = indent + header.Groups[1].Value + " " + condition;
		if (rest == ";")
		{
			line += ";";
		}
		else if (rest.Length > 0)
		{
			line += " " + rest;
		}
	}

	/// <summary>
	/// Takes the opening brace off the header line at lineIndex and puts it on a line of its own
	/// right after it, so the brace handler sees it and the new block waits for its closing brace.
	/// A brace that already stands on the next line is left where it is.
	/// </summary>
	public static void RemoveOpeningBrace(List<string> lines, int lineIndex)
	{
		if (lineIndex < 0 || lineIndex >= lines.Count)
		{
			return;
		}
		string header = lines[lineIndex];
		string code = CodePart(header);
		string trimmed = code.TrimEnd();
		if (trimmed.Trim() == "{" || !trimmed.EndsWith("{"))
		{
			return;
		}
		string comment = header.Substring(code.Length);
		lines[lineIndex] = trimmed.Substring(0, trimmed.Length - 1).TrimEnd() + (comment.Length > 0 ? " " + comment.Trim() : "");
		lines.Insert(lineIndex + 1, LineTools.GetIndent(header) + "{");
	}

	/// <summary>
	/// Rewrites "for (init; condition; increment)" as "while condition:". The converted init
	/// statements are written to output before the loop. The converted increment comes back in
	/// incrementLines, as lines ("\r\n" + body indent + statement) to be written where the loop body
	/// ends and before a continue.
	/// </summary>
	public static void ConvertWhileCondition(ref string line, StringBuilder output, int depth, out string incrementLines)
	{
		incrementLines = "";
		string indent = LineTools.GetIndent(line);
		if (indent.Length == 0 && depth > 0 && line.Trim().Length > 0)
		{
			for (int i = 0; i < depth; i++)
			{
				indent += OutputFormat.IndentUnit;
			}
		}
		string text = line.Trim();
		// Lines written straight to the global-code buffer get its extra indent unit, which the
		// loop line itself receives when it is written.
		string extra = GlobalScope.IsGlobalOutput(output) && TypeScope.Current.OuterClassName.Length == 0 ? OutputFormat.IndentUnit : "";
		Match header = Regex.Match(text, @"^for\s*\(");
		if (!header.Success)
		{
			return;
		}
		int open = header.Length - 1;
		int close = Parentheses.FindClosing(text, open);
		if (close < 0)
		{
			return;
		}
		string[] parts = ExpressionConversion.SplitTopLevel(text.Substring(open + 1, close - open - 1), ';');
		if (parts.Length != 3)
		{
			return;
		}
		string init = parts[0].Trim();
		string loopCondition = parts[1].Trim();
		string increment = parts[2].Trim();
		if (init.Length > 0)
		{
			foreach (string statement in SplitStatements(init, true))
			{
				foreach (string convertedLine in ConvertedLines(statement))
				{
					output.Append((output.Length > 0 ? "\r\n" : "") + extra + indent + convertedLine);
				}
			}
		}
		line = indent + "while " + (loopCondition.Length > 0 ? loopCondition : "true") + ":";
		if (increment.Length > 0)
		{
			foreach (string statement in SplitStatements(increment, false))
			{
				foreach (string convertedLine in ConvertedLines(statement))
				{
					incrementLines += "\r\n" + extra + indent + OutputFormat.IndentUnit + convertedLine;
				}
			}
		}
	}

	/// <summary>
	/// "case X:" becomes "if expr == X:" for the first label of the switch on top of switches and
	/// "elif expr == X:" after it, one level out, so the case body nests under it. Labels that fall through
	/// directly into this one are merged ("if expr in (1, 2):"), and the breaks that end the case
	/// are removed from the source lines. A label with nothing after it is dropped (handled).
	/// </summary>
	public static void ConvertCase(ref string line, Stack<SwitchInfo> switches, List<string> lines, int lineIndex, out bool handled)
	{
		handled = false;
		if (switches == null || switches.Count == 0)
		{
			return;
		}
		SwitchInfo switchInfo = switches.Peek();
		string value = CaseValue(line.Trim());
		bool hasEarlierLabel;
		string expression = SwitchExpression(lines, lineIndex, out hasEarlierLabel);
		if (switchInfo.Expression.Length > 0)
		{
			expression = switchInfo.Expression;
		}
		hasEarlierLabel = switchInfo.CaseCount > 0 || switchInfo.HasDefault;
		if (value == null || expression == null)
		{
			return;
		}
		List<string> values = new List<string> { value };
		bool reachesDefault = false;
		int next = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
		while (next > -1)
		{
			string label = CodePart(lines[next]).Trim();
			string mergedValue = CaseValue(label);
			if (mergedValue != null)
			{
				values.Add(mergedValue);
			}
			else if (Regex.IsMatch(label, @"^default\s*:$"))
			{
				reachesDefault = true;
			}
			else
			{
				break;
			}
			lines[next] = "ignore";
			next = CodeTools.NextCodeLine(lines, next + 1, true);
		}
		if (next < 0 || CodePart(lines[next]).Trim() == "}")
		{
			handled = true;
			return;
		}
		RemoveCaseBreaks(lines, lineIndex + 1);
		switchInfo.CaseCount += values.Count;
		switchInfo.HasDefault = switchInfo.HasDefault || reachesDefault;
		string indent = OuterIndent(LineTools.GetIndent(line));
		if (reachesDefault)
		{
			line = indent + (hasEarlierLabel ? "else:" : "if true:");
		}
		else if (values.Count == 1)
		{
			line = indent + (hasEarlierLabel ? "elif " : "if ") + expression + " == " + value + ":";
		}
		else
		{
			line = indent + (hasEarlierLabel ? "elif " : "if ") + expression + " in (" + string.Join(", ", values.ToArray()) + "):";
		}
	}

	/// <summary>
	/// "default:" becomes "else:" after earlier labels, or "if true:" when it is the only one.
	/// A default whose body is empty or only "break;" is dropped together with that break; the
	/// index then moves past the consumed lines.
	/// </summary>
	public static void ConvertDefault(ref string line, List<string> lines, ref int lineIndex, StringBuilder output, Stack<SwitchInfo> switches, out bool handled)
	{
		handled = false;
		if (switches == null || switches.Count == 0)
		{
			return;
		}
		SwitchInfo switchInfo = switches.Peek();
		bool hasEarlierLabel;
		if (SwitchExpression(lines, lineIndex, out hasEarlierLabel) == null && switchInfo.Expression.Length == 0)
		{
			return;
		}
		hasEarlierLabel = switchInfo.CaseCount > 0 || switchInfo.HasDefault;
		int next = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
		if (next > -1 && Regex.IsMatch(CodePart(lines[next]).Trim(), @"^break\s*;$"))
		{
			int afterBreak = CodeTools.NextCodeLine(lines, next + 1, true);
			if (afterBreak < 0 || CodePart(lines[afterBreak]).Trim() == "}")
			{
				lines[next] = "ignore";
				lineIndex = next;
				handled = true;
				return;
			}
		}
		if (next < 0 || CodePart(lines[next]).Trim() == "}")
		{
			handled = true;
			return;
		}
		RemoveCaseBreaks(lines, lineIndex + 1);
		switchInfo.HasDefault = true;
		line = OuterIndent(LineTools.GetIndent(line)) + (hasEarlierLabel ? "else:" : "if true:");
	}

	/// <summary>
	/// "break;" in Python form. The breaks that end switch cases were already taken out of the
	/// source lines by ConvertCase and ConvertDefault, so what remains leaves a loop.
	/// </summary>
	public static void ConvertBreak(ref string line)
	{
		ConvertJump(ref line, "break");
	}

	public static void ConvertContinue(ref string line)
	{
		ConvertJump(ref line, "continue");
	}

	/// <summary>
	/// A "continue" in a for loop that became a while loop first runs the loop's increment (kept
	/// on the block by ConvertWhileCondition), written at the continue's indent; later lines of a
	/// line written to the global-code buffer get its extra indent unit here.
	/// </summary>
	public static void AddLoopIncrement(ref string line, Stack<Block> blocks, StringBuilder output)
	{
		if (line.Trim() != "continue")
		{
			return;
		}
		foreach (Block block in blocks)
		{
			if (block.Type == BlockType.ForBlock || block.Type == BlockType.DoWhileBlock)
			{
				return;
			}
			if (block.Type == BlockType.WhileBlock)
			{
				string indent = LineTools.GetIndent(line);
				string extra = GlobalScope.IsGlobalOutput(output) && TypeScope.Current.OuterClassName.Length == 0 ? OutputFormat.IndentUnit : "";
				string text = "";
				foreach (string statement in block.Leading_Whitespace.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
				{
					text += (text.Length == 0 ? indent : "\r\n" + extra + indent) + statement.Trim();
				}
				if (text.Length > 0)
				{
					line = text + "\r\n" + extra + line;
				}
				return;
			}
		}
	}

	/// <summary>
	/// "return;" becomes "return", and parentheses around the whole returned value are dropped:
	/// "return (a + b);" becomes "return a + b".
	/// </summary>
	public static void ConvertReturn(ref string line)
	{
		string indent = LineTools.GetIndent(line);
		string text = line.Trim();
		Match keyword = Regex.Match(text, @"^return\b\s*");
		if (!keyword.Success)
		{
			return;
		}
		string value = text.Substring(keyword.Length).TrimEnd(';').Trim();
		if (value.StartsWith("(") && Parentheses.FindClosing(value, 0) == value.Length - 1 && value.IndexOf(',') < 0)
		{
			value = value.Substring(1, value.Length - 2).Trim();
		}
		line = indent + (value.Length > 0 ? "return " + value : "return");
	}

	/// <summary>
	/// An assignment inside an if, elif or while condition becomes an assignment expression:
	/// "if (x = f()) > 0:" becomes "if (x := f()) > 0:". Left for ConvertConditionalAssignment
	/// when the walrus option is off.
	/// </summary>
	public static void ConvertAssignmentsInConditions(ref string line, bool isDeclaration)
	{
		if (isDeclaration || !Options.PythonOptions.UseWalrusOperator)
		{
			return;
		}
		string indent;
		string keyword;
		string condition;
		int assignment = FindConditionAssignment(line, out indent, out keyword, out condition);
		if (assignment < 0)
		{
			return;
		}
		bool topLevel = Depth(condition, assignment) == 0;
		condition = condition.Substring(0, assignment).TrimEnd() + " := " + condition.Substring(assignment + 1).TrimStart();
		if (topLevel)
		{
			condition = "(" + condition + ")";
		}
		line = indent + keyword + " " + condition + ":";
	}

	/// <summary>
	/// "else stmt;" with the statement on the same line becomes "else: stmt", and "else;" becomes
	/// "else: pass".
	/// </summary>
	public static void ConvertElse(ref string line)
	{
		string indent = LineTools.GetIndent(line);
		string text = line.Trim();
		Match keyword = Regex.Match(text, @"^else\b\s*");
		if (!keyword.Success)
		{
			return;
		}
		string rest = text.Substring(keyword.Length);
		if (rest.StartsWith(":") || rest.StartsWith("{") || Regex.IsMatch(rest, @"^if\b"))
		{
			return;
		}
		if (rest.TrimEnd(';').Trim().Length == 0)
		{
			line = indent + "else: pass";
		}
		else
		{
			line = indent + "else: " + rest;
		}
	}

	/// <summary>
	/// Increments and decrements inside an if, elif or while condition become assignment
	/// expressions that yield the value the C++ operator yields.
	/// </summary>
	public static void ConvertIncrementStatements(ref string line)
	{
		if (line.IndexOf("++", StringComparison.Ordinal) < 0 && line.IndexOf("--", StringComparison.Ordinal) < 0)
		{
			return;
		}
		string indent;
		string keyword;
		string condition;
		if (!SplitConditionLine(line, out indent, out keyword, out condition))
		{
			return;
		}
		line = indent + keyword + " " + ExpressionConversion.ConvertIncrementsToExpressions(condition) + ":";
	}

	/// <summary>
	/// On the tail line of a do-while, returns in trailingStatement the statement that follows
	/// "while (...);" on the same source line, to be converted after the tail. Otherwise it moves
	/// an assignment out of an if, elif or while condition (when no assignment expression was
	/// made): before an if it is written to output; an elif becomes "else:" holding the
	/// assignment and a nested if (convertedToElse); a while becomes "while true:" whose body
	/// starts with the assignment and a break test.
	/// </summary>
	public static void ConvertConditionalAssignment(ref string line, List<string> lines, int lineIndex, StringBuilder output, bool isDoWhileEnd, out string trailingStatement, out bool convertedToElse, string extraIndent)
	{
		trailingStatement = "";
		convertedToElse = false;
		if (isDoWhileEnd)
		{
			if (lineIndex >= 0 && lineIndex < lines.Count)
			{
				string source = CodePart(lines[lineIndex]);
				Match tail = Regex.Match(source, @"\bwhile\s*\(");
				if (tail.Success)
				{
					int close = Parentheses.FindClosing(source, tail.Index + tail.Length - 1);
					if (close > -1)
					{
						string rest = source.Substring(close + 1).Trim();
						if (rest.StartsWith(";"))
						{
							trailingStatement = rest.Substring(1).Trim();
						}
					}
				}
			}
			return;
		}
		string indent;
		string keyword;
		string condition;
		int assignment = FindConditionAssignment(line, out indent, out keyword, out condition);
		if (assignment < 0)
		{
			return;
		}
		string target;
		string value;
		string remainingCondition;
		if (!ExtractAssignment(condition, assignment, out target, out value, out remainingCondition))
		{
			return;
		}
		string unit = OutputFormat.IndentUnit;
		if (keyword == "if")
		{
			output.Append((output.Length > 0 ? "\r\n" : "") + extraIndent + indent + target + " = " + value);
			line = indent + "if " + remainingCondition + ":";
		}
		else if (keyword == "elif" || keyword == "else if")
		{
			line = indent + "else:\r\n" + extraIndent + indent + unit + target + " = " + value + "\r\n" + extraIndent + indent + unit + "if " + remainingCondition + ":";
			convertedToElse = true;
		}
		else if (keyword == "while")
		{
			int openBrace = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
			if (openBrace < 0 || !CodePart(lines[openBrace]).Trim().StartsWith("{"))
			{
				return;
			}
			string bodyIndent = LineTools.GetIndent(lines[openBrace]) + unit;
			lines.Insert(openBrace + 1, bodyIndent + "if (!(" + remainingCondition + ")) break;");
			lines.Insert(openBrace + 1, bodyIndent + target + " = " + value + ";");
			line = indent + "while true:";
		}
	}

	/// <summary>
	/// Keeps C++ integer division, which truncates toward zero: "7 / 2" becomes "int(7 / 2)", and
	/// "a / b" becomes "(int(a / b) if isinstance(a, int) and isinstance(b, int) else a / b)", so
	/// it truncates only when both values are integers at run time. The left operand is the whole
	/// chain of '*' and '%' before the '/', since C++ groups them left to right: in "c * 9 / 5"
	/// it is "c * 9". Operands of a known declared type need no run-time test, and a
	/// floating-point literal or variable in either operand keeps the true division. Operands with
	/// calls are left alone, so nothing is evaluated twice.
	/// </summary>
	public static void ConvertIntegerDivision(ref string line)
	{
		if (line.IndexOf('/') < 0)
		{
			return;
		}
		// A cast to int, "int(len(v))", is an integer operand too.
		const string operand = @"(?:int\((?:[^()]|\([^()]*\))*\)|\([\w\s.+\-*%]*\)|[A-Za-z_][\w.]*(?:\[[^\[\]()]*\])*|\d+(?:\.\d*)?(?:[eE][-+]?\d+)?[fFlLuU]*)";
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![*/%]\s*)(?<![\w.\]\)])(" + operand + @"(?:\s*[*%]\s*" + operand + @")*)\s*/(?![/=*])\s*(" + operand + @")(?![\w.(\[])", delegate (Match m)
		{
			string left = m.Groups[1].Value;
			string right = m.Groups[2].Value;
			List<string> tests = new List<string>();
			List<string> parts = new List<string>(Regex.Split(left, @"\s*[*%]\s*(?![^()]*\))"));
			parts.Add(right);
			foreach (string part in parts)
			{
				string kind = DivisionOperandKind(part);
				if (kind == "float")
				{
					return m.Value;
				}
				if (kind.Length == 0 && !tests.Contains("isinstance(" + part + ", int)"))
				{
					tests.Add("isinstance(" + part + ", int)");
				}
			}
			string division = left + " / " + right;
			return tests.Count == 0 ? "int(" + division + ")" : "(int(" + division + ") if " + string.Join(" and ", tests) + " else " + division + ")";
		});
	}

	/// <summary>
	/// "int" or "float" for a literal or a variable of a known numeric type, "" when unknown.
	/// </summary>
	private static string DivisionOperandKind(string operand)
	{
		if (char.IsDigit(operand[0]))
		{
			return Regex.IsMatch(operand, @"^\d+[lLuU]*$") ? "int" : "float";
		}
		if (operand.StartsWith("int("))
		{
			return "int";
		}
		// A parenthesized sum or product without calls, "(n + 1)", is as float as its operands.
		if (operand.StartsWith("("))
		{
			string kind = "int";
			foreach (string part in Regex.Split(operand.Trim('(', ')'), @"[-+*%\s]+"))
			{
				string partKind = part.Length > 0 ? DivisionOperandKind(part) : "int";
				kind = partKind == "float" || kind == "float" ? "float" : partKind.Length == 0 ? "" : kind;
			}
			return kind;
		}
		VariableEntry variable;
		string name = Regex.Replace(operand, @"^(?:this|self)\.", "");
		if (!Regex.IsMatch(name, @"^\w+$") || !MemberRegistry.Current.TryGetVariable(name, out variable) || variable.TypeInfo.IsPointer || variable.TypeInfo.ArraySuffix.Length > 0)
		{
			return "";
		}
		switch (LibraryTypes.GetPrimitiveType(variable.TypeInfo.ClassType))
		{
			case PrimitiveType.Double:
			case PrimitiveType.Float:
				return "float";
			case PrimitiveType.Int:
			case PrimitiveType.Long:
			case PrimitiveType.Short:
			case PrimitiveType.UnsignedInt:
			case PrimitiveType.UnsignedLong:
			case PrimitiveType.UnsignedShort:
				return "int";
			default:
				return "";
		}
	}

	/// <summary>
	/// C math calls become calls into the math module ("sqrt(x)" becomes "math.sqrt(x)", "M_PI"
	/// becomes "math.pi"); abs, min and max become the Python built-ins.
	/// </summary>
	public static void ConvertMathCalls(ref string line)
	{
		string functions = string.Join("|", MathFunctions);
		// A call whose argument is a string literal, such as log("message"), is a function of the
		// program's own and keeps its name.
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.>:])(?:(?:std\s*::\s*)|::)?\b(" + functions + @")\s*\((?!\s*"")", "math.$1(");
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.>:])(?:std\s*::\s*)?\b(?:f|l|ll)?abs\s*\(", "abs(");
		line = ExpressionConversion.ReplaceInCode(line, @"(?<![\w.>])std\s*::\s*(min|max)\s*\(", "$1(");
		line = ExpressionConversion.ReplaceInCode(line, @"\bM_PI\b", "math.pi");
		line = ExpressionConversion.ReplaceInCode(line, @"\bM_E\b", "math.e");
	}

	/// <summary>
	/// Final pass: "&amp;&amp;" becomes "and" and "||" becomes "or".
	/// </summary>
	public static void ConvertLogicalOperators(ref string line)
	{
		if (line.IndexOf("&&", StringComparison.Ordinal) < 0 && line.IndexOf("||", StringComparison.Ordinal) < 0)
		{
			return;
		}
		line = ExpressionConversion.ReplaceInCode(line, @"\s*&&\s*", " and ");
		line = ExpressionConversion.ReplaceInCode(line, @"\s*\|\|\s*", " or ");
	}

	/// <summary>
	/// Final pass: "!x" becomes "not x". The negated operand is put in parentheses when an
	/// arithmetic or comparison operator follows it, because "not" binds more loosely in Python
	/// than "!" in C++.
	/// </summary>
	public static void ConvertNot(ref string line)
	{
		int position = 0;
		while (true)
		{
			int bang = line.IndexOf('!', position);
			if (bang < 0)
			{
				return;
			}
			position = bang + 1;
			if ((bang + 1 < line.Length && line[bang + 1] == '=') || !ExpressionConversion.IsCode(line, bang))
			{
				continue;
			}
			int operandStart = bang + 1;
			while (operandStart < line.Length && line[operandStart] == ' ')
			{
				operandStart++;
			}
			int operandEnd = OperandEnd(line, operandStart);
			if (operandEnd <= operandStart)
			{
				continue;
			}
			string operand = line.Substring(operandStart, operandEnd - operandStart);
			int after = operandEnd;
			while (after < line.Length && line[after] == ' ')
			{
				after++;
			}
			bool wrap = after < line.Length && "=<>+-*/%&|^".IndexOf(line[after]) > -1 && !(line[after] == '=' && after + 1 < line.Length && line[after + 1] != '=');
			string replacement = wrap ? "(not " + operand + ")" : "not " + operand;
			if (bang > 0 && (char.IsLetterOrDigit(line[bang - 1]) || line[bang - 1] == '_'))
			{
				replacement = " " + replacement;
			}
			line = line.Substring(0, bang) + replacement + line.Substring(operandEnd);
			position = bang + 1;
		}
	}

	/// <summary>
	/// End of the operand that starts at start: a name with member access, calls and subscripts,
	/// a parenthesized expression, a literal, or a further negation.
	/// </summary>
	private static int OperandEnd(string line, int start)
	{
		int i = start;
		if (i >= line.Length)
		{
			return start;
		}
		if (line[i] == '!')
		{
			int inner = i + 1;
			while (inner < line.Length && line[inner] == ' ')
			{
				inner++;
			}
			return OperandEnd(line, inner);
		}
		if (line.Substring(i).StartsWith("not "))
		{
			return OperandEnd(line, i + 4);
		}
		if (line[i] == '(')
		{
			int close = Parentheses.FindClosing(line, i);
			if (close < 0)
			{
				return start;
			}
			i = close + 1;
		}
		else if (char.IsLetterOrDigit(line[i]) || line[i] == '_')
		{
			while (i < line.Length && (char.IsLetterOrDigit(line[i]) || line[i] == '_'))
			{
				i++;
			}
		}
		else
		{
			return start;
		}
		return ExpressionConversion.PostfixEnd(line, i);
	}

	private static void ConvertJump(ref string line, string keyword)
	{
		string text = line.Trim();
		if (Regex.IsMatch(text, "^" + keyword + @"\s*;?$"))
		{
			line = LineTools.GetIndent(line) + keyword;
		}
	}

	/// <summary>
	/// Splits an if, elif, else if or while line that ends with ':' into its parts.
	/// </summary>
	private static bool SplitConditionLine(string line, out string indent, out string keyword, out string condition)
	{
		indent = LineTools.GetIndent(line);
		keyword = "";
		condition = "";
		string text = line.Trim();
		Match header = Regex.Match(text, @"^(if|elif|else\s+if|while)\s+(.*):$");
		if (!header.Success)
		{
			return false;
		}
		keyword = Regex.Replace(header.Groups[1].Value, @"\s+", " ");
		condition = header.Groups[2].Value.Trim();
		return condition.Length > 0;
	}

	/// <summary>
	/// Splits an if, elif or while line (see SplitConditionLine) and returns the index of the
	/// assignment in its condition; -1 when the line is no such header or has none.
	/// </summary>
	private static int FindConditionAssignment(string line, out string indent, out string keyword, out string condition)
	{
		return SplitConditionLine(line, out indent, out keyword, out condition) ? FindConditionAssignment(condition) : -1;
	}

	/// <summary>
	/// Index of the first plain assignment '=' in a condition (not ==, !=, &lt;=, &gt;=, :=,
	/// or a compound assignment) whose target is a simple name; -1 if there is none.
	/// </summary>
	private static int FindConditionAssignment(string condition)
	{
		bool[] mask = ExpressionConversion.CodeMask(condition);
		for (int i = 1; i < condition.Length - 1; i++)
		{
			if (condition[i] != '=' || !mask[i] || condition[i + 1] == '=' || "=!<>:+-*/%&|^".IndexOf(condition[i - 1]) > -1)
			{
				continue;
			}
			int end = i - 1;
			while (end >= 0 && condition[end] == ' ')
			{
				end--;
			}
			int start = end;
			while (start >= 0 && (char.IsLetterOrDigit(condition[start]) || condition[start] == '_'))
			{
				start--;
			}
			if (end > start && !char.IsDigit(condition[start + 1]) && (start < 0 || condition[start] != '.'))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Takes "(x = value)" (or a top-level "x = value") out of a condition, leaving the name in
	/// its place.
	/// </summary>
	private static bool ExtractAssignment(string condition, int assignment, out string target, out string value, out string remainingCondition)
	{
		target = "";
		value = "";
		remainingCondition = "";
		int end = assignment - 1;
		while (end >= 0 && condition[end] == ' ')
		{
			end--;
		}
		int start = end;
		while (start > 0 && (char.IsLetterOrDigit(condition[start - 1]) || condition[start - 1] == '_'))
		{
			start--;
		}
		target = condition.Substring(start, end - start + 1);
		int open = start - 1;
		while (open >= 0 && condition[open] == ' ')
		{
			open--;
		}
		if (open >= 0 && condition[open] == '(')
		{
			int close = Parentheses.FindClosing(condition, open);
			if (close < 0)
			{
				return false;
			}
			value = condition.Substring(assignment + 1, close - assignment - 1).Trim();
			remainingCondition = condition.Substring(0, open) + target + condition.Substring(close + 1);
		}
		else if (Depth(condition, assignment) == 0)
		{
			value = condition.Substring(assignment + 1).Trim();
			remainingCondition = condition.Substring(0, start) + target;
		}
		else
		{
			return false;
		}
		remainingCondition = remainingCondition.Trim();
		return value.Length > 0;
	}

	private static int Depth(string text, int index)
	{
		bool[] mask = ExpressionConversion.CodeMask(text);
		int depth = 0;
		for (int i = 0; i < index; i++)
		{
			if (!mask[i])
			{
				continue;
			}
			if (text[i] == '(' || text[i] == '[')
			{
				depth++;
			}
			else if (text[i] == ')' || text[i] == ']')
			{
				depth--;
			}
		}
		return depth;
	}

	/// <summary>
	/// Splits the init or increment part of a for header into statements. A declaration with
	/// several declarators ("int i = 0, j = 9") gives one declaration per name ("int i = 0",
	/// "int j = 9").
	/// </summary>
	private static List<string> SplitStatements(string part, bool isInit)
	{
		List<string> statements = new List<string>();
		string typeName = "";
		Match declaration = Regex.Match(part, @"^((?:(?:const|unsigned|signed|long|short|static)\s+)*[A-Za-z_][\w:]*(?:<[^=]*>)?\s+)(?=[\*&]*[A-Za-z_]\w*\s*(?:=|,|\[|\{|\(|$))");
		if (isInit && declaration.Success && !Regex.IsMatch(part, @"^(return|delete|new)\b"))
		{
			typeName = declaration.Groups[1].Value;
			part = part.Substring(declaration.Length);
		}
		foreach (string statement in ExpressionConversion.SplitTopLevel(part, ','))
		{
			if (statement.Trim().Length > 0)
			{
				statements.Add(typeName + statement.Trim());
			}
		}
		return statements;
	}

	/// <summary>
	/// Converts one C++ statement through the statement pipeline and returns its output lines
	/// without indentation.
	/// </summary>
	private static List<string> ConvertedLines(string statement)
	{
		List<string> result = new List<string>();
		string converted = ConversionPasses.ConvertFragment(statement + ";", true, null, false);
		foreach (string convertedLine in converted.Replace("\r\n", "\n").Split('\n'))
		{
			if (convertedLine.Trim().Length > 0)
			{
				result.Add(convertedLine.Trim());
			}
		}
		return result;
	}

	/// <summary>
	/// The value of a "case X:" label, or null when the text is not one.
	/// </summary>
	private static string CaseValue(string text)
	{
		Match label = Regex.Match(text, @"^case\b\s*(.+?)\s*:$");
		return label.Success ? label.Groups[1].Value : null;
	}

	/// <summary>
	/// Finds the switch that encloses the label at lineIndex in the source lines and returns its
	/// expression, or null. hasEarlierLabel tells whether a case or default label of the same
	/// switch comes before.
	/// </summary>
	private static string SwitchExpression(List<string> lines, int lineIndex, out bool hasEarlierLabel)
	{
		hasEarlierLabel = false;
		int depth = 0;
		for (int i = lineIndex - 1; i >= 0; i--)
		{
			if (lines[i] == "ignore")
			{
				continue;
			}
			string code = CodePart(lines[i]);
			bool[] mask = ExpressionConversion.CodeMask(code);
			for (int j = code.Length - 1; j >= 0; j--)
			{
				if (!mask[j])
				{
					continue;
				}
				if (code[j] == '}')
				{
					depth++;
				}
				else if (code[j] == '{')
				{
					depth--;
					if (depth < 0)
					{
						string header = code.Substring(0, j);
						if (header.Trim().Length == 0)
						{
							int previous = PreviousCode(lines, i - 1);
							header = previous > -1 ? CodePart(lines[previous]) : "";
						}
						Match keyword = Regex.Match(header, @"\bswitch\s*\(");
						if (!keyword.Success)
						{
							return null;
						}
						int close = Parentheses.FindClosing(header, keyword.Index + keyword.Length - 1);
						return close < 0 ? null : header.Substring(keyword.Index + keyword.Length, close - keyword.Index - keyword.Length).Trim();
					}
				}
			}
			string label = code.Trim();
			if (depth == 0 && (CaseValue(label) != null || Regex.IsMatch(label, @"^default\s*:")))
			{
				hasEarlierLabel = true;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes the "break;" lines that end the case body starting at start: they are marked
	/// "ignore", or become an empty statement when the break is all the body holds. A body that
	/// falls through into the next label gets a copy of the statements C++ runs after it (see
	/// CopyFallThrough). Returns the index of the label or closing brace that ends the body.
	/// </summary>
	private static int RemoveCaseBreaks(List<string> lines, int start, bool copyFallThrough = true)
	{
		bool terminated;
		return RemoveCaseBreaks(lines, start, copyFallThrough, out terminated);
	}

	/// <summary>
	/// terminated tells whether the body's last statement leaves the case (break, return, throw,
	/// continue, goto), so that it does not fall through into the next label.
	/// </summary>
	private static int RemoveCaseBreaks(List<string> lines, int start, bool copyFallThrough, out bool terminated)
	{
		int depth = 0;
		// A body written as a bare braced block ("case 3: { ...; break; }") ends with breaks one
		// level in; bodyDepth is that level while the block is open.
		int bodyDepth = 0;
		bool hasStatement = false;
		terminated = false;
		string bodyIndent = null;
		int braceClose = -1;
		for (int i = start; i < lines.Count; i++)
		{
			if (lines[i] == "ignore")
			{
				continue;
			}
			string code = CodePart(lines[i]).Trim();
			if (code.Length == 0)
			{
				continue;
			}
			if (depth == 0 && (CaseValue(code) != null || Regex.IsMatch(code, @"^default\s*:")))
			{
				if (copyFallThrough && hasStatement && !terminated)
				{
					// A braced body ("case 1: { ... }") gets the copy inside its braces.
					CopyFallThrough(lines, i, braceClose > -1 && braceClose == PreviousCode(lines, i - 1) ? braceClose : i, bodyIndent);
				}
				return i;
			}
			if (depth == 0 && !hasStatement && code == "{")
			{
				depth = bodyDepth = 1;
				continue;
			}
			bodyIndent = bodyIndent ?? LineTools.GetIndent(lines[i]);
			if (depth == bodyDepth && Regex.IsMatch(code, @"^break\s*;$"))
			{
				lines[i] = hasStatement ? "ignore" : LineTools.GetIndent(lines[i]) + ";";
				hasStatement = true;
				terminated = true;
				continue;
			}
			if (!Regex.IsMatch(code, @"^[{}\s]*$"))
			{
				terminated = depth == bodyDepth && Regex.IsMatch(code, @"^(return\b|throw\b|continue\s*;|goto\b)");
			}
			bool[] mask = ExpressionConversion.CodeMask(code);
			for (int j = 0; j < code.Length; j++)
			{
				if (!mask[j])
				{
					continue;
				}
				if (code[j] == '{')
				{
					depth++;
				}
				else if (code[j] == '}')
				{
					depth--;
				}
			}
			if (depth < 0)
			{
				return i;
			}
			if (bodyDepth == 1 && depth == 0 && code == "}")
			{
				braceClose = i;
			}
			bodyDepth = Math.Min(bodyDepth, depth);
			hasStatement = true;
		}
		return lines.Count;
	}

	/// <summary>
	/// A case body that does not end with break/return/... runs on into the next case's statements
	/// in C++; as the cases become if/elif branches, those statements (and those of further cases
	/// it falls into, up to the one that leaves the switch) are inserted at index at, before the
	/// label at index label, with their case-ending breaks and the braces of a braced body removed, and
	/// indented as the body's first statement (at indent).
	/// </summary>
	private static void CopyFallThrough(List<string> lines, int label, int at, string indent)
	{
		List<string> copy = new List<string>();
		int next = label;
		while (next > -1 && next < lines.Count)
		{
			string code = CodePart(lines[next]).Trim();
			if (CaseValue(code) == null && !Regex.IsMatch(code, @"^default\s*:"))
			{
				break;
			}
			next = CodeTools.NextCodeLine(lines, next + 1, true);
			if (next < 0)
			{
				break;
			}
			List<string> body = lines.GetRange(next, lines.Count - next);
			bool terminated;
			int end = RemoveCaseBreaks(body, 0, false, out terminated);
			int first = CodeTools.NextCodeLine(body, 0, true);
			int last = PreviousCode(body, end - 1);
			bool braced = first > -1 && first < end && CodePart(body[first]).Trim() == "{" && CodePart(body[last]).Trim() == "}";
			int firstStatement = CodeTools.NextCodeLine(body, braced ? first + 1 : 0, true);
			string sourceIndent = firstStatement > -1 ? LineTools.GetIndent(body[firstStatement]) : "";
			for (int i = 0; i < end && i < body.Count; i++)
			{
				if (body[i] != "ignore" && !(braced && (i == first || i == last)))
				{
					copy.Add(body[i].StartsWith(sourceIndent) ? indent + body[i].Substring(sourceIndent.Length) : body[i]);
				}
			}
			if (terminated || end >= body.Count)
			{
				break;
			}
			next += end;
		}
		lines.InsertRange(at, copy);
	}

	private static string OuterIndent(string indent)
	{
		string unit = OutputFormat.IndentUnit;
		if (unit.Length > 0 && indent.EndsWith(unit))
		{
			return indent.Substring(0, indent.Length - unit.Length);
		}
		return indent;
	}

	/// <summary>
	/// The line without a trailing // comment.
	/// </summary>
	internal static string CodePart(string line)
	{
		int comment = ExpressionConversion.CommentStart(line);
		return comment < 0 ? line : line.Substring(0, comment);
	}

	private static int PreviousCode(List<string> lines, int start)
	{
		for (int i = Math.Min(start, lines.Count - 1); i >= 0; i--)
		{
			if (lines[i] != "ignore" && CodePart(lines[i]).Trim().Length > 0)
			{
				return i;
			}
		}
		return -1;
	}
}
