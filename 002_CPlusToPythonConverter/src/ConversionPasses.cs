/*
 * Converts C++ source text into Python text in two line-by-line passes. MainPass walks the source
 * lines and keeps a ConversionState of open blocks, access levels, template text and the current
 * method. It hands each line to ConvertStatement, which classifies it and runs a long chain of
 * rewriting helpers; MainPass then appends the result to an output buffer. While converting, the
 * helpers also insert, rewrite or blank out lines further ahead in the shared lines list, so later
 * iterations read those edits. FinalPass takes MainPass's result and rewrites the C++ words and
 * syntax still left in it. Both passes skip any line whose whole text is "ignore", which serves as
 * a placeholder.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal static class ConversionPasses
{
	/// <summary>
	/// Mutable state carried from one line to the next during a conversion. MainPass owns one
	/// instance per run, or borrows the caller's for a fragment; preprocessor conditional handling
	/// can swap it for a saved copy.
	/// </summary>
	internal class ConversionState
	{
		/// <summary>
		/// Parameters of the last template header, kept only until the next method or class header
		/// takes them over; each of those sets it back to null.
		/// </summary>
		public List<string> TemplateParameters;

		/// <summary>
		/// True inside a method or control block body. While it is set, ConvertStatement treats
		/// every line that is not a function pointer as a plain statement and skips declaration
		/// classification. ResetGlobalState clears it when a method or class closes.
		/// </summary>
		public bool InCodeBlock;

		public bool HasMainMethod;

		/// <summary>
		/// Set when a parsed signature reports by-reference parameters, and passed to
		/// ConvertRefArgumentUse for every later line until ResetGlobalState clears it.
		/// </summary>
		public bool HasByRefParameters;

		/// <summary>
		/// Set by DeclarationConverter.ConvertMethodHeader for the current method; while it is
		/// true, each statement goes through ConvertVariableArguments.
		/// </summary>
		public bool HasVariableArguments;

		/// <summary>
		/// Passed by reference to ConvertVariableArguments, which records here that it has written
		/// its lines for the current method; reset when the method closes.
		/// </summary>
		public bool VariableArgumentsWritten;

		/// <summary>
		/// Filled from the method header and passed to the ReturnValueConverter built for the same
		/// method.
		/// </summary>
		public bool IsConstMethod;

		public bool IsStaticMethod;

		/// <summary>
		/// While true, every line goes to EnumConverter and no other conversion runs; cleared when
		/// the block that closes the enum is closed.
		/// </summary>
		public bool InEnum;

		/// <summary>
		/// These flags decide which import lines MainPass puts at the top of a whole-file result.
		/// </summary>
		public bool UsesEnum;

		public bool UsesMath;

		public bool UsesRandom;

		public bool UsesFunctools;

		/// <summary>
		/// Mirrors the stream's boolalpha setting so that bool output is written as words or as 1
		/// and 0; see the regex in ConvertStatement.
		/// </summary>
		public bool BoolAlphaOutput;

		// The sticky float format (fixed, scientific, setprecision, left) of each output stream.
		public Dictionary<string, ExpressionConversion.StreamFormat> StreamFormats = new Dictionary<string, ExpressionConversion.StreamFormat>();

		/// <summary>
		/// Built from the current method's return type; each "return" value is passed through it.
		/// Null when no signature was parsed or after a method closes.
		/// </summary>
		public ReturnValueConverter ReturnConversion;

		/// <summary>
		/// One entry per open class; the top entry is the access level in force. An access
		/// specifier line replaces the top entry instead of pushing a new one.
		/// </summary>
		public Stack<string> AccessStack = new Stack<string>();

		/// <summary>
		/// Open blocks, innermost on top. Its count sets the indentation of written lines and is
		/// the nesting level at which locals are registered and trimmed.
		/// </summary>
		public Stack<Block> Blocks = new Stack<Block>();

		/// <summary>
		/// One entry per open switch, pushed with the switch header text and popped when the switch
		/// block's closing brace is read; case and default lines read the top entry.
		/// </summary>
		public Stack<SwitchInfo> Switches = new Stack<SwitchInfo>();

		public string TemplateDeclaration = "";

		/// <summary>
		/// Lines written after the current method's closing brace, at that brace's indentation, and
		/// then cleared.
		/// </summary>
		public List<string> DeferredLines = new List<string>();

		/// <summary>
		/// Name of the class, structure or union whose closing brace was just read, so that a
		/// declarator after the brace (as in "} name;") can be classified as a field; cleared by
		/// lines of any other kind.
		/// </summary>
		public string LastTypeName = "";

		/// <summary>
		/// Access level of the class being converted: a class header sets it to private and a
		/// structure header to public.
		/// </summary>
		public string CurrentAccess = "";

		/// <summary>
		/// May be replaced by an overload name or by the copy-from name during header conversion,
		/// so later lines see the renamed method.
		/// </summary>
		public string CurrentMethodName = "";

		/// <summary>
		/// Innermost open namespace, restored from TypeScope when a namespace closes.
		/// </summary>
		public string NamespaceName = "";

		/// <summary>
		/// Template header text waiting for the next declaration. A type header moves it into the
		/// class; a method header clears it; a field that finds it set clears it and adds a note.
		/// </summary>
		public string TemplateText = "";

		public EnumConversion EnumConverter = new EnumConversion();

		/// <summary>
		/// MemberwiseClone copies every field shallowly, so each list and stack is replaced with a
		/// new copy, and Blocks and Switches are also cloned item by item, letting a copy change
		/// its blocks without touching the original. StreamFormats and EnumConverter are not
		/// replaced, so a clone shares them with its source.
		/// </summary>
		public ConversionState Clone
		{
			get
			{
				ConversionState copy = (ConversionState)MemberwiseClone();
				copy.TemplateParameters = CollectionCopier.Copy(TemplateParameters, null);
				copy.AccessStack = CollectionCopier.Copy(AccessStack, null);
				copy.Blocks = CollectionCopier.Copy(Blocks, new Func<Block, Block>((Block c) => c.Clone));
				copy.Switches = CollectionCopier.Copy(Switches, new Func<SwitchInfo, SwitchInfo>((SwitchInfo s) => s.Clone));
				copy.DeferredLines = CollectionCopier.Copy(DeferredLines, null);
				return copy;
			}
		}
	}

	/// <summary>
	/// Outcome of ConvertStatement: Skip writes nothing for the line, Write makes MainPass append
	/// the line, and Cancel ends the whole conversion with an empty result.
	/// </summary>
	private enum LineAction
	{
		Skip,
		Write,
		Cancel
	}

	/// <summary>
	/// ConvertFragment pushes the caller's state here, possibly null, and pops it in a finally
	/// block, so nested fragment conversions each see their own entry. MainPass reads only the top
	/// entry, and only for fragments.
	/// </summary>
	private static readonly Stack<ConversionState> StateStack = new Stack<ConversionState>();

	/// <summary>
	/// Converts a code snippet through MainPass in fragment mode: no preparation scans, no
	/// re-indenting by block depth, no notes or imports, and only the main output is returned. A
	/// null state makes MainPass start from a fresh ConversionState with the given inCodeBlock
	/// value.
	/// </summary>
	public static string ConvertFragment(string code, bool inCodeBlock = true, ConversionState state = null, bool trackIndent = false)
	{
		try
		{
			StateStack.Push(state);
			bool hasMain;
			bool mainTakesArguments;
			return MainPass(code, true, trackIndent, inCodeBlock, false, "", null, null, out hasMain, out mainTakesArguments);
		}
		finally
		{
			StateStack.Pop();
		}
	}

	/// <summary>
	/// Runs the first conversion pass over source and returns Python text, or "" when cancellation
	/// is requested. For a whole file it resets the shared scopes and registries and scans
	/// declarations and typedefs first. It then converts line by line, flushes queued lines,
	/// prepends the import lines and joins the header output to the main output. hasMain and
	/// mainTakesArguments report what ConvertMethodHeader found about a main function.
	/// </summary>
	public static string MainPass(string source, bool isFragment, bool trackIndent, bool inCodeBlock, bool separateGlobalCode, string fileName, LineFilter lineFilter, MacroTable macros, out bool hasMain, out bool mainTakesArguments)
	{
		hasMain = false;
		mainTakesArguments = false;
		int startTime = Environment.TickCount;
		StringBuilder mainOutput = new StringBuilder();
		// output is the builder lines are written to. ConvertStatement can switch it to the
		// global-output builder for free functions and fields, and back to mainOutput on type,
		// namespace, main and out-of-class headers; only mainOutput and headerOutput are returned
		// here.
		StringBuilder output = mainOutput;
		Dictionary<string, List<int>> arraySizes = new Dictionary<string, List<int>>();
		List<string> methodDeclarations = new List<string>();
		Stack<string> conditionalStack = new Stack<string>();
		Dictionary<string, int> tempRefCounts = new Dictionary<string, int>();
		int pendingIndex = 0;
		ConversionState state;
		// A fragment reuses the state that ConvertFragment pushed, so nested conversions keep the
		// caller's blocks and method context; in all other cases the run starts from a new state.
		if (isFragment && StateStack.Count > 0 && StateStack.Peek() != null)
		{
			state = StateStack.Peek();
		}
		else
		{
			state = new ConversionState();
			state.InCodeBlock = inCodeBlock;
		}
		Stack<ConversionState> savedStates = new Stack<ConversionState>();
		Stack<TypeScope> savedScopes = new Stack<TypeScope>();
		List<string> pendingLines = new List<string>();
		StringBuilder headerOutput = new StringBuilder();
		List<string> refArguments = new List<string>();
		// This list is edited during the loop: helpers insert, remove and overwrite entries ahead
		// of lineIndex, and the loop bound is read again on each iteration, so those edits are
		// converted in turn.
		List<string> lines = new List<string>(LineTools.SplitLines(source));
		// These scans and resets run once per file, before the first line is converted. Fragments
		// skip them and use whatever the scopes, registries and macro expander hold at that point.
		if (!isFragment)
		{
			TypeScope.Current.Reset();
			StatementConversion.ConvertStreamOperators(lines);
			SourcePreparation.ScanDeclarations(lines);
			LocalVariables.Clear();
			LocalVariables.ClearGlobals();
			MacroExpander.Reset();
			SourcePreparation.ScanTypedefs(lines);
		}
		bool profile = Profiler.Enabled;
		int lineIndex = -1;
		// lineIndex starts at -1 and is raised at the top of each iteration. A helper that lowers
		// it by one therefore makes the same index be read again, now holding the text that helper
		// wrote there.
		while (lineIndex < lines.Count - 1)
		{
			if (App.CancelRequested)
			{
				return "";
			}
			if (!isFragment)
			{
				Notes.BeginLine();
			}
			string comment = "";
			bool hasAttributes = false;
			string attributes = "";
			bool closesDoWhile = false;
			bool isDoWhileEnd = false;
			string trailingStatement = "";
			try
			{
				lineIndex++;
				string line = lines[lineIndex].TrimEnd('\r');
				// Placeholder left by earlier steps for a line that has been consumed or merged
				// elsewhere.
				if (line == "ignore")
				{
					continue;
				}
				if (!isFragment)
				{
					App.CurrentSourceLine = line;
				}
				if (profile)
				{
					Profiler.TraceLine(line, "MainPass", fileName, isFragment);
				}
				if (!isFragment || trackIndent)
				{
					LineTools.CurrentIndent = LineTools.GetIndent(line);
				}
				App.CurrentLine = line;
				bool skipLine;
				// Lines inside a conditional section that conditionalStack marks as inactive are
				// dropped before any conversion.
				StatementConversion.CheckConditionalSkip(line, conditionalStack, out skipLine);
				if (skipLine)
				{
					continue;
				}
				// For whole files the source indentation is discarded and rebuilt from the number
				// of open blocks, so Python indentation follows the brace structure. Lines
				// starting with '#' keep their own indentation.
				if (!isFragment && line.Trim().Length > 0 && !LineTools.HasAt(line, 0, '#', true))
				{
					line = LineTools.Indentation(state.Blocks.Count) + line.TrimStart();
				}
				// A line that is already "pass" is written as it stands, without preprocessing or
				// conversion.
				if (!(line.TrimStart() == "pass"))
				{
					bool skipStatement;
					bool alreadyHandled;
					StatementConversion.PreprocessLine(line, state.InCodeBlock, false, state.InEnum, lineIndex, pendingLines, out skipStatement, out alreadyHandled);
					if (skipStatement)
					{
						continue;
					}
					if (!alreadyHandled)
					{
						// ConvertStatement may change line, state, lineIndex, output and the
						// per-line flags declared above, and it may edit lines. Its action decides
						// whether the line is written.
						LineAction action = ConvertStatement(ref line, ref state, lines, ref lineIndex, isFragment, separateGlobalCode, lineFilter, macros, ref output, mainOutput, headerOutput, pendingLines, ref pendingIndex, refArguments, methodDeclarations, tempRefCounts, arraySizes, conditionalStack, savedStates, savedScopes, ref comment, ref attributes, ref hasAttributes, ref closesDoWhile, ref isDoWhileEnd, ref trailingStatement, ref hasMain, ref mainTakesArguments);
						if (action == LineAction.Cancel)
						{
							return "";
						}
						if (action == LineAction.Skip)
						{
							continue;
						}
					}
				}
				// Queued lines, such as commented-out directives, are written ahead of the current
				// line so they keep their place in the source order.
				if (pendingLines.Count > 0)
				{
					StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
				}
				if (hasAttributes && attributes.Length > 0)
				{
					Notes.Add(ConversionNote.AttributesNotConverted);
				}
				if (!isFragment)
				{
					Notes.Write(output, GlobalScope.IsGlobalOutput(output) && line.Length > 0 && TypeScope.Current.OuterClassName.Length == 0 ? OutputFormat.IndentUnit : "");
				}
				// Lines written into the global output outside any class get one extra indent
				// unit. Every trailing semicolon is trimmed before the line is appended.
				if (GlobalScope.IsGlobalOutput(output) && line.Length > 0 && TypeScope.Current.OuterClassName.Length == 0)
				{
					output.Append((output.Length > 0 ? "\r\n" : "") + OutputFormat.IndentUnit + line.TrimEnd(';'));
				}
				else
				{
					output.Append((output.Length > 0 ? "\r\n" : "") + line.TrimEnd(';'));
				}
				if (comment.Length > 0)
				{
					output.Append(" " + Comments.Marker + comment);
				}
				// The body of a do-while is emitted as "while condition:". At its closing
				// "while(...)" line a statement that follows it on the same line is converted as a
				// separate fragment and written with the same indentation.
				if (isDoWhileEnd && trailingStatement.Length > 0)
				{
					string convertedStatement = LineTools.GetIndent(line) + ConvertFragment(trailingStatement, true, null, false).TrimStart();
					output.Append("\r\n" + convertedStatement);
				}
				// The closing "while" of a do-while has just been written as the "condition = ..."
				// line; now its block is closed and locals registered deeper than the remaining
				// block depth are dropped.
				if (closesDoWhile && state.Blocks.Count > 0)
				{
					bool closedClass;
					bool closedNestedClass;
					bool closedMethod;
					bool closedEnum;
					bool closedNamespace;
					BlockEnd.Close(state, lines, lineIndex, false, out closedClass, out closedNestedClass, out closedMethod, out closedEnum, out closedNamespace);
					MemberRegistry.Current.TrimLocals(state.Blocks.Count + 1);
				}
			}
			catch (Exception exception)
			{
				Notes.ReportException(output, isFragment, exception);
			}
		}
		// Queued lines still pending at the end of the file are written before the imports are
		// added.
		if (!isFragment)
		{
			if (pendingLines.Count > 0)
			{
				StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
			}
			// A single blank line separates the imports from the code. Each Insert at index 0 goes
			// in front of the previous one, so the final order is enum, functools, random, math, then the
			// blank line.
			if (state.UsesMath || state.UsesRandom || state.UsesEnum || state.UsesFunctools)
			{
				mainOutput.Insert(0, "\r\n");
			}
			if (state.UsesMath)
			{
				mainOutput.Insert(0, "import math\r\n");
			}
			if (state.UsesRandom)
			{
				mainOutput.Insert(0, "import random\r\n");
			}
			if (state.UsesFunctools)
			{
				mainOutput.Insert(0, "import functools\r\n");
			}
			if (state.UsesEnum)
			{
				mainOutput.Insert(0, "from enum import Enum\r\n");
			}
		}
		if (profile)
		{
			Profiler.RecordTime(fileName, Environment.TickCount - startTime, "MP");
		}
		// Fragments return only their converted lines, without imports or header output.
		if (isFragment)
		{
			return mainOutput.ToString();
		}
		// Header output goes in front of the main output, separated by a blank line, and the main
		// output's leading line breaks are trimmed. When the main output is empty, the header text
		// is returned only in a type-scan run; otherwise the result is "".
		if (headerOutput.Length > 0)
		{
			headerOutput.Append("\r\n\r\n");
			if (mainOutput.Length > 0)
			{
				return headerOutput.ToString() + mainOutput.ToString().TrimStart('\r', '\n');
			}
			if (App.IsTypeScan)
			{
				return headerOutput.ToString();
			}
			return "";
		}
		return mainOutput.ToString();
	}

	/// <summary>
	/// Converts one line in place and decides what MainPass does with it. It first handles special
	/// lines, macros, literals, directives, templates, using lines, attributes and block lines, and
	/// then classifies the line as a declaration or a statement. Headers and declarations go to
	/// their converters; statements go through a fixed chain of rewriting helpers, where each step
	/// sees the previous step's output. Any step may end early with Skip or Write. Several steps
	/// edit lines ahead of lineIndex or move lineIndex back so that MainPass reads a rewritten line
	/// again.
	/// </summary>
	private static LineAction ConvertStatement(ref string line, ref ConversionState state, List<string> lines, ref int lineIndex, bool isFragment, bool separateGlobalCode, LineFilter lineFilter, MacroTable macros, ref StringBuilder output, StringBuilder mainOutput, StringBuilder headerOutput, List<string> pendingLines, ref int pendingIndex, List<string> refArguments, List<string> methodDeclarations, Dictionary<string, int> tempRefCounts, Dictionary<string, List<int>> arraySizes, Stack<string> conditionalStack, Stack<ConversionState> savedStates, Stack<TypeScope> savedScopes, ref string comment, ref string attributes, ref bool hasAttributes, ref bool closesDoWhile, ref bool isDoWhileEnd, ref string trailingStatement, ref bool hasMain, ref bool mainTakesArguments)
	{
		// originalIndex starts at the current index and is passed by reference to the declaration
		// and member helpers, which may move it; lineIndex itself is left alone.
		int originalIndex = lineIndex;
		bool splitStatement = false;
		bool isLocalDeclaration = false;
		bool isFieldDeclaration = false;
		string declarationText = "";
		LocalVariables.BeginLine();
		// The trailing comment is split off first so that later rewriting touches only code;
		// MainPass appends it again when it writes the line.
		Comments.Split(ref line, out comment);
		bool writeNow;
		bool proceed;
		// When a special line is recognized, pending template parameters are dropped. writeNow
		// writes the line at once, and without proceed the line is skipped; otherwise conversion
		// goes on.
		if (StatementConversion.ConvertSpecialLine(ref line, pendingLines, headerOutput, comment, out writeNow, out proceed, ref pendingIndex, ref state.TemplateText, null))
		{
			state.TemplateParameters = null;
			if (writeNow)
			{
				return LineAction.Write;
			}
			if (!proceed)
			{
				return LineAction.Skip;
			}
		}
		// Macro expansion and literal conversion come before any classification, so the
		// classifiers see the expanded text.
		MacroExpander.Expand(ref line);
		LiteralConversion.Convert(ref line);
		bool filtered;
		// The filter skips the line only when Filter returns true and reports filtered as false.
		// savedStates.Count > 0 tells it whether conditional processing has saved any state.
		if (lineFilter != null && lineFilter.Filter(ref line, pendingLines, savedStates.Count > 0, out filtered) && !filtered)
		{
			return LineAction.Skip;
		}
		if (LineTools.HasAt(line, 0, '#', true))
		{
			App.CurrentLine = line;
			bool directiveHandled;
			ConvertPreprocessorDirective(ref line, ref state, lines, lineIndex, savedStates, savedScopes, pendingLines, macros, ref comment, out directiveHandled);
			if (directiveHandled)
			{
				if (pendingLines.Count > 0 && LineTools.HasAt(line, 0, "///#pragma endregion", true, true, true))
				{
					StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
				}
				return LineAction.Skip;
			}
		}
		if (LineClassifier.IsUnsupportedDeclaration(line))
		{
			Notes.Add(ConversionNote.UnconvertedConstruct);
			line = Comments.CommentOut(line);
			return LineAction.Write;
		}
		// An explicit specialization header ("template<>" once spaces are removed) is dropped
		// without recording parameters. Other template headers are stored in the state for the
		// next declaration, and the header line itself is never written.
		if (LineClassifier.IsTemplateHeader(line))
		{
			if (!TextTools.StartsWith(TextTools.RemoveSpaces(line), "template<>"))
			{
				LineClassifier.ParseTemplateHeader(line, out state.TemplateText, out state.TemplateParameters, out state.TemplateDeclaration);
				if (pendingLines.Count > 0)
				{
					StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
				}
				Notes.Write(output);
			}
			return LineAction.Skip;
		}
		// A using directive that ConvertUsingDirective does not handle is written as it was left;
		// a handled one is skipped.
		if (LineClassifier.IsUsingDirective(line))
		{
			bool usingHandled;
			StatementConversion.ConvertUsingDirective(ref line, lines, lineIndex, state.NamespaceName, out usingHandled);
			if (!usingHandled)
			{
				return LineAction.Write;
			}
			return LineAction.Skip;
		}
		// Attributes are taken off the line. If only ";" remains, the attribute text is written
		// with a note; if nothing remains, the attribute line is merged with the following line;
		// otherwise hasAttributes makes MainPass add a note after the line.
		if (LineTools.HasAt(line, 0, '[', true))
		{
			App.CurrentLine = line;
			DeclarationConverter.ExtractAttributes(ref line, out attributes);
			if (line.Trim() == ";")
			{
				line = attributes;
				attributes = "";
				Notes.Add(ConversionNote.AttributesNotConverted);
				return LineAction.Write;
			}
			if (line.Trim().Length == 0)
			{
				StatementConversion.MergeAttributeLine(ref line, ref attributes, lines, lineIndex);
				return LineAction.Write;
			}
			hasAttributes = true;
		}
		else if (!isFragment)
		{
			App.CurrentLine = line;
		}
		// Outside code blocks, a line holding several statements is split up before
		// classification.
		if (!state.InCodeBlock)
		{
			LoopConversion.SplitCombinedStatement(ref line, out splitStatement);
		}
		if (LineClassifier.IsIgnorable(line))
		{
			return LineAction.Skip;
		}
		// Recorded so that, if a closing brace just left the code block, the line can be split
		// again under the rules for lines outside code blocks.
		bool wasInCodeBlock = state.InCodeBlock;
		bool isBlockLine;
		bool blockHandled;
		ConvertBlockLine(ref line, state, out isBlockLine, out blockHandled, isFragment, ref output, mainOutput, lines, lineIndex, ref comment, splitStatement, tempRefCounts, refArguments, methodDeclarations, pendingLines, ref pendingIndex);
		if (blockHandled)
		{
			return LineAction.Skip;
		}
		if (isBlockLine)
		{
			if (wasInCodeBlock && !state.InCodeBlock)
			{
				LoopConversion.SplitCombinedStatement(ref line, out splitStatement);
			}
			return LineAction.Write;
		}
		// A lone semicolon becomes "pass" inside code, which keeps an empty Python body valid, and
		// a blank line elsewhere.
		if (line.Trim() == ";")
		{
			if (state.InCodeBlock)
			{
				line = LineTools.GetIndent(line) + "pass";
			}
			else
			{
				line = "";
			}
			return LineAction.Write;
		}
		string access;
		// An access specifier line replaces the top of AccessStack (or pushes the first entry) and
		// writes nothing.
		if (LineClassifier.IsAccessSpecifier(line, out access))
		{
			state.CurrentAccess = access;
			if (state.AccessStack.Count > 0)
			{
				state.AccessStack.Pop();
			}
			state.AccessStack.Push(state.CurrentAccess);
			return LineAction.Skip;
		}
		// Inside an enum, queued lines are flushed first and the line then goes only to
		// EnumConverter, which can write to output itself.
		if (state.InEnum)
		{
			if (pendingLines.Count > 0)
			{
				StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
			}
			bool enumLineDone;
			state.EnumConverter.ConvertLine(line, state, lines, lineIndex, output, attributes, ref comment, out enumLineDone);
			if (!enumLineDone)
			{
				return LineAction.Write;
			}
			return LineAction.Skip;
		}
		DeclarationConverter.ConvertLambdas(ref line, lines, lineIndex, state, mainOutput);
		// A block lambda became a local "def name(parameters):", which is written as it is.
		if (CodeBlocks.IsLocalDef(line))
		{
			return LineAction.Write;
		}
		// Recorded before qualifiers are removed, so a line emptied by RemoveQualifiers can be
		// told apart from a line that was empty to begin with.
		bool hadCode = line.Trim().Length > 0;
		StatementConversion.RemoveQualifiers(ref line, state.InCodeBlock);
		// A static member definition without an initializer leaves nothing to write.
		if (hadCode && line.Trim().Length == 0)
		{
			return LineAction.Skip;
		}
		// The function-pointer test runs only when the line does not start a method.
		bool isMethodStart = BraceTools.IsMethodStart(line, lines, lineIndex);
		bool isFunctionPointer;
		if (isMethodStart)
		{
			isFunctionPointer = false;
		}
		else
		{
			isFunctionPointer = LineClassifier.IsFunctionPointer(line);
		}
		LineType lineType;
		// Inside a code block, every line except a function pointer is a plain statement, so
		// classification is skipped; a function pointer found there is treated as a local
		// function-pointer variable.
		if (state.InCodeBlock && !isFunctionPointer)
		{
			lineType = LineType.Other;
		}
		else
		{
			bool isLocalFunctionPointer = false;
			if (isFunctionPointer)
			{
				lineType = LineType.FunctionPointer;
				if (state.InCodeBlock)
				{
					isLocalFunctionPointer = true;
				}
			}
			else
			{
				lineType = LineClassifier.Classify(line, isMethodStart, TypeScope.Current.CurrentClassName(), lines, lineIndex, state.LastTypeName.Length > 0, attributes);
			}
			// LastTypeName survives only into a field declaration, which may be the declarator
			// following a just-closed type.
			if (lineType != LineType.FieldDeclaration)
			{
				state.LastTypeName = "";
			}
			switch (lineType)
			{
			case LineType.APIDeclaration:
				Notes.Add(ConversionNote.DllImportAPIDeclaration);
				line = Comments.CommentOut(line);
				return LineAction.Write;
			// Template parameters move to TypeScope before the header is converted. Lines that
			// ConvertMethodHeader queues in insertedLines are inserted right after the header in
			// their queued order, and the header is skipped so the inserted lines are converted
			// next.
			case LineType.FunctionPointer:
			case LineType.DeclspecProperty:
			case LineType.AbstractMethodHeader:
			case LineType.MethodHeader:
			case LineType.MethodHeaderDeclaration:
			{
				if (StatementConversion.SkipMethodHeader(ref line, lines, lineIndex))
				{
					return LineAction.Write;
				}
				if (state.TemplateParameters != null)
				{
					TypeScope.Current.SetTemplateParameters(state.TemplateParameters);
					state.TemplateParameters = null;
				}
				List<string> insertedLines = new List<string>();
				bool skipHeader;
				bool writeHeader;
				bool wrapInConditional;
				ConvertMethodHeader(ref line, state, ref lineType, separateGlobalCode, ref output, mainOutput, lines, ref lineIndex, ref originalIndex, isMethodStart, attributes, isFunctionPointer, ref comment, refArguments, out skipHeader, out writeHeader, methodDeclarations, insertedLines, out wrapInConditional, conditionalStack, isLocalFunctionPointer, pendingLines, ref pendingIndex, ref hasMain, ref mainTakesArguments);
				if (insertedLines.Count > 0)
				{
					// offset places the queued lines in order: with two queued lines and lineIndex
					// 10, the first goes to index 11 and the second to 12.
					int offset = 0;
					foreach (string insertedLine in insertedLines)
					{
						offset++;
						lines.Insert(lineIndex + offset, insertedLine);
					}
					// With wrapInConditional, an "#endif" is placed after the closing brace found
					// by searching from the first inserted line.
					if (wrapInConditional)
					{
						int closingBrace = BraceTools.FindClosingBrace(lines, lineIndex + 1);
						if (closingBrace > -1)
						{
							lines.Insert(closingBrace + 1, "#endif");
						}
					}
					return LineAction.Skip;
				}
				// A skipped header still has its notes written, into the main output.
				if (skipHeader)
				{
					Notes.Write(mainOutput);
					return LineAction.Skip;
				}
				if (writeHeader)
				{
					return LineAction.Write;
				}
				break;
			}
			// Type headers always write to the main output and begin with an empty local-variable
			// table.
			case LineType.ClassHeader:
			case LineType.StructureHeader:
			case LineType.UnionHeader:
				output = mainOutput;
				LocalVariables.Clear();
				ConvertTypeHeader(ref line, state, lineType, lines, lineIndex);
				break;
			// Later lines go to EnumConverter until the enum's closing brace clears InEnum;
			// UsesEnum makes MainPass add the enum import.
			case LineType.EnumHeader:
				output = mainOutput;
				state.InEnum = true;
				state.UsesEnum = true;
				state.EnumConverter.Begin(ref line, state);
				break;
			case LineType.AccessRedeclaration:
				Notes.Add(ConversionNote.AccessDeclarations);
				line = Comments.CommentOut(line);
				return LineAction.Write;
			case LineType.FieldDeclaration:
			{
				if (state.TemplateText.Length > 0)
				{
					state.TemplateText = "";
					Notes.Add(ConversionNote.TemplateOnVariable);
				}
				// With separateGlobalCode, fields outside any class and namespace go to the global
				// output. A field at column 0 while a namespace is open gets one indent unit.
				if (separateGlobalCode && TypeScope.Current.ClassDepth == 0 && TypeScope.Current.NamespaceDepth == 0)
				{
					// Directives queued before it stay at top level, where the source had them.
					if (pendingLines.Count > 0)
					{
						StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
					}
					GlobalScope.SwitchToGlobalOutput(ref output);
					if (state.NamespaceName.Length > 0 && LineTools.GetIndent(line).Length == 0)
					{
						line = OutputFormat.IndentUnit + line;
					}
				}
				if (LineTools.IndexOfCode(line, Keywords.Extern, 0, false, true) > -1)
				{
					Notes.Add(ConversionNote.ExternVariableDeclarations);
					line = Comments.CommentOut(line);
					return LineAction.Write;
				}
				isFieldDeclaration = true;
				string fieldTypeName;
				bool keepInClass;
				bool writeDirectly;
				// ConvertField reports whether the field stays in the class and whether to write
				// it directly. A field that leaves the class and is not in global output is
				// written now when writeDirectly is set, or skipped when inside a class; in every
				// other case the line goes on to the shared steps below.
				DeclarationConverter.ConvertField(ref line, lines, lineIndex, ref originalIndex, TypeScope.Current.CurrentClassName(), state.LastTypeName, out declarationText, state.CurrentAccess, TypeScope.Current.ClassDepth > 0, state, out fieldTypeName, out keepInClass, out writeDirectly, out _);
				if (CPlusToPythonConverter.Preprocessor.IsMovedStaticLocal(declarationText))
				{
					Notes.Add(ConversionNote.StaticLocalVariableMoved);
				}
				if (!keepInClass && !GlobalScope.IsGlobalOutput(output))
				{
					if (writeDirectly)
					{
						return LineAction.Write;
					}
					if (TypeScope.Current.ClassDepth > 0)
					{
						return LineAction.Skip;
					}
				}
				state.LastTypeName = "";
				break;
			}
			// The alias line is commented out and the alias is replaced in every later line. For
			// example, with alias "fs" and target "a.b", "fs::path p;" becomes "a::b::path p;",
			// while "x::fs::y" keeps its "fs" because a ':' comes before it. Blank and
			// comment-only lines are passed over, and each line's comment is split off and
			// appended again unchanged.
			case LineType.NamespaceAlias:
			{
				output = mainOutput;
				Notes.Add(ConversionNote.NoEquivalentToNamespaceAliases);
				line = Comments.CommentOut(line);
				// The alias is replaced in all later lines, but only where it is followed by "::"
				// and not qualified itself. The dotted target is written back with "::" because
				// those lines are still in source syntax.
				int equalsIndex = line.IndexOf('=');
				if (equalsIndex <= -1)
				{
					return LineAction.Write;
				}
				string alias = IdentifierTools.WordBefore(line, equalsIndex - 1);
				string target = line.Substring(equalsIndex + 1).TrimEnd(';').Trim();
				for (int i = lineIndex + 1; i < lines.Count; i++)
				{
					string nextLine = lines[i].TrimEnd();
					if (nextLine.Length == 0 || TextTools.StartsWith(nextLine.TrimStart(), Comments.Marker))
					{
						continue;
					}
					string nextComment;
					Comments.Split(ref nextLine, out nextComment);
					int aliasPosition = -1;
					// Scanning restarts one past each match, or past the target written in its
					// place, so a target that ends with the alias is not replaced again.
					while ((aliasPosition = LineTools.IndexOfWord(nextLine, alias, aliasPosition + 1, true)) > -1)
					{
						if (LineTools.HasAt(nextLine, aliasPosition + alias.Length, "::", false, true, true) && (aliasPosition == 0 || nextLine[aliasPosition - 1] != ':'))
						{
							nextLine = LineTools.ReplaceAt(nextLine, aliasPosition, alias.Length, target.Replace(".", "::"));
							// The search resumes one past the last character of the inserted
							// target. With target "a::fs", "fs::x" becomes "a::fs::x",
							// aliasPosition becomes 0 + 5 - 1 = 4, and the next search starts at
							// 5, beyond the target's own "fs".
							aliasPosition += target.Replace(".", "::").Length - 1;
						}
					}
					if (nextComment.Length > 0)
					{
						nextLine = nextLine + " " + Comments.Marker + nextComment;
					}
					lines[i] = nextLine;
				}
				return LineAction.Write;
			}
			case LineType.NamespaceStatement:
			{
				output = mainOutput;
				string namespaceName = LineClassifier.GetNamespaceName(line);
				// An anonymous namespace is commented out, and its braces become "ignore" lines,
				// so its contents are converted at the enclosing level without a block of their
				// own.
				if (namespaceName.Length == 0)
				{
					Notes.Add(ConversionNote.AnonymousNamespace);
					line = Comments.CommentOut(line);
					int openBrace = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
					if (openBrace <= -1 || !LineTools.HasAt(lines[openBrace], 0, '{', true))
					{
						return LineAction.Write;
					}
					int closeBrace = BraceTools.FindClosingBrace(lines, openBrace);
					if (closeBrace <= -1)
					{
						return LineAction.Write;
					}
					lines[openBrace] = "ignore";
					lines[closeBrace] = "ignore";
					return LineAction.Write;
				}
				// A namespace with no content is blanked out entirely and skipped.
				if (IgnoreEmptyNamespace(lines, lineIndex))
				{
					return LineAction.Skip;
				}
				// A nested name such as "a::b" is rewritten into nested namespace lines and the
				// header is skipped, so the next iteration reads the first of the new headers. The
				// header itself keeps its index, so the next line read is the first inserted one.
				if (TextTools.IndexOf(namespaceName, "::") > -1)
				{
					int openBrace = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
					if (openBrace > -1 && LineTools.HasAt(lines[openBrace], 0, '{', true))
					{
						int closeBrace = BraceTools.FindClosingBrace(lines, openBrace);
						if (closeBrace > -1)
						{
							// Trace for "namespace a::b" followed by "{", body, "}": parts are "a"
							// and "b". Each part inserts its header and "{" before the original
							// opening brace and a "}" before the original closing brace. Removing
							// the original braces then leaves "namespace a", "{", "namespace b",
							// "{", body, "}", "}".
							List<string> parts = new List<string>();
							int separator = -1;
							string remaining = namespaceName;
							for (; (separator = TextTools.IndexOf(remaining, "::", 0)) > -1; remaining = remaining.Substring(separator + "::".Length))
							{
								parts.Add(remaining.Substring(0, separator));
							}
							parts.Add(remaining);
							foreach (string part in parts)
							{
								lines.Insert(openBrace, "namespace " + part);
								openBrace++;
								closeBrace++;
								lines.Insert(openBrace, "{");
								openBrace++;
								closeBrace++;
								lines.Insert(closeBrace, "}");
								closeBrace++;
							}
							lines.RemoveAt(closeBrace);
							lines.RemoveAt(openBrace);
						}
					}
					return LineAction.Skip;
				}
				// A named namespace becomes a class with an explanatory comment. It opens a
				// namespace block and is recorded in TypeScope, and in a type scan its name is
				// collected as a type.
				state.Blocks.Push(new Block(BlockType.NamespaceBlock));
				state.NamespaceName = namespaceName;
				TypeScope.Current.EnterNamespace(namespaceName);
				line = LineTools.GetIndent(line) + "class " + namespaceName + ":";
				comment = "this class replaces the original namespace '" + namespaceName + "'";
				if (App.IsTypeScan)
				{
					TypeCollector.Add(namespaceName);
				}
				return LineAction.Write;
			}
			default:
				// A method start that no classifier recognized still opens a method block, so its
				// body is read as code, and the line gets a note.
				if (BraceTools.IsMethodStart(line, lines, lineIndex))
				{
					state.InCodeBlock = true;
					state.Blocks.Push(new Block(BlockType.MethodBlock));
					Notes.Add(ConversionNote.MethodFormatNotRecognized);
					return LineAction.Write;
				}
				// A static data member defined outside its class, which RemoveQualifiers made
				// "Type.member = value;", is converted as an ordinary statement.
				if (System.Text.RegularExpressions.Regex.IsMatch(line, @"^\s*\w+(\.\w+)+\s*=[^=]"))
				{
					break;
				}
				Notes.Add(ConversionNote.StatementNotRecognized);
				return LineAction.Write;
			}
		}
		// Statement chain. Control headers first push their blocks and rewrite the header, and
		// then every statement passes through the rewriting helpers in a fixed order.
		if (lineType == LineType.Other)
		{
			state.LastTypeName = "";
			if (StatementConversion.ConvertSpecialStatement(ref line, state.InCodeBlock, lines, lineIndex, state.Blocks.Count))
			{
				return LineAction.Write;
			}
			bool isDataMemberPointer;
			bool isRValueReference;
			// Local declarations in code: extern and data-member-pointer declarations are
			// commented out, rvalue references are written with a note, and the rest go to
			// ConvertLocalVariable, which registers the local.
			if (state.InCodeBlock && CodeTools.IsLocalDeclaration(line, out isDataMemberPointer, out isRValueReference))
			{
				if (LineTools.IndexOfCode(line, Keywords.Extern, 0, false, true) > -1)
				{
					Notes.Add(ConversionNote.ExternVariableDeclarations);
					line = Comments.CommentOut(line);
					return LineAction.Write;
				}
				if (isDataMemberPointer)
				{
					Notes.Add(ConversionNote.DataMemberPointer);
					line = Comments.CommentOut(line);
					return LineAction.Write;
				}
				if (isRValueReference)
				{
					Notes.Add(ConversionNote.RValueReference);
					return LineAction.Write;
				}
				// Static locals the preparation could not move out of their function.
				if (LineClassifier.StartsWithWord(line.TrimStart(), Keywords.Static))
				{
					Notes.Add(ConversionNote.StaticLocalVariable);
				}
				DeclarationConverter.ConvertLocalVariable(ref line, lines, lineIndex, ref originalIndex, true, state, out declarationText, out _);
				isLocalDeclaration = true;
			}
			else if (LoopConversion.IsIf(line))
			{
				state.InCodeBlock = true;
				LoopConversion.PrepareBlock(lines, lineIndex);
				bool restart;
				LineClassifier.SplitSingleLineBlock(line, lines, lineIndex, BlockKind.IfBlock, out restart);
				if (restart)
				{
					lineIndex--;
					return LineAction.Skip;
				}
				ControlFlowConversion.RemoveConditionParentheses(ref line);
				line += ":";
				ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
				state.Blocks.Push(new Block(BlockType.IfBlock));
			}
			else if (LoopConversion.IsElseIf(line))
			{
				state.InCodeBlock = true;
				bool restart;
				LineClassifier.SplitSingleLineBlock(line, lines, lineIndex, BlockKind.ElseIfBlock, out restart);
				if (restart)
				{
					lineIndex--;
					return LineAction.Skip;
				}
				ControlFlowConversion.RemoveConditionParentheses(ref line);
				line += ":";
				ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
				// Only the first "else if" is replaced, giving "elif" for the header after its
				// condition parentheses are removed and the colon is added.
				line = LineTools.ReplaceOnce(line, "else if", "elif", false, false, true);
				state.Blocks.Push(new Block(BlockType.ElseIfBlock));
			}
			else if (LoopConversion.IsFor(line))
			{
				state.InCodeBlock = true;
				LoopConversion.PrepareBlock(lines, lineIndex);
				bool replaceLine;
				string replacement;
				bool isWhileLoop;
				DeclarationConverter.ConvertForLoop(ref line, lines, lineIndex, ref originalIndex, output, state, GlobalScope.IsGlobalOutput(output), out declarationText, out replaceLine, out replacement, out isWhileLoop);
				if (isWhileLoop)
				{
					string incrementLines;
					ControlFlowConversion.ConvertWhileCondition(ref line, output, state.Blocks.Count, out incrementLines);
					Block whileBlock = new Block(BlockType.WhileBlock);
					whileBlock.SetCondition(incrementLines);
					if (incrementLines.Length == 0)
					{
						ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
					}
					state.Blocks.Push(whileBlock);
				}
				else
				{
					if (replaceLine)
					{
						line = replacement;
					}
					ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
					state.Blocks.Push(new Block(BlockType.ForBlock));
				}
			}
			else
			{
				bool isWhile;
				// IsWhile tells a plain while header from the closing "while" of a do-while.
				if (LoopConversion.IsWhile(line, out isWhile, out isDoWhileEnd))
				{
					state.InCodeBlock = true;
					if (isWhile)
					{
						bool restart;
						LineClassifier.SplitSingleLineBlock(line, lines, lineIndex, BlockKind.WhileBlock, out restart);
						if (restart)
						{
							lineIndex--;
							return LineAction.Skip;
						}
						ControlFlowConversion.RemoveConditionParentheses(ref line);
						StatementConversion.ConvertInputCondition(ref line);
						// A while with an empty body ending in ';' gets an indented ";" line
						// inserted below it, which the next iteration turns into "pass" inside the
						// new block.
						if (TextTools.EndsWith(line, ';'))
						{
							lines.Insert(lineIndex + 1, LineTools.GetIndent(line) + OutputFormat.IndentUnit + ";");
							line = line.TrimEnd(';');
						}
						LoopConversion.PrepareBlock(lines, lineIndex);
						line += ":";
						ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
						state.Blocks.Push(new Block(BlockType.WhileBlock));
					}
					else if (isDoWhileEnd && state.Blocks.Count > 0 && state.Blocks.Peek().Type == BlockType.DoWhileBlock)
					{
						closesDoWhile = true;
						int openParenthesis = line.IndexOf('(');
						if (openParenthesis > -1)
						{
							string condition = Parentheses.Inner(line, openParenthesis);
							if (condition.Length > 0)
							{
								line = LineTools.GetIndent(line) + "condition = " + condition;
							}
						}
					}
				}
				else if (LineTools.HasAt(line, 0, Keywords.Catch, true, false, true))
				{
					if (TextTools.RemoveSpaces(line) == Keywords.Catch + "(...)")
					{
						line = LineTools.GetIndent(line) + "except:";
					}
					else
					{
						int openParenthesis = line.IndexOf('(');
						if (openParenthesis > -1)
						{
							int closeParenthesis = Parentheses.FindClosing(line, openParenthesis);
							if (closeParenthesis > -1)
							{
								string exceptionDeclaration = Parentheses.Inner(line, openParenthesis, closeParenthesis).TrimEnd('&', '*', ' ');
								if (TextTools.StartsWith(exceptionDeclaration, "const "))
								{
									exceptionDeclaration = exceptionDeclaration.Substring("const ".Length);
								}
								if (exceptionDeclaration.IndexOf(' ') > -1)
								{
									string variableName = IdentifierTools.LastWord(exceptionDeclaration, -1);
									int lastSpace = exceptionDeclaration.LastIndexOf(' ');
									string typeName;
									string typeModifiers;
									string originalType;
									CodeTools.ParseType(exceptionDeclaration.Substring(0, lastSpace).TrimEnd('&', '*', ' '), out typeName, out typeModifiers, out originalType);
									MemberRegistry.Current.AddLocal(variableName, typeName, state.Blocks.Count, false, false, TypeCategory.ClassicUserDefinedType, false, originalType, originalType, false, false);
									line = LineTools.GetIndent(line) + "except " + typeName + " as " + variableName + ":";
									StatementConversion.CatchThrownValue(ref line, typeName, variableName, lines, lineIndex);
									if (App.IsTypeScan)
									{
										TypeCollector.Add(typeName);
									}
								}
								else
								{
									line = LineTools.GetIndent(line) + "except " + exceptionDeclaration + ":";
									StatementConversion.CatchThrownValue(ref line, exceptionDeclaration, null, lines, lineIndex);
									if (App.IsTypeScan)
									{
										TypeCollector.Add(exceptionDeclaration);
									}
								}
							}
						}
					}
					ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
					state.Blocks.Push(new Block(BlockType.CatchBlock));
				}
				else if (LineTools.HasAt(line, 0, "__except", true, true, true))
				{
					Notes.Add(ConversionNote.ExceptBlocks);
					state.Blocks.Push(new Block(BlockType.ExceptBlock));
					return LineAction.Write;
				}
				else if (LineTools.HasAt(line, 0, Keywords.Case, true, false, true))
				{
					state.InCodeBlock = true;
					if (TextTools.EndsWith(line, ':'))
					{
						bool caseHandled;
						ControlFlowConversion.ConvertCase(ref line, state.Switches, lines, lineIndex, out caseHandled);
						if (caseHandled)
						{
							return LineAction.Skip;
						}
					}
				}
				else if (LineTools.HasAt(line, 0, Keywords.Switch, true, false, true))
				{
					state.InCodeBlock = true;
					bool restart;
					LineClassifier.SplitSingleLineBlock(line, lines, lineIndex, BlockKind.SwitchBlock, out restart);
					if (restart)
					{
						lineIndex--;
						return LineAction.Skip;
					}
					Block switchBlock = new Block(BlockType.SwitchBlock);
					state.Blocks.Push(switchBlock);
					state.Switches.Push(new SwitchInfo(line));
					return LineAction.Skip;
				}
				else if (TextTools.RemoveSpaces(line) == Keywords.Default + ":")
				{
					state.InCodeBlock = true;
					bool defaultHandled;
					ControlFlowConversion.ConvertDefault(ref line, lines, ref lineIndex, output, state.Switches, out defaultHandled);
					if (!defaultHandled)
					{
						return LineAction.Write;
					}
					return LineAction.Skip;
				}
				else if (LineClassifier.IsSpecialJump(line))
				{
					LoopConversion.ConvertSpecialJump(ref line, lines, lineIndex);
					return LineAction.Skip;
				}
				else if (LineTools.EndsWithCode(line, -1, ':', true) || LineTools.HasAt(line, 0, Keywords.Goto + " ", true, true, true))
				{
					Notes.Add(ConversionNote.NoGotosOrLabels);
					return LineAction.Write;
				}
			}
			// Each step rewrites the line in place for the next one. Some steps end the line
			// early, such as redundant lines or assignments that ConvertAssignments wrote itself.
			ControlFlowConversion.ConvertBreak(ref line);
			StatementConversion.ReplaceTypedefs(ref line, TypeScope.Current.LocalTypedefs);
			StatementConversion.ReplaceTypedefs(ref line, TypeScope.Current.ClassTypedefs);
			GlobalScope.QualifyGlobalMembers(ref line, declarationText);
			StatementConversion.ConvertCasts(ref line, false);
			StatementConversion.ConvertNew(ref line);
			if (StatementConversion.IsRedundantLine(line, lines, lineIndex))
			{
				return LineAction.Skip;
			}
			StatementConversion.ConvertIncrements(ref line);
			StatementConversion.ConvertOperators(ref line);
			bool assignmentHandled;
			ExpressionConversion.ConvertAssignments(ref line, output, lines, lineIndex, isLocalDeclaration, closesDoWhile, ref originalIndex, out assignmentHandled);
			if (assignmentHandled)
			{
				return LineAction.Skip;
			}
			ExpressionConversion.ConvertComparisons(ref line);
			DeclarationConverter.ConvertCastMemberAccess(ref line);
			ControlFlowConversion.ConvertContinue(ref line);
			ControlFlowConversion.AddLoopIncrement(ref line, state.Blocks, output);
			DeclarationConverter.ConvertStaticCasts(ref line);
			DeclarationConverter.ConvertDynamicCasts(ref line);
			LineClassifier.CheckLine(line);
			ControlFlowConversion.ConvertReturn(ref line);
			StatementConversion.ConvertLogicalOperators(ref line);
			StatementConversion.ConvertTernary(ref line);
			// With variable arguments, a line that ConvertVariableArguments reports as written now
			// is returned at once for writing.
			if (state.HasVariableArguments)
			{
				bool writtenNow;
				StatementConversion.ConvertVariableArguments(ref line, output, ref state.VariableArgumentsWritten, out writtenNow);
				if (writtenNow)
				{
					return LineAction.Write;
				}
			}
		}
		if (!LineClassifier.SkipsTypeConversion(lineType))
		{
			SourcePreparation.ConvertTypeNames(ref line, isFieldDeclaration);
		}
		if (lineType == LineType.Other || lineType == LineType.MethodHeader || lineType == LineType.FieldDeclaration)
		{
			TypeNameConversion.Convert(ref line, lineType == LineType.MethodHeader, state.NamespaceName, "");
			if (state.InCodeBlock && lineType == LineType.Other)
			{
				TypeNameConversion.QualifyNestedTypes(ref line);
			}
		}
		// For a return statement, the value between "return" and the trailing semicolons goes
		// through ReturnConversion. For example, "return x;" passes "x", and a converted value is
		// put back as "return <value>;".
		if (lineType == LineType.Other && LineTools.HasAt(line, 0, Keywords.Return, true, false, true) && state.ReturnConversion != null)
		{
			int returnIndex = TextTools.IndexOf(line, Keywords.Return);
			if (returnIndex > -1)
			{
				string returnValue = line.Substring(returnIndex + Keywords.Return.Length).TrimStart().TrimEnd(';', ' ');
				if (state.ReturnConversion.Convert(ref returnValue, false))
				{
					line = LineTools.GetIndent(line) + Keywords.Return + " " + returnValue + ";";
				}
			}
		}
		StatementConversion.ConvertStringLiterals(ref line);
		ArrayConversion.ConvertArrayDeclarations(ref line, arraySizes);
		ArrayConversion.ConvertSubscripts(ref line, Keywords.Property);
		// Array access, member access and member qualification run only on statements and field
		// declarations; in a type scan the line is also scanned for type names.
		if (lineType == LineType.Other || lineType == LineType.FieldDeclaration)
		{
			ArrayConversion.ConvertArrayAccess(ref line);
			if (lineType == LineType.Other && !App.IsTypeScan)
			{
				ArrayConversion.NoteAssignmentToCall(line);
			}
			if (App.IsTypeScan)
			{
				TypeCollector.ScanLine(line);
				if (lineType == LineType.Other)
				{
					TypeCollector.ScanDeclaration(line);
				}
			}
			ExpressionConversion.ConvertMemberAccess(ref line);
			StatementConversion.QualifyMembers(ref line, TypeScope.Current.BaseClasses, state.IsStaticMethod, "", isLocalDeclaration || isFieldDeclaration);
			StatementConversion.QualifyStaticMembers(ref line, state.IsStaticMethod);
		}
		// First pass over field and property references, with isFirstPass true, run only when the
		// registry has properties; the second pass below runs for every statement and field
		// declaration.
		if ((lineType == LineType.Other || lineType == LineType.FieldDeclaration) && MemberRegistry.Current.HasProperties)
		{
			bool ignoreLine;
			ConvertPropertyReferences(ref line, lineType, isLocalDeclaration, lines, ref originalIndex, output, out ignoreLine, true, state);
			if (ignoreLine)
			{
				return LineAction.Skip;
			}
			if (lineType == LineType.Other)
			{
				ConvertMemberReferences(ref line, lineType, isLocalDeclaration, output, lines, lineIndex, ref originalIndex, tempRefCounts, arraySizes, true, state);
			}
		}
		StatementConversion.ConvertPointerAccess(ref line);
		// Inside a class, each property of the current type has every whole-word occurrence of the
		// property keyword in the line converted to get or set accessors. Cancellation is checked
		// on each match.
		if (TypeScope.Current.ClassDepth > 0)
		{
			List<PropertyDefinition> properties = TypeScope.Current.Properties;
			if (properties != null)
			{
				foreach (PropertyDefinition property in properties)
				{
					int propertyPosition = -1;
					while ((propertyPosition = LineTools.IndexOfWord(line, Keywords.Property, propertyPosition + 1, true)) > -1)
					{
						if (App.CancelRequested)
						{
							return LineAction.Cancel;
						}
						PropertyConversion.ConvertAccessor(ref line, propertyPosition + Keywords.Property.Length, property.Name, "get", "set");
					}
				}
			}
		}
		if (lineType == LineType.Other || lineType == LineType.FieldDeclaration)
		{
			// Second pass of the member rewriters, with isFirstPass false. A property helper that
			// turned the line into "ignore" makes the line be skipped.
			MethodDeclarations.DropRedeclaration(ref line, state.CurrentMethodName, methodDeclarations);
			ControlFlowConversion.ConvertAssignmentsInConditions(ref line, isFieldDeclaration || isLocalDeclaration);
			bool ignoreConvertedLine;
			ConvertPropertyReferences(ref line, lineType, isLocalDeclaration, lines, ref originalIndex, output, out ignoreConvertedLine, false, state);
			if (ignoreConvertedLine)
			{
				return LineAction.Skip;
			}
			if (lineType == LineType.Other)
			{
				ConvertRefArguments(ref line, refArguments);
			}
			StatementConversion.ConvertArrays(ref line);
			StatementConversion.ConvertCharLiterals(ref line);
			if (lineType == LineType.Other)
			{
				ConvertMemberReferences(ref line, lineType, isLocalDeclaration, output, lines, lineIndex, ref originalIndex, tempRefCounts, arraySizes, false, state);
			}
			StatementConversion.ConvertDelete(ref line);
			ExpressionConversion.ConvertAddressOf(ref line);
			ControlFlowConversion.ConvertElse(ref line);
			ControlFlowConversion.ConvertIncrementStatements(ref line);
		}
		if (lineType == LineType.Other)
		{
			bool convertedToElse;
			// When a conditional assignment was converted into an else branch, the innermost block
			// becomes an else that expects a closing brace, and a new if block is pushed for the
			// nested condition.
			ControlFlowConversion.ConvertConditionalAssignment(ref line, lines, lineIndex, output, isDoWhileEnd, out trailingStatement, out convertedToElse, GlobalScope.IsGlobalOutput(output) ? OutputFormat.IndentUnit : "");
			if (convertedToElse)
			{
				state.Blocks.Peek().ConvertToElse();
				state.Blocks.Peek().ExpectClosingBrace();
				state.Blocks.Push(new Block(BlockType.IfBlock));
			}
		}
		StatementConversion.ConvertRefArgumentUse(ref line, state.HasByRefParameters);
		ExpressionConversion.ConvertDereference(ref line);
		if (lineType == LineType.Other)
		{
			// Streams print bools as 1 and 0 until boolalpha is set; noboolalpha or unsetf clears it.
			System.Text.RegularExpressions.Match boolAlpha = System.Text.RegularExpressions.Regex.Match(line, @"^\s*(?:std\s*(?:::|\.)\s*)?w?(?:cout|cerr|clog)\b.*\b(no)?boolalpha\b");
			if (boolAlpha.Success)
			{
				state.BoolAlphaOutput = boolAlpha.Groups[1].Length == 0 && !boolAlpha.Value.Contains("unsetf");
			}
			StatementConversion.ConvertStreams(ref line);
			// ConvertOutput may write the stream output itself; the line is then skipped.
			if (ExpressionConversion.ConvertOutput(ref line, output, state.BoolAlphaOutput, state.StreamFormats))
			{
				return LineAction.Skip;
			}
			DeclarationConverter.ConvertPrint(ref line);
			if (StatementConversion.ConvertEmptyStatement(ref line))
			{
				return LineAction.Write;
			}
		}
		StatementConversion.ConvertNegation(ref line);
		if (lineType == LineType.Other || lineType == LineType.FieldDeclaration)
		{
			DeclarationConverter.ConvertNewExpressions(ref line);
			ControlFlowConversion.ConvertIntegerDivision(ref line);
		}
		if (lineType == LineType.Other)
		{
			ControlFlowConversion.ConvertMathCalls(ref line);
			// Once a line uses "math." the import flag stays set; functools is tracked in the same
			// way by or-ing.
			if (!state.UsesMath)
			{
				state.UsesMath = LineTools.IndexOfWord(line, "math.", 0, true) > -1;
			}
			state.UsesFunctools |= LineTools.IndexOfWord(line, "functools.", 0, true) > -1;
			// An "if" directly inside an elif block whose status is still None is handled like the
			// converted else case above: the elif becomes an else that expects a brace, and a new
			// if block is pushed.
			if (state.Blocks.Count > 0 && state.Blocks.Peek().Type == BlockType.ElseIfBlock && state.Blocks.Peek().Status == BlockStatus.None && TextTools.StartsWith(line.TrimStart(), "if"))
			{
				state.Blocks.Peek().ConvertToElse();
				state.Blocks.Peek().ExpectClosingBrace();
				state.Blocks.Push(new Block(BlockType.IfBlock));
			}
		}
		return LineAction.Write;
	}

	/// <summary>
	/// Second pass over MainPass output. Comment lines get their doc comments converted and "//"
	/// turned into "#". Other lines go through missing-implementation handling and word and syntax
	/// rewrites: virtual, inline, throw, literals, this, null, base, lambdas and logical operators.
	/// Lines may be merged with the next one. The whole result then goes through
	/// StringReplacements, and outside a type scan the configured header text is put in front.
	/// </summary>
	public static string FinalPass(string source, string fileName, bool ignoreLineLimit = false)
	{
		int startTime = Environment.TickCount;
		StringBuilder output = new StringBuilder();
		List<string> lines = new List<string>(LineTools.SplitLines(source));
		int convertedCount = 0;
		int currentIndex = -1;
		bool profile = Profiler.Enabled;
		int lineIndex = -1;
		while (lineIndex < lines.Count - 1)
		{
			if (App.CancelRequested)
			{
				return "";
			}
			if (lineIndex < lines.Count - 1)
			{
				lineIndex++;
				currentIndex = lineIndex;
			}
			string line = lines[lineIndex].TrimEnd('\r');
			if (line == "ignore")
			{
				continue;
			}
			if (profile)
			{
				Profiler.TraceLine(line, "FinalPass", fileName, false);
			}
			Notes.BeginLine();
			string comment = "";
			try
			{
				if (line.Trim().Length != 0)
				{
					bool implementationMissing = false;
					// Single-character lines, such as a lone brace, skip the implementation check
					// and all rewrites, but are still normalized and written.
					if (line.Trim().Length > 1)
					{
						if (!App.IsTypeScan)
						{
							// Outside a type scan, a line that ResolveMissingImplementation
							// resolves is not written here. A missing implementation gets a note,
							// and the line is then only normalized.
							if (ImplementationTools.ResolveMissingImplementation(ref line, lines, ref currentIndex, out implementationMissing))
							{
								continue;
							}
							if (implementationMissing)
							{
								Notes.Add(ConversionNote.MethodImplementationNotFound);
								Notes.Write(output);
							}
						}
						if (!implementationMissing)
						{
							// For comment lines, the first "//" becomes the Python "#"; the code
							// rewrites below do not apply to them.
							if (LineTools.HasAt(line, 0, Comments.Marker, true, true, true))
							{
								CommentConversion.ConvertDocComment(ref line, ref comment);
								line = LineTools.ReplaceOnce(line, "//", "#", false, false, true);
							}
							else
							{
								// Only code lines count toward the line limit. Reaching it ends
								// the loop, but the output so far still gets the replacements and
								// header.
								if (!ignoreLineLimit && App.LimitLines && App.LineLimitReached(++convertedCount, output))
								{
									break;
								}
								App.CurrentLine = line;
								Comments.Split(ref line, out comment);
								if (LineTools.IndexOfWord(line, "sizeof", 0, true) > -1)
								{
									Notes.Add(ConversionNote.NoEquivalentToSizeOf);
								}
								line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
								if (LineTools.IndexOfWord(line, Keywords.Inline, 0, true) > -1)
								{
									line = LineTools.ReplaceWords(line, Keywords.Inline + " ", "", false, true);
								}
								CastConversion.Convert(ref line);
								StatementConversion.ConvertPointerAccess(ref line);
								// "throw" becomes "raise". In a type scan, the word after "raise"
								// is collected as an exception type, and WrapThrownValue then
								// adjusts the raised value.
								if (TextTools.StartsWith(line.TrimStart(), "throw "))
								{
									line = LineTools.ReplaceWords(line, "throw", "raise", true, true);
									if (App.IsTypeScan)
									{
										int exceptionStart = TextTools.IndexOf(line, "raise") + "raise".Length;
										string exceptionType = IdentifierTools.WordAfter(line, exceptionStart);
										if (exceptionType.Length > 0)
										{
											TypeCollector.Add(exceptionType);
										}
									}
									StatementConversion.WrapThrownValue(ref line);
								}
								// Order matters: "null" must become "None" before the comparison
								// rewrites run, so "p == null" turns into "p == None" and then "p
								// is None".
								line = LineTools.ReplaceWords(line, "true", "True", true, true);
								line = LineTools.ReplaceWords(line, "false", "False", true, true);
								line = LineTools.ReplaceWords(line, "this", "self", true, true);
								line = LineTools.ReplaceWords(line, "null", "None", true, true);
								line = LineTools.ReplaceWords(line, " == None", " is None", true, true);
								line = LineTools.ReplaceWords(line, "== None", " is None", true, true);
								line = LineTools.ReplaceWords(line, " != None", " is not None", true, true);
								line = LineTools.ReplaceWords(line, "!= None", " is not None", true, true);
								line = LineTools.ReplaceWords(line, "base(", "super().__init__(", true, true);
								// "base." followed by a call becomes "super()." and followed by a
								// field becomes "self."; for example "base.Draw()" gives
								// "super().Draw()" and "base.count" gives "self.count".
								int basePosition = -1;
								while ((basePosition = LineTools.IndexOfWord(line, Keywords.Base, basePosition + 1, true)) > -1)
								{
									if (basePosition + Keywords.Base.Length < line.Length && line[basePosition + Keywords.Base.Length] == '.')
									{
										int memberStart = basePosition + Keywords.Base.Length + 1;
										string memberName = IdentifierTools.WordAfter(line.Substring(memberStart), 0);
										if (LineTools.NextNonSpaceChar(line, memberStart + memberName.Length) == '(')
										{
											line = LineTools.ReplaceAt(line, basePosition, Keywords.Base.Length, "super()");
										}
										else
										{
											line = LineTools.ReplaceAt(line, basePosition, Keywords.Base.Length, "self");
										}
									}
								}
								NumberLiterals.RemoveSuffix(ref line, "F", "");
								NumberLiterals.RemoveSuffix(ref line, "ULL", "");
								NumberLiterals.RemoveSuffix(ref line, "UL", "");
								NumberLiterals.RemoveSuffix(ref line, "LU", "");
								NumberLiterals.RemoveSuffix(ref line, "U", "");
								NumberLiterals.RemoveSuffix(ref line, "L", "");
								NumberLiterals.RemoveSuffix(ref line, "LL", "");
								CodeTools.ConvertCastSyntax(ref line);
								// Arrow lambdas become Python lambdas: "(int a, int b) => a + b"
								// gives "lambda a, b : a + b", "x => x * 2" gives "lambda x : x *
								// 2" and "() => 1" gives "lambda : 1". An arrow preceded by '<' is
								// left as it is.
								int arrowIndex = -1;
								while ((arrowIndex = LineTools.IndexOfCode(line, "=>", arrowIndex + 1, false, true)) > -1)
								{
									if (App.CancelRequested)
									{
										break;
									}
									if (arrowIndex <= 0 || line[arrowIndex - 1] != '<')
									{
										if (LineTools.PreviousNonSpaceChar(line, arrowIndex - 1) == ')')
										{
											int closeParenthesis = line.LastIndexOf(')', arrowIndex - 1);
											int openParenthesis = Parentheses.FindOpening(line, closeParenthesis);
											if (openParenthesis > -1)
											{
												string parameterList = Parentheses.Inner(line, openParenthesis, closeParenthesis);
												if (parameterList.Length > 0)
												{
													string parameterNames = "";
													// Parameters are split at commas outside brackets,
													// and a parameter containing a space keeps only its
													// last word, dropping the type.
													string[] parameters = LineTools.SplitOutsideBrackets(parameterList, ',', false);
													for (int j = 0; j < parameters.Length; j++)
													{
														if (j > 0)
														{
															parameterNames += ", ";
														}
														string parameter = parameters[j].Trim();
														string parameterName = (parameter.Contains(" ") ? IdentifierTools.LastWord(parameter, -1) : parameter);
														parameterNames += parameterName;
													}
													line = LineTools.ReplaceAt(line, openParenthesis, arrowIndex + "=>".Length - openParenthesis, "lambda " + parameterNames + " :");
												}
												else
												{
													line = LineTools.ReplaceAt(line, openParenthesis, arrowIndex + "=>".Length - openParenthesis, "lambda :");
												}
											}
										}
										else
										{
											string singleParameter = IdentifierTools.WordBefore(line, arrowIndex - 1);
											if (singleParameter.Length > 0)
											{
												int start = TextTools.LastIndexOfWord(line, singleParameter, arrowIndex - 1);
												line = LineTools.ReplaceAt(line, start, arrowIndex + "=>".Length - start, "lambda " + singleParameter + " :");
											}
										}
									}
								}
								ControlFlowConversion.ConvertLogicalOperators(ref line);
								ControlFlowConversion.ConvertNot(ref line);
								// When the line is merged with the next one, nothing is written
								// for it here.
								if (CodeTools.MergeWithNextLine(line, lines, ref currentIndex, comment))
								{
									continue;
								}
								Notes.WriteFinal(output);
							}
						}
					}
					line = LineTools.NormalizeIndentation(line);
				}
				// References through the global members class are renamed to "Globals.", but only
				// on lines that contain a dot and are longer than that class name.
				if (line.IndexOf('.') > -1 && line.Length > GlobalScope.GlobalMembersClassName.Length)
				{
					line = LineTools.ReplaceWords(line, GlobalScope.GlobalMembersClassName + ".", "Globals.", true, true);
				}
				// Lines are joined with CRLF, and a split-off comment goes back after " #".
				DeclarationConverter.DecodeRawStrings(ref line);
				if (output.Length == 0)
				{
					output.Append(line);
				}
				else
				{
					output.Append("\r\n" + line);
				}
				if (comment.Length > 0)
				{
					output.Append(" #" + comment);
				}
			}
			catch
			{
				Notes.ReportFailure(output);
			}
		}
		if (profile)
		{
			Profiler.RecordTime(fileName, Environment.TickCount - startTime, "FP");
		}
		string result = output.ToString();
		StringReplacements.Apply(ref result);
		if (!App.IsTypeScan && Options.General.HeaderText.Length > 0)
		{
			return Options.General.HeaderText + result;
		}
		return result;
	}

	/// <summary>
	/// Clears per-method state when a method or class closes: the flags, return converter,
	/// collected declarations, ref arguments, temporary reference counts and global locals. Blocks,
	/// access stack, namespace and template text are not touched.
	/// </summary>
	private static void ResetGlobalState(ConversionState state, List<string> methodDeclarations, Dictionary<string, int> tempRefCounts, List<string> refArguments)
	{
		TypeScope.Current.ResetGlobals();
		tempRefCounts.Clear();
		state.InCodeBlock = false;
		state.HasMainMethod = false;
		state.CurrentMethodName = "";
		state.HasByRefParameters = false;
		state.IsConstMethod = false;
		state.IsStaticMethod = false;
		state.HasVariableArguments = false;
		state.VariableArgumentsWritten = false;
		state.ReturnConversion = null;
		methodDeclarations.Clear();
		refArguments.Clear();
		LocalVariables.ClearGlobals();
	}

	/// <summary>
	/// Rewrites method and constructor references through the member registry in a fixed order:
	/// outer-type methods, constructor calls, method accesses, then methods of the current class.
	/// Inside a class, each registered base class name follows with its inherited flag set. Local
	/// and field declarations are flagged to the registry as declarations.
	/// </summary>
	private static void ConvertMemberReferences(ref string line, LineType lineType, bool isLocalDeclaration, StringBuilder output, List<string> lines, int lineIndex, ref int originalIndex, Dictionary<string, int> tempRefCounts, Dictionary<string, List<int>> arraySizes, bool isFirstPass, ConversionState state)
	{
		MemberRegistry.Current.RenameMethodsInOuterType(ref line, TypeScope.Current.CurrentClassName(), tempRefCounts, output, lines, ref originalIndex, isLocalDeclaration || lineType == LineType.FieldDeclaration, arraySizes, isFirstPass, state);
		MemberRegistry.Current.ConvertConstructorCalls(ref line, TypeScope.Current.CurrentClassName(), TypeScope.Current.BaseClasses, tempRefCounts, output, lines, ref originalIndex, isLocalDeclaration || lineType == LineType.FieldDeclaration, arraySizes, isFirstPass, state);
		MemberRegistry.Current.ConvertMethodAccesses(ref line, TypeScope.Current.CurrentClassName(), tempRefCounts, output, lines, ref originalIndex, isLocalDeclaration || lineType == LineType.FieldDeclaration, arraySizes, isFirstPass, state);
		MemberRegistry.Current.RenameMethodsInType(ref line, TypeScope.Current.CurrentClassName(), false, tempRefCounts, output, lines, ref originalIndex, isLocalDeclaration || lineType == LineType.FieldDeclaration, arraySizes, isFirstPass, state);
		if (TypeScope.Current.CurrentClassName().Length <= 0)
		{
			return;
		}
		HashSet<string> baseClassNames = MemberRegistry.Current.BaseClassNames;
		if (baseClassNames == null)
		{
			return;
		}
		foreach (string baseClassName in baseClassNames)
		{
			MemberRegistry.Current.RenameMethodsInType(ref line, baseClassName, true, tempRefCounts, output, lines, ref originalIndex, isLocalDeclaration || lineType == LineType.FieldDeclaration, arraySizes, isFirstPass, state);
		}
	}

	/// <summary>
	/// The field counterpart of ConvertMemberReferences. Fields of the outer type, field accesses,
	/// locals (statements only), fields of the current type and then fields of each base class are
	/// renamed. ignoreLine reports whether a helper replaced the line with "ignore".
	/// </summary>
	private static void ConvertPropertyReferences(ref string line, LineType lineType, bool isLocalDeclaration, List<string> lines, ref int originalIndex, StringBuilder output, out bool ignoreLine, bool isFirstPass, ConversionState state)
	{
		MemberRegistry.Current.RenameFieldsInOuterType(ref line, TypeScope.Current.CurrentClassName(), lines, ref originalIndex, output, isLocalDeclaration || lineType == LineType.FieldDeclaration, isFirstPass, state);
		MemberRegistry.Current.ConvertFieldAccesses(ref line, TypeScope.Current.CurrentClassName(), lines, ref originalIndex, output, isLocalDeclaration || lineType == LineType.FieldDeclaration, isFirstPass, state);
		if (lineType == LineType.Other)
		{
			MemberRegistry.Current.RenameLocals(ref line, lines, ref originalIndex, output, isLocalDeclaration, isFirstPass, state);
		}
		MemberRegistry.Current.RenameFieldsInType(ref line, TypeScope.Current.CurrentClassName(), false, lines, ref originalIndex, output, isLocalDeclaration || lineType == LineType.FieldDeclaration, isFirstPass, state);
		if (TypeScope.Current.CurrentClassName().Length > 0)
		{
			HashSet<string> baseClassNames = MemberRegistry.Current.BaseClassNames;
			if (baseClassNames != null)
			{
				foreach (string baseClassName in baseClassNames)
				{
					MemberRegistry.Current.RenameFieldsInType(ref line, baseClassName, true, lines, ref originalIndex, output, isLocalDeclaration || lineType == LineType.FieldDeclaration, isFirstPass, state);
				}
			}
		}
		if (line == "ignore")
		{
			ignoreLine = true;
		}
		else
		{
			ignoreLine = false;
		}
	}

	/// <summary>
	/// Turns a method, function-pointer or declspec-property header into a Python "def" line, or
	/// asks the caller to skip or write it as it is. It decides which output gets the header,
	/// parses name and signature, and handles prototypes and missing implementations. It also
	/// renames overloads, operators and constructors, adds decorators and "self", and sets up the
	/// method block and the state it needs. Lines to insert after the header are returned in
	/// insertedLines, and then nothing else is done.
	/// </summary>
	private static void ConvertMethodHeader(ref string line, ConversionState state, ref LineType lineType, bool separateGlobalCode, ref StringBuilder output, StringBuilder mainOutput, List<string> lines, ref int lineIndex, ref int originalIndex, bool isMethodStart, string attributes, bool isFunctionPointer, ref string comment, List<string> refArguments, out bool skipHeader, out bool writeHeader, List<string> methodDeclarations, List<string> insertedLines, out bool wrapInConditional, Stack<string> conditionalStack, bool isLocalFunctionPointer, List<string> pendingLines, ref int pendingIndex, ref bool hasMain, ref bool mainTakesArguments)
	{
		skipHeader = false;
		writeHeader = false;
		wrapInConditional = false;
		// Unsupported methods are commented out and written, with their comment dropped.
		if (LineClassifier.IsUnsupportedMethod(line))
		{
			writeHeader = true;
			line = Comments.CommentOut(line);
			comment = "";
			return;
		}
		StatementConversion.AdjustLineType(ref line, ref lineType, lines, lineIndex);
		bool isOutOfClassDefinition = ImplementationTools.IsOutOfClassDefinition(lineType, line);
		// An out-of-class line that only declares the method is skipped.
		if (isOutOfClassDefinition && LineClassifier.IsMethodDeclarationOnly(line, lines, lineIndex))
		{
			skipHeader = true;
			return;
		}
		string className = TypeScope.Current.CurrentClassName();
		// Only a function named main outside any class counts as the entry point.
		bool isMain = LineClassifier.GetMethodName(line) == "main" && className.Length == 0;
		if (isMain)
		{
			hasMain = true;
			state.HasMainMethod = true;
			// Any main whose header has no "()" or "(void)" is treated as taking arguments.
			if (TextTools.IndexOf(line, "()") == -1 && TextTools.IndexOf(TextTools.RemoveSpaces(line), "(void)") == -1)
			{
				mainTakesArguments = true;
			}
		}
		// With separateGlobalCode, a free function outside any class and namespace goes to the
		// global output, unless it is main, an out-of-class definition or a function pointer. At
		// column 0 inside a namespace, the header and every non-blank line from its opening to its
		// closing brace get one indent unit.
		if (separateGlobalCode && TypeScope.Current.ClassDepth == 0 && TypeScope.Current.NamespaceDepth == 0 && !isOutOfClassDefinition && !isFunctionPointer && !isMain)
		{
			// Directives queued before it stay at top level, where the source had them.
			if (pendingLines.Count > 0)
			{
				StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
			}
			GlobalScope.SwitchToGlobalOutput(ref output);
			if (state.NamespaceName.Length > 0 && LineTools.GetIndent(line).Length == 0)
			{
				line = OutputFormat.IndentUnit + line;
				int openBrace = CodeTools.NextCodeLine(lines, lineIndex + 1, true);
				if (openBrace > -1 && LineTools.HasAt(lines[openBrace], 0, '{', true))
				{
					int closeBrace = BraceTools.FindClosingBrace(lines, openBrace);
					if (closeBrace > -1)
					{
						for (int i = openBrace; i <= closeBrace; i++)
						{
							if (lines[i].Trim().Length > 0)
							{
								lines[i] = OutputFormat.IndentUnit + lines[i];
							}
						}
					}
				}
			}
		}
		else if (isOutOfClassDefinition || isMain)
		{
			output = mainOutput;
		}
		bool handled;
		bool isPrototype;
		bool implementationNotFound;
		bool isDeclaration;
		// ParseMethodHeader may handle the line completely, mark it as a prototype, set the method
		// name, find that the implementation is missing, or queue lines to insert.
		StatementConversion.ParseMethodHeader(ref line, ref lineType, true, lines, ref lineIndex, output, ref originalIndex, isMethodStart, className, state.LastTypeName, attributes, IdentifierTools.LastWord(state.NamespaceName, -1), out handled, out isPrototype, out state.CurrentMethodName, out implementationNotFound, out isDeclaration, insertedLines, out wrapInConditional, conditionalStack);
		bool isAbstract = false;
		bool isConstructor = false;
		bool hasByRefParameters = false;
		if (!handled && !isPrototype)
		{
			if (isFunctionPointer)
			{
				StatementConversion.ConvertFunctionPointerHeader(ref line, lines, ref originalIndex, state.InCodeBlock, false, false, state.CurrentAccess);
				string pointerName;
				// A local function-pointer variable is replaced by one queued line "name =
				// value;", using "nullptr" when the header has no value, and the method stops here
				// so the caller inserts it.
				if (isLocalFunctionPointer && LineClassifier.GetFunctionPointerName(line, out pointerName))
				{
					// A local function-pointer variable needs no delegate class in Python: it is
					// re-read as "name = value;" (nullptr when it has no value).
					string pointerValue = StatementConversion.FunctionPointerInitialValue(line);
					insertedLines.Add(LineTools.GetIndent(line) + pointerName + " = " + (pointerValue.Length > 0 ? pointerValue : "nullptr") + ";");
					return;
				}
			}
			string functionPointerName;
			if (LineClassifier.IsFunctionPointer(line) && LineClassifier.GetFunctionPointerName(line, out functionPointerName))
			{
				DeclarationConverter.ConvertFunctionPointerParameter(ref line, ref functionPointerName, state, lines, lineIndex, ref originalIndex, output, state.CurrentAccess);
			}
			bool firstUnused;
			bool secondUnused;
			StatementConversion.ParseMethodSignature(ref line, lineType, true, lines, lineIndex, className, out isPrototype, out state.CurrentMethodName, out isAbstract, out isConstructor, implementationNotFound, out firstUnused, out secondUnused, out hasByRefParameters);
		}
		if (hasByRefParameters)
		{
			state.HasByRefParameters = true;
		}
		// Any queued lines are inserted by the caller, which then skips this header.
		if (insertedLines.Count > 0)
		{
			return;
		}
		if (handled)
		{
			skipHeader = true;
			return;
		}
		bool isStatic = LineTools.IndexOfCode(line, Keywords.Static, 0, false, true) > -1;
		// A header with no body, or one that MethodDeclarations treats as a prototype, is skipped
		// outside a code block, and lineIndex is lowered so the next iteration reads the same
		// index again.
		if (!isFunctionPointer && !isAbstract && !isDeclaration && (StatementConversion.IsMethodBodyMissing(lines, lineIndex) || MethodDeclarations.IsPrototype(lines, lineIndex, isStatic || (GlobalScope.IsGlobalOutput(output) && !isOutOfClassDefinition), methodDeclarations, state.CurrentMethodName, state.CurrentAccess)))
		{
			skipHeader = true;
			state.InCodeBlock = false;
			lineIndex--;
			return;
		}
		// Real definitions open a method block, so their body lines are read as code.
		if (!isFunctionPointer && !isDeclaration)
		{
			state.InCodeBlock = true;
			state.Blocks.Push(new Block(BlockType.MethodBlock));
		}
		// A prototype whose implementation was not found is written commented out. Outside a type
		// scan, a marker followed by the class qualifier and method name is appended to it.
		if (isPrototype)
		{
			if (implementationNotFound)
			{
				if (App.IsTypeScan)
				{
					Notes.Add(ConversionNote.MethodImplementationNotFound);
					line = Comments.CommentOut(line);
				}
				else
				{
					line = Comments.CommentOut(line) + ImplementationTools.DorbevoMethodImplementationNotFoundMarker + TypeScope.Current.ClassQualifier + "-" + state.CurrentMethodName;
				}
				writeHeader = true;
			}
			return;
		}
		state.IsStaticMethod = isStatic;
		MethodSignature signature;
		// Converts the parameter list and sets HasVariableArguments and IsConstMethod; signature
		// carries the return type used for ReturnConversion.
		DeclarationConverter.ConvertMethodHeader(ref line, state, lines, ref lineIndex, output, state.CurrentMethodName, out state.HasVariableArguments, className, TypeScope.Current.BaseClasses, isAbstract, isStatic, state.TemplateText, out state.IsConstMethod, isConstructor, refArguments, false, lineType, state.CurrentAccess, isLocalFunctionPointer, out signature, "");
		string overloadName;
		RenameKind renameKind;
		// An overloaded method is renamed in its header, and CurrentMethodName takes the new name
		// so later lines of the method use it; a rename kind other than None is registered with
		// the registry.
		if (!isConstructor && MemberRegistry.Current.TryGetOverloadName(out overloadName, out renameKind))
		{
			if (renameKind != RenameKind.None)
			{
				MemberRegistry.Current.RegisterRename(state.CurrentMethodName, renameKind);
			}
			line = LineTools.ReplaceWords(line, state.CurrentMethodName, overloadName, false, true);
			state.CurrentMethodName = overloadName;
		}
		if (signature != null)
		{
			state.ReturnConversion = new ReturnValueConverter(signature.TypeName, signature.TemplateArguments, signature.ArraySuffix, state.IsConstMethod);
		}
		else
		{
			state.ReturnConversion = null;
		}
		state.TemplateText = "";
		if (line == "ignore" || lineType == LineType.FunctionPointer)
		{
			skipHeader = true;
			return;
		}
		// Ref arguments need the RefObject helper class in the output.
		if (refArguments.Count > 0)
		{
			HelperClasses.Require(HelperClass.RefObject);
		}
		if (implementationNotFound)
		{
			if (App.IsTypeScan)
			{
				Notes.Add(ConversionNote.MethodImplementationNotFound);
				line = Comments.CommentOut(line);
			}
			else
			{
				line = Comments.CommentOut(line) + ImplementationTools.DorbevoMethodImplementationNotFoundMarker + TypeScope.Current.ClassQualifier + "-" + state.CurrentMethodName;
			}
			writeHeader = true;
			return;
		}
		bool isOperator = false;
		// For abstract methods, a leading "virtual" and the pure specifier "=0;" are removed.
		if (LineTools.HasAt(line, 0, Keywords.Virtual, true, false, true) && isAbstract)
		{
			line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
		}
		if (isAbstract && TextTools.EndsWithText(TextTools.RemoveSpaces(line), "=0;"))
		{
			StatementConversion.RemovePureSpecifier(ref line);
		}
		if (lineType == LineType.DeclspecProperty)
		{
			comment = "";
		}
		else if (LineClassifier.IsIndexerOperator(line))
		{
			isOperator = true;
			bool returnsReference = TextTools.RemoveSpaces(App.CurrentLine).Contains("&operator");
			DeclarationConverter.ConvertIndexer(ref line, returnsReference, lines, lineIndex, signature);
		}
		// "operator =" without "&&" becomes the copy-from method; with "&&" no renaming happens
		// here and the header goes on to the general steps below. "operator ()" gets the
		// call-operator name. Other operators are either commented out or converted into a "def"
		// with "self", and are then written at once.
		if (!isOperator && LineTools.HasAt(state.CurrentMethodName, 0, Keywords.Operator, false, false, true))
		{
			if (state.CurrentMethodName == Keywords.Operator + " =")
			{
				if (LineTools.IndexOfCode(line, "&&", 0, false, true) == -1)
				{
					Notes.Add(ConversionNote.CopyFromMethodConvertedFromCopyAssignmentOperator);
					line = LineTools.ReplaceOnce(line, Keywords.Operator + " =", LineClassifier.CopyFromName, false, false, true);
					state.CurrentMethodName = LineClassifier.CopyFromName;
				}
			}
			else if (state.CurrentMethodName == Keywords.Operator + " ()")
			{
				line = LineTools.ReplaceWords(line, Keywords.Operator + " ()", ExpressionConversion.CallOperatorName, false, true);
			}
			else
			{
				if (OperatorConversion.Classify(line) == OperatorType.OpNotConverted)
				{
					Notes.Add(ConversionNote.OperatorCannotBeConverted);
					// An operator that cannot be converted is written as the commented source
					// line. A non-abstract one also loses its block and body, so none of its body
					// is converted.
					line = LineTools.GetIndent(line) + Comments.CommentOut(App.CurrentLine.TrimStart());
					if (!isAbstract)
					{
						state.InCodeBlock = false;
						state.Blocks.Pop();
						BraceTools.RemoveBody(lines, lineIndex);
					}
				}
				else
				{
					OperatorConversion.Convert(ref line);
					int openParenthesis = line.IndexOf('(');
					if (openParenthesis > -1)
					{
						// "self" becomes the first parameter: "f()" gives "f(self)" and "f(x)"
						// gives "f(self, x)".
						if (LineTools.NextNonSpaceChar(line, openParenthesis + 1) == ')')
						{
							line = line.Insert(openParenthesis + 1, "self");
						}
						else
						{
							line = line.Insert(openParenthesis + 1, "self, ");
						}
					}
					line = LineTools.GetIndent(line) + "def " + line.TrimStart();
					line += ":";
					ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
				}
				writeHeader = true;
				return;
			}
		}
		// "virtual" is removed only when "abstract" or "inline" is also in the header; otherwise
		// it stays for FinalPass to remove.
		bool hasVirtual = LineTools.IndexOfWord(line, Keywords.Virtual, 0, true) > -1;
		bool hasInline = LineTools.IndexOfWord(line, Keywords.Inline, 0, true) > -1;
		bool hasAbstract = LineTools.IndexOfWord(line, Keywords.Abstract, 0, true) > -1;
		if (hasVirtual)
		{
			if (hasAbstract)
			{
				line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
			}
			else if (hasInline)
			{
				line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
			}
		}
		if (state.TemplateDeclaration.Length > 0)
		{
			state.TemplateDeclaration = "";
		}
		// Static methods other than constructors get a "@staticmethod" line written before the
		// header, indented by one unit in the global output or by the header's indentation
		// otherwise; "static " is then removed from the header.
		if (state.IsStaticMethod)
		{
			if (!isConstructor)
			{
				if (pendingLines.Count > 0)
				{
					StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
				}
				if (GlobalScope.IsGlobalOutput(output))
				{
					if (pendingLines.Count > 0)
					{
						StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
					}
					output.Append("\r\n" + OutputFormat.IndentUnit + "@staticmethod");
				}
				else
				{
					output.Append("\r\n" + LineTools.GetIndent(line) + "@staticmethod");
				}
			}
			line = LineTools.ReplaceWords(line, "static ", "", false, true);
		}
		else
		{
			// Constructors become "__init__". With several constructors and a dispatcher
			// available, the dispatcher is written first and the class name in this header is
			// replaced with initName; with several constructors and no dispatcher, a note is
			// added.
			if (isConstructor)
			{
				ClassDefinition currentClass = MemberRegistry.Current.Constructor;
				if (className.Length > 0)
				{
					// Constructors told apart by their argument counts get an __init__ that
					// dispatches on the count; the others keep the note.
					string initName = "", dispatcher = "";
					bool dispatched = currentClass != null && currentClass.ConstructorCount > 1 && MemberRegistry.Current.TryGetConstructorDispatch(LineTools.GetIndent(line), OutputFormat.IndentUnit, out initName, out dispatcher);
					if (dispatched)
					{
						output.Append(dispatcher);
						line = LineTools.ReplaceWords(line, className, initName, false, true);
					}
					if (currentClass != null && currentClass.ConstructorCount > 1 && !dispatched)
					{
						Notes.Add(ConversionNote.MultipleConstructors);
					}
					line = LineTools.ReplaceWords(line, className, "__init__", false, true);
				}
				else
				{
					line = LineTools.ReplaceWords(line, state.CurrentMethodName, "__init__", false, true);
				}
				// Field initializers are inserted at the next non-empty line after the header, so
				// each constructor body assigns the fields itself.
				if (currentClass != null && currentClass.HasFieldInitializers)
				{
					int insertIndex = CodeTools.NextNonEmptyLine(lines, lineIndex + 1);
					string indent = LineTools.GetIndent(line);
					// Each constructor gets the field initializers inline: the fields are
					// only known once their declarations were converted, after the class
					// header, so a shared initializer method is not written there.
					if (currentClass.ConstructorCount >= 1)
					{
						currentClass.InsertInitializers(lines, ref insertIndex, indent);
					}
					else if (currentClass.ConstructorCount > 1 && CodeTools.NextNonEmptyLine(lines, insertIndex + 1) > -1)
					{
						insertIndex++;
						lines.Insert(insertIndex, indent + "this." + OutputFormat.InitializerMethodName + "();");
						insertIndex++;
						lines.Insert(insertIndex, "");
					}
				}
			}
			else if (!isMain)
			{
				if (GlobalScope.IsGlobalOutput(output))
				{
					if (pendingLines.Count > 0)
					{
						StatementConversion.FlushPendingLines(pendingLines, output, true, ref pendingIndex);
					}
					output.Append("\r\n" + OutputFormat.IndentUnit + "@staticmethod");
				}
				else if (TypeScope.Current.ClassDepth == 0 && TypeScope.Current.NamespaceDepth > 0)
				{
					if (pendingLines.Count > 0)
					{
						StatementConversion.FlushPendingLines(pendingLines, output, false, ref pendingIndex);
					}
					output.Append("\r\n" + LineTools.GetIndent(line) + "@staticmethod");
				}
			}
			// Methods inside a class get "self" as their first parameter, as in the operator case
			// above.
			if (TypeScope.Current.CurrentClassName().Length > 0)
			{
				int openParenthesis = line.IndexOf('(');
				if (openParenthesis > -1)
				{
					if (LineTools.NextNonSpaceChar(line, openParenthesis + 1) == ')')
					{
						line = line.Insert(openParenthesis + 1, "self");
					}
					else
					{
						line = line.Insert(openParenthesis + 1, "self, ");
					}
				}
			}
		}
		line = LineTools.GetIndent(line) + "def " + line.TrimStart() + ":";
		// An abstract method gets a body of "{", an indented "pass" and "}". Each is inserted at
		// the same index in reverse order, so the next iterations read them as a normal block;
		// other methods only lose their opening brace.
		if (isAbstract)
		{
			lines.Insert(lineIndex + 1, LineTools.GetIndent(line) + "}");
			lines.Insert(lineIndex + 1, LineTools.GetIndent(line) + OutputFormat.IndentUnit + "pass");
			lines.Insert(lineIndex + 1, LineTools.GetIndent(line) + "{");
		}
		else
		{
			ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
		}
	}

	/// <summary>
	/// Turns a directive into a commented line queued in pendingLines, after any notes. A #define
	/// is dropped, commented or reported according to the macro options. Other directives get a
	/// note, except #else, #elif and #endif, and go to ProcessConditional, which may replace state
	/// through the ref parameter. handled is true whenever the method returns.
	/// </summary>
	private static void ConvertPreprocessorDirective(ref string line, ref ConversionState state, List<string> lines, int lineIndex, Stack<ConversionState> savedStates, Stack<TypeScope> savedScopes, List<string> pendingLines, MacroTable macros, ref string comment, out bool handled)
	{
		bool replacedInLine = false;
		// Macros already in the table are only noted when defined inside a conditional. A #define
		// with a value is dropped, or kept commented with an in-line-replacement note, depending
		// on KeepDirectives. A bare "#define NAME" is kept as a comment; without ReplaceMacros,
		// defines are dropped unless KeepDirectives is set.
		if (LineTools.HasAt(line, 0, "#define ", true, true, true))
		{
			if (Options.Preprocessor.ReplaceMacros)
			{
				int defineIndex = TextTools.IndexOf(line, "#define ");
				string definition = line.Substring(defineIndex + "#define ".Length).Trim();
				string macroName = IdentifierTools.FirstWord(definition, 0);
				if (macros != null && macros.Contains(macroName))
				{
					if (savedStates.Count > 0 && definition != macroName)
					{
						Notes.Add(ConversionNote.DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope);
					}
				}
				else if (definition != macroName)
				{
					if (Options.Preprocessor.KeepDirectives)
					{
						Notes.Add(ConversionNote.MacroReplacedInLine);
						replacedInLine = true;
					}
					else
					{
						handled = true;
						return;
					}
				}
			}
			else if (!Options.Preprocessor.KeepDirectives)
			{
				handled = true;
				return;
			}
		}
		else
		{
			string directive = line.TrimStart();
			if (!TextTools.StartsWith(directive, "#else") && !TextTools.StartsWith(directive, "#elif") && !TextTools.StartsWith(directive, "#endif"))
			{
				Notes.Add(ConversionNote.NoPreprocessor);
			}
			OutputFormat.ProcessConditional(directive, lines, lineIndex, savedStates, ref state, savedScopes);
		}
		// A split-off comment is folded into the commented directive so that the two stay on one
		// line.
		if (comment.Length > 0)
		{
			line = line + " " + Comments.Marker + comment;
			comment = "";
		}
		line = LineTools.GetIndent(line) + "// " + line.TrimStart();
		Notes.WriteTo(pendingLines);
		// A macro replaced in line keeps only its note, and the directive line itself is not
		// queued.
		if (!replacedInLine)
		{
			pendingLines.Add(line);
		}
		handled = true;
	}

	/// <summary>
	/// Converts a class, structure or union header into a Python class line. Unions are commented
	/// out with their body. For the others it registers the type, collects base classes, names
	/// anonymous types, moves an abstract modifier and sets the default access. It opens the class
	/// block and scope and builds the base list or the Exception base. It then hoists fields and
	/// inserts the generated constructor or initializer method when fields have initializers.
	/// </summary>
	private static void ConvertTypeHeader(ref string line, ConversionState state, LineType lineType, List<string> lines, int lineIndex)
	{
		MemberRegistry.Current.PushScope();
		if (lineType == LineType.UnionHeader)
		{
			Notes.Add(ConversionNote.UnionsNotSupported);
			// The union's block is commented out, together with the line after its closing brace
			// when that brace has no ';' and the next line ends with one, as a trailing declarator
			// would.
			int closeBrace = BraceTools.FindClosingBrace(lines, lineIndex);
			if (closeBrace > -1)
			{
				BraceTools.CommentOutBlock(ref line, lines, lineIndex);
				if (!TextTools.EndsWith(lines[closeBrace], ';') && closeBrace + 1 < lines.Count && TextTools.EndsWith(lines[closeBrace + 1], ';'))
				{
					lines[closeBrace + 1] = Comments.CommentOut(lines[closeBrace + 1]);
				}
			}
			return;
		}
		bool isNestedType;
		bool hasModifiers;
		string typeKeyword;
		string typeName;
		LineClassifier.ParseTypeHeader(line, lineType, out isNestedType, out hasModifiers, out typeKeyword, out typeName);
		if (lineType != LineType.UnionHeader)
		{
			bool hadUnconvertedModifiers;
			StatementConversion.RemoveTypeModifiers(ref line, typeKeyword, typeName, out hadUnconvertedModifiers);
			if (hadUnconvertedModifiers)
			{
				Notes.Add(ConversionNote.OriginalTypeDeclarationContainedUnconvertedModifiers);
			}
		}
		int templateParameterCount = ((state.TemplateParameters != null) ? state.TemplateParameters.Count : 0);
		string access;
		StatementConversion.RegisterTypeHeader(ref line, typeName, templateParameterCount, typeKeyword, LineClassifier.IsAccessSpecifier(line, out access), state.CurrentAccess, hasModifiers);
		List<BaseClass> baseClasses = new List<BaseClass>();
		if (lineType == LineType.ClassHeader || lineType == LineType.StructureHeader)
		{
			BaseClassInfo baseClassInfo;
			StatementConversion.ParseBaseClasses(ref line, lineType == LineType.StructureHeader, baseClasses, out baseClassInfo);
			LineClassifier.RemoveTemplateBases(baseClasses, state.TemplateParameters);
		}
		// An unnamed type gets a unique "AnonymousClass" name inserted after its keyword, plus a
		// note.
		if (typeName.Length == 0)
		{
			typeName = "AnonymousClass";
			MemberRegistry.Current.MakeUniqueName(ref typeName);
			Notes.Add(ConversionNote.ClassesMustBeNamed);
			line = LineTools.ReplaceOnce(line, typeKeyword, typeKeyword + " " + typeName, false, false, true);
		}
		line = LineTools.ReplaceWords(line, Keywords.Struct, Keywords.Class, false, true);
		StatementConversion.RemoveFinal(ref line);
		bool isAbstract;
		// A trailing abstract modifier is moved in front of the class keyword, so isAbstract is
		// recorded before the word is stripped below.
		if (LineTools.IndexOfCode(line, " " + Keywords.Abstract, 0, false, true) > -1)
		{
			line = LineTools.ReplaceOnce(line, " " + Keywords.Abstract, "", false, false, true);
			int classIndex = LineTools.IndexOfWord(line, Keywords.Class, 0, true);
			line = line.Insert(classIndex, Keywords.Abstract + " ");
			isAbstract = true;
		}
		else
		{
			isAbstract = false;
		}
		line = LineTools.ReplaceWords(line, Keywords.Sealed + " ", "", false, true);
		line = LineTools.ReplaceWords(line, Keywords.Abstract + " ", "", false, true);
		// Class members default to private and structure members to public; the new level is
		// pushed for this class.
		if (lineType == LineType.ClassHeader)
		{
			state.CurrentAccess = Keywords.Private;
		}
		else
		{
			state.CurrentAccess = Keywords.Public;
		}
		state.AccessStack.Push(state.CurrentAccess);
		state.Blocks.Push(new Block(BlockType.ClassBlock, typeName));
		string templateText;
		if (state.TemplateText.Length == 0)
		{
			templateText = "";
		}
		else
		{
			templateText = state.TemplateText;
			state.TemplateText = "";
		}
		// Bases are listed by their Python names: with Base1 and Base2, "class Derived" becomes
		// "class Derived(Base1, Base2):". Without bases, an exception type gets "(Exception)".
		if (baseClasses.Count > 0)
		{
			line = line + "(";
			bool isFirst = true;
			foreach (BaseClass baseClass in baseClasses)
			{
				if (isFirst)
				{
					isFirst = false;
				}
				else
				{
					line += ", ";
				}
				line += baseClass.PythonName;
			}
			line += "):";
		}
		else if (StatementConversion.IsExceptionType(typeName, lines))
		{
			line += "(Exception):";
		}
		else
		{
			line += ":";
		}
		TypeScope.Current.EnterClass(typeName, state.TemplateParameters, TypeKind.ClassType, baseClasses, templateText, isNestedType, hasModifiers, isAbstract);
		state.TemplateParameters = null;
		TypeScope.Current.SetBaseClasses(baseClasses);
		if (state.TemplateDeclaration.Length > 0)
		{
			state.TemplateDeclaration = "";
		}
		ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
		if (lineType == LineType.ClassHeader || lineType == LineType.StructureHeader)
		{
			StatementConversion.HoistFieldDeclarations(lines, lineIndex, typeName, lineType == LineType.StructureHeader);
		}
		ClassDefinition currentClass = MemberRegistry.Current.Constructor;
		// Initializers are inserted only when the next non-empty line is the opening brace. With
		// no constructor, a default "Name()" constructor holding them is synthesized. With more
		// than one constructor, a "void" initializer method is synthesized; with exactly one, that
		// constructor inserts them itself.
		if (currentClass != null && currentClass.HasFieldInitializers)
		{
			int insertIndex = CodeTools.NextNonEmptyLine(lines, lineIndex + 1);
			if (insertIndex <= -1 || !LineTools.HasAt(lines[insertIndex], 0, '{', true))
			{
				return;
			}
			// One indent unit deeper than the header, less one unit inside a namespace when the
			// indent is long enough.
			string indent = LineTools.GetIndent(line) + OutputFormat.IndentUnit;
			if (TypeScope.Current.NamespaceDepth > 0 && indent.Length > OutputFormat.IndentUnit.Length)
			{
				indent = indent.Substring(OutputFormat.IndentUnit.Length);
			}
			if (currentClass.ConstructorCount == 0)
			{
				insertIndex++;
				lines.Insert(insertIndex, "");
				insertIndex++;
				lines.Insert(insertIndex, indent + TypeScope.Current.CurrentClassName() + "()");
				insertIndex++;
				lines.Insert(insertIndex, indent + "{");
				currentClass.InsertInitializers(lines, ref insertIndex, indent);
				insertIndex++;
				lines.Insert(insertIndex, indent + "}");
			}
			else if (currentClass.ConstructorCount > 1)
			{
				insertIndex++;
				lines.Insert(insertIndex, "");
				insertIndex++;
				lines.Insert(insertIndex, indent + "void " + OutputFormat.InitializerMethodName + "()");
				insertIndex++;
				lines.Insert(insertIndex, indent + "{");
				currentClass.InsertInitializers(lines, ref insertIndex, indent);
				insertIndex++;
				lines.Insert(insertIndex, indent + "}");
			}
		}
	}

	/// <summary>
	/// Handles lines that only open or close blocks or start else, try, do or a switch break.
	/// isBlockLine reports such a line, and handled means it must not be written. Closing braces
	/// close the innermost block, restore access and scope, reset per-method state, write the block
	/// end and any deferred lines, and trim locals.
	/// </summary>
	private static void ConvertBlockLine(ref string line, ConversionState state, out bool isBlockLine, out bool handled, bool isFragment, ref StringBuilder output, StringBuilder mainOutput, List<string> lines, int lineIndex, ref string comment, bool splitStatement, Dictionary<string, int> tempRefCounts, List<string> refArguments, List<string> methodDeclarations, List<string> pendingLines, ref int pendingIndex)
	{
		handled = false;
		bool isTry;
		bool isElse;
		bool isDo;
		bool isSwitchBreak;
		bool isOpeningBrace;
		bool isClosingBrace;
		LineClassifier.ClassifyBlockLine(line, state.InEnum, out isBlockLine, out isTry, out isElse, out isDo, out isSwitchBreak, out isOpeningBrace, out isClosingBrace);
		if (!isBlockLine)
		{
			return;
		}
		// An opening brace is swallowed. A waiting except block takes it. With no open block, or
		// an innermost block whose status is not None, an unknown block waiting for its brace is
		// pushed; otherwise the innermost block now expects its closing brace.
		if (isOpeningBrace)
		{
			Block block;
			if (state.Blocks.Count > 0)
			{
				block = state.Blocks.Peek();
			}
			else
			{
				block = new Block(BlockType.UnknownBlock);
			}
			if (state.Blocks.Count > 0 && block.Status != BlockStatus.WaitingForClosingBrace && block.Type == BlockType.ExceptBlock)
			{
				block.ExpectClosingBrace();
				return;
			}
			if (state.Blocks.Count == 0 || block.Status != BlockStatus.None)
			{
				state.Blocks.Push(new Block(BlockType.UnknownBlock, BlockStatus.WaitingForClosingBrace));
			}
			else if (block.Status == BlockStatus.None)
			{
				block.ExpectClosingBrace();
			}
			handled = true;
			return;
		}
		if (isClosingBrace)
		{
			// A class with instance fields and no constructor gets a default one, written before
			// its closing brace, which is then read again after it; its header puts the fields in
			// and calls the base classes' constructors, as the implicit C++ one does.
			ClassDefinition fieldsOwner = MemberRegistry.Current.CurrentClass;
			// The synthesized constructor lines and a copy of the closing brace are inserted after
			// it, and this brace is reported handled. The next iterations read the constructor and
			// then the copy. Because the constructor is counted first, the copy does not trigger
			// another insertion.
			if (state.Blocks.Count > 0 && (state.Blocks.Peek().Type == BlockType.ClassBlock || state.Blocks.Peek().Type == BlockType.StructureBlock) && fieldsOwner != null && fieldsOwner.ConstructorCount == 0 && fieldsOwner.HasFieldInitializers)
			{
				fieldsOwner.CountConstructor();
				string indent = LineTools.GetIndent(line) + OutputFormat.IndentUnit;
				int insertIndex = lineIndex;
				List<string> baseInitializers = new List<string>();
				foreach (BaseClass baseClass in TypeScope.Current.BaseClasses ?? new List<BaseClass>())
				{
					baseInitializers.Add(baseClass.QualifiedName.Replace(".", "::") + baseClass.TemplateArguments + "()");
				}
				// Without base classes, the header comes from AggregateConstructorHeader when that
				// returns text; otherwise it is "Name()" followed by a call to each base class's
				// constructor.
				string aggregateHeader = baseInitializers.Count == 0 ? StatementConversion.AggregateConstructorHeader(TypeScope.Current.CurrentClassName(), fieldsOwner) : "";
				lines.Insert(++insertIndex, indent + (aggregateHeader.Length > 0 ? aggregateHeader : TypeScope.Current.CurrentClassName() + "()" + (baseInitializers.Count > 0 ? " : " + string.Join(", ", baseInitializers) : "")));
				lines.Insert(++insertIndex, indent + "{");
				lines.Insert(++insertIndex, indent + "}");
				lines.Insert(++insertIndex, lines[lineIndex]);
				handled = true;
				return;
			}
			if (state.Blocks.Count > 0)
			{
				// For a closing type block, its name is kept in LastTypeName for a declarator
				// after the brace; a split statement clears it instead. A closing switch pops its
				// SwitchInfo.
				if (splitStatement)
				{
					state.LastTypeName = "";
				}
				else
				{
					switch (state.Blocks.Peek().Type)
					{
					case BlockType.ClassBlock:
					case BlockType.StructureBlock:
					case BlockType.UnionBlock:
						state.LastTypeName = state.Blocks.Peek().Name;
						break;
					case BlockType.SwitchBlock:
						if (state.Switches.Count > 0)
						{
							state.Switches.Pop();
						}
						break;
					default:
						state.LastTypeName = "";
						break;
					}
				}
				bool closedClass;
				bool closedNestedClass;
				bool closedMethod;
				bool closedEnum;
				bool closedNamespace;
				// BlockEnd.Close pops the block and reports what kind of scope it ended.
				BlockEnd.Close(state, lines, lineIndex, true, out closedClass, out closedNestedClass, out closedMethod, out closedEnum, out closedNamespace);
				if (closedEnum)
				{
					state.InEnum = false;
					state.EnumConverter.End();
				}
				else if (closedNamespace)
				{
					TypeScope.Current.ExitNamespace();
					state.NamespaceName = TypeScope.Current.CurrentNamespaceName();
					output = mainOutput;
				}
				else if (closedMethod)
				{
					ResetGlobalState(state, methodDeclarations, tempRefCounts, refArguments);
				}
				// Closing a class restores the enclosing class's access level, or clears it at top
				// level.
				if ((closedClass || closedNestedClass) && state.AccessStack.Count > 0)
				{
					state.AccessStack.Pop();
					if (state.AccessStack.Count > 0)
					{
						state.CurrentAccess = state.AccessStack.Peek();
					}
					else
					{
						state.CurrentAccess = "";
					}
				}
				// The registry scope is popped only while TypeScope reports a class depth above
				// zero. A closed top-level class also clears locals and per-method state.
				if (closedNestedClass)
				{
					if (TypeScope.Current.ClassDepth > 0)
					{
						MemberRegistry.Current.PopScope();
					}
					TypeScope.Current.ExitClass();
				}
				else if (closedClass)
				{
					LocalVariables.Clear();
					if (TypeScope.Current.ClassDepth > 0)
					{
						MemberRegistry.Current.PopScope();
					}
					TypeScope.Current.ExitClass();
					ResetGlobalState(state, methodDeclarations, tempRefCounts, refArguments);
				}
				if (!isFragment)
				{
					Notes.Write(output);
				}
				if (pendingLines.Count > 0)
				{
					StatementConversion.FlushPendingLines(pendingLines, output, GlobalScope.IsGlobalOutput(output), ref pendingIndex);
				}
				BlockEnd.WriteEnd(line, output, ref comment, state.InCodeBlock);
				handled = true;
				// Deferred lines follow the closing brace of a method once no code block is open,
				// with an extra indent unit in the global output.
				if (closedMethod && !state.InCodeBlock && state.DeferredLines.Count > 0)
				{
					foreach (string deferredLine in state.DeferredLines)
					{
						if (GlobalScope.IsGlobalOutput(output))
						{
							output.Append("\r\n" + OutputFormat.IndentUnit + LineTools.GetIndent(line) + deferredLine);
						}
						else
						{
							output.Append("\r\n" + LineTools.GetIndent(line) + deferredLine);
						}
					}
					state.DeferredLines.Clear();
				}
			}
			// Locals registered at levels deeper than the remaining blocks are dropped, even when
			// no block was open.
			MemberRegistry.Current.TrimLocals(state.Blocks.Count + 1);
			handled = true;
			return;
		}
		// "else" gets its colon and opens an else block; it is still written by the caller.
		if (isElse)
		{
			state.InCodeBlock = true;
			line += ":";
			ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
			state.Blocks.Push(new Block(BlockType.ElseBlock));
			return;
		}
		// A break line is swallowed when the innermost block is a switch; in any other block it
		// goes on through the statement chain.
		if (isSwitchBreak)
		{
			if (state.Blocks.Peek().Type == BlockType.SwitchBlock)
			{
				handled = true;
			}
		}
		else
		{
			if (isTry)
			{
				state.InCodeBlock = true;
				line += ":";
				ControlFlowConversion.RemoveOpeningBrace(lines, lineIndex);
				state.Blocks.Push(new Block(BlockType.TryBlock));
				return;
			}
			// A do-while becomes a flag loop: "condition = True" is written first and the header
			// becomes "while condition:". For "do { x++; } while (x < 3);", the closing line later
			// becomes "condition = x < 3".
			if (isDo)
			{
				state.InCodeBlock = true;
				LoopConversion.PrepareBlock(lines, lineIndex);
				string indent = LineTools.GetIndent(line);
				if (GlobalScope.IsGlobalOutput(output))
				{
					output.Append("\r\n" + indent + OutputFormat.IndentUnit + "condition = True");
				}
				else
				{
					output.Append("\r\n" + indent + "condition = True");
				}
				line = indent + "while condition:";
				state.Blocks.Push(new Block(BlockType.DoWhileBlock));
			}
		}
	}

	/// <summary>
	/// Every whole-word use of a by-reference parameter becomes access to its value field, so a
	/// parameter named count turns into "count." followed by RefArgValueFieldName.
	/// </summary>
	private static void ConvertRefArguments(ref string line, List<string> refArguments)
	{
		foreach (string argument in refArguments)
		{
			line = LineTools.ReplaceWords(line, argument, argument + "." + HelperClassesCPlusToPython.RefArgValueFieldName, true, true);
		}
	}

	/// <summary>
	/// A namespace counts as empty when every line between its header and closing brace is blank, a
	/// brace, a nested namespace header or "ignore". In that case every line from the header to the
	/// closing brace becomes "ignore" and true is returned.
	/// </summary>
	private static bool IgnoreEmptyNamespace(List<string> lines, int lineIndex)
	{
		int closeBrace = BraceTools.FindClosingBrace(lines, lineIndex);
		if (closeBrace > -1)
		{
			bool hasContent = false;
			for (int i = lineIndex + 1; i < closeBrace; i++)
			{
				if (lines[i].Trim().Length > 0 && lines[i].Trim() != "{" && lines[i].Trim() != "}" && !LineTools.HasAt(lines[i], 0, "namespace ", true, true, true) && lines[i] != "ignore")
				{
					hasContent = true;
					break;
				}
			}
			if (!hasContent)
			{
				for (int j = lineIndex; j <= closeBrace; j++)
				{
					lines[j] = "ignore";
				}
				return true;
			}
		}
		return false;
	}
}
