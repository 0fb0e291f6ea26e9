/*
 * Converts C++ source text into Python text in two line-oriented passes. MainPass walks the source
 * lines once and classifies each as a directive, brace, declaration, header or statement. It
 * rewrites each line through a long chain of helpers and appends it to a StringBuilder, while a
 * ConversionState holds the block stack, access levels, template text and per-method flags;
 * ConvertMethodHeader, ConvertTypeHeader, ConvertBraceLine and ConvertPreprocessorLine handle the
 * structural cases and may insert, rewrite or blank out lines ahead of the cursor. ConvertFragment
 * runs MainPass recursively on a cloned state passed through the static StateStack. FinalPass then
 * works on text of the kind MainPass writes: it rewrites keywords, literals, lambdas and the ' -:>
 * ' return marker into Python forms and drops lines that read "ignore". Both passes also share the
 * singletons TypeScope.Current, MemberRegistry.Current and Notes.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Keeps no fields except StateStack; the methods pass the ConversionState and the mutable line
/// list between them and reach the shared TypeScope.Current and MemberRegistry.Current singletons
/// directly.
/// </summary>
internal static class _g3854
{
  /// <summary>
  /// Holds one entry per ConvertFragment call still running: each call pushes before MainPass and
  /// pops in its finally block, so the top is the entry of the innermost fragment. A null entry
  /// means the fragment was started without caller state. Being static, the stack is shared by
  /// every conversion in the process.
  /// </summary>
  private static readonly Stack<_g3854.ConversionState> StateStack = new Stack<_g3854.ConversionState>();

  /// <summary>
  /// Result of ConvertStatement for one source line, deciding what the MainPass loop does with it
  /// next.
  /// </summary>
  private enum LineOutcome
  {
    /// <summary>
    /// The line, as rewritten so far, goes on to the type-hint, pending-line, note and append steps
    /// at the end of the loop body.
    /// </summary>
    Emit,
    /// <summary>
    /// The loop continues with the next line and nothing is appended; the pending-line flush and
    /// note writing after ConvertStatement are bypassed too, so queued lines wait for the next
    /// emitted line.
    /// </summary>
    Skip,
    /// <summary>
    /// Returned only from the property accessor loop when the cancel flag is seen; MainPass then
    /// returns an empty string.
    /// </summary>
    Abort
  }

  /// <summary>
  /// Converts a short piece of source, such as the statement following a do-while end, as a nested
  /// MainPass call. The nested pass skips the global resets, header and imports; macroProcessor and
  /// definitions are null, so the macro step is skipped, and atFileScope is false, so the
  /// file-scope redirection of fields and functions never happens inside a fragment.
  /// </summary>
  public static string ConvertFragment(string source, bool inBlock = true, _g3854.ConversionState state = null, bool updateIndent = false)
  {
    // The try/finally keeps pushes and pops paired even when MainPass throws, so an exception
    // cannot leave a stale snapshot for the next fragment to pick up.
    try
    {
      // The state is snapshotted through Clone before it is pushed, so a nested conversion works
      // on a copy and cannot disturb the caller's block stack, scope names or switch stack.
      StateStack.Push(state == null ? null : state.Clone);
      // The nested pass's findings about main are discarded; only a top-level MainPass reports
      // them to its caller.
      bool hasMainMethod;
      bool mainHasParameters;
      // isNested is true, so MainPass reads its state from the top of StateStack and returns only
      // its converted body without header or imports.
      return _g3854.MainPass(source, true, updateIndent, inBlock, false, "", null, null, out hasMainMethod, out mainHasParameters);
    }
    finally
    {
      // Removes this call's entry, restoring the caller's top of stack.
      StateStack.Pop();
    }
  }

  /// <summary>
  /// Main pass. Each source line becomes one output line or none, while a shared block stack tracks
  /// which construct each closing brace ends. Nested calls reuse the state that ConvertFragment pushed. Only
  /// a top-level call resets the global tables, flushes the pending lines, appends the trailing
  /// output and prepends the header.
  /// </summary>
  public static string MainPass(
    string source,
    bool isNested,
    bool updateIndent,
    bool inBlock,
    bool atFileScope,
    string fileName,
    Copyright_LorriVik_g2661 macroProcessor,
    Copyright_LorriVik_g2636 definitions,
    out bool hasMainMethod,
    out bool mainHasParameters)
  {
    // Out parameters cannot be captured by the local function ConvertStatement, so the main flags
    // are gathered in foundMain and foundMainParameters, passed by ref to ConvertMethodHeader, and
    // copied out before every return.
    hasMainMethod = false;
    mainHasParameters = false;
    bool foundMain = false;
    bool foundMainParameters = false;
    // Start time for the elapsed figure reported when timing is on; int subtraction of two
    // TickCount values still gives the right difference across a single wrap.
    int tickCount = Environment.TickCount;
    // Passed to CheckConditionalSkip for every line and to ConvertMethodHeader, so
    // conditional-skip decisions and header parsing share one scope record for the whole pass.
    Stack<string> scopeStack = new Stack<string>();
    // The only buffer whose text MainPass returns.
    StringBuilder output = new StringBuilder();
    // Where each converted line is appended. It starts as output; _g897._g910 can point it
    // elsewhere for file-scope fields and functions, and type, enum, namespace-alias and namespace
    // headers, main, default signatures and closed namespaces point it back to output. _g897's
    // target test on it decides whether lines receive the _g3700._g3712 prefix.
    StringBuilder target = output;
    // Running offset shared by ConvertSpecialLine and every FlushPendingLines call, passed by ref
    // so each sees the adjustments the others made.
    int lineOffset = 0;
    _g3854.ConversionState state;
    // A nested call takes the snapshot that ConvertFragment pushed. A null entry, or a top-level call,
    // starts from fresh state whose in-block flag comes from the caller.
    if (isNested && StateStack.Count > 0 && StateStack.Peek() != null)
      state = StateStack.Peek();
    else
      state = new _g3854.ConversionState() { InCodeBlock = inBlock };
    // savedStates and savedScopes go to the preprocessor handler, which also receives state by ref
    // and can therefore replace it. A non-empty savedStates is what the #define branch and the
    // macro processor treat as being inside a conditional region.
    Stack<_g3854.ConversionState> savedStates = new Stack<_g3854.ConversionState>();
    Stack<TypeScope> savedScopes = new Stack<TypeScope>();
    List<string> pendingLines = new List<string>();
    // Filled only by ConvertSpecialLine; a top-level pass puts it in front of the result,
    // separated by a blank line.
    StringBuilder header = new StringBuilder();
    // The working copy of the source. Helpers insert lines after the cursor, rewrite lines ahead
    // of it or mark them "ignore", and the loop bound is re-read on every iteration, so inserted
    // lines are converted as well.
    List<string> lines = new List<string>(LineTools.SplitLines(source));
    if (!isNested)
    {
      // Only a top-level pass resets the type scope and the other global tables, so a nested pass
      // keeps seeing the class and method of the caller it runs inside.
      TypeScope.Current.Reset();
      _g520._g589(lines);
      Copyright_LorriVik_g331._g333();
      Copyright_LorriVik_g331._g338();
      _g917.Copyright_LorriVik_g906();
      _g520._g578(lines);
    }
    // Read once before the loop; it controls both the per-line timing call and the summary after
    // the loop.
    bool timing = Copyright_LorriVik_g1301._g1317;
    // Starts at -1 because the increment happens inside the try block at the top of each
    // iteration, so a continue, a Skip or a caught exception still advances to the next line.
    // Handlers that want the current line converted again decrement index before returning Skip.
    int index = -1;
    while (index < lines.Count - 1)
    {
      // Cancel flag, checked before every line; cancelling discards everything converted so far
      // and returns an empty string.
      if (App._g73)
      {
        hasMainMethod = foundMain;
        mainHasParameters = foundMainParameters;
        return "";
      }
      if (!isNested)
        Notes.BeginLine();
      // Per-line values captured by ConvertStatement and read again by the write-out code after it
      // returns; declaring them inside the loop resets them for every line.
      string comment = "";
      bool hasAttribute = false;
      string attribute = "";
      bool statementFlag = false;
      bool isDataMember = false;
      bool isFieldDeclaration = false;
      string declaredType = "";
      bool isDoWhileEnd = false;
      bool endsDoWhile = false;
      string followingStatement = "";
      string typeHint = "";
      try
      {
        ++index;
        // Index of the statement being built; handlers receive it by ref, so one that consumes
        // following lines can advance it independently of index.
        int statementIndex = index;
        // A trailing carriage return is stripped before any comparison, so the "ignore" test and
        // the '#' checks also match CRLF input.
        string line = lines[index].TrimEnd('\r');
        // "ignore" is the sentinel other steps write into lines ahead of the cursor, for example
        // the blank after "using std;", the braces of an anonymous namespace and whole empty
        // namespaces; such lines produce no output.
        if (line == "ignore")
          continue;
        if (!isNested)
          App._g18(line);
        if (timing)
          Copyright_LorriVik_g1301._g1319(line, "MainPass", fileName, isNested);
        // Non-short-circuit OR: the indentation is recorded for every top-level line, and for
        // nested lines only when the caller asked for it with updateIndent.
        if (!isNested | updateIndent)
          LineTools.CurrentIndent = LineTools.GetIndent(line);
        if (!isNested)
          App.Copyright_LorriVik_g16(line);
        bool skipLine;
        // A line that CheckConditionalSkip reports as lying in a skipped region is dropped before
        // any conversion.
        StatementConversion.CheckConditionalSkip(line, scopeStack, out skipLine);
        if (skipLine)
          continue;
        // Top-level non-blank lines that are not directives get their leading whitespace replaced
        // by the indentation ControlFlowConversion.Indentation derives from the state, so output
        // indentation follows the block structure rather than the source spacing. Nested passes
        // keep their own spacing.
        if (!isNested && line.Trim().Length > 0 && !LineTools.HasAt(line, 0, '#', true) && !Notes.Copyright_LorriVik_g2391(line.TrimStart()))
          line = ControlFlowConversion.Indentation(line, state) + line.TrimStart();

        // Runs the whole conversion of one line and reports whether it is emitted, skipped or
        // aborts the pass. As a local function it shares the loop's locals, so what it assigns to
        // line, comment, index, target, typeHint and the flags is what the write-out code after it
        // sees.
        LineOutcome ConvertStatement()
        {
          bool ignored;
          bool passThrough;
          // PreprocessLine can drop the line, or let it pass through, in which case it is emitted
          // without any of the rewrites below.
          StatementConversion.PreprocessLine(line, state.InCodeBlock, false, state.InEnum, index, pendingLines, out ignored, out passThrough);
          if (ignored)
            return LineOutcome.Skip;
          if (passThrough)
            return LineOutcome.Emit;
          Copyright_LorriVik_g331._g334();
          // From here the conversion works on code only; the trailing comment is kept in comment
          // and appended behind Comments.Marker at write-out, or moved onto the directive by
          // ConvertPreprocessorLine.
          Comments.Split(ref line, out comment);
          // A comment that starts with "Dorbevo type hint: " carries an annotation rather than
          // text. The rest of the comment is kept in typeHint and attached to the declaration
          // after conversion.
          if (comment.Length > 0 && Options._g1137.Copyright_LorriVik_g1146 && _g2769._g2775(comment, "Dorbevo type hint: "))
          {
            // Clearing comment keeps the annotation from also being written out as an ordinary
            // comment.
            typeHint = comment.Substring("Dorbevo type hint: ".Length);
            comment = "";
          }
          bool emitAsIs;
          bool continueConversion;
          // ConvertSpecialLine returns true when it took the line, and any template parameters
          // pending for the next declaration are then dropped. emitAsIs emits the rewritten line
          // at once, a false continueConversion drops it, and otherwise the rewritten line falls
          // through to the general conversion below.
          if (StatementConversion.ConvertSpecialLine(ref line, pendingLines, header, comment, out emitAsIs, out continueConversion, ref lineOffset, ref state.TemplateText, null))
          {
            state.TemplateParameters = null;
            if (emitAsIs)
              return LineOutcome.Emit;
            if (!continueConversion)
            {
              // When "using std;" is dropped and the next line is blank, that blank is marked
              // "ignore" as well, so the removed directive leaves no empty line behind.
              if (line == "using std;" && index + 1 < lines.Count && lines[index + 1].Trim().Length == 0)
                lines[index + 1] = "ignore";
              return LineOutcome.Skip;
            }
          }
          // These rewrites run on every line that reaches them and before the '#' test below, so
          // what they produce decides whether the line is still treated as a directive.
          _g917._g932(ref line);
          _g173._g183(ref line, lines, index);
          _g173._g182(ref line);
          _g970._g978(ref line, false);
          _g732._g734(ref line);
          bool keepConverting;
          // The macro processor is null for fragments; its third argument tells it whether the
          // line lies inside a conditional region. A line it handles with keepConverting false is
          // dropped, and one handled with keepConverting true continues in its rewritten form.
          if (macroProcessor != null && macroProcessor._g2678(ref line, pendingLines, savedStates.Count > 0, out keepConverting) && !keepConverting)
            return LineOutcome.Skip;
          // ConvertPreprocessorLine sets handledDirective on every path, so each line still
          // starting with '#' here ends as Skip, and its commented form reaches the output only
          // through pendingLines.
          if (LineTools.HasAt(line, 0, '#', true))
          {
            if (!isNested)
              App.Copyright_LorriVik_g16(line);
            bool handledDirective;
            ConvertPreprocessorLine(ref line, ref state, lines, index, savedStates, savedScopes, pendingLines, definitions, ref comment, out handledDirective);
            if (handledDirective)
            {
              if (pendingLines.Count > 0 && LineTools.HasAt(line, 0, "///#pragma endregion", true, true, true))
                StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
              return LineOutcome.Skip;
            }
          }
          // Declarations without a Python counterpart are emitted as comments with a note,
          // skipping every further rewrite.
          if (LineClassifier.IsUnsupportedDeclaration(line))
          {
            Notes.Add(ConversionNote.UnconvertedConstruct);
            line = Comments.CommentOut(line);
            return LineOutcome.Emit;
          }
          // A template header is never emitted. An explicit specialization, "template<>" once
          // _g2769._g2770 has been applied, is dropped outright; any other header is parsed into
          // TemplateText, TemplateParameters and TemplateDeclaration, which the next type or
          // method header consumes and clears.
          if (LineClassifier.IsTemplateHeader(line))
          {
            if (!_g2769._g2775(_g2769._g2770(line), "template<>"))
            {
              LineClassifier.ParseTemplateHeader(line, out state.TemplateText, out state.TemplateParameters, out state.TemplateDeclaration);
              if (Options._g1137.Copyright_LorriVik_g1146 && state.TemplateParameters != null)
              {
                // With type hints on, each template parameter name is remembered in
                // TypeHintParameters; ResetMethodState does not clear this set, so it grows over
                // the whole conversion.
                foreach (string typeParameter in state.TemplateParameters)
                  state.TypeHintParameters.Add(typeParameter);
              }
              // Queued lines are written before the notes for the template header, keeping their
              // order in the output.
              if (pendingLines.Count > 0)
                StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
              Notes.Write(target);
            }
            return LineOutcome.Skip;
          }
          if (LineClassifier.IsUsingDirective(line))
          {
            bool consumedLine;
            StatementConversion.ConvertUsingDirective(ref line, lines, index, state.NamespaceName, out consumedLine);
            if (!consumedLine)
              return LineOutcome.Emit;
            return LineOutcome.Skip;
          }
          // Attribute lines: _g3805._g3819 moves the bracketed part into attribute. If only ";"
          // remains, the attribute text itself becomes the emitted line with a note; if nothing
          // remains, MergeAttributeLine handles it with access to the following lines; otherwise
          // the declaration continues and a note is added when it is written.
          if (LineTools.HasAt(line, 0, '[', true))
          {
            if (!isNested)
              App.Copyright_LorriVik_g16(line);
            _g3805._g3819(ref line, out attribute);
            if (line.Trim() == ";")
            {
              line = attribute;
              attribute = "";
              Notes.Add(ConversionNote.AttributesNotConverted);
              return LineOutcome.Emit;
            }
            if (line.Trim().Length == 0)
            {
              StatementConversion.MergeAttributeLine(ref line, ref attribute, lines, index);
              return LineOutcome.Emit;
            }
            hasAttribute = true;
          }
          else if (!isNested)
            App.Copyright_LorriVik_g16(line);
          // Outside code blocks _g1188 produces statementFlag, which later reaches
          // ConvertBraceLine as resetCondition and makes a closing brace clear LastTypeName
          // instead of keeping the closed block's name.
          if (!state.InCodeBlock)
            _g1188.Copyright_LorriVik_g1211(ref line, out statementFlag);
          if (LineClassifier.IsIgnorable(line))
            return LineOutcome.Skip;
          bool wasInBlock = state.InCodeBlock;
          bool recognized;
          bool handledBrace;
          // Braces, else, try, do, break and continue are recognised here. Opening and closing
          // braces are consumed and written by ConvertBraceLine itself and return Skip; else, try
          // and do come back rewritten and are emitted, and a break directly inside a switch is
          // dropped.
          ConvertBraceLine(ref line, state, out recognized, out handledBrace, isNested, ref target, output, lines, index, ref comment, statementFlag, pendingLines, ref lineOffset);
          if (handledBrace)
            return LineOutcome.Skip;
          if (recognized)
          {
            if (wasInBlock && !state.InCodeBlock)
              _g1188.Copyright_LorriVik_g1211(ref line, out statementFlag);
          }
          else if (line.Trim() == ";")
          {
            if (state.InCodeBlock)
              line = LineTools.GetIndent(line) + "pass";
            else
              line = "";
          }
          else
          {
            string accessName;
            // An access label replaces the top of AccessStack instead of pushing, so the stack
            // keeps one entry per open type. A class header pushes Keywords.Private, a later
            // "public:" swaps it, and the class's closing brace pops it, restoring the enclosing
            // type's level.
            if (LineClassifier.IsAccessSpecifier(line, out accessName))
            {
              state.CurrentAccess = accessName;
              if (state.AccessStack.Count > 0)
                state.AccessStack.Pop();
              state.AccessStack.Push(state.CurrentAccess);
              return LineOutcome.Skip;
            }
            if (state.InEnum)
            {
              // Queued lines are written first because the enum converter appends to target itself
              // and would otherwise place its output ahead of them.
              if (pendingLines.Count > 0)
                StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
              bool handledEnumLine;
              state.EnumConverter.ConvertLine(line, state, lines, index, target, attribute, ref comment, out handledEnumLine);
              if (handledEnumLine)
                return LineOutcome.Skip;
            }
            else
            {
              _g3805.Copyright_LorriVik_g3821(ref line, lines, index, state, output);
              // A line that has become a comment by this point is emitted without further
              // rewrites.
              if (_g2769._g2775(line.TrimStart(), "//"))
                return LineOutcome.Emit;
              StatementConversion.RemoveQualifiers(ref line, state.InCodeBlock);
              // A line with a body is never tested as a function pointer.
              bool hasBody = _g1224._g1229(line, lines, index);
              bool isFunctionPointer;
              if (hasBody)
                isFunctionPointer = false;
              else
                isFunctionPointer = LineClassifier.IsFunctionPointer(line);
              _g737 purpose;
              // Inside a code block only a function pointer is classified; every other line is
              // treated as a statement and handled in the purpose Other branch further down.
              if (state.InCodeBlock && !isFunctionPointer)
              {
                purpose = _g737.Other;
              }
              else
              {
                bool functionPointerInBlock = false;
                if (isFunctionPointer)
                {
                  purpose = _g737.FunctionPointer;
                  if (state.InCodeBlock)
                    functionPointerInBlock = true;
                }
                else
                  purpose = LineClassifier.Classify(line, hasBody, TypeScope.Current.CurrentClassName(), lines, index, state.LastTypeName.Length > 0, attribute);
                // LastTypeName survives classification only for a field declaration; Classify is
                // told whether it is set and ConvertField receives its text, after which it is
                // cleared too.
                if (purpose != _g737.FieldDeclaration)
                  state.LastTypeName = "";
                switch (purpose)
                {
                  case _g737.APIDeclaration:
                    Notes.Add(ConversionNote.DllImportAPIDeclaration);
                    line = Comments.CommentOut(line);
                    return LineOutcome.Emit;
                  case _g737.FunctionPointer:
                  case _g737.DeclspecProperty:
                  case _g737.AbstractMethodHeader:
                  case _g737.MethodHeader:
                  case _g737.MethodHeaderDeclaration:
                    // SkipMethodHeader can take the header and have it emitted as it stands.
                    if (StatementConversion.SkipMethodHeader(ref line, lines, index))
                      return LineOutcome.Emit;
                    // The parameters of a preceding template header move into the type scope for
                    // this method and are cleared in the state, so they cannot attach to a later
                    // declaration.
                    if (state.TemplateParameters != null)
                    {
                      TypeScope.Current.SetTemplateParameters(state.TemplateParameters);
                      state.TemplateParameters = null;
                    }
                    List<string> insertedLines = new List<string>();
                    bool skipStatement;
                    bool emitStatement;
                    bool closeConditional;
                    ConvertMethodHeader(ref line, state, ref purpose, atFileScope, ref target, output, lines, ref index, ref statementIndex, hasBody, attribute, isFunctionPointer, ref comment, out skipStatement, out emitStatement, insertedLines, out closeConditional, functionPointerInBlock, pendingLines, ref lineOffset, ref foundMain, ref foundMainParameters, scopeStack);
                    // Lines produced by ConvertMethodHeader go directly after the current line in
                    // their given order: with two lines A and B, A lands at index + 1 and B at
                    // index + 2. The header itself is dropped, and the inserted lines are
                    // converted on the next iterations.
                    if (insertedLines.Count > 0)
                    {
                      int offset = 0;
                      foreach (string insertedLine in insertedLines)
                      {
                        ++offset;
                        lines.Insert(index + offset, insertedLine);
                      }
                      if (closeConditional)
                      {
                        // When an #endif is requested it goes after the line _g1224._g1230 reports
                        // for the statement starting at index + 1; a result of -1 inserts nothing.
                        int statementEndingIndex = _g1224._g1230(lines, index + 1);
                        if (statementEndingIndex > -1)
                          lines.Insert(statementEndingIndex + 1, "#endif");
                      }
                      return LineOutcome.Skip;
                    }
                    if (skipStatement)
                    {
                      // The header produced no line, but its notes are still written, to output
                      // rather than target.
                      Notes.Write(output);
                      return LineOutcome.Skip;
                    }
                    if (emitStatement)
                      return LineOutcome.Emit;
                    break;
                  case _g737.ClassHeader:
                  case _g737.StructureHeader:
                  case _g737.UnionHeader:
                    // A type header writes to output, ending any file-scope redirection.
                    target = output;
                    Copyright_LorriVik_g331._g333();
                    ConvertTypeHeader(ref line, state, purpose, lines, index);
                    break;
                  case _g737.EnumHeader:
                    target = output;
                    // InEnum stays set until the enum's closing brace; meanwhile lines that reach
                    // the statement branch go to the enum converter.
                    state.InEnum = true;
                    state.Imports.UseEnum();
                    state.EnumConverter.Begin(ref line, state);
                    break;
                  case _g737.AccessRedeclaration:
                    Notes.Add(ConversionNote.AccessDeclarations);
                    line = Comments.CommentOut(line);
                    return LineOutcome.Emit;
                  case _g737.FieldDeclaration:
                    // A template on a variable cannot be carried over; its text is dropped with a
                    // note so it does not attach to the next header.
                    if (state.TemplateText.Length > 0)
                    {
                      state.TemplateText = "";
                      Notes.Add(ConversionNote.TemplateOnVariable);
                    }
                    // A field outside any class or namespace lets _g897._g910 redirect target;
                    // when NamespaceName is set and the line is unindented, it also gets the
                    // _g3700._g3712 prefix.
                    if (atFileScope && TypeScope.Current.ClassDepth == 0 && TypeScope.Current.NamespaceDepth == 0)
                    {
                      _g897._g910(ref target);
                      if (state.NamespaceName.Length > 0 && LineTools.GetIndent(line).Length == 0)
                        line = _g3700._g3712 + line;
                    }
                    // Extern declarations are emitted as comments with a note instead of being
                    // converted.
                    if (LineTools.IndexOfCode(line, Keywords.Extern, 0, false, true) > -1)
                    {
                      Notes.Add(ConversionNote.ExternVariableDeclarations);
                      line = Comments.CommentOut(line);
                      return LineOutcome.Emit;
                    }
                    isFieldDeclaration = true;
                    bool usesTypeHint;
                    bool commentedOut;
                    // ConvertField rewrites the declaration and reports whether it used a type
                    // hint or turned the line into a comment; its typeHint output replaces any
                    // hint taken from a comment.
                    _g3805.ConvertField(ref line, lines, index, ref statementIndex, TypeScope.Current.CurrentClassName(), state.LastTypeName, out declaredType, state.CurrentAccess, false, state, out string _, out usesTypeHint, out commentedOut, out typeHint);
                    // A hinted field needs the typing import only when hints are enabled. Without
                    // a hint and while _g897's target test is false, a commented-out field is
                    // emitted, and inside a class the declaration line is dropped.
                    if (usesTypeHint)
                    {
                      if (Options._g1137.Copyright_LorriVik_g1146)
                        state.Imports.UseTyping();
                    }
                    else if (!_g897.Copyright_LorriVik_g911(target))
                    {
                      if (commentedOut)
                        return LineOutcome.Emit;
                      if (TypeScope.Current.ClassDepth > 0)
                        return LineOutcome.Skip;
                    }
                    state.LastTypeName = "";
                    break;
                  case _g737.NamespaceAlias:
                    target = output;
                    Notes.Add(ConversionNote.NoEquivalentToNamespaceAliases);
                    line = Comments.CommentOut(line);
                    // The alias line is emitted as a comment, and every following non-comment line
                    // has the alias rewritten in place, so later uses already carry the full name
                    // when the cursor reaches them. Without '=' only the comment is emitted.
                    int aliasIndex = line.IndexOf('=');
                    if (aliasIndex <= -1)
                      return LineOutcome.Emit;
                    string alias = _g2293._g2300(line, aliasIndex - 1);
                    // The target is the text after '=' with ';' and surrounding spaces removed; on
                    // insertion each '.' becomes "::", so a target "a.b" is written as "a::b".
                    string aliasTarget = line.Substring(aliasIndex + 1).TrimEnd(';').Trim();
                    for (int lineIndex = index + 1; lineIndex < lines.Count; ++lineIndex)
                    {
                      string sourceLine = lines[lineIndex].TrimEnd();
                      if (sourceLine.Length != 0 && !_g2769._g2775(sourceLine.TrimStart(), Comments.Marker))
                      {
                        string rightCommentPart;
                        // The trailing comment is split off before searching, so an alias inside
                        // it is left alone, and it is rejoined afterwards.
                        Comments.Split(ref sourceLine, out rightCommentPart);
                        int aliasPosition = -1;
                        // The search restarts one character after the last match, or after the
                        // target written in its place, so each occurrence is visited once. Only a
                        // match directly followed by '.' is replaced.
                        while ((aliasPosition = LineTools.IndexOfWord(sourceLine, alias, aliasPosition + 1, true)) > -1)
                        {
                          if (aliasPosition + alias.Length < sourceLine.Length && sourceLine[aliasPosition + alias.Length] == '.')
                          {
                            sourceLine = _g2769.Copyright_LorriVik_g2771(sourceLine, aliasPosition, alias.Length, aliasTarget.Replace(".", "::"));
                            // Moves the search start past the inserted text: for an alias found at
                            // 0 and the replacement "a::b", aliasPosition becomes 3 and the next
                            // search begins at 4, the first character after it.
                            aliasPosition += aliasTarget.Replace(".", "::").Length - 1;
                          }
                        }
                        if (rightCommentPart.Length > 0)
                          sourceLine = sourceLine + " " + Comments.Marker + rightCommentPart;
                        lines[lineIndex] = sourceLine;
                      }
                    }
                    return LineOutcome.Emit;
                  case _g737.NamespaceStatement:
                    target = output;
                    string namespaceName = LineClassifier.GetNamespaceName(line);
                    if (namespaceName.Length == 0)
                    {
                      // An unnamed namespace has no class to become: its line is commented out and
                      // its braces are marked "ignore", so the body is converted as if written at
                      // the enclosing level. If the body or its end cannot be found, only the
                      // comment is emitted.
                      Notes.Add(ConversionNote.AnonymousNamespace);
                      line = Comments.CommentOut(line);
                      int bodyStart = _g2969._g3023(lines, index + 1, true);
                      if (bodyStart <= -1 || !LineTools.HasAt(lines[bodyStart], 0, '{', true))
                        return LineOutcome.Emit;
                      int bodyEnd = _g1224._g1230(lines, bodyStart);
                      if (bodyEnd <= -1)
                        return LineOutcome.Emit;
                      lines[bodyStart] = "ignore";
                      lines[bodyEnd] = "ignore";
                      return LineOutcome.Emit;
                    }
                    // A namespace containing nothing but braces, blank lines and further namespace
                    // lines vanishes entirely.
                    if (IgnoreEmptyNamespace(lines, index))
                      return LineOutcome.Skip;
                    // A qualified namespace "a::b" is expanded into nested declarations and the
                    // qualified line is dropped. Each part inserts "namespace part" and "{" before
                    // the body's opening brace and "}" before its closing brace, giving namespace
                    // a, {, namespace b, {, {, body, }, }, }. The two source braces are removed
                    // last, the later index first so the earlier one stays valid, leaving
                    // namespace a { namespace b { body } }.
                    if (_g2769._g2780(namespaceName, "::") > -1)
                    {
                      int nestedStart = _g2969._g3023(lines, index + 1, true);
                      if (nestedStart > -1 && LineTools.HasAt(lines[nestedStart], 0, '{', true))
                      {
                        int nestedEnd = _g1224._g1230(lines, nestedStart);
                        if (nestedEnd > -1)
                        {
                          List<string> namespaceParts = new List<string>();
                          int separatorIndex;
                          string remaining = namespaceName;
                          for (; (separatorIndex = _g2769._g2780(remaining, "::", 0)) > -1; remaining = remaining.Substring(separatorIndex + "::".Length))
                            namespaceParts.Add(remaining.Substring(0, separatorIndex));
                          namespaceParts.Add(remaining);
                          foreach (string namespacePart in namespaceParts)
                          {
                            lines.Insert(nestedStart, "namespace " + namespacePart);
                            nestedStart++;
                            nestedEnd++;
                            lines.Insert(nestedStart, "{");
                            nestedStart++;
                            nestedEnd++;
                            lines.Insert(nestedEnd, "}");
                            nestedEnd++;
                          }
                          lines.RemoveAt(nestedEnd);
                          lines.RemoveAt(nestedStart);
                        }
                      }
                      return LineOutcome.Skip;
                    }
                    // A named namespace becomes a Python class: a NamespaceBlock is pushed so the
                    // matching closing brace is recognised as ending a namespace, and the line is
                    // rewritten to "class Name:" with an explanatory comment.
                    state.Blocks.Push(new Block(BlockType.NamespaceBlock));
                    state.NamespaceName = namespaceName;
                    TypeScope.Current.EnterNamespace(namespaceName);
                    line = LineTools.GetIndent(line) + "class " + namespaceName + ":";
                    comment = "this class replaces the original namespace '" + namespaceName + "'";
                    if (App.Copyright_LorriVik_g21)
                      _g119._g122(namespaceName);
                    if (_g189.Copyright_LorriVik_g201 != _g188.None)
                      _g189._g198(TypeScope.Current.OuterClassName.Replace("::", "."));
                    return LineOutcome.Emit;
                  default:
                    // An unrecognised line with a body is treated as a method, keeping the block
                    // stack balanced when its closing brace arrives; one without a body is emitted
                    // unchanged with a note.
                    if (_g1224._g1229(line, lines, index))
                    {
                      state.InCodeBlock = true;
                      BlockType newBlockType = BlockType.MethodBlock;
                      state.Blocks.Push(new Block(newBlockType));
                      Notes.Add(ConversionNote.MethodFormatNotRecognized);
                      return LineOutcome.Emit;
                    }
                    Notes.Add(ConversionNote.StatementNotRecognized);
                    return LineOutcome.Emit;
                }
              }
              // Statements inside a code block arrive here with purpose Other; outside code a
              // classified Other is handled by the switch's default case instead.
              if (purpose == _g737.Other)
              {
                state.LastTypeName = "";
                if (StatementConversion.ConvertSpecialStatement(ref line, state.InCodeBlock, lines, index))
                  return LineOutcome.Emit;
                bool hasPointer;
                bool hasRValueReference;
                // Local variable declarations: extern ones, pointers and rvalue references are not
                // converted and get notes, the first two also being commented out; the rest are
                // rewritten by _g3805._g3808 and marked as data members for the later
                // qualification steps.
                if (state.InCodeBlock && _g2969.IsLocalDeclaration(line, out hasPointer, out hasRValueReference))
                {
                  if (LineTools.IndexOfCode(line, Keywords.Extern, 0, false, true) > -1)
                  {
                    Notes.Add(ConversionNote.ExternVariableDeclarations);
                    line = Comments.CommentOut(line);
                    return LineOutcome.Emit;
                  }
                  if (hasPointer)
                  {
                    Notes.Add(ConversionNote.DataMemberPointer);
                    line = Comments.CommentOut(line);
                    return LineOutcome.Emit;
                  }
                  if (hasRValueReference)
                  {
                    Notes.Add(ConversionNote.RValueReference);
                    return LineOutcome.Emit;
                  }
                  _g3805._g3808(ref line, lines, index, ref statementIndex, true, state, out declaredType, out typeHint);
                  isDataMember = true;
                }
                else if (_g1188.Copyright_LorriVik_g1206(line))
                {
                  // An if header. When SplitSingleLineBlock reports lineRemainsAsIs, index is
                  // decremented so the loop's increment brings the cursor back to the same,
                  // possibly rewritten, line: at index 10 it becomes 9, then 10 again.
                  state.InCodeBlock = true;
                  _g1188._g1220(lines, index);
                  bool lineRemainsAsIs;
                  LineClassifier.SplitSingleLineBlock(line, lines, index, BlockKind.IfBlock, out lineRemainsAsIs);
                  if (lineRemainsAsIs)
                  {
                    --index;
                    return LineOutcome.Skip;
                  }
                  // The condition parentheses go, a ':' is appended and the following opening
                  // brace is removed from lines, since the colon now opens the block and the
                  // IfBlock on the stack tracks it.
                  ControlFlowConversion.RemoveConditionParentheses(ref line);
                  line = line + ":";
                  ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
                  state.Blocks.Push(new Block(BlockType.IfBlock));
                }
                else if (_g1188._g1207(line))
                {
                  state.InCodeBlock = true;
                  bool lineRemainsAsIs;
                  LineClassifier.SplitSingleLineBlock(line, lines, index, BlockKind.ElseIfBlock, out lineRemainsAsIs);
                  if (lineRemainsAsIs)
                  {
                    --index;
                    return LineOutcome.Skip;
                  }
                  ControlFlowConversion.RemoveConditionParentheses(ref line);
                  line = line + ":";
                  ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
                  // Only the first "else if" on the line becomes "elif".
                  line = LineTools.ReplaceOnce(line, "else if", "elif", false, false, true);
                  state.Blocks.Push(new Block(BlockType.ElseIfBlock));
                }
                else if (_g1188._g1209(line))
                {
                  state.InCodeBlock = true;
                  _g1188._g1220(lines, index);
                  bool iteratesContainer;
                  string replacementLine;
                  bool isRangeLoop;
                  // The for header is rewritten by _g3805._g3817, which reports isRangeLoop,
                  // turning the header into a while loop, or iteratesContainer, which swaps in
                  // replacementLine.
                  _g3805._g3817(ref line, lines, index, ref statementIndex, target, state, _g897.Copyright_LorriVik_g911(target), out declaredType, out iteratesContainer, out replacementLine, out isRangeLoop);
                  if (isRangeLoop)
                  {
                    string loopIncrement;
                    // The loop's increment comes back in loopIncrement and is stored as the
                    // WhileBlock's condition; when there is none, the opening brace is removed
                    // here, otherwise it is left in lines.
                    ControlFlowConversion.ConvertWhileCondition(ref line, target, state.Blocks.Count, out loopIncrement);
                    Block whileBlock = new Block(BlockType.WhileBlock);
                    whileBlock.SetCondition(loopIncrement);
                    if (loopIncrement.Length == 0)
                      ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
                    state.Blocks.Push(whileBlock);
                  }
                  else
                  {
                    if (iteratesContainer)
                      line = replacementLine;
                    ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
                    state.Blocks.Push(new Block(BlockType.ForBlock));
                  }
                }
                else
                {
                  bool hasWhile;
                  if (_g1188._g1208(line, out hasWhile, out endsDoWhile))
                  {
                    state.InCodeBlock = true;
                    if (hasWhile)
                    {
                      bool lineRemainsAsIs;
                      LineClassifier.SplitSingleLineBlock(line, lines, index, BlockKind.WhileBlock, out lineRemainsAsIs);
                      if (lineRemainsAsIs)
                      {
                        --index;
                        return LineOutcome.Skip;
                      }
                      ControlFlowConversion.RemoveConditionParentheses(ref line);
                      // A while header ending in ';' has an empty body: a line made of the
                      // indentation, _g3700._g3712 and ';' is inserted after it to serve as the
                      // body, and the ';' is removed from the header.
                      if (_g2769._g2774(line, ';'))
                      {
                        lines.Insert(index + 1, LineTools.GetIndent(line) + _g3700._g3712 + ";");
                        line = line.TrimEnd(';');
                      }
                      _g1188._g1220(lines, index);
                      line = line + ":";
                      ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
                      state.Blocks.Push(new Block(BlockType.WhileBlock));
                    }
                    else if (endsDoWhile && state.Blocks.Count > 0 && state.Blocks.Peek().Type == BlockType.DoWhileBlock)
                    {
                      // The do-while end closes the loop only when the top block is the
                      // DoWhileBlock; the condition becomes an assignment to the flag that the do
                      // line's "while loop_condition:" header reads. At depth 2 the name carries
                      // the depth: "loop_condition2 = x > 0".
                      isDoWhileEnd = true;
                      int conditionStart = line.IndexOf('(');
                      if (conditionStart > -1)
                      {
                        string condition = _g298._g304(line, conditionStart);
                        if (condition.Length > 0)
                        {
                          // An always-true condition needs no flag update: the depth drops and the
                          // line is emitted as "ignore", which FinalPass removes. The block is
                          // still closed after write-out because isDoWhileEnd is set.
                          if (condition == "true")
                          {
                            --state.DoLoopDepth;
                            line = "ignore";
                            return LineOutcome.Emit;
                          }
                          if (state.DoLoopDepth > 1)
                            line = LineTools.GetIndent(line) + "loop_condition" + state.DoLoopDepth.ToString() + " = " + condition;
                          else
                            line = LineTools.GetIndent(line) + "loop_condition = " + condition;
                        }
                      }
                      // Balances the increment made when the do line was converted, so the next do
                      // at this level reuses the same flag name.
                      --state.DoLoopDepth;
                    }
                  }
                  else if (LineTools.HasAt(line, 0, Keywords.Catch, true, false, true))
                  {
                    // "catch(...)" catches everything and becomes a bare "except:".
                    if (_g2769._g2770(line) == Keywords.Catch + "(...)")
                    {
                      line = LineTools.GetIndent(line) + "except:";
                    }
                    else
                    {
                      int paramListStart = line.IndexOf('(');
                      if (paramListStart > -1)
                      {
                        int paramListEnd = _g298.Copyright_LorriVik_g306(line, paramListStart);
                        if (paramListEnd > -1)
                        {
                          // Trailing '&', '*' and spaces and a leading "const " are removed. With
                          // a name, the part before the last space, trimmed the same way, goes to
                          // _g2969._g3009 for the type; for "std::exception& e" that part is
                          // "std::exception". Without a name the declaration itself is the
                          // exception type.
                          string exceptionDeclaration = _g298._g304(line, paramListStart, paramListEnd).TrimEnd('&', '*', ' ');
                          if (_g2769._g2775(exceptionDeclaration, "const "))
                            exceptionDeclaration = exceptionDeclaration.Substring("const ".Length);
                          if (exceptionDeclaration.IndexOf(' ') > -1)
                          {
                            string varName = _g2293._g2299(exceptionDeclaration, -1);
                            int lastSpace = exceptionDeclaration.LastIndexOf(' ');
                            string typeName;
                            string typeHintText;
                            _g2969._g3009(exceptionDeclaration.Substring(0, lastSpace).TrimEnd('&', '*', ' '), out typeName, out string _, out typeHintText);
                            // The caught variable is registered as a local at the block depth
                            // before the CatchBlock is pushed, so later member and local rewrites
                            // know its type.
                            MemberRegistry.Current.AddLocal(varName, typeName, state.Blocks.Count, false, false, TypeCategory.ClassicUserDefinedType, false, typeHintText, typeHintText, false, false);
                            line = LineTools.GetIndent(line) + "except " + typeName + " as " + varName + ":";
                            if (App.Copyright_LorriVik_g21)
                              _g119._g122(typeName);
                          }
                          else
                          {
                            line = LineTools.GetIndent(line) + "except " + exceptionDeclaration + ":";
                            if (App.Copyright_LorriVik_g21)
                              _g119._g122(exceptionDeclaration);
                          }
                        }
                      }
                    }
                    ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
                    state.Blocks.Push(new Block(BlockType.CatchBlock));
                  }
                  else if (LineTools.HasAt(line, 0, "__except", true, true, true))
                  {
                    // Structured exception handlers have no Python counterpart; the line is kept
                    // with a note, and an ExceptBlock is pushed so its braces stay balanced.
                    Notes.Add(ConversionNote.ExceptBlocks);
                    state.Blocks.Push(new Block(BlockType.ExceptBlock));
                    return LineOutcome.Emit;
                  }
                  else if (LineTools.HasAt(line, 0, Keywords.Switch, true, false, true))
                  {
                    // Block and SwitchInfo are pushed before the possible Skip, so case and
                    // default lines find the switch, and the closing brace, which pops Switches,
                    // stays paired with this push.
                    state.InCodeBlock = true;
                    bool lineRemainsAsIs;
                    LineClassifier.SplitSingleLineBlock(line, lines, index, BlockKind.SwitchBlock, out lineRemainsAsIs);
                    if (lineRemainsAsIs)
                    {
                      --index;
                      return LineOutcome.Skip;
                    }
                    Block switchBlock = new Block(BlockType.SwitchBlock);
                    state.Blocks.Push(switchBlock);
                    SwitchInfo switchInfo = new SwitchInfo(line, lines, index);
                    state.Switches.Push(switchInfo);
                    // The switch statement itself is dropped unless the option is on and SwitchInfo
                    // reports that the switch can be rewritten. Its case labels are handled in the
                    // case branch below.
                    if (!(Options._g1137._g1144 && switchInfo._g1089))
                      return LineOutcome.Skip;
                    ControlFlowConversion.ConvertSwitchToMatch(ref line);
                  }
                  else if (LineTools.HasAt(line, 0, Keywords.Case, true, false, true))
                  {
                    state.InCodeBlock = true;
                    // Only a case line containing ':' goes to ConvertCase; a case it reports
                    // handled is dropped here.
                    if (_g2769._g2774(line, ':'))
                    {
                      bool handledCase;
                      ControlFlowConversion.ConvertCase(ref line, state.Switches, lines, index, out handledCase);
                      if (handledCase)
                        return LineOutcome.Skip;
                    }
                  }
                  else if (_g2769._g2770(line) == Keywords.Default + ":")
                  {
                    state.InCodeBlock = true;
                    bool handledDefault;
                    // ConvertDefault can move index; a handled default is dropped, otherwise the
                    // line is emitted as it stands.
                    ControlFlowConversion.ConvertDefault(ref line, lines, ref index, target, state.Switches, out handledDefault);
                    if (!handledDefault)
                      return LineOutcome.Emit;
                    return LineOutcome.Skip;
                  }
                  else if (LineClassifier.IsSpecialJump(line))
                  {
                    // Special jumps are handed to _g1188._g1204 together with the line list, and
                    // the current line is skipped.
                    _g1188._g1204(ref line, lines, index);
                    return LineOutcome.Skip;
                  }
                  else if (LineTools.EndsWithCode(line, -1, ':', true) || LineTools.HasAt(line, 0, Keywords.Goto + " ", true, true, true))
                  {
                    // Labels (code ending in ':') and goto statements have no Python counterpart
                    // and are emitted unchanged with a note.
                    Notes.Add(ConversionNote.NoGotosOrLabels);
                    return LineOutcome.Emit;
                  }
                }
                // The statement pipeline. Local typedefs are substituted before class typedefs, so
                // a name with a local definition is rewritten by it before the class table is
                // consulted.
                ControlFlowConversion.ConvertBreak(ref line);
                StatementConversion.ReplaceTypedefs(ref line, TypeScope.Current.LocalTypedefs);
                StatementConversion.ReplaceTypedefs(ref line, TypeScope.Current.ClassTypedefs);
                _g897._g913(ref line, declaredType);
                StatementConversion.ConvertCasts(ref line, false);
                StatementConversion.ConvertNew(ref line);
                // The redundancy check runs after casts and new have been rewritten, so it judges
                // the converted form.
                if (StatementConversion.IsRedundantLine(line, lines, index))
                  return LineOutcome.Skip;
                StatementConversion.ConvertIncrements(ref line);
                StatementConversion.ConvertOperators(ref line);
                bool consumed;
                // Each of these three handlers receives target and can report the line consumed,
                // in which case the current line is dropped.
                _g503.Copyright_LorriVik_g506(ref line, target, lines, index, isDoWhileEnd, out consumed);
                if (consumed)
                  return LineOutcome.Skip;
                _g714._g727(ref line, target, lines, index, isDoWhileEnd, out consumed);
                if (consumed)
                  return LineOutcome.Skip;
                Copyright_LorriVik_g4026._g4042(ref line, lines, ref statementIndex, isDataMember, out consumed);
                if (consumed)
                  return LineOutcome.Skip;
                _g845.Copyright_LorriVik_g861(ref line);
                Copyright_LorriVik_g4026._g4032(ref line);
                Copyright_LorriVik_g4026.Copyright_LorriVik_g4031(ref line, state.Imports);
                Copyright_LorriVik_g4026._g4033(ref line);
                _g3805.Copyright_LorriVik_g3816(ref line);
                ControlFlowConversion.ConvertContinue(ref line);
                _g3805._g3815(ref line);
                _g3805._g3814(ref line);
                LineClassifier.CheckLine(line);
                StatementConversion.ConvertReturn(ref line);
                _g845.Copyright_LorriVik_g856(ref line, isDataMember);
                StatementConversion.ConvertTernary(ref line);
                // The setting of HasVariableArguments comes from the method header handler. The line goes to
                // ConvertVariableArguments, which can ask for it to be emitted at once.
                if (state.HasVariableArguments)
                {
                  bool emitNow;
                  StatementConversion.ConvertVariableArguments(ref line, target, ref state.VariableArgumentsWritten, out emitNow);
                  if (emitNow)
                    return LineOutcome.Emit;
                }
              }
              if (!LineClassifier.SkipsTypeConversion(purpose))
                _g520._g600(ref line, isFieldDeclaration);
              if (purpose == _g737.Other || purpose == _g737.MethodHeader || purpose == _g737.FieldDeclaration)
                TypeNameConversion.Convert(ref line, purpose == _g737.MethodHeader, state.NamespaceName, "");
              // For a return statement in a method that set up ReturnConversion, the returned
              // expression is converted on its own: "    return a;" yields "a", and when Convert
              // returns true the line is rebuilt as indentation, the return keyword, a space, the
              // converted expression and ';', the ';' being removed at write-out.
              if (purpose == _g737.Other && LineTools.HasAt(line, 0, Keywords.Return, true, false, true) && state.ReturnConversion != null)
              {
                int keywordIndex = _g2769._g2780(line, Keywords.Return);
                if (keywordIndex > -1)
                {
                  string returnExpression = line.Substring(keywordIndex + Keywords.Return.Length).TrimStart().TrimEnd(';', ' ');
                  if (state.ReturnConversion.Convert(ref returnExpression, false))
                    line = LineTools.GetIndent(line) + Keywords.Return + " " + returnExpression + ";";
                }
              }
              StatementConversion.ConvertStringLiterals(ref line);
              // Array declarations are converted with state.ArraySizes, a table that lives as long
              // as the state and is copied into fragment states by Clone.
              ArrayConversion.ConvertArrayDeclarations(ref line, state.ArraySizes);
              ArrayConversion.ConvertSubscripts(ref line, Keywords.Property);
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                ControlFlowConversion._g1113(ref line);
                ArrayConversion.ConvertArrayAccess(ref line);
                if (App.Copyright_LorriVik_g21)
                {
                  _g119._g125(line);
                  if (purpose == _g737.Other)
                    _g119.Copyright_LorriVik_g126(line);
                }
                // Member qualification runs only for statements and fields; the last argument
                // tells it whether the line is a declaration of a data member or field.
                StatementConversion.QualifyMembers(ref line, TypeScope.Current.BaseClasses, state.IsStaticMethod, "", isDataMember | isFieldDeclaration);
                StatementConversion.QualifyStaticMembers(ref line, state.IsStaticMethod);
              }
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                // The first round of member replacements runs only when the registry holds
                // properties; the second round further down runs for every statement and field. A
                // line reduced to "ignore" is dropped.
                if (MemberRegistry.Current.HasProperties)
                {
                  bool removedEarly;
                  ApplyLateMemberReplacements(ref line, purpose, isDataMember, lines, ref statementIndex, target, out removedEarly, true, state);
                  if (removedEarly)
                    return LineOutcome.Skip;
                  if (purpose == _g737.Other)
                    ApplyMemberReplacements(ref line, purpose, isDataMember, target, lines, index, ref statementIndex, true, state);
                }
              }
              StatementConversion.ConvertPointerAccess(ref line);
              // Inside a class, every use of each global variable after the marker in
              // Keywords.Property is rewritten by ConvertAccessor with "get" and "set". The loop checks the
              // cancel flag on every match.
              if (TypeScope.Current.ClassDepth > 0)
              {
                List<PropertyDefinition> globals = TypeScope.Current.Properties;
                if (globals != null)
                {
                  foreach (PropertyDefinition globalVariable in globals)
                  {
                    int propertyIndex = -1;
                    while ((propertyIndex = LineTools.IndexOfWord(line, Keywords.Property, propertyIndex + 1, true)) > -1)
                    {
                      if (App._g73)
                        return LineOutcome.Abort;
                      PropertyConversion.ConvertAccessor(ref line, propertyIndex + Keywords.Property.Length, globalVariable.Name, "get", "set");
                    }
                  }
                }
              }
              // Redeclarations of the current method are dropped and assignments in conditions are
              // converted before field and local renames run again, now without the firstPass
              // flag.
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                MethodDeclarations.DropRedeclaration(ref line, state.CurrentMethodName, state.MethodDeclarations);
                ControlFlowConversion.ConvertAssignmentsInConditions(ref line, isFieldDeclaration | isDataMember);
                bool removedLate;
                ApplyLateMemberReplacements(ref line, purpose, isDataMember, lines, ref statementIndex, target, out removedLate, false, state);
                if (removedLate)
                  return LineOutcome.Skip;
                // Reference-parameter uses are dereferenced only in statements; the names come
                // from state.RefArguments, which ResetMethodState empties when the method closes.
                if (purpose == _g737.Other)
                  _g3805.DereferenceRefArguments(ref line, state.RefArguments);
                StatementConversion.ConvertArrays(ref line);
                StatementConversion.ConvertCharLiterals(ref line);
                if (purpose == _g737.Other)
                  ApplyMemberReplacements(ref line, purpose, isDataMember, target, lines, index, ref statementIndex, false, state);
                StatementConversion.ConvertDelete(ref line);
                _g845._g873(ref line);
                ControlFlowConversion.ConvertElse(ref line);
                ControlFlowConversion.ConvertIncrementStatements(ref line);
              }
              // ConvertConditionalAssignment may hand back a statement in followingStatement; it
              // is converted separately after the line is written, and only when this line ends a
              // do-while.
              if (purpose == _g737.Other)
                ControlFlowConversion.ConvertConditionalAssignment(ref line, lines, index, target, endsDoWhile, out followingStatement, state, _g897.Copyright_LorriVik_g911(target) ? _g3700._g3712 : "");
              StatementConversion.ConvertRefArgumentUse(ref line, state.HasByRefParameters);
              _g845._g872(ref line);
              if (purpose == _g737.Other)
              {
                StatementConversion.ConvertStreams(ref line);
                // A statement the stream handler reports as done is dropped; an empty statement is
                // emitted at once without the remaining rewrites.
                if (Copyright_LorriVik_g4026._g4052(ref line, target))
                  return LineOutcome.Skip;
                Copyright_LorriVik_g4026._g4035(ref line);
                if (StatementConversion.ConvertEmptyStatement(ref line))
                  return LineOutcome.Emit;
              }
              StatementConversion.ConvertNegation(ref line);
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                _g3805._g3809(ref line);
                ControlFlowConversion.ConvertIntegerDivision(ref line);
              }
              if (purpose == _g737.Other)
              {
                ControlFlowConversion.ConvertMathCalls(ref line);
                // Any "math." reference left in the line requests the math import, which a
                // top-level pass writes after the loop.
                if (LineTools.IndexOfWord(line, "math.", 0, true) > -1)
                  state.Imports.UseMath();
              }
            }
            _g189._g247(ref line);
          }
          return LineOutcome.Emit;
        }

        // A line that is already "pass" bypasses the conversion entirely but is still written.
        if (line.TrimStart() != "pass")
        {
          LineOutcome outcome = ConvertStatement();
          if (outcome == LineOutcome.Skip)
            continue;
          if (outcome == LineOutcome.Abort)
          {
            hasMainMethod = foundMain;
            mainHasParameters = foundMainParameters;
            return "";
          }
        }
        // The hint goes between the declared name and its initializer: for line "count = 0" and
        // typeHint ": int" the result is "count: int = 0"; with no '=' the hint is appended,
        // giving "count: int".
        if (typeHint.Length > 0)
        {
          int assignIndex = line.IndexOf('=');
          if (assignIndex > -1)
            line = line.Substring(0, assignIndex).TrimEnd() + typeHint + " = " + line.Substring(assignIndex + 1).TrimStart();
          else
            line += typeHint;
        }
        // Queued lines and this line's notes are written before the line itself, so directives and
        // warnings appear above the code they come with.
        if (pendingLines.Count > 0)
          StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
        if (hasAttribute && attribute.Length > 0)
          Notes.Add(ConversionNote.AttributesNotConverted);
        if (!isNested)
          Notes.Write(target);
        // Lines are joined with CRLF, with no separator before the first, and trailing ';'
        // characters are removed. While _g897's target test holds and no outer class is open, each
        // line gets the _g3700._g3712 prefix.
        if (_g897.Copyright_LorriVik_g911(target) && line.Length > 0 && TypeScope.Current.OuterClassName.Length == 0)
          target.Append((target.Length > 0 ? "\r\n" : "") + _g3700._g3712 + line.TrimEnd(';'));
        else
          target.Append((target.Length > 0 ? "\r\n" : "") + line.TrimEnd(';'));
        // The comment split off earlier is reattached behind Comments.Marker after the semicolon
        // removal, so a ';' inside the comment is kept.
        if (comment.Length > 0)
          target.Append(" " + Comments.Marker + comment);
        if (endsDoWhile && followingStatement.Length > 0)
        {
          // The statement is converted as a fragment with a null state, so it does not see this
          // pass's blocks, and its result is re-indented to the current line's indentation.
          string translatedStatementText = LineTools.GetIndent(line) + _g3854.ConvertFragment(followingStatement, true, null, false).TrimStart();
          target.Append("\r\n" + translatedStatementText);
        }
        // After a do-while end is written, its block is closed through the same _g3799._g3804 call
        // a closing brace uses, and TrimLocals is called with the new depth plus one, as after a
        // closing brace.
        if (isDoWhileEnd && state.Blocks.Count > 0)
        {
          _g3799._g3804(state, lines, index, false, out bool _, out bool _, out bool _, out bool _, out bool _);
          MemberRegistry.Current.TrimLocals(state.Blocks.Count + 1);
        }
      }
      catch (Exception ex)
      {
        // A failure is reported and the loop moves to the next line; any changes the failing line
        // already made to state or lines remain.
        Notes.ReportException(target, isNested, ex);
      }
    }
    hasMainMethod = foundMain;
    mainHasParameters = foundMainParameters;
    // Only a top-level pass does the final flush of the queue into target, passes the state and
    // output to ControlFlowConversion and writes the collected imports into output.
    if (!isNested)
    {
      if (pendingLines.Count > 0)
        StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
      ControlFlowConversion.Copyright_LorriVik_g1106(state, output);
      state.Imports.WriteImports(output);
    }
    if (timing)
      Copyright_LorriVik_g1301._g1318(fileName, Environment.TickCount - tickCount, "MP");
    if (isNested)
      return output.ToString();
    // With a header, the result is the header, a blank line and output without its leading line
    // breaks: header "H" and output "\r\nx" give "H\r\n\r\nx". When output is empty, the header
    // alone is returned only under the App flag that also gates the _g119 calls; otherwise the
    // result is empty.
    if (header.Length > 0)
    {
      header.Append("\r\n\r\n");
      if (output.Length > 0)
        return header.ToString() + output.ToString().TrimStart('\r', '\n');
      if (App.Copyright_LorriVik_g21)
        return header.ToString();
      return "";
    }
    else
      return output.ToString();
  }

  /// <summary>
  /// Clears the per-method part of the state after a method or type closes, plus
  /// TypeScope.Current's globals. Setting InCodeBlock to false makes the next line be classified as
  /// a declaration again. Blocks, AccessStack, NamespaceName, DoLoopDepth, the template fields,
  /// LastTypeName, DeferredLines, Switches, ArraySizes and TypeHintParameters are left as they are.
  /// </summary>
  private static void ResetMethodState(_g3854.ConversionState state)
  {
    TypeScope.Current.ResetGlobals();
    state.TempRefCounts.Clear();
    state.InCodeBlock = false;
    state.HasMainMethod = false;
    state.CurrentMethodName = "";
    state.HasByRefParameters = false;
    state.IsConstMethod = false;
    state.IsStaticMethod = false;
    state.HasVariableArguments = false;
    state.VariableArgumentsWritten = false;
    state.ReturnConversion = null;
    state.MethodDeclarations.Clear();
    state.RefArguments.Clear();
    Copyright_LorriVik_g331._g338();
  }

  /// <summary>
  /// Runs the member-access rewrites for the current class. When a class is in scope, the rewrite
  /// in RenameMethodsInType runs again for each superclass name so that inherited members resolve.
  /// </summary>
  private static void ApplyMemberReplacements(
    ref string line,
    _g737 purpose,
    bool isDataMember,
    StringBuilder target,
    List<string> lines,
    int index,
    ref int statementIndex,
    bool firstPass,
    _g3854.ConversionState state)
  {
    // Four rewrites run in a fixed order: methods of the enclosing type, constructor calls, method
    // accesses, then methods of the current type. Each gets the same declaration flag, true for
    // data members and field declarations, and the firstPass value the caller chose.
    MemberRegistry.Current.RenameMethodsInOuterType(ref line, TypeScope.Current.CurrentClassName(), target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    MemberRegistry.Current.ConvertConstructorCalls(ref line, TypeScope.Current.CurrentClassName(), TypeScope.Current.BaseClasses, target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    MemberRegistry.Current.ConvertMethodAccesses(ref line, TypeScope.Current.CurrentClassName(), target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    MemberRegistry.Current.RenameMethodsInType(ref line, TypeScope.Current.CurrentClassName(), false, target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    // Without a current class name the base-class renames are skipped.
    if (!(TypeScope.Current.CurrentClassName().Length > 0))
      return;
    HashSet<string> superclassNames = MemberRegistry.Current.BaseClassNames;
    // With no base-class names known, nothing more is rewritten.
    if (superclassNames == null)
      return;
    foreach (string className in superclassNames)
      MemberRegistry.Current.RenameMethodsInType(ref line, className, true, target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
  }

  /// <summary>
  /// Field counterpart of ApplyMemberReplacements: fields of the enclosing type, field accesses,
  /// locals, fields of the current type and of each base class, in that order. The caller drops the
  /// line when the steps left it as "ignore".
  /// </summary>
  private static void ApplyLateMemberReplacements(
    ref string line,
    _g737 purpose,
    bool isDataMember,
    List<string> lines,
    ref int statementIndex,
    StringBuilder target,
    out bool removed,
    bool firstPass,
    _g3854.ConversionState state)
  {
    MemberRegistry.Current.RenameFieldsInOuterType(ref line, TypeScope.Current.CurrentClassName(), lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    MemberRegistry.Current.ConvertFieldAccesses(ref line, TypeScope.Current.CurrentClassName(), lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    // RenameLocals runs only for statements and receives isDataMember alone, without the
    // field-declaration part of the flag.
    if (purpose == _g737.Other)
      MemberRegistry.Current.RenameLocals(ref line, lines, ref statementIndex, target, isDataMember, firstPass, state);
    MemberRegistry.Current.RenameFieldsInType(ref line, TypeScope.Current.CurrentClassName(), false, lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    if (TypeScope.Current.CurrentClassName().Length > 0)
    {
      HashSet<string> superclassNames = MemberRegistry.Current.BaseClassNames;
      if (superclassNames != null)
      {
        foreach (string className in superclassNames)
          MemberRegistry.Current.RenameFieldsInType(ref line, className, true, lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
      }
    }
    // The removal signal is the line text being exactly "ignore".
    removed = line == "ignore";
  }

  /// <summary>
  /// Second pass over MainPass-style text, line by line and without a ConversionState. It drops
  /// "ignore" lines, turns marker comments into '#' comments and rewrites words, literals, base
  /// calls, lambdas and the return-hint marker into Python forms; ignoreLineLimit bypasses the
  /// line-count limit check.
  /// </summary>
  public static string FinalPass(string source, string fileName, bool ignoreLineLimit = false)
  {
    int tickCount = Environment.TickCount;
    StringBuilder output = new StringBuilder();
    List<string> lines = new List<string>(LineTools.SplitLines(source));
    int convertedCount = 0;
    // index alone drives the loop; currentIndex is reset from it every iteration and passed by ref
    // to the handlers, so their changes to it do not carry into the loop.
    int currentIndex = -1;
    bool timing = Copyright_LorriVik_g1301._g1317;
    int index = -1;
    while (index < lines.Count - 1)
    {
      if (App._g73)
        return "";
      if (index < lines.Count - 1)
      {
        ++index;
        currentIndex = index;
      }
      string line = lines[index].TrimEnd('\r');
      // Drops the placeholders MainPass writes, such as the "ignore" emitted for a do-while(true)
      // end.
      if (!(line == "ignore"))
      {
        if (timing)
          Copyright_LorriVik_g1301._g1319(line, "FinalPass", fileName, false);
        Notes.BeginLine();
        string comment = "";
        try
        {
          bool isComment = false;
          bool methodNotFound = false;
          // Blank lines skip every rewrite but are still appended, so vertical spacing survives; a
          // one-character line skips the word rewrites and only has its indentation normalized.
          if (line.Trim().Length != 0)
          {
            if (line.Trim().Length > 1)
            {
              if (!App.Copyright_LorriVik_g21)
              {
                // The handler can consume the line, in which case nothing is written, or report
                // methodNotFound, in which case a note is written and the line only has its
                // indentation normalized. Under the App flag that gates the _g119 calls this check
                // is skipped.
                if (Copyright_LorriVik_g876.Copyright_LorriVik_g891(ref line, lines, ref currentIndex, out methodNotFound))
                  continue;
                else if (methodNotFound)
                {
                  Notes.Add(ConversionNote.MethodImplementationNotFound);
                  Notes.Write(output);
                  line = LineTools.NormalizeIndentation(line);
                }
              }
              if (!methodNotFound)
              {
                // A line starting with Comments.Marker is a full-line comment: its first "//"
                // becomes "#", it is formatted by Options._g1137._g1142, and the code-only
                // formatting step later is skipped for it.
                if (LineTools.HasAt(line, 0, Comments.Marker, true, true, true))
                {
                  isComment = true;
                  Copyright_LorriVik_g2616.Copyright_LorriVik_g2621(ref line, ref comment);
                  line = LineTools.ReplaceOnce(line, "//", "#", false, false, true);
                  line = Options._g1137._g1142(line);
                }
                else
                {
                  // The limit counts only code lines; when App._g68 reports it reached, the loop
                  // stops and the text built so far goes on to the post-processing at the end.
                  if (!ignoreLineLimit && App._g19)
                  {
                    if (App._g68(++convertedCount, output))
                      break;
                  }
                  App.Copyright_LorriVik_g16(line);
                  // The trailing comment is split off so the word rewrites below do not touch it;
                  // it is appended as a '#' comment after the line.
                  Comments.Split(ref line, out comment);
                  if (LineTools.IndexOfWord(line, "sizeof", 0, true) > -1)
                    Notes.Add(ConversionNote.NoEquivalentToSizeOf);
                  // "virtual" and "inline" have no Python meaning and are deleted together with
                  // the space after them.
                  line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
                  if (LineTools.IndexOfWord(line, Keywords.Inline, 0, true) > -1)
                    line = LineTools.ReplaceWords(line, Keywords.Inline + " ", "", false, true);
                  _g2305._g2339(ref line);
                  _g189._g199(ref line);
                  StatementConversion.ConvertPointerAccess(ref line);
                  if (_g2769._g2775(line.TrimStart(), "throw "))
                  {
                    line = LineTools.ReplaceWords(line, "throw", "raise", true, true);
                    if (App.Copyright_LorriVik_g21)
                    {
                      int raisedStart = _g2769._g2780(line, "raise") + "raise".Length;
                      string raisedType = _g2293._g2303(line, raisedStart);
                      if (raisedType.Length > 0)
                        _g119._g122(raisedType);
                    }
                  }
                  // Order matters: null becomes None first, and the comparisons are then turned
                  // into identity tests, so "p == null" becomes "p == None" and then "p is None".
                  line = LineTools.ReplaceWords(line, "true", "True", true, true);
                  line = LineTools.ReplaceWords(line, "false", "False", true, true);
                  line = LineTools.ReplaceWords(line, "this", "self", true, true);
                  line = LineTools.ReplaceWords(line, "null", "None", true, true);
                  line = LineTools.ReplaceWords(line, " == None", " is None", true, true);
                  line = LineTools.ReplaceWords(line, "== None", " is None", true, true);
                  line = LineTools.ReplaceWords(line, " != None", " is not None", true, true);
                  line = LineTools.ReplaceWords(line, "!= None", " is not None", true, true);
                  // A base-constructor call "base(" becomes "super().__init__(".
                  line = LineTools.ReplaceWords(line, "base(", "super().__init__(", true, true);
                  int baseIndex = -1;
                  // A Keywords.Base member access becomes super() when the member is called and
                  // self otherwise: with Keywords.Base written as B, "B.Draw()" becomes
                  // "super().Draw()" and "B.count" becomes "self.count". Each search restarts one
                  // character after the last match.
                  while ((baseIndex = LineTools.IndexOfWord(line, Keywords.Base, baseIndex + 1, true)) > -1)
                  {
                    if (baseIndex + Keywords.Base.Length < line.Length && line[baseIndex + Keywords.Base.Length] == '.')
                    {
                      int memberStart = baseIndex + Keywords.Base.Length + 1;
                      string memberName = _g2293._g2303(line.Substring(memberStart), 0);
                      if (LineTools.NextNonSpaceChar(line, memberStart + memberName.Length) == '(')
                        line = _g2769.Copyright_LorriVik_g2771(line, baseIndex, Keywords.Base.Length, "super()");
                      else
                        line = _g2769.Copyright_LorriVik_g2771(line, baseIndex, Keywords.Base.Length, "self");
                    }
                  }
                  Copyright_LorriVik_g2456._g2489(ref line);
                  _g2969._g2999(ref line);
                  int arrowIndex = -1;
                  // Rewrites each "=>" into a Python lambda; a '<' just before it marks "<=>",
                  // which is left alone.
                  while ((arrowIndex = LineTools.IndexOfCode(line, "=>", arrowIndex + 1, false, true)) > -1)
                  {
                    if (App._g73)
                      break;
                    if (arrowIndex <= 0 || line[arrowIndex - 1] != '<')
                    {
                      // Parenthesized parameters: the span from '(' through "=>" is replaced. In
                      // "f = (x) => x" the '(' is at 4 and "=>" at 8, so 8 + 2 - 4 = 6 characters,
                      // "(x) =>", become the lambda head.
                      if (LineTools.PreviousNonSpaceChar(line, arrowIndex - 1) == ')')
                      {
                        int parenEnd = line.LastIndexOf(')', arrowIndex - 1);
                        int parenStart = _g298.Copyright_LorriVik_g311(line, parenEnd);
                        if (parenStart > -1)
                        {
                          string parameterList = _g298._g304(line, parenStart, parenEnd);
                          if (parameterList.Length > 0)
                          {
                            string lambdaParameters = "";
                            // Each parameter loses its type and keeps any default: for "int a" and
                            // "int b = 2" the default "2" is split off, the declarations go to
                            // _g2293._g2299 for the name, and the results are joined with ", ",
                            // the second as its name, " = " and "2".
                            string[] parameters = LineTools.SplitOutsideBrackets(parameterList, ',', false);
                            for (int parameterIndex = 0; parameterIndex < parameters.Length; ++parameterIndex)
                            {
                              if (parameterIndex > 0)
                                lambdaParameters += ", ";
                              string parameter = parameters[parameterIndex].Trim();
                              string parameterName;
                              string defaultValue;
                              int equalsIndex = parameter.IndexOf('=');
                              if (equalsIndex > -1)
                              {
                                defaultValue = parameter.Substring(equalsIndex + 1).TrimStart();
                                parameter = parameter.Substring(0, equalsIndex).TrimEnd();
                              }
                              else
                                defaultValue = "";
                              if (parameter.Contains(" "))
                                parameterName = _g2293._g2299(parameter, -1);
                              else
                                parameterName = parameter;
                              if (defaultValue.Length > 0)
                                lambdaParameters = lambdaParameters + parameterName + " = " + defaultValue;
                              else
                                lambdaParameters += parameterName;
                            }
                            line = _g2769.Copyright_LorriVik_g2771(line, parenStart, arrowIndex + "=>".Length - parenStart, "lambda " + lambdaParameters + " :");
                          }
                          else
                            line = _g2769.Copyright_LorriVik_g2771(line, parenStart, arrowIndex + "=>".Length - parenStart, "lambda :");
                        }
                      }
                      else
                      {
                        // A single unparenthesized parameter: the name _g2293._g2300 finds before
                        // "=>" is located, and the span from it through "=>" becomes "lambda name
                        // :".
                        string varName = _g2293._g2300(line, arrowIndex - 1);
                        if (varName.Length > 0)
                        {
                          int varStart = _g2769._g2782(line, varName, arrowIndex - 1);
                          line = _g2769.Copyright_LorriVik_g2771(line, varStart, arrowIndex + "=>".Length - varStart, "lambda " + varName + " :");
                        }
                      }
                    }
                  }
                  if (Options._g1137.Copyright_LorriVik_g1146)
                  {
                    // The " -:> " marker that ConvertMethodHeader appends to def lines becomes
                    // "->" here; only the first occurrence on a line is replaced.
                    int hintArrowIndex = _g2769._g2782(line, "-:>");
                    if (hintArrowIndex > -1)
                      line = _g2769.Copyright_LorriVik_g2771(line, hintArrowIndex, "-:>".Length, "->");
                  }
                  ControlFlowConversion.ConvertLogicalOperators(ref line);
                  ControlFlowConversion.ConvertNot(ref line);
                  _g173.Copyright_LorriVik_g176(ref line);
                  // _g2969._g3013 may take the line over completely, in which case it is not
                  // written here.
                  if (_g2969._g3013(line, lines, ref currentIndex, comment))
                    continue;
                  // Notes gathered for this line are written above it.
                  Notes.WriteFinal(output);
                }
              }
            }
            if (!methodNotFound)
            {
              // Code lines get their indentation normalized and, unless they are comments, the
              // option-driven formatting.
              line = LineTools.NormalizeIndentation(line);
              if (!isComment)
                Options._g1137.Copyright_LorriVik_g1151(ref line);
            }
          }
          // References to the global-scope class are renamed to Globals; the length check only
          // avoids the search on lines too short to hold the prefix.
          if (line.IndexOf('.') > -1 && line.Length > "DorbevoGlobalScope".Length)
            line = LineTools.ReplaceWords(line, "DorbevoGlobalScope.", "Globals.", true, true);
          if (!isComment)
            Options._g365._g455(ref line, lines, index);
          // Lines are joined with CRLF and the split-off comment follows as '#' text, formatted by
          // Options._g1137._g1142.
          _g3805._g3824(ref line);
          if (output.Length == 0)
            output.Append(line);
          else
            output.Append("\r\n" + line);
          if (comment.Length > 0)
            output.Append(" " + Options._g1137._g1142("#" + comment));
        }
        catch
        {
          Notes.ReportFailure(output);
        }
      }
    }
    if (timing)
      Copyright_LorriVik_g1301._g1318(fileName, Environment.TickCount - tickCount, "FP");
    string result = output.ToString();
    // The whole result is post-processed once, and outside the App flag mode a non-empty
    // Options._g365._g374 is put in front of it.
    _g2783._g2787(ref result);
    if (!App.Copyright_LorriVik_g21 && Options._g365._g374.Length > 0)
      return Options._g365._g374 + result;
    else
      return result;
  }

  /// <summary>
  /// Turns a method or function header into a "def" line and sets up the method's state. Results go
  /// back through flags: skipLine drops the line, emitLine emits it at once, and insertedLines,
  /// with closeConditional, makes the caller splice in new lines instead. On the ordinary path the
  /// method block is pushed, the opening brace removed from lines, and the caller runs its
  /// remaining line steps on the rewritten header.
  /// </summary>
  private static void ConvertMethodHeader(
    ref string line,
    _g3854.ConversionState state,
    ref _g737 purpose,
    bool atFileScope,
    ref StringBuilder target,
    StringBuilder output,
    List<string> lines,
    ref int index,
    ref int statementIndex,
    bool hasBody,
    string attribute,
    bool isFunctionPointer,
    ref string comment,
    out bool skipLine,
    out bool emitLine,
    List<string> insertedLines,
    out bool closeConditional,
    bool functionPointerInBlock,
    List<string> pendingLines,
    ref int lineOffset,
    ref bool foundMain,
    ref bool mainHasParameters,
    Stack<string> scopeStack)
  {
    skipLine = false;
    emitLine = false;
    closeConditional = false;
    // Unsupported methods are emitted as comments, and their trailing comment is dropped.
    if (LineClassifier.IsUnsupportedMethod(line))
    {
      emitLine = true;
      line = Comments.CommentOut(line);
      comment = "";
      return;
    }
    StatementConversion.AdjustLineType(ref line, ref purpose, lines, index);
    // A default signature that LineClassifier reports as declaration-only produces no output.
    bool isDefaultSignature = Copyright_LorriVik_g876._g890(purpose, line);
    if (isDefaultSignature && LineClassifier.IsMethodDeclarationOnly(line, lines, index))
    {
      skipLine = true;
      return;
    }
    string className = TypeScope.Current.CurrentClassName();
    string methodName = LineClassifier.GetMethodName(line);
    // main counts only as a free function. mainHasParameters is set when the header lacks "()":
    // "int main(int argc, char** argv)" sets it, "int main()" does not.
    bool isMain = methodName == "main" && className.Length == 0;
    if (isMain)
    {
      foundMain = true;
      state.HasMainMethod = true;
      if (_g2769._g2780(line, "()") == -1)
        mainHasParameters = true;
    }
    // A free function outside any class or namespace can have target redirected by _g897._g910.
    // When NamespaceName is set and the header is unindented, the header and every non-blank line
    // from the body's opening brace through its closing brace get the _g3700._g3712 prefix before
    // the loop reaches them. Default signatures and main instead write to output.
    if (atFileScope && TypeScope.Current.ClassDepth == 0 && TypeScope.Current.NamespaceDepth == 0 && !isDefaultSignature && !isFunctionPointer && !isMain)
    {
      _g897._g910(ref target);
      if (state.NamespaceName.Length > 0 && LineTools.GetIndent(line).Length == 0)
      {
        line = _g3700._g3712 + line;
        int bodyStart = _g2969._g3023(lines, index + 1, true);
        if (bodyStart > -1 && LineTools.HasAt(lines[bodyStart], 0, '{', true))
        {
          int bodyEnd = _g1224._g1230(lines, bodyStart);
          if (bodyEnd > -1)
          {
            for (int bodyLine = bodyStart; bodyLine <= bodyEnd; ++bodyLine)
            {
              if (lines[bodyLine].Trim().Length > 0)
                lines[bodyLine] = _g3700._g3712 + lines[bodyLine];
            }
          }
        }
      }
    }
    else if (isDefaultSignature | isMain)
      target = output;
    bool handled;
    bool isPrototype;
    bool implementationMissing;
    bool keepOutsideBlock;
    // ParseMethodHeader can consume the header, mark it as a prototype, request inserted lines and
    // set implementationMissing, and it fills CurrentMethodName.
    StatementConversion.ParseMethodHeader(ref line, ref purpose, true, lines, ref index, target, ref statementIndex, hasBody, className, state.LastTypeName, attribute, _g2293._g2299(state.NamespaceName, -1), out handled, out isPrototype, out state.CurrentMethodName, out implementationMissing, out keepOutsideBlock, insertedLines, out closeConditional, scopeStack);
    bool isAbstract = false;
    bool isConstructor = false;
    bool markMethod = false;
    // The prototype, function pointer and type-parameter handling runs only for a header that
    // ParseMethodHeader neither consumed nor marked as a prototype.
    if (!handled && !isPrototype)
    {
      if (isFunctionPointer)
        StatementConversion.ConvertFunctionPointerHeader(ref line, lines, ref statementIndex, state.InCodeBlock, false, false, state.CurrentAccess);
      string typeParameterName;
      if (LineClassifier.IsFunctionPointer(line) && LineClassifier.GetFunctionPointerName(line, out typeParameterName))
        _g3805.ConvertFunctionPointerParameter(ref line, ref typeParameterName, state, lines, index, ref statementIndex, target, state.CurrentAccess);
      StatementConversion.ParseMethodSignature(ref line, purpose, true, lines, index, className, out isPrototype, out state.CurrentMethodName, out isAbstract, out isConstructor, implementationMissing, out bool _, out bool _, out markMethod);
    }
    // ParseMethodSignature's markMethod sets HasByRefParameters, which ConvertRefArgumentUse reads
    // for every line of the method.
    if (markMethod)
      state.HasByRefParameters = true;
    // Inserted lines take precedence: the caller splices them in and drops the current header.
    if (insertedLines.Count > 0)
      return;
    if (handled)
    {
      skipLine = true;
      return;
    }
    // Computed before "static " is removed from the line further down.
    bool isStatic = LineTools.IndexOfCode(line, Keywords.Static, 0, false, true) > -1;
    if (!isFunctionPointer && !isAbstract && !keepOutsideBlock)
    {
      StatementConversion.IsMethodBodyMissing(lines, index);
      // When MethodDeclarations reports the header, the line is dropped, the state leaves code
      // mode, and index is stepped back so the caller's increment revisits the same index in
      // lines.
      if (MethodDeclarations.Copyright_LorriVik_g1186(lines, index, isStatic || (_g897.Copyright_LorriVik_g911(target) && !isDefaultSignature), state.MethodDeclarations, state.CurrentMethodName, state.CurrentAccess))
      {
        skipLine = true;
        state.InCodeBlock = false;
        index = index - 1;
        return;
      }
    }
    // From here following lines are converted as code until the closing brace that closes this
    // MethodBlock runs ResetMethodState.
    if (!isFunctionPointer && !keepOutsideBlock)
    {
      state.InCodeBlock = true;
      state.Blocks.Push(new Block(BlockType.MethodBlock));
    }
    // A prototype produces no def. When implementationMissing is set it is emitted as a comment,
    // with a note under the App flag, or otherwise with a not-found marker, the class qualifier,
    // '-' and the method name appended.
    if (isPrototype)
    {
      if (implementationMissing)
      {
        if (App.Copyright_LorriVik_g21)
        {
          Notes.Add(ConversionNote.MethodImplementationNotFound);
          line = Comments.CommentOut(line);
        }
        else
          line = Comments.CommentOut(line) + "Dorbevo Method Implementation Not Found" + TypeScope.Current.ClassQualifier + "-" + state.CurrentMethodName;
        emitLine = true;
      }
      return;
    }
    // Read later by QualifyMembers, QualifyStaticMembers and the @staticmethod branch below.
    state.IsStaticMethod = isStatic;
    int headerKind = LineClassifier.GetHeaderKind(line);
    _g487 returnType;
    // Sets HasVariableArguments and IsConstMethod through out parameters and yields the return
    // type used for ReturnConversion and the type hint.
    _g3805.ConvertMethodHeader(ref line, state, lines, ref index, target, state.CurrentMethodName, out state.HasVariableArguments, className, TypeScope.Current.BaseClasses, isAbstract, isStatic, state.TemplateText, out state.IsConstMethod, isConstructor, false, purpose, state.CurrentAccess, functionPointerInBlock, out returnType, "");
    string qualifiedClassName;
    _g4007 access;
    // When the class lookup in TryGetOverloadName succeeds, the method name in the line is replaced by the
    // qualified class name returned with it, and the stored method name follows.
    if (!isConstructor && MemberRegistry.Current.TryGetOverloadName(out qualifiedClassName, out access))
    {
      if (access != default(_g4007))
        MemberRegistry.Current.RegisterRename(state.CurrentMethodName, access);
      line = LineTools.ReplaceWords(line, state.CurrentMethodName, qualifiedClassName, false, true);
      state.CurrentMethodName = qualifiedClassName;
    }
    // ReturnConversion is rebuilt for each method header and cleared by ResetMethodState, so
    // return statements use the current method's return type.
    if (returnType != null)
      state.ReturnConversion = new ReturnValueConverter(returnType._g279, returnType._g255, returnType._g280, state.IsConstMethod);
    else
      state.ReturnConversion = null;
    // The pending template text has been used by the header conversion and is cleared.
    state.TemplateText = "";
    // A header reduced to "ignore", or one for a function pointer, is not emitted.
    if (line == "ignore" || purpose == _g737.FunctionPointer)
    {
      skipLine = true;
      return;
    }
    // Reference arguments need the RefObject helper class in the output.
    if (state.RefArguments.Count > 0)
      HelperClasses.Require(HelperClass.RefObject);
    if (implementationMissing)
    {
      if (App.Copyright_LorriVik_g21)
      {
        Notes.Add(ConversionNote.MethodImplementationNotFound);
        line = Comments.CommentOut(line);
      }
      else
        line = Comments.CommentOut(line) + "Dorbevo Method Implementation Not Found" + TypeScope.Current.ClassQualifier + "-" + state.CurrentMethodName;
      emitLine = true;
      return;
    }
    bool handledOperator = false;
    // Abstract methods lose "virtual" and the "=0;" pure specifier, the latter tested after
    // _g2769._g2770.
    if (LineTools.HasAt(line, 0, Keywords.Virtual, true, false, true))
    {
      if (isAbstract)
        line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
    }
    if (isAbstract && _g2769._g2777(_g2769._g2770(line), "=0;"))
      StatementConversion.RemovePureSpecifier(ref line);
    if (purpose == _g737.DeclspecProperty)
    {
      comment = "";
    }
    else if (LineClassifier.IsIndexerOperator(line))
    {
      handledOperator = true;
      bool methodReturnsReference = _g2769._g2770(App._g15).Contains("&operator");
      _g3805._g3813(ref line, methodReturnsReference, lines, index, returnType);
    }
    if (!handledOperator)
    {
      bool isOperatorMethod = LineTools.HasAt(state.CurrentMethodName, 0, Keywords.Operator, false, false, true);
      if (isOperatorMethod)
      {
        // A copy assignment operator becomes the CopyFromName method; one whose header contains
        // "&&" is left as it is.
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
          line = LineTools.ReplaceWords(line, Keywords.Operator + " ()", StatementConversion.CallOperatorName, false, true);
        }
        else
        {
          // Any other operator is either commented out with a note, which for a non-abstract
          // method also pops the just-pushed MethodBlock and leaves code mode, or rewritten by
          // _g1070 and given self first: "name()" becomes "name(self)" and "name(x)" becomes
          // "name(self, x)". Either way the line is emitted at once.
          if (_g1070._g1072(line) == _g1069.OpNotConverted)
          {
            Notes.Add(ConversionNote.OperatorCannotBeConverted);
            line = LineTools.GetIndent(line) + Comments.CommentOut(App._g15.TrimStart());
            if (!isAbstract)
            {
              state.InCodeBlock = false;
              state.Blocks.Pop();
              _g1224._g1227(lines, index);
            }
          }
          else
          {
            _g1070.Copyright_LorriVik_g1071(ref line);
            int operatorParenIndex = line.IndexOf('(');
            if (operatorParenIndex > -1)
            {
              if (LineTools.NextNonSpaceChar(line, operatorParenIndex + 1) == ')')
                line = line.Insert(operatorParenIndex + 1, "self");
              else
                line = line.Insert(operatorParenIndex + 1, "self, ");
            }
            line = LineTools.GetIndent(line) + "def " + line.TrimStart();
            line = line + ":";
            ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
          }
          emitLine = true;
          return;
        }
      }
      if (!isConstructor && !isOperatorMethod && methodName.Length > 0 && MemberRegistry.Current.OverloadCount(methodName) > 1)
        Notes.Add(ConversionNote.MethodOverloads);
    }
    // "virtual" is removed here when the header is also abstract or inline; a header with only
    // "virtual" keeps it until FinalPass deletes the word.
    bool hasScopeModifier = LineTools.IndexOfWord(line, Keywords.Virtual, 0, true) > -1;
    bool hasStorageModifier = LineTools.IndexOfWord(line, Keywords.Inline, 0, true) > -1;
    bool hasClassModifier = LineTools.IndexOfWord(line, Keywords.Abstract, 0, true) > -1;
    if (hasScopeModifier)
    {
      if (hasClassModifier)
        line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
      else if (hasStorageModifier)
        line = LineTools.ReplaceWords(line, Keywords.Virtual + " ", "", false, true);
    }
    if (!isConstructor && TypeScope.Current.ClassDepth > 0)
      _g970._g985(ref line, ref state.CurrentMethodName, headerKind);
    if (state.TemplateDeclaration.Length > 0)
      state.TemplateDeclaration = "";
    // For a static method the @staticmethod decorator is appended to target now, so it precedes
    // the def line MainPass appends after this call returns. Queued lines are flushed first so
    // they stay above the decorator.
    if (state.IsStaticMethod)
    {
      if (!isConstructor)
      {
        if (pendingLines.Count > 0)
          StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
        if (_g897.Copyright_LorriVik_g911(target))
        {
          if (pendingLines.Count > 0)
            StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
          target.Append("\r\n" + _g3700._g3712 + "@staticmethod");
        }
        else
          target.Append("\r\n" + LineTools.GetIndent(line) + "@staticmethod");
      }
      // A static method just loses its "static " keyword; only instance methods receive self
      // below.
      line = LineTools.ReplaceWords(line, "static ", "", false, true);
    }
    else
    {
      // A constructor is renamed to __init__ by replacing the class name, or the method name
      // outside a class; with several constructors a note is added.
      if (isConstructor)
      {
        ClassDefinition classConstructors = MemberRegistry.Current.Constructor;
        if (className.Length > 0)
        {
          if (classConstructors != null && classConstructors._g3947 > 1)
            Notes.Add(ConversionNote.MultipleConstructors);
          line = LineTools.ReplaceWords(line, className, "__init__", false, true);
        }
        else
          line = LineTools.ReplaceWords(line, state.CurrentMethodName, "__init__", false, true);
        // When classConstructors._g3950 is set, a single constructor gets the lines from _g3951
        // directly; with several, a call to the shared _g3700._g3717 method that ConvertTypeHeader
        // inserted into the class is placed after the constructor body's opening line, followed by
        // a blank line.
        if (classConstructors != null && classConstructors._g3950)
        {
          int constructorBodyIndex = _g2969.Copyright_LorriVik_g3021(lines, index + 1);
          string indent = LineTools.GetIndent(line);
          if (classConstructors._g3947 == 1)
            classConstructors.Copyright_LorriVik_g3951(lines, ref constructorBodyIndex, indent);
          else if (classConstructors._g3947 > 1 && _g2969.Copyright_LorriVik_g3021(lines, constructorBodyIndex + 1) > -1)
          {
            constructorBodyIndex++;
            lines.Insert(constructorBodyIndex, indent + "this." + _g3700._g3717 + "();");
            constructorBodyIndex++;
            lines.Insert(constructorBodyIndex, "");
          }
        }
      }
      else if (!isMain)
      {
        // Namespaces become classes, so a free function whose target is redirected, or one
        // directly inside a namespace, gets @staticmethod; main does not.
        if (_g897.Copyright_LorriVik_g911(target))
        {
          if (pendingLines.Count > 0)
            StatementConversion.FlushPendingLines(pendingLines, target, true, ref lineOffset);
          target.Append("\r\n" + _g3700._g3712 + "@staticmethod");
        }
        else if (TypeScope.Current.ClassDepth == 0 && TypeScope.Current.NamespaceDepth > 0)
        {
          if (pendingLines.Count > 0)
            StatementConversion.FlushPendingLines(pendingLines, target, false, ref lineOffset);
          target.Append("\r\n" + LineTools.GetIndent(line) + "@staticmethod");
        }
      }
      // Inside a class the def gets self as first parameter: "Area()" becomes "Area(self)",
      // "Move(int dx)" becomes "Move(self, int dx)".
      if (TypeScope.Current.CurrentClassName().Length > 0)
      {
        int parameterListStart = line.IndexOf('(');
        if (parameterListStart > -1)
        {
          if (LineTools.NextNonSpaceChar(line, parameterListStart + 1) == ')')
            line = line.Insert(parameterListStart + 1, "self");
          else
            line = line.Insert(parameterListStart + 1, "self, ");
        }
      }
    }
    line = LineTools.GetIndent(line) + "def " + line.TrimStart();
    // With type hints on, non-constructors get a return marker: " -:> None" when no return type
    // text is known, otherwise the converted type. FinalPass turns "-:>" into "->".
    if (!isConstructor && Options._g1137.Copyright_LorriVik_g1146)
    {
      if (returnType == null || returnType._g279.Length == 0)
        line = line + " -:> None";
      else
        line = line + " -:> " + Copyright_LorriVik_g3771._g3772(returnType._g279, returnType._g255, returnType._g280, state, false);
    }
    line = line + ":";
    // An abstract method gets a body of its own: each insert at index + 1 pushes the previous one
    // down, so the lines end up as "{", the prefixed "pass" and "}", and the brace handling closes
    // the MethodBlock pushed above.
    if (isAbstract)
    {
      lines.Insert(index + 1, LineTools.GetIndent(line) + "}");
      lines.Insert(index + 1, LineTools.GetIndent(line) + _g3700._g3712 + "pass");
      lines.Insert(index + 1, LineTools.GetIndent(line) + "{");
      return;
    }
    // The colon now opens the body, so the opening brace is removed from lines.
    ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
  }

  /// <summary>
  /// Turns a directive into a commented line queued in pendingLines and reports it handled on every
  /// path. A #define is checked against definitions and two option flags, which decide whether it
  /// is dropped, noted as replaced in line, or queued as a comment. Other directives get a
  /// no-preprocessor note, except #else, #elif and #endif, and go with the saved states to _g3700's
  /// conditional handling, which receives state by ref.
  /// </summary>
  private static void ConvertPreprocessorLine(
    ref string line,
    ref _g3854.ConversionState state,
    List<string> lines,
    int index,
    Stack<_g3854.ConversionState> savedStates,
    Stack<TypeScope> savedScopes,
    List<string> pendingLines,
    Copyright_LorriVik_g2636 definitions,
    ref string comment,
    out bool handled)
  {
    bool replacedInLine = false;
    if (LineTools.HasAt(line, 0, "#define ", true, true, true))
    {
      if (Options._g937._g957)
      {
        int defineIndex = _g2769._g2780(line, "#define ");
        string definition = line.Substring(defineIndex + "#define ".Length).Trim();
        string macroName = _g2293._g2302(definition, 0);
        // A macro already in definitions only gets a note when it has a body and a conditional
        // region is open.
        if (definitions != null && definitions._g2649(macroName))
        {
          if (savedStates.Count > 0 && definition != macroName)
            Notes.Add(ConversionNote.DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope);
        }
        else if (definition != macroName)
        {
          // A new macro with a body is either noted as replaced in line, in which case its
          // commented line is not queued, or dropped without output.
          if (Options._g937._g959)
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
      else if (!Options._g937._g959)
      {
        // With Options._g937._g957 off, a #define is dropped unless Options._g937._g959 is set, in
        // which case it is queued as a comment.
        handled = true;
        return;
      }
    }
    else
    {
      string directive = line.TrimStart();
      if (!_g2769._g2775(directive, "#else") && !_g2769._g2775(directive, "#elif") && !_g2769._g2775(directive, "#endif"))
        Notes.Add(ConversionNote.NoPreprocessor);
      _g3700.Copyright_LorriVik_g3716(directive, lines, index, savedStates, ref state, savedScopes);
    }
    // The directive never reaches MainPass's write-out, so its trailing comment is put back onto
    // it here before it is commented out.
    if (comment.Length > 0)
    {
      line = line + " " + Comments.Marker + comment;
      comment = "";
    }
    line = LineTools.GetIndent(line) + "//" + line.TrimStart();
    // Notes for the directive are queued ahead of it.
    Notes.WriteTo(pendingLines);
    if (!replacedInLine)
      pendingLines.Add(line);
    handled = true;
  }

  /// <summary>
  /// Turns a class, struct or union header into a Python class line and opens the type: member
  /// scope, access level, ClassBlock and type scope with bases and template parameters. Unions are
  /// only noted and passed to _g1224, without entering a class in TypeScope. When
  /// classConstructors._g3950 is set it also inserts a constructor, or a shared initializer method,
  /// after the opening brace.
  /// </summary>
  private static void ConvertTypeHeader(
    ref string line,
    _g3854.ConversionState state,
    _g737 purpose,
    List<string> lines,
    int index)
  {
    MemberRegistry.Current.PushScope();
    if (purpose == _g737.UnionHeader)
    {
      Notes.Add(ConversionNote.UnionsNotSupported);
      int unionEnd = _g1224._g1230(lines, index);
      if (unionEnd > -1)
      {
        _g1224.Copyright_LorriVik_g1226(ref line, lines, index);
        // When the union's closing line has no ';' but the next line has one, that next line is
        // commented out.
        if (!_g2769._g2774(lines[unionEnd], ';') && unionEnd + 1 < lines.Count && _g2769._g2774(lines[unionEnd + 1], ';'))
          lines[unionEnd + 1] = Comments.CommentOut(lines[unionEnd + 1]);
      }
      return;
    }
    bool hasBaseClass;
    bool doAutoName;
    string typeKeyword;
    string typeName;
    LineClassifier.ParseTypeHeader(line, purpose, out hasBaseClass, out doAutoName, out typeKeyword, out typeName);
    if (purpose != _g737.UnionHeader)
    {
      bool containsUnconvertedModifiers;
      StatementConversion.RemoveTypeModifiers(ref line, typeKeyword, typeName, out containsUnconvertedModifiers);
      if (containsUnconvertedModifiers)
        Notes.Add(ConversionNote.OriginalTypeDeclarationContainedUnconvertedModifiers);
    }
    int typeParameterCount;
    if (state.TemplateParameters == null)
      typeParameterCount = 0;
    else
      typeParameterCount = state.TemplateParameters.Count;
    // The access argument is whether the header line itself reads as an access specifier, and
    // typeParameterCount comes from the preceding template header, 0 without one.
    StatementConversion.RegisterTypeHeader(ref line, typeName, typeParameterCount, typeKeyword, LineClassifier.IsAccessSpecifier(line, out string _), state.CurrentAccess, doAutoName);
    List<_g488> superclasses = new List<_g488>();
    if (purpose == _g737.ClassHeader || purpose == _g737.StructureHeader)
    {
      StatementConversion.ParseBaseClasses(ref line, purpose == _g737.StructureHeader, superclasses, out BaseClassInfo _);
      LineClassifier.RemoveTemplateBases(superclasses, state.TemplateParameters);
    }
    // An unnamed type gets a unique name generated from "AnonymousClass", inserted after the type
    // keyword, with a note.
    if (typeName.Length == 0)
    {
      typeName = "AnonymousClass";
      MemberRegistry.Current.MakeUniqueName(ref typeName);
      Notes.Add(ConversionNote.ClassesMustBeNamed);
      line = LineTools.ReplaceOnce(line, typeKeyword, typeKeyword + " " + typeName, false, false, true);
    }
    // Struct becomes class; the default access set below still differs, Keywords.Private for
    // classes and Keywords.Public otherwise.
    line = LineTools.ReplaceWords(line, Keywords.Struct, Keywords.Class, false, true);
    StatementConversion.RemoveFinal(ref line);
    if (LineTools.IndexOfCode(line, " " + Keywords.Abstract, 0, false, true) > -1)
    {
      line = LineTools.ReplaceOnce(line, " " + Keywords.Abstract, "", false, false, true);
      int keywordIndex = LineTools.IndexOfWord(line, Keywords.Class, 0, true);
      line = line.Insert(keywordIndex, Keywords.Abstract + " ");
    }
    line = LineTools.ReplaceWords(line, Keywords.Sealed + " ", "", false, true);
    line = LineTools.ReplaceWords(line, Keywords.Abstract + " ", "", false, true);
    if (purpose == _g737.ClassHeader)
      state.CurrentAccess = Keywords.Private;
    else
      state.CurrentAccess = Keywords.Public;
    // Pushed here and popped by the type's closing brace, which then restores the enclosing type's
    // access level.
    state.AccessStack.Push(state.CurrentAccess);
    state.Blocks.Push(new Block(BlockType.ClassBlock, typeName));
    if (state.TemplateText.Length > 0)
      state.TemplateText = "";
    // Base classes and, with type hints on, a Generic entry for the template parameters form the
    // parenthesized list: with bases whose _g490 texts are A and B and parameter T, "class Foo"
    // becomes "class Foo(A, B, Generic[T]):".
    string baseList = "";
    if (superclasses.Count > 0)
    {
      bool first = true;
      foreach (_g488 superclass in superclasses)
      {
        if (first)
          first = false;
        else
          baseList += ", ";
        baseList += superclass._g490;
      }
    }
    if (Options._g1137.Copyright_LorriVik_g1146 && state.TemplateParameters != null && state.TemplateParameters.Count > 0)
    {
      if (baseList.Length > 0)
        baseList += ", ";
      baseList += "Generic[";
      for (int parameterIndex = 0; parameterIndex < state.TemplateParameters.Count; ++parameterIndex)
      {
        if (parameterIndex > 0)
          baseList += ", ";
        baseList += state.TemplateParameters[parameterIndex];
      }
      baseList += "]";
      state.Imports.UseGeneric();
    }
    if (baseList.Length > 0)
      line = line + "(" + baseList + ")";
    line = line + ":";
    // The type scope is entered only after the line is built, and the template parameters are
    // cleared once registered so they do not attach to the next declaration.
    TypeScope.Current.EnterClass(typeName, state.TemplateParameters, TypeKind.ClassType, superclasses, hasBaseClass, doAutoName);
    _g970._g982(typeName, _g2223._g2224(state.TemplateParameters));
    state.TemplateParameters = null;
    if (superclasses != null)
    {
      List<string> superclassNames = new List<string>();
      foreach (_g488 superclass in superclasses)
        superclassNames.Add(superclass.Copyright_LorriVik_g491 + superclass._g492);
      _g970._g983(superclassNames);
    }
    TypeScope.Current.SetBaseClasses(superclasses);
    if (state.TemplateDeclaration.Length > 0)
      state.TemplateDeclaration = "";
    // The colon opens the body, so the opening brace is removed from lines.
    ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
    // When classConstructors._g3950 is set, lines are inserted after the brace line that follows
    // the header. With no constructors, a parameterless constructor named after the class holds
    // the lines from _g3951; with several, a void _g3700._g3717 method holds them and
    // ConvertMethodHeader places a call to it in each constructor. The following iterations
    // convert the inserted lines.
    ClassDefinition classConstructors = MemberRegistry.Current.Constructor;
    if (classConstructors != null && classConstructors._g3950)
    {
      int insertIndex = _g2969.Copyright_LorriVik_g3021(lines, index + 1);
      if (insertIndex > -1 && LineTools.HasAt(lines[insertIndex], 0, '{', true))
      {
        string indent = LineTools.GetIndent(line) + _g3700._g3712;
        // Inside a namespace one _g3700._g3712 is removed from the indentation.
        if (TypeScope.Current.NamespaceDepth > 0 && indent.Length > _g3700._g3712.Length)
          indent = indent.Substring(_g3700._g3712.Length);
        if (classConstructors._g3947 == 0)
        {
          insertIndex++;
          lines.Insert(insertIndex, "");
          insertIndex++;
          lines.Insert(insertIndex, indent + TypeScope.Current.CurrentClassName() + "()");
          insertIndex++;
          lines.Insert(insertIndex, indent + "{");
          classConstructors.Copyright_LorriVik_g3951(lines, ref insertIndex, indent);
          insertIndex++;
          lines.Insert(insertIndex, indent + "}");
        }
        else if (classConstructors._g3947 > 1)
        {
          insertIndex++;
          lines.Insert(insertIndex, "");
          insertIndex++;
          lines.Insert(insertIndex, indent + "void " + _g3700._g3717 + "()");
          insertIndex++;
          lines.Insert(insertIndex, indent + "{");
          classConstructors.Copyright_LorriVik_g3951(lines, ref insertIndex, indent);
          insertIndex++;
          lines.Insert(insertIndex, indent + "}");
        }
      }
    }
    // _g189._g230 can supply a new name for the type, which then replaces each whole-word
    // occurrence in the header.
    string renamedTypeName;
    if (_g189._g230(typeName, out renamedTypeName))
      line = LineTools.ReplaceWords(line, typeName, renamedTypeName, false, true);
  }

  /// <summary>
  /// Handles lines made of structural keywords and braces; recognized reports one was found,
  /// handled that the line was consumed. Opening braces mark or push blocks, closing braces close
  /// the top block, unwind namespace, type, method and enum state and write the block end. else,
  /// try and do are rewritten for emission, a break directly inside a switch is consumed, and a
  /// continue may be preceded by text stored on its loop.
  /// </summary>
  private static void ConvertBraceLine(
    ref string line,
    _g3854.ConversionState state,
    out bool recognized,
    out bool handled,
    bool isNested,
    ref StringBuilder target,
    StringBuilder output,
    List<string> lines,
    int index,
    ref string comment,
    bool resetCondition,
    List<string> pendingLines,
    ref int lineOffset)
  {
    handled = false;
    bool isTry;
    bool isElse;
    bool isDo;
    bool isBreak;
    bool isContinue;
    bool isOpeningBrace;
    bool isClosingBrace;
    LineClassifier.ClassifyBlockLine(line, state.InEnum, out recognized, out isTry, out isElse, out isDo, out isBreak, out isContinue, out isOpeningBrace, out isClosingBrace);
    if (!recognized)
      return;
    if (isOpeningBrace)
    {
      Block block;
      if (state.Blocks.Count > 0)
        block = state.Blocks.Peek();
      else
        block = new Block(BlockType.UnknownBlock);
      // An ExceptBlock only needs its waiting status set; no further block is pushed.
      if (state.Blocks.Count > 0 && block.Status != BlockStatus.WaitingForClosingBrace && block.Type == BlockType.ExceptBlock)
      {
        block.ExpectClosingBrace();
        return;
      }
      // A header pushes its block with the default status, so a brace after it only marks that
      // block as waiting for its closing brace. A brace with no such block, such as a bare nested
      // scope, pushes an UnknownBlock of its own so the following closing brace has a block to
      // close.
      if (state.Blocks.Count == 0 || block.Status != default(BlockStatus))
        state.Blocks.Push(new Block(BlockType.UnknownBlock, BlockStatus.WaitingForClosingBrace));
      else
        block.ExpectClosingBrace();
      handled = true;
      return;
    }
    if (isClosingBrace)
    {
      if (state.Blocks.Count > 0)
      {
        bool closedType;
        bool closedNestedType;
        bool closedMethod;
        bool closedEnum;
        bool closedNamespace;
        // With resetCondition the name of a closed if chain is not kept.
        if (resetCondition)
        {
          state.LastTypeName = "";
        }
        else
        {
          // After an if, else-if or else block closes, its condition is kept in LastTypeName, so a
          // following else chain can refer to it.
          switch (state.Blocks.Peek().Type)
          {
            case BlockType.ElseBlock:
            case BlockType.IfBlock:
            case BlockType.ElseIfBlock:
              state.LastTypeName = state.Blocks.Peek().Name;
              break;
            // A switch's closing brace pops its SwitchInfo, pairing with the push made when the
            // switch header was read.
            case BlockType.SwitchBlock:
              if (state.Switches.Count > 0)
                state.Switches.Pop();
              break;
            default:
              state.LastTypeName = "";
              break;
          }
        }
        // _g3799._g3804 closes the block on top of the stack and reports which kind of scope
        // ended.
        _g3799._g3804(state, lines, index, true, out closedType, out closedNestedType, out closedMethod, out closedEnum, out closedNamespace);
        if (closedEnum)
        {
          state.InEnum = false;
          state.EnumConverter.End();
        }
        else if (closedNamespace)
        {
          // Leaving a namespace restores the enclosing namespace name and sends lines back to
          // output.
          TypeScope.Current.ExitNamespace();
          state.NamespaceName = TypeScope.Current.CurrentNamespaceName();
          target = output;
        }
        else if (closedMethod)
          ResetMethodState(state);
        // Leaving a type pops its access level and restores the enclosing type's, or none at file
        // scope.
        if ((closedType || closedNestedType) && state.AccessStack.Count > 0)
        {
          state.AccessStack.Pop();
          if (state.AccessStack.Count > 0)
            state.CurrentAccess = state.AccessStack.Peek();
          else
            state.CurrentAccess = "";
        }
        // A nested type exits only its own scope; a top-level type also clears per-method state. A
        // member scope is popped only while TypeScope.Current still reports a class depth above
        // zero.
        if (closedNestedType)
        {
          if (TypeScope.Current.ClassDepth > 0)
            MemberRegistry.Current.PopScope();
          TypeScope.Current.ExitClass();
        }
        else if (closedType)
        {
          Copyright_LorriVik_g331._g333();
          if (TypeScope.Current.ClassDepth > 0)
            MemberRegistry.Current.PopScope();
          TypeScope.Current.ExitClass();
          ResetMethodState(state);
        }
        if (!isNested)
          Notes.Write(target);
        // Queued lines and notes go out before the block end written by WriteEnd.
        if (pendingLines.Count > 0)
          StatementConversion.FlushPendingLines(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
        _g3799.WriteEnd(line, target, ref comment, state.InCodeBlock);
        handled = true;
        // Lines deferred during a method are written once it has closed and the state is out of
        // code, at the closing brace's indentation, with the _g3700._g3712 prefix while _g897's
        // target test holds.
        if (closedMethod && !state.InCodeBlock && state.DeferredLines.Count > 0)
        {
          foreach (string str in state.DeferredLines)
          {
            if (_g897.Copyright_LorriVik_g911(target))
              target.Append("\r\n" + _g3700._g3712 + LineTools.GetIndent(line) + str);
            else
              target.Append("\r\n" + LineTools.GetIndent(line) + str);
          }
          state.DeferredLines.Clear();
        }
      }
      // Runs for every closing brace, even when the stack was already empty.
      MemberRegistry.Current.TrimLocals(state.Blocks.Count + 1);
      handled = true;
      return;
    }
    if (isElse)
    {
      state.InCodeBlock = true;
      line = line + ":";
      ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
      state.Blocks.Push(new Block(BlockType.ElseBlock));
      return;
    }
    // Stack<T>.ToArray lists the top first, so blocks[0] is the innermost block. A break is
    // consumed when that block is the switch, or when the switch is one level out and the
    // innermost block has the default BlockType, since Python match cases need no break.
    if (isBreak)
    {
      Block[] blocks = state.Blocks.ToArray();
      bool insideSwitch;
      if (blocks.Length >= 1 && blocks[0].Type == BlockType.SwitchBlock)
        insideSwitch = true;
      else if (blocks.Length >= 2 && blocks[1].Type == BlockType.SwitchBlock && blocks[0].Type == default(BlockType))
        insideSwitch = true;
      else
        insideSwitch = false;
      if (insideSwitch)
        handled = true;
    }
    else if (isContinue)
    {
      // _g3847._g3848 picks a loop block; text in its Leading_Whitespace is written on its own
      // line at the continue's indentation, ahead of the continue itself.
      Block loopBlock = _g3847._g3848(state.Blocks);
      if (loopBlock != null && loopBlock.Leading_Whitespace.Length > 0)
        target.Append("\r\n" + LineTools.GetIndent(line) + loopBlock.Leading_Whitespace.TrimStart());
    }
    else
    {
      if (isTry)
      {
        state.InCodeBlock = true;
        line = line + ":";
        ControlFlowConversion.RemoveOpeningBrace(lines, index, false);
        state.Blocks.Push(new Block(BlockType.TryBlock));
        return;
      }
      if (isDo)
      {
        // A do loop becomes a flag-driven while loop: "loop_condition = True" is written now and
        // the line becomes "while loop_condition:". From depth 2 the flag is numbered, as in
        // "loop_condition2 = True" and "while loop_condition2:"; the matching do-while end assigns
        // the condition to the same name.
        state.InCodeBlock = true;
        _g1188._g1220(lines, index);
        ++state.DoLoopDepth;
        string indent = LineTools.GetIndent(line);
        if (_g897.Copyright_LorriVik_g911(target))
          indent += _g3700._g3712;
        if (state.DoLoopDepth > 1)
        {
          target.Append("\r\n" + indent + "loop_condition" + state.DoLoopDepth.ToString() + " = True");
          line = indent + "while loop_condition" + state.DoLoopDepth.ToString() + ":";
        }
        else
        {
          target.Append("\r\n" + indent + "loop_condition = True");
          line = indent + "while loop_condition:";
        }
        ControlFlowConversion.RemoveOpeningBrace(lines, index, true);
        state.Blocks.Push(new Block(BlockType.DoWhileBlock));
      }
    }
  }

  /// <summary>
  /// Blanks out a namespace without content. Every line strictly between the namespace line and its
  /// end must be blank, a lone brace, another namespace line or "ignore"; then every line from the
  /// namespace line through its end becomes "ignore" and true is returned. For "namespace a", "{",
  /// "namespace b", "{", "}", "}" all six lines go. When no end is found nothing changes.
  /// </summary>
  private static bool IgnoreEmptyNamespace(List<string> lines, int namespaceIndex)
  {
    int statementEndingIx = _g1224._g1230(lines, namespaceIndex);
    if (statementEndingIx <= -1)
      return false;
    bool flag = false;
    for (int index = namespaceIndex + 1; index < statementEndingIx; ++index)
    {
      if (lines[index].Trim().Length > 0 && !(lines[index].Trim() == "{") && !(lines[index].Trim() == "}") && (!LineTools.HasAt(lines[index], 0, "namespace ", true, true, true) && !(lines[index] == "ignore")))
      {
        flag = true;
        break;
      }
    }
    if (flag)
      return false;
    for (int index = namespaceIndex; index <= statementEndingIx; ++index)
      lines[index] = "ignore";
    return true;
  }

  /// <summary>
  /// Mutable state threaded through one MainPass; Clone gives a nested fragment an independent copy
  /// of the collections so it cannot change the caller's.
  /// </summary>
  internal sealed class ConversionState
  {
    public bool IsStaticMethod;
    public bool IsConstMethod;
    /// <summary>
    /// Parameters of the last template header, waiting for the next type or method header; null
    /// when none are pending.
    /// </summary>
    public List<string> TemplateParameters;
    public ReturnValueConverter ReturnConversion;
    public bool HasVariableArguments;
    public bool VariableArgumentsWritten;
    /// <summary>
    /// Nesting depth of do loops, used to give each level its own loop_condition name.
    /// </summary>
    public int DoLoopDepth;
    public bool HasByRefParameters;
    /// <summary>
    /// Set by an enum header and cleared when the enum's closing brace is processed.
    /// </summary>
    public bool InEnum;
    public bool HasMainMethod;
    /// <summary>
    /// True while lines are inside a method or another code block; it decides whether lines are
    /// classified as declarations or converted as statements.
    /// </summary>
    public bool InCodeBlock;
    /// <summary>
    /// One access level per open type; the top is mirrored in CurrentAccess.
    /// </summary>
    public Stack<string> AccessStack = new Stack<string>();
    public Dictionary<string, List<int>> ArraySizes = new Dictionary<string, List<int>>();
    /// <summary>
    /// Open constructs, innermost on top; headers that open a body push here, and closing braces
    /// close the top entry.
    /// </summary>
    public Stack<Block> Blocks = new Stack<Block>();
    public string CurrentAccess = "";
    public string CurrentMethodName = "";
    public List<string> RefArguments = new List<string>();
    public string NamespaceName = "";
    public EnumConversion EnumConverter = new EnumConversion();
    public string TemplateDeclaration = "";
    public HashSet<string> TypeHintParameters = new HashSet<string>();
    public ImportTracker Imports = new ImportTracker();
    /// <summary>
    /// Carries the name of the last closed if, else-if or else block into the next classification;
    /// other closings and most non-field lines clear it.
    /// </summary>
    public string LastTypeName = "";
    /// <summary>
    /// Lines held until the current method closes, then written after its closing brace and
    /// cleared.
    /// </summary>
    public List<string> DeferredLines = new List<string>();
    public Dictionary<string, int> TempRefCounts = new Dictionary<string, int>();
    public List<string> MethodDeclarations = new List<string>();
    /// <summary>
    /// One entry per open switch, pushed with the switch header and popped with its closing brace.
    /// </summary>
    public Stack<SwitchInfo> Switches = new Stack<SwitchInfo>();
    /// <summary>
    /// Text of the last template header, cleared by the next type, method or field declaration.
    /// </summary>
    public string TemplateText = "";

    /// <summary>
    /// MemberwiseClone copies every field shallowly; the listed collections are then replaced by
    /// copies, with Blocks and Switches copying each element through its own Clone and ArraySizes
    /// copying each size list. Fields not listed, such as Imports and ReturnConversion, keep the
    /// values MemberwiseClone copied.
    /// </summary>
    public _g3854.ConversionState Clone
    {
      get
      {
        _g3854.ConversionState copy = (_g3854.ConversionState) this.MemberwiseClone();
        copy.AccessStack = CollectionCopier.Copy<string>(this.AccessStack, null);
        copy.ArraySizes = CollectionCopier.Copy<string, List<int>>(this.ArraySizes, c => CollectionCopier.Copy<int>(c, null));
        copy.Blocks = CollectionCopier.Copy<Block>(this.Blocks, c => c.Clone);
        copy.RefArguments = CollectionCopier.Copy<string>(this.RefArguments, null);
        copy.EnumConverter = this.EnumConverter.Clone;
        copy.TypeHintParameters = CollectionCopier.Copy<string>(this.TypeHintParameters, null);
        copy.TemplateParameters = CollectionCopier.Copy<string>(this.TemplateParameters, null);
        copy.DeferredLines = CollectionCopier.Copy<string>(this.DeferredLines, null);
        copy.TempRefCounts = CollectionCopier.Copy<string, int>(this.TempRefCounts, null);
        copy.MethodDeclarations = CollectionCopier.Copy<string>(this.MethodDeclarations, null);
        copy.Switches = CollectionCopier.Copy<SwitchInfo>(this.Switches, s => s.Clone);
        return copy;
      }
    }
  }
}
