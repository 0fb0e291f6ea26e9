using System;
using System.Collections.Generic;
using System.Text;

internal static class _g3854
{
  private static readonly Stack<_g3854._g3855> StateStack = new Stack<_g3854._g3855>();

  private enum LineOutcome
  {
    Emit,
    Skip,
    Abort
  }

  /// <summary>
  /// Converts a fragment of source on its own, as a nested conversion. A non-null state is copied
  /// and becomes the starting state of that conversion, and the main method flags it produces are
  /// thrown away.
  /// </summary>
  public static string _g3885(string source, bool inBlock = true, _g3854._g3855 state = null, bool updateIndent = false)
  {
    try
    {
      // The state is snapshotted through _g158 before it is pushed, so a nested conversion works
      // on a copy and cannot disturb the caller's block stack, scope names or switch stack.
      StateStack.Push(state == null ? null : state._g158);
      bool hasMainMethod;
      bool mainHasParameters;
      return _g3854.Copyright_LorriVik_g3886(source, true, updateIndent, inBlock, false, "", null, null, out hasMainMethod, out mainHasParameters);
    }
    finally
    {
      // This pop pairs with the push above and sits in finally, so StateStack stays balanced even
      // when the nested conversion throws.
      StateStack.Pop();
    }
  }

  /// <summary>
  /// Main pass. Each source line becomes one output line or none, while a shared block stack tracks
  /// which construct each closing brace ends. Nested calls reuse the state that _g3885 pushed. Only
  /// a top-level call resets the global tables, flushes the pending lines, appends the trailing
  /// output and prepends the header.
  /// </summary>
  public static string Copyright_LorriVik_g3886(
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
    hasMainMethod = false;
    mainHasParameters = false;
    bool foundMain = false;
    bool foundMainParameters = false;
    int tickCount = Environment.TickCount;
    Stack<string> scopeStack = new Stack<string>();
    StringBuilder output = new StringBuilder();
    StringBuilder target = output;
    int lineOffset = 0;
    _g3854._g3855 state;
    // A nested call takes the snapshot that _g3885 pushed. A null entry, or a top-level call,
    // starts from fresh state whose in-block flag comes from the caller.
    if (isNested && StateStack.Count > 0 && StateStack.Peek() != null)
      state = StateStack.Peek();
    else
      state = new _g3854._g3855() { _g3883 = inBlock };
    Stack<_g3854._g3855> savedStates = new Stack<_g3854._g3855>();
    Stack<_g3903> savedScopes = new Stack<_g3903>();
    List<string> pendingLines = new List<string>();
    StringBuilder header = new StringBuilder();
    List<string> lines = new List<string>(Copyright_LorriVik_g2791._g2817(source));
    // The global resets and whole-file pre-scans below run only for a top-level call. Running them
    // from a nested call would wipe the tables of the file that is still being converted.
    if (!isNested)
    {
      _g3903._g3904._g2608();
      _g520._g589(lines);
      Copyright_LorriVik_g331._g333();
      Copyright_LorriVik_g331._g338();
      _g917.Copyright_LorriVik_g906();
      _g520._g578(lines);
    }
    bool timing = Copyright_LorriVik_g1301._g1317;
    int index = -1;
    // The bound is read again on every pass because handlers insert lines into the list, and those
    // lines must still be visited in this loop.
    while (index < lines.Count - 1)
    {
      // When the cancel flag is set, the out flags still receive what was found so far, and the
      // partial text is dropped.
      if (App._g73)
      {
        hasMainMethod = foundMain;
        mainHasParameters = foundMainParameters;
        return "";
      }
      if (!isNested)
        Copyright_LorriVik_g2381.Copyright_LorriVik_g2396();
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
        int statementIndex = index;
        string line = lines[index].TrimEnd('\r');
        // "ignore" is the marker that handlers write over lines they have already consumed or want
        // dropped. Such lines produce no output.
        if (line == "ignore")
          continue;
        if (!isNested)
          App._g18(line);
        if (timing)
          Copyright_LorriVik_g1301._g1319(line, "MainPass", fileName, isNested);
        if (!isNested | updateIndent)
          Copyright_LorriVik_g2791.Copyright_LorriVik_g2816 = Copyright_LorriVik_g2791._g2813(line);
        if (!isNested)
          App.Copyright_LorriVik_g16(line);
        bool skipLine;
        Copyright_LorriVik_g606._g700(line, scopeStack, out skipLine);
        if (skipLine)
          continue;
        // The indent is rebuilt from the converter's own state, not kept from the source.
        // Preprocessor lines and lines that _g2391 accepts keep their own leading whitespace.
        if (!isNested && line.Trim().Length > 0 && !Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, '#', true) && !Copyright_LorriVik_g2381.Copyright_LorriVik_g2391(line.TrimStart()))
          line = _g1099._g1108(line, state) + line.TrimStart();

        // The local function converts one statement. Emit lets the shared tail below append the
        // line. Skip drops the line. Abort ends the whole conversion with an empty result.
        LineOutcome ConvertStatement()
        {
          bool ignored;
          bool passThrough;
          Copyright_LorriVik_g606._g699(line, state._g3883, false, state.Copyright_LorriVik_g3881, index, pendingLines, out ignored, out passThrough);
          if (ignored)
            return LineOutcome.Skip;
          if (passThrough)
            return LineOutcome.Emit;
          Copyright_LorriVik_g331._g334();
          _g127.Copyright_LorriVik_g136(ref line, out comment);
          // A comment that starts with "Dorbevo type hint: " carries an annotation rather than
          // text. The rest of the comment is kept in typeHint and attached to the declaration
          // after conversion.
          if (comment.Length > 0 && Options._g1137.Copyright_LorriVik_g1146 && _g2769._g2775(comment, "Dorbevo type hint: "))
          {
            typeHint = comment.Substring("Dorbevo type hint: ".Length);
            comment = "";
          }
          bool emitAsIs;
          bool continueConversion;
          if (Copyright_LorriVik_g606._g647(ref line, pendingLines, header, comment, out emitAsIs, out continueConversion, ref lineOffset, ref state._g3878, null))
          {
            state._g3870 = null;
            if (emitAsIs)
              return LineOutcome.Emit;
            if (!continueConversion)
            {
              // When "using std;" is dropped, a blank line right after it is dropped as well, so
              // no stray empty line is left behind.
              if (line == "using std;" && index + 1 < lines.Count && lines[index + 1].Trim().Length == 0)
                lines[index + 1] = "ignore";
              return LineOutcome.Skip;
            }
          }
          _g917._g932(ref line);
          _g173._g183(ref line, lines, index);
          _g173._g182(ref line);
          _g970._g978(ref line, false);
          _g732._g734(ref line);
          bool keepConverting;
          if (macroProcessor != null && macroProcessor._g2678(ref line, pendingLines, savedStates.Count > 0, out keepConverting) && !keepConverting)
            return LineOutcome.Skip;
          // Preprocessor lines are written out as comments and queued in pendingLines. The queue
          // is flushed before the next real output, so the directive comment comes out ahead of
          // it.
          if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, '#', true))
          {
            if (!isNested)
              App.Copyright_LorriVik_g16(line);
            bool handledDirective;
            ConvertPreprocessorLine(ref line, ref state, lines, index, savedStates, savedScopes, pendingLines, definitions, ref comment, out handledDirective);
            if (handledDirective)
            {
              if (pendingLines.Count > 0 && Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, "///#pragma endregion", true, true, true))
                Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
              return LineOutcome.Skip;
            }
          }
          if (_g738._g794(line))
          {
            Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496._g2963);
            line = _g127._g138(line);
            return LineOutcome.Emit;
          }
          if (_g738.Copyright_LorriVik_g756(line))
          {
            // The template header itself is not emitted. Its type parameters are kept in state for
            // the declaration that follows. An explicit specialisation, "template<>", records
            // nothing.
            if (!_g2769._g2775(_g2769._g2770(line), "template<>"))
            {
              _g738._g835(line, out state._g3878, out state._g3870, out state.Copyright_LorriVik_g3866);
              if (Options._g1137.Copyright_LorriVik_g1146 && state._g3870 != null)
              {
                foreach (string typeParameter in state._g3870)
                  state._g3867.Add(typeParameter);
              }
              if (pendingLines.Count > 0)
                Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
              Copyright_LorriVik_g2381._g2397(target);
            }
            return LineOutcome.Skip;
          }
          if (_g738._g777(line))
          {
            bool consumedLine;
            Copyright_LorriVik_g606._g697(ref line, lines, index, state._g3864, out consumedLine);
            if (!consumedLine)
              return LineOutcome.Emit;
            return LineOutcome.Skip;
          }
          if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, '[', true))
          {
            if (!isNested)
              App.Copyright_LorriVik_g16(line);
            _g3805._g3819(ref line, out attribute);
            // When only ";" is left after the attribute is removed, the attribute was the whole
            // statement, so the attribute text itself is emitted.
            if (line.Trim() == ";")
            {
              line = attribute;
              attribute = "";
              Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496._g287);
              return LineOutcome.Emit;
            }
            if (line.Trim().Length == 0)
            {
              Copyright_LorriVik_g606.Copyright_LorriVik_g696(ref line, ref attribute, lines, index);
              return LineOutcome.Emit;
            }
            hasAttribute = true;
          }
          else if (!isNested)
            App.Copyright_LorriVik_g16(line);
          if (!state._g3883)
            _g1188.Copyright_LorriVik_g1211(ref line, out statementFlag);
          if (_g738._g830(line))
            return LineOutcome.Skip;
          // The in-block flag is read before the brace handler runs, because a closing brace can
          // clear it. The statement flag has to be recomputed once the line leaves a block.
          bool wasInBlock = state._g3883;
          bool recognized;
          bool handledBrace;
          ConvertBraceLine(ref line, state, out recognized, out handledBrace, isNested, ref target, output, lines, index, ref comment, statementFlag, pendingLines, ref lineOffset);
          if (handledBrace)
            return LineOutcome.Skip;
          if (recognized)
          {
            if (wasInBlock && !state._g3883)
              _g1188.Copyright_LorriVik_g1211(ref line, out statementFlag);
          }
          else if (line.Trim() == ";")
          {
            if (state._g3883)
              line = Copyright_LorriVik_g2791._g2813(line) + "pass";
            else
              line = "";
          }
          else
          {
            string accessName;
            // An access label such as "public:" only changes the current access level. It replaces
            // the top of the access stack and produces no output.
            if (_g738._g812(line, out accessName))
            {
              state._g3859 = accessName;
              if (state.Copyright_LorriVik_g3856.Count > 0)
                state.Copyright_LorriVik_g3856.Pop();
              state.Copyright_LorriVik_g3856.Push(state._g3859);
              return LineOutcome.Skip;
            }
            // Inside an enum body every line goes to the enum handler instead of the statement
            // pipeline.
            if (state.Copyright_LorriVik_g3881)
            {
              if (pendingLines.Count > 0)
                Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
              bool handledEnumLine;
              state._g3865._g3830(line, state, lines, index, target, attribute, ref comment, out handledEnumLine);
              if (handledEnumLine)
                return LineOutcome.Skip;
            }
            else
            {
              _g3805.Copyright_LorriVik_g3821(ref line, lines, index, state, output);
              if (_g2769._g2775(line.TrimStart(), "//"))
                return LineOutcome.Emit;
              Copyright_LorriVik_g606._g710(ref line, state._g3883);
              bool hasBody = _g1224._g1229(line, lines, index);
              bool isFunctionPointer;
              // A line that has a body is never treated as a function pointer. The function
              // pointer test runs only for declarations without a body.
              if (hasBody)
                isFunctionPointer = false;
              else
                isFunctionPointer = _g738._g754(line);
              _g737 purpose;
              // Inside a method body only function pointers get a full classification. Every other
              // line is treated as a plain statement (Other).
              if (state._g3883 && !isFunctionPointer)
              {
                purpose = _g737.Other;
              }
              else
              {
                bool functionPointerInBlock = false;
                if (isFunctionPointer)
                {
                  purpose = _g737.FunctionPointer;
                  if (state._g3883)
                    functionPointerInBlock = true;
                }
                else
                  purpose = _g738._g748(line, hasBody, _g3903._g3904._g2590(), lines, index, state._g3869.Length > 0, attribute);
                // The pending field-declaration context survives only while field declarations
                // keep following each other. Any other kind of statement clears it.
                if (purpose != _g737.FieldDeclaration)
                  state._g3869 = "";
                switch (purpose)
                {
                  case _g737.APIDeclaration:
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.DllImportAPIDeclaration);
                    line = _g127._g138(line);
                    return LineOutcome.Emit;
                  case _g737.FunctionPointer:
                  case _g737.DeclspecProperty:
                  case _g737.AbstractMethodHeader:
                  case _g737.MethodHeader:
                  case _g737.MethodHeaderDeclaration:
                    if (Copyright_LorriVik_g606._g708(ref line, lines, index))
                      return LineOutcome.Emit;
                    if (state._g3870 != null)
                    {
                      _g3903._g3904._g2614(state._g3870);
                      state._g3870 = null;
                    }
                    List<string> insertedLines = new List<string>();
                    bool skipStatement;
                    bool emitStatement;
                    bool closeConditional;
                    ConvertMethodHeader(ref line, state, ref purpose, atFileScope, ref target, output, lines, ref index, ref statementIndex, hasBody, attribute, isFunctionPointer, ref comment, out skipStatement, out emitStatement, insertedLines, out closeConditional, functionPointerInBlock, pendingLines, ref lineOffset, ref foundMain, ref foundMainParameters, scopeStack);
                    // When the method header handler injected lines, they go directly after the
                    // current line and are processed on later passes. The header line itself is
                    // skipped.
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
                        // An "#endif" goes right after the end of the statement, so it closes the
                        // conditional that the injected lines opened.
                        int statementEndingIndex = _g1224._g1230(lines, index + 1);
                        if (statementEndingIndex > -1)
                          lines.Insert(statementEndingIndex + 1, "#endif");
                      }
                      return LineOutcome.Skip;
                    }
                    if (skipStatement)
                    {
                      Copyright_LorriVik_g2381._g2397(output);
                      return LineOutcome.Skip;
                    }
                    if (emitStatement)
                      return LineOutcome.Emit;
                    break;
                  case _g737.ClassHeader:
                  case _g737.StructureHeader:
                  case _g737.UnionHeader:
                    target = output;
                    Copyright_LorriVik_g331._g333();
                    ConvertTypeHeader(ref line, state, purpose, lines, index);
                    break;
                  case _g737.EnumHeader:
                    target = output;
                    state.Copyright_LorriVik_g3881 = true;
                    state._g3868._g267();
                    state._g3865._g3829(ref line, state);
                    break;
                  case _g737.AccessRedeclaration:
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.AccessDeclarations);
                    line = _g127._g138(line);
                    return LineOutcome.Emit;
                  case _g737.FieldDeclaration:
                    if (state._g3878.Length > 0)
                    {
                      state._g3878 = "";
                      Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.TemplateOnVariable);
                    }
                    // A field declared at file scope, outside any class or nested type, is
                    // redirected into the globals buffer. Inside a namespace the field receives
                    // one extra indent level to match the class that stands in for the namespace.
                    if (atFileScope && _g3903._g3904._g2582 == 0 && _g3903._g3904.Copyright_LorriVik_g2586 == 0)
                    {
                      _g897._g910(ref target);
                      if (state._g3864.Length > 0 && Copyright_LorriVik_g2791._g2813(line).Length == 0)
                        line = _g3700._g3712 + line;
                    }
                    if (Copyright_LorriVik_g2791._g2844(line, _g1239._g1255, 0, false, true) > -1)
                    {
                      Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.ExternVariableDeclarations);
                      line = _g127._g138(line);
                      return LineOutcome.Emit;
                    }
                    isFieldDeclaration = true;
                    bool usesTypeHint;
                    bool commentedOut;
                    _g3805.Copyright_LorriVik_g3806(ref line, lines, index, ref statementIndex, _g3903._g3904._g2590(), state._g3869, out declaredType, state._g3859, false, state, out string _, out usesTypeHint, out commentedOut, out typeHint);
                    if (usesTypeHint)
                    {
                      if (Options._g1137.Copyright_LorriVik_g1146)
                        state._g3868._g263();
                    }
                    else if (!_g897.Copyright_LorriVik_g911(target))
                    {
                      if (commentedOut)
                        return LineOutcome.Emit;
                      if (_g3903._g3904._g2582 > 0)
                        return LineOutcome.Skip;
                    }
                    state._g3869 = "";
                    break;
                  case _g737.NamespaceAlias:
                    target = output;
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.NoEquivalentToNamespaceAliases);
                    line = _g127._g138(line);
                    // A namespace alias is commented out. Every later use of "alias." in the rest
                    // of the file is then rewritten to the target, with "." turned into "::",
                    // because no alias exists any more to refer to.
                    int aliasIndex = line.IndexOf('=');
                    if (aliasIndex <= -1)
                      return LineOutcome.Emit;
                    string alias = _g2293._g2300(line, aliasIndex - 1);
                    string aliasTarget = line.Substring(aliasIndex + 1).TrimEnd(';').Trim();
                    for (int lineIndex = index + 1; lineIndex < lines.Count; ++lineIndex)
                    {
                      string sourceLine = lines[lineIndex].TrimEnd();
                      // Lines that are comments or empty are left alone. A trailing comment is
                      // split off first, so the replacement cannot touch it, and is joined back on
                      // afterwards.
                      if (sourceLine.Length != 0 && !_g2769._g2775(sourceLine.TrimStart(), _g127._g129))
                      {
                        string rightCommentPart;
                        _g127.Copyright_LorriVik_g136(ref sourceLine, out rightCommentPart);
                        int aliasPosition = -1;
                        // The search restarts one character after the last match, or after the
                        // target written in its place, so each occurrence is visited once. Only a
                        // match directly followed by '.' is replaced.
                        while ((aliasPosition = Copyright_LorriVik_g2791._g2845(sourceLine, alias, aliasPosition + 1, true)) > -1)
                        {
                          if (aliasPosition + alias.Length < sourceLine.Length && sourceLine[aliasPosition + alias.Length] == '.')
                          {
                            sourceLine = _g2769.Copyright_LorriVik_g2771(sourceLine, aliasPosition, alias.Length, aliasTarget.Replace(".", "::"));
                            aliasPosition += aliasTarget.Replace(".", "::").Length - 1;
                          }
                        }
                        if (rightCommentPart.Length > 0)
                          sourceLine = sourceLine + " " + _g127._g129 + rightCommentPart;
                        lines[lineIndex] = sourceLine;
                      }
                    }
                    return LineOutcome.Emit;
                  case _g737.NamespaceStatement:
                    target = output;
                    string namespaceName = _g738._g763(line);
                    // An anonymous namespace has no equivalent. The header is commented out and
                    // its braces are marked "ignore", so the members appear at the surrounding
                    // level.
                    if (namespaceName.Length == 0)
                    {
                      Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.AnonymousNamespace);
                      line = _g127._g138(line);
                      int bodyStart = _g2969._g3023(lines, index + 1, true);
                      if (bodyStart <= -1 || !Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(lines[bodyStart], 0, '{', true))
                        return LineOutcome.Emit;
                      int bodyEnd = _g1224._g1230(lines, bodyStart);
                      if (bodyEnd <= -1)
                        return LineOutcome.Emit;
                      lines[bodyStart] = "ignore";
                      lines[bodyEnd] = "ignore";
                      return LineOutcome.Emit;
                    }
                    if (IgnoreEmptyNamespace(lines, index))
                      return LineOutcome.Skip;
                    // A name such as "a::b" is expanded in place into nested "namespace a {
                    // namespace b { ... } }" blocks. The header line itself is skipped, and the
                    // expanded lines are converted on later passes.
                    if (_g2769._g2780(namespaceName, "::") > -1)
                    {
                      int nestedStart = _g2969._g3023(lines, index + 1, true);
                      if (nestedStart > -1 && Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(lines[nestedStart], 0, '{', true))
                      {
                        int nestedEnd = _g1224._g1230(lines, nestedStart);
                        if (nestedEnd > -1)
                        {
                          List<string> namespaceParts = new List<string>();
                          int separatorIndex;
                          string remaining = namespaceName;
                          // For example, "a::b::c" gives the parts a, b and c. The loop takes each
                          // part before a "::", and the last part is added after it.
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
                          // The original outer braces are removed last, highest index first, so
                          // removing one does not shift the index of the other. The inserted pairs
                          // take their place.
                          lines.RemoveAt(nestedEnd);
                          lines.RemoveAt(nestedStart);
                        }
                      }
                      return LineOutcome.Skip;
                    }
                    state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.NamespaceBlock));
                    state._g3864 = namespaceName;
                    _g3903._g3904._g2587(namespaceName);
                    // The namespace turns into a class of the same name, and namespace scope is
                    // pushed so that later lines are indented and qualified inside it.
                    line = Copyright_LorriVik_g2791._g2813(line) + "class " + namespaceName + ":";
                    comment = "this class replaces the original namespace '" + namespaceName + "'";
                    if (App.Copyright_LorriVik_g21)
                      _g119._g122(namespaceName);
                    if (_g189.Copyright_LorriVik_g201 != _g188.None)
                      _g189._g198(_g3903._g3904.Copyright_LorriVik_g2596.Replace("::", "."));
                    return LineOutcome.Emit;
                  // A line with a body that matches no known kind is still treated as a method, so
                  // its braces stay balanced on the block stack. The line is flagged and emitted
                  // unchanged.
                  default:
                    if (_g1224._g1229(line, lines, index))
                    {
                      state._g3883 = true;
                      _g3790 newBlockType = _g3790.MethodBlock;
                      state._g3858.Push(new Copyright_LorriVik_g3791(newBlockType));
                      Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.MethodFormatNotRecognized);
                      return LineOutcome.Emit;
                    }
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.StatementNotRecognized);
                    return LineOutcome.Emit;
                }
              }
              if (purpose == _g737.Other)
              {
                state._g3869 = "";
                if (Copyright_LorriVik_g606._g698(ref line, state._g3883, lines, index))
                  return LineOutcome.Emit;
                bool hasPointer;
                bool hasRValueReference;
                if (state._g3883 && _g2969._g3040(line, out hasPointer, out hasRValueReference))
                {
                  if (Copyright_LorriVik_g2791._g2844(line, _g1239._g1255, 0, false, true) > -1)
                  {
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.ExternVariableDeclarations);
                    line = _g127._g138(line);
                    return LineOutcome.Emit;
                  }
                  if (hasPointer)
                  {
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.DataMemberPointer);
                    line = _g127._g138(line);
                    return LineOutcome.Emit;
                  }
                  if (hasRValueReference)
                  {
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.RValueReference);
                    return LineOutcome.Emit;
                  }
                  _g3805._g3808(ref line, lines, index, ref statementIndex, true, state, out declaredType, out typeHint);
                  isDataMember = true;
                }
                else if (_g1188.Copyright_LorriVik_g1206(line))
                {
                  state._g3883 = true;
                  _g1188._g1220(lines, index);
                  bool lineRemainsAsIs;
                  // When the condition spans several lines, the handler may rewrite the list and
                  // keep the line. The index then steps back by one, so the next pass looks at the
                  // same position again.
                  _g738._g814(line, lines, index, _g2968.IfBlock, out lineRemainsAsIs);
                  if (lineRemainsAsIs)
                  {
                    --index;
                    return LineOutcome.Skip;
                  }
                  _g1099._g1124(ref line);
                  line = line + ":";
                  _g1099.Copyright_LorriVik_g1126(lines, index, false);
                  state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.IfBlock));
                }
                else if (_g1188._g1207(line))
                {
                  state._g3883 = true;
                  bool lineRemainsAsIs;
                  _g738._g814(line, lines, index, _g2968.ElseIfBlock, out lineRemainsAsIs);
                  if (lineRemainsAsIs)
                  {
                    --index;
                    return LineOutcome.Skip;
                  }
                  _g1099._g1124(ref line);
                  line = line + ":";
                  _g1099.Copyright_LorriVik_g1126(lines, index, false);
                  // The conversion to "elif" happens after the colon and the body handling, so the
                  // checks above still see "else if".
                  line = Copyright_LorriVik_g2791._g2838(line, "else if", "elif", false, false, true);
                  state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.ElseIfBlock));
                }
                else if (_g1188._g1209(line))
                {
                  state._g3883 = true;
                  _g1188._g1220(lines, index);
                  bool iteratesContainer;
                  string replacementLine;
                  bool isRangeLoop;
                  _g3805._g3817(ref line, lines, index, ref statementIndex, target, state, _g897.Copyright_LorriVik_g911(target), out declaredType, out iteratesContainer, out replacementLine, out isRangeLoop);
                  // A counted loop becomes a while loop. The increment is stored on the block so
                  // that "continue" and the end of the loop can emit it. With no increment, the
                  // body is handled the same way as a for loop.
                  if (isRangeLoop)
                  {
                    string loopIncrement;
                    _g1099._g1135(ref line, target, state._g3858.Count, out loopIncrement);
                    Copyright_LorriVik_g3791 whileBlock = new Copyright_LorriVik_g3791(_g3790.WhileBlock);
                    whileBlock.Copyright_LorriVik_g3796(loopIncrement);
                    if (loopIncrement.Length == 0)
                      _g1099.Copyright_LorriVik_g1126(lines, index, false);
                    state._g3858.Push(whileBlock);
                  }
                  else
                  {
                    if (iteratesContainer)
                      line = replacementLine;
                    _g1099.Copyright_LorriVik_g1126(lines, index, false);
                    state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.ForBlock));
                  }
                }
                else
                {
                  bool hasWhile;
                  if (_g1188._g1208(line, out hasWhile, out endsDoWhile))
                  {
                    state._g3883 = true;
                    if (hasWhile)
                    {
                      bool lineRemainsAsIs;
                      _g738._g814(line, lines, index, _g2968.WhileBlock, out lineRemainsAsIs);
                      if (lineRemainsAsIs)
                      {
                        --index;
                        return LineOutcome.Skip;
                      }
                      _g1099._g1124(ref line);
                      // "while (...);" has an empty body. A separate body line holding only the
                      // indent and ";" is inserted, so the loop still gets a body after the colon
                      // is added.
                      if (_g2769._g2774(line, ';'))
                      {
                        lines.Insert(index + 1, Copyright_LorriVik_g2791._g2813(line) + _g3700._g3712 + ";");
                        line = line.TrimEnd(';');
                      }
                      _g1188._g1220(lines, index);
                      line = line + ":";
                      _g1099.Copyright_LorriVik_g1126(lines, index, false);
                      state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.WhileBlock));
                    }
                    else if (endsDoWhile && state._g3858.Count > 0 && state._g3858.Peek()._g3793 == _g3790.DoWhileBlock)
                    {
                      isDoWhileEnd = true;
                      int conditionStart = line.IndexOf('(');
                      if (conditionStart > -1)
                      {
                        string condition = _g298._g304(line, conditionStart);
                        if (condition.Length > 0)
                        {
                          // A condition of "true" means the loop that "do" opened already runs
                          // forever. No flag assignment is needed, so the line is dropped.
                          if (condition == "true")
                          {
                            --state._g3879;
                            line = "ignore";
                            return LineOutcome.Emit;
                          }
                          // A nested do loop uses a numbered flag, loop_condition2 for example, so
                          // it does not overwrite the flag of the enclosing loop.
                          if (state._g3879 > 1)
                            line = Copyright_LorriVik_g2791._g2813(line) + "loop_condition" + state._g3879.ToString() + " = " + condition;
                          else
                            line = Copyright_LorriVik_g2791._g2813(line) + "loop_condition = " + condition;
                        }
                      }
                      --state._g3879;
                    }
                  }
                  else if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, _g1239._g1245, true, false, true))
                  {
                    // A catch-all handler of the form "(...)" turns into a bare "except:".
                    if (_g2769._g2770(line) == _g1239._g1245 + "(...)")
                    {
                      line = Copyright_LorriVik_g2791._g2813(line) + "except:";
                    }
                    else
                    {
                      int paramListStart = line.IndexOf('(');
                      if (paramListStart > -1)
                      {
                        int paramListEnd = _g298.Copyright_LorriVik_g306(line, paramListStart);
                        if (paramListEnd > -1)
                        {
                          string exceptionDeclaration = _g298._g304(line, paramListStart, paramListEnd).TrimEnd('&', '*', ' ');
                          if (_g2769._g2775(exceptionDeclaration, "const "))
                            exceptionDeclaration = exceptionDeclaration.Substring("const ".Length);
                          // "Type name" turns into "except Type as name". The variable is
                          // registered with its type so that later member lookups resolve. A
                          // declaration without a name keeps only the type.
                          if (exceptionDeclaration.IndexOf(' ') > -1)
                          {
                            string varName = _g2293._g2299(exceptionDeclaration, -1);
                            int lastSpace = exceptionDeclaration.LastIndexOf(' ');
                            string typeName;
                            string typeHintText;
                            _g2969._g3009(exceptionDeclaration.Substring(0, lastSpace).TrimEnd('&', '*', ' '), out typeName, out string _, out typeHintText);
                            _g4008._g3904._g4015(varName, typeName, state._g3858.Count, false, false, Copyright_LorriVik_g736.ClassicUserDefinedType, false, typeHintText, typeHintText, false, false);
                            line = Copyright_LorriVik_g2791._g2813(line) + "except " + typeName + " as " + varName + ":";
                            if (App.Copyright_LorriVik_g21)
                              _g119._g122(typeName);
                          }
                          else
                          {
                            line = Copyright_LorriVik_g2791._g2813(line) + "except " + exceptionDeclaration + ":";
                            if (App.Copyright_LorriVik_g21)
                              _g119._g122(exceptionDeclaration);
                          }
                        }
                      }
                    }
                    _g1099.Copyright_LorriVik_g1126(lines, index, false);
                    state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.CatchBlock));
                  }
                  else if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, "__except", true, true, true))
                  {
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.ExceptBlocks);
                    state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.ExceptBlock));
                    return LineOutcome.Emit;
                  }
                  else if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, _g1239.Copyright_LorriVik_g1286, true, false, true))
                  {
                    state._g3883 = true;
                    bool lineRemainsAsIs;
                    _g738._g814(line, lines, index, _g2968.SwitchBlock, out lineRemainsAsIs);
                    if (lineRemainsAsIs)
                    {
                      --index;
                      return LineOutcome.Skip;
                    }
                    Copyright_LorriVik_g3791 switchBlock = new Copyright_LorriVik_g3791(_g3790.SwitchBlock);
                    state._g3858.Push(switchBlock);
                    _g1084 switchInfo = new _g1084(line, lines, index);
                    state._g3877.Push(switchInfo);
                    // The switch statement itself is dropped unless the option is on and _g1084
                    // reports that the switch can be rewritten. Its case labels are handled in the
                    // case branch below.
                    if (!(Options._g1137._g1144 && switchInfo._g1089))
                      return LineOutcome.Skip;
                    _g1099._g1107(ref line);
                  }
                  else if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, _g1239._g1244, true, false, true))
                  {
                    state._g3883 = true;
                    if (_g2769._g2774(line, ':'))
                    {
                      bool handledCase;
                      _g1099._g1132(ref line, state._g3877, lines, index, out handledCase);
                      if (handledCase)
                        return LineOutcome.Skip;
                    }
                  }
                  else if (_g2769._g2770(line) == _g1239._g1249 + ":")
                  {
                    state._g3883 = true;
                    bool handledDefault;
                    _g1099._g1133(ref line, lines, ref index, target, state._g3877, out handledDefault);
                    if (!handledDefault)
                      return LineOutcome.Emit;
                    return LineOutcome.Skip;
                  }
                  else if (_g738._g804(line))
                  {
                    _g1188._g1204(ref line, lines, index);
                    return LineOutcome.Skip;
                  }
                  else if (Copyright_LorriVik_g2791._g2822(line, -1, ':', true) || Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, _g1239._g1262 + " ", true, true, true))
                  {
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.NoGotosOrLabels);
                    return LineOutcome.Emit;
                  }
                }
                _g1099._g1114(ref line);
                Copyright_LorriVik_g606.Copyright_LorriVik_g641(ref line, _g3903._g3904._g2580);
                Copyright_LorriVik_g606.Copyright_LorriVik_g641(ref line, _g3903._g3904._g2570);
                _g897._g913(ref line, declaredType);
                Copyright_LorriVik_g606._g655(ref line, false);
                Copyright_LorriVik_g606._g642(ref line);
                if (Copyright_LorriVik_g606.Copyright_LorriVik_g636(line, lines, index))
                  return LineOutcome.Skip;
                Copyright_LorriVik_g606._g630(ref line);
                Copyright_LorriVik_g606.Copyright_LorriVik_g631(ref line);
                bool consumed;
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
                Copyright_LorriVik_g4026.Copyright_LorriVik_g4031(ref line, state._g3868);
                Copyright_LorriVik_g4026._g4033(ref line);
                _g3805.Copyright_LorriVik_g3816(ref line);
                _g1099._g1118(ref line);
                _g3805._g3815(ref line);
                _g3805._g3814(ref line);
                _g738.Copyright_LorriVik_g796(line);
                Copyright_LorriVik_g606._g632(ref line);
                _g845.Copyright_LorriVik_g856(ref line, isDataMember);
                Copyright_LorriVik_g606._g620(ref line);
                // The setting of _g3873 comes from the method header handler. The line goes to
                // _g629, which can ask for it to be emitted at once.
                if (state._g3873)
                {
                  bool emitNow;
                  Copyright_LorriVik_g606._g629(ref line, target, ref state._g3874, out emitNow);
                  if (emitNow)
                    return LineOutcome.Emit;
                }
              }
              if (!_g738._g770(purpose))
                _g520._g600(ref line, isFieldDeclaration);
              if (purpose == _g737.Other || purpose == _g737.MethodHeader || purpose == _g737.FieldDeclaration)
                _g510._g518(ref line, purpose == _g737.MethodHeader, state._g3864, "");
              if (purpose == _g737.Other && Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, _g1239._g1280, true, false, true) && state._g3872 != null)
              {
                int keywordIndex = _g2769._g2780(line, _g1239._g1280);
                if (keywordIndex > -1)
                {
                  string returnExpression = line.Substring(keywordIndex + _g1239._g1280.Length).TrimStart().TrimEnd(';', ' ');
                  if (state._g3872._g3900(ref returnExpression, false))
                    line = Copyright_LorriVik_g2791._g2813(line) + _g1239._g1280 + " " + returnExpression + ";";
                }
              }
              Copyright_LorriVik_g606._g640(ref line);
              _g1053._g1055(ref line, state._g3857);
              _g1053.Copyright_LorriVik_g1056(ref line, _g1239._g1287);
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                _g1099._g1113(ref line);
                _g1053._g1060(ref line);
                if (App.Copyright_LorriVik_g21)
                {
                  _g119._g125(line);
                  if (purpose == _g737.Other)
                    _g119.Copyright_LorriVik_g126(line);
                }
                Copyright_LorriVik_g606._g638(ref line, _g3903._g3904._g2610, state._g3860, "", isDataMember | isFieldDeclaration);
                Copyright_LorriVik_g606._g639(ref line, state._g3860);
              }
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                // The member replacements run twice. The early pass comes before the global and
                // static rewrites, the late pass after them, and either pass can reduce the line
                // to "ignore", which then drops it.
                if (_g4008._g3904._g1159)
                {
                  bool removedEarly;
                  ApplyLateMemberReplacements(ref line, purpose, isDataMember, lines, ref statementIndex, target, out removedEarly, true, state);
                  if (removedEarly)
                    return LineOutcome.Skip;
                  if (purpose == _g737.Other)
                    ApplyMemberReplacements(ref line, purpose, isDataMember, target, lines, index, ref statementIndex, true, state);
                }
              }
              Copyright_LorriVik_g606._g643(ref line);
              // Inside a class, every use of each global variable after the marker in
              // _g1239._g1287 is rewritten by _g2439 with "get" and "set". The loop checks the
              // cancel flag on every match.
              if (_g3903._g3904._g2582 > 0)
              {
                List<_g1038> globals = _g3903._g3904._g3912;
                if (globals != null)
                {
                  foreach (_g1038 globalVariable in globals)
                  {
                    int propertyIndex = -1;
                    while ((propertyIndex = Copyright_LorriVik_g2791._g2845(line, _g1239._g1287, propertyIndex + 1, true)) > -1)
                    {
                      if (App._g73)
                        return LineOutcome.Abort;
                      _g2435._g2439(ref line, propertyIndex + _g1239._g1287.Length, globalVariable._g477, "get", "set");
                    }
                  }
                }
              }
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                _g1184._g1185(ref line, state.Copyright_LorriVik_g3861, state.Copyright_LorriVik_g3876);
                _g1099.Copyright_LorriVik_g1111(ref line, isFieldDeclaration | isDataMember);
                bool removedLate;
                ApplyLateMemberReplacements(ref line, purpose, isDataMember, lines, ref statementIndex, target, out removedLate, false, state);
                if (removedLate)
                  return LineOutcome.Skip;
                if (purpose == _g737.Other)
                  _g3805._g3822(ref line, state._g3862);
                Copyright_LorriVik_g606._g648(ref line);
                Copyright_LorriVik_g606._g617(ref line);
                if (purpose == _g737.Other)
                  ApplyMemberReplacements(ref line, purpose, isDataMember, target, lines, index, ref statementIndex, false, state);
                Copyright_LorriVik_g606._g654(ref line);
                _g845._g873(ref line);
                _g1099._g1125(ref line);
                _g1099._g1110(ref line);
              }
              if (purpose == _g737.Other)
                _g1099._g1129(ref line, lines, index, target, endsDoWhile, out followingStatement, state, _g897.Copyright_LorriVik_g911(target) ? _g3700._g3712 : "");
              Copyright_LorriVik_g606._g645(ref line, state._g3880);
              _g845._g872(ref line);
              if (purpose == _g737.Other)
              {
                Copyright_LorriVik_g606._g663(ref line);
                if (Copyright_LorriVik_g4026._g4052(ref line, target))
                  return LineOutcome.Skip;
                Copyright_LorriVik_g4026._g4035(ref line);
                if (Copyright_LorriVik_g606.Copyright_LorriVik_g711(ref line))
                  return LineOutcome.Emit;
              }
              Copyright_LorriVik_g606._g633(ref line);
              if (purpose == _g737.Other || purpose == _g737.FieldDeclaration)
              {
                _g3805._g3809(ref line);
                _g1099._g1109(ref line);
              }
              if (purpose == _g737.Other)
              {
                _g1099._g1119(ref line);
                if (Copyright_LorriVik_g2791._g2845(line, "math.", 0, true) > -1)
                  state._g3868._g270();
              }
            }
            _g189._g247(ref line);
          }
          return LineOutcome.Emit;
        }

        // A line that is already "pass" is not sent through the pipeline again. Such lines are the
        // ones inserted as bodies of abstract methods.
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
        // The type hint text goes right before "=" in an assignment. Without an "=", it is added
        // at the end of the line.
        if (typeHint.Length > 0)
        {
          int assignIndex = line.IndexOf('=');
          if (assignIndex > -1)
            line = line.Substring(0, assignIndex).TrimEnd() + typeHint + " = " + line.Substring(assignIndex + 1).TrimStart();
          else
            line += typeHint;
        }
        if (pendingLines.Count > 0)
          Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
        if (hasAttribute && attribute.Length > 0)
          Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496._g287);
        if (!isNested)
          Copyright_LorriVik_g2381._g2397(target);
        // Lines sent to the globals buffer get one extra indent level, except while a class scope
        // is open.
        if (_g897.Copyright_LorriVik_g911(target) && line.Length > 0 && _g3903._g3904.Copyright_LorriVik_g2596.Length == 0)
          target.Append((target.Length > 0 ? "\r\n" : "") + _g3700._g3712 + line.TrimEnd(';'));
        else
          target.Append((target.Length > 0 ? "\r\n" : "") + line.TrimEnd(';'));
        if (comment.Length > 0)
          target.Append(" " + _g127._g129 + comment);
        // The statement found after a do-while condition is converted on its own through a nested
        // call and placed on the next line at the same indent.
        if (endsDoWhile && followingStatement.Length > 0)
        {
          string translatedStatementText = Copyright_LorriVik_g2791._g2813(line) + _g3854._g3885(followingStatement, true, null, false).TrimStart();
          target.Append("\r\n" + translatedStatementText);
        }
        // The end of a do-while closes its block here, because no separate closing brace arrives
        // for it.
        if (isDoWhileEnd && state._g3858.Count > 0)
        {
          _g3799._g3804(state, lines, index, false, out bool _, out bool _, out bool _, out bool _, out bool _);
          _g4008._g3904._g1212(state._g3858.Count + 1);
        }
      }
      catch (Exception ex)
      {
        Copyright_LorriVik_g2381._g2413(target, isNested, ex);
      }
    }
    hasMainMethod = foundMain;
    mainHasParameters = foundMainParameters;
    if (!isNested)
    {
      if (pendingLines.Count > 0)
        Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
      _g1099.Copyright_LorriVik_g1106(state, output);
      state._g3868._g275(output);
    }
    if (timing)
      Copyright_LorriVik_g1301._g1318(fileName, Environment.TickCount - tickCount, "MP");
    // A nested call returns its raw text. Only the top-level call adds the header.
    if (isNested)
      return output.ToString();
    if (header.Length > 0)
    {
      header.Append("\r\n\r\n");
      if (output.Length > 0)
        return header.ToString() + output.ToString().TrimStart('\r', '\n');
      // When the header has no body after it, the header alone is returned only when the _g21 flag
      // is set. Otherwise the result is empty.
      if (App.Copyright_LorriVik_g21)
        return header.ToString();
      return "";
    }
    else
      return output.ToString();
  }

  /// <summary>
  /// Clears all per-method state when a method or type ends, so that flags such as static, return
  /// handling and the in-block flag do not leak into the next member.
  /// </summary>
  private static void ResetMethodState(_g3854._g3855 state)
  {
    _g3903._g3904._g2609();
    state._g3875.Clear();
    state._g3883 = false;
    state._g3882 = false;
    state.Copyright_LorriVik_g3861 = "";
    state._g3880 = false;
    state._g3863 = false;
    state._g3860 = false;
    state._g3873 = false;
    state._g3874 = false;
    state._g3872 = null;
    state.Copyright_LorriVik_g3876.Clear();
    state._g3862.Clear();
    Copyright_LorriVik_g331._g338();
  }

  /// <summary>
  /// Runs the member-access rewrites for the current class. When a class is in scope, the rewrite
  /// in _g3930 runs again for each superclass name so that inherited members resolve.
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
    _g3854._g3855 state)
  {
    _g4008._g3904.Copyright_LorriVik_g3931(ref line, _g3903._g3904._g2590(), target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    _g4008._g3904._g4013(ref line, _g3903._g3904._g2590(), _g3903._g3904._g2610, target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    _g4008._g3904._g4014(ref line, _g3903._g3904._g2590(), target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    _g4008._g3904._g3930(ref line, _g3903._g3904._g2590(), false, target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    if (!(_g3903._g3904._g2590().Length > 0))
      return;
    HashSet<string> superclassNames = _g4008._g3904._g2962;
    if (superclassNames == null)
      return;
    foreach (string className in superclassNames)
      _g4008._g3904._g3930(ref line, className, true, target, lines, ref statementIndex, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
  }

  /// <summary>
  /// Late pass of the member rewrites, in the same order as ApplyMemberReplacements. removed is
  /// true when a rewrite reduced the line to "ignore".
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
    _g3854._g3855 state)
  {
    _g4008._g3904._g3962(ref line, _g3903._g3904._g2590(), lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    _g4008._g3904._g4023(ref line, _g3903._g3904._g2590(), lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    if (purpose == _g737.Other)
      _g4008._g3904._g3963(ref line, lines, ref statementIndex, target, isDataMember, firstPass, state);
    _g4008._g3904.Copyright_LorriVik_g3961(ref line, _g3903._g3904._g2590(), false, lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
    if (_g3903._g3904._g2590().Length > 0)
    {
      HashSet<string> superclassNames = _g4008._g3904._g2962;
      if (superclassNames != null)
      {
        foreach (string className in superclassNames)
          _g4008._g3904.Copyright_LorriVik_g3961(ref line, className, true, lines, ref statementIndex, target, isDataMember || purpose == _g737.FieldDeclaration, firstPass, state);
      }
    }
    removed = line == "ignore";
  }

  /// <summary>
  /// Final pass over the output of the main pass. It maps literals and keywords to the target
  /// language (true, false, this, null, base, throw), turns arrow lambdas into lambda expressions
  /// and applies the option-driven post-processing.
  /// </summary>
  public static string _g3890(string source, string fileName, bool ignoreLineLimit = false)
  {
    int tickCount = Environment.TickCount;
    StringBuilder output = new StringBuilder();
    List<string> lines = new List<string>(Copyright_LorriVik_g2791._g2817(source));
    int convertedCount = 0;
    int currentIndex = -1;
    bool timing = Copyright_LorriVik_g1301._g1317;
    int index = -1;
    while (index < lines.Count - 1)
    {
      if (App._g73)
        return "";
      // The guard is always true at this point, because the loop condition was just checked. The
      // index advances once per pass.
      if (index < lines.Count - 1)
      {
        ++index;
        currentIndex = index;
      }
      string line = lines[index].TrimEnd('\r');
      if (!(line == "ignore"))
      {
        if (timing)
          Copyright_LorriVik_g1301._g1319(line, "FinalPass", fileName, false);
        Copyright_LorriVik_g2381.Copyright_LorriVik_g2396();
        string comment = "";
        try
        {
          bool isComment = false;
          bool methodNotFound = false;
          if (line.Trim().Length != 0)
          {
            if (line.Trim().Length > 1)
            {
              if (!App.Copyright_LorriVik_g21)
              {
                // When _g891 consumes a line, it can move currentIndex forward, which changes
                // where the next read happens.
                if (Copyright_LorriVik_g876.Copyright_LorriVik_g891(ref line, lines, ref currentIndex, out methodNotFound))
                  continue;
                else if (methodNotFound)
                {
                  Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.MethodImplementationNotFound);
                  Copyright_LorriVik_g2381._g2397(output);
                  line = Copyright_LorriVik_g2791.Copyright_LorriVik_g2871(line);
                }
              }
              if (!methodNotFound)
              {
                if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, _g127._g129, true, true, true))
                {
                  isComment = true;
                  Copyright_LorriVik_g2616.Copyright_LorriVik_g2621(ref line, ref comment);
                  line = Copyright_LorriVik_g2791._g2838(line, "//", "#", false, false, true);
                  line = Options._g1137._g1142(line);
                }
                else
                {
                  if (!ignoreLineLimit && App._g19)
                  {
                    // When the line limit is enabled, the pass stops once _g68 reports that the
                    // count of converted non-comment lines has reached the limit.
                    if (App._g68(++convertedCount, output))
                      break;
                  }
                  App.Copyright_LorriVik_g16(line);
                  _g127.Copyright_LorriVik_g136(ref line, out comment);
                  if (Copyright_LorriVik_g2791._g2845(line, "sizeof", 0, true) > -1)
                    Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.NoEquivalentToSizeOf);
                  line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1295 + " ", "", false, true);
                  if (Copyright_LorriVik_g2791._g2845(line, _g1239._g1273, 0, true) > -1)
                    line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1273 + " ", "", false, true);
                  _g2305._g2339(ref line);
                  _g189._g199(ref line);
                  Copyright_LorriVik_g606._g643(ref line);
                  if (_g2769._g2775(line.TrimStart(), "throw "))
                  {
                    line = Copyright_LorriVik_g2791._g2839(line, "throw", "raise", true, true);
                    if (App.Copyright_LorriVik_g21)
                    {
                      int raisedStart = _g2769._g2780(line, "raise") + "raise".Length;
                      string raisedType = _g2293._g2303(line, raisedStart);
                      if (raisedType.Length > 0)
                        _g119._g122(raisedType);
                    }
                  }
                  line = Copyright_LorriVik_g2791._g2839(line, "true", "True", true, true);
                  line = Copyright_LorriVik_g2791._g2839(line, "false", "False", true, true);
                  line = Copyright_LorriVik_g2791._g2839(line, "this", "self", true, true);
                  line = Copyright_LorriVik_g2791._g2839(line, "null", "None", true, true);
                  // Comparisons with None become "is None" and "is not None". The forms without a
                  // leading space get one added, so for example "x== None" becomes "x is None".
                  line = Copyright_LorriVik_g2791._g2839(line, " == None", " is None", true, true);
                  line = Copyright_LorriVik_g2791._g2839(line, "== None", " is None", true, true);
                  line = Copyright_LorriVik_g2791._g2839(line, " != None", " is not None", true, true);
                  line = Copyright_LorriVik_g2791._g2839(line, "!= None", " is not None", true, true);
                  line = Copyright_LorriVik_g2791._g2839(line, "base(", "super().__init__(", true, true);
                  int baseIndex = -1;
                  while ((baseIndex = Copyright_LorriVik_g2791._g2845(line, _g1239._g1242, baseIndex + 1, true)) > -1)
                  {
                    // When a base reference is followed by a member call, it becomes super(). When
                    // it is followed by a member that is not called, it becomes self.
                    if (baseIndex + _g1239._g1242.Length < line.Length && line[baseIndex + _g1239._g1242.Length] == '.')
                    {
                      int memberStart = baseIndex + _g1239._g1242.Length + 1;
                      string memberName = _g2293._g2303(line.Substring(memberStart), 0);
                      if (Copyright_LorriVik_g2791._g2860(line, memberStart + memberName.Length) == '(')
                        line = _g2769.Copyright_LorriVik_g2771(line, baseIndex, _g1239._g1242.Length, "super()");
                      else
                        line = _g2769.Copyright_LorriVik_g2771(line, baseIndex, _g1239._g1242.Length, "self");
                    }
                  }
                  Copyright_LorriVik_g2456._g2489(ref line);
                  _g2969._g2999(ref line);
                  int arrowIndex = -1;
                  // The search starts one character after the previous arrow. An arrow directly
                  // after '<' is not a lambda, so it is left alone.
                  while ((arrowIndex = Copyright_LorriVik_g2791._g2844(line, "=>", arrowIndex + 1, false, true)) > -1)
                  {
                    if (App._g73)
                      break;
                    if (arrowIndex <= 0 || line[arrowIndex - 1] != '<')
                    {
                      // For a parenthesised parameter list, each parameter is reduced to its name
                      // plus any default value. For example, "(int a, int b = 2) =>" becomes
                      // "lambda a, b = 2 :".
                      if (Copyright_LorriVik_g2791._g2862(line, arrowIndex - 1) == ')')
                      {
                        int parenEnd = line.LastIndexOf(')', arrowIndex - 1);
                        int parenStart = _g298.Copyright_LorriVik_g311(line, parenEnd);
                        if (parenStart > -1)
                        {
                          string parameterList = _g298._g304(line, parenStart, parenEnd);
                          if (parameterList.Length > 0)
                          {
                            string lambdaParameters = "";
                            string[] parameters = Copyright_LorriVik_g2791.Copyright_LorriVik_g2841(parameterList, ',', false);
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
                        string varName = _g2293._g2300(line, arrowIndex - 1);
                        if (varName.Length > 0)
                        {
                          int varStart = _g2769._g2782(line, varName, arrowIndex - 1);
                          line = _g2769.Copyright_LorriVik_g2771(line, varStart, arrowIndex + "=>".Length - varStart, "lambda " + varName + " :");
                        }
                      }
                    }
                  }
                  // The "-:>" marker that the main pass writes for return hints becomes "->" only
                  // at this point. The marker keeps "->" from being read as something else in the
                  // passes before this one.
                  if (Options._g1137.Copyright_LorriVik_g1146)
                  {
                    int hintArrowIndex = _g2769._g2782(line, "-:>");
                    if (hintArrowIndex > -1)
                      line = _g2769.Copyright_LorriVik_g2771(line, hintArrowIndex, "-:>".Length, "->");
                  }
                  _g1099._g1123(ref line);
                  _g1099.Copyright_LorriVik_g1121(ref line);
                  _g173.Copyright_LorriVik_g176(ref line);
                  if (_g2969._g3013(line, lines, ref currentIndex, comment))
                    continue;
                  Copyright_LorriVik_g2381._g2398(output);
                }
              }
            }
            if (!methodNotFound)
            {
              line = Copyright_LorriVik_g2791.Copyright_LorriVik_g2871(line);
              if (!isComment)
                Options._g1137.Copyright_LorriVik_g1151(ref line);
            }
          }
          // The internal global-scope prefix is renamed to "Globals.". The length check skips
          // lines too short to contain it.
          if (line.IndexOf('.') > -1 && line.Length > "DorbevoGlobalScope".Length)
            line = Copyright_LorriVik_g2791._g2839(line, "DorbevoGlobalScope.", "Globals.", true, true);
          if (!isComment)
            Options._g365._g455(ref line, lines, index);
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
          Copyright_LorriVik_g2381._g2414(output);
        }
      }
    }
    if (timing)
      Copyright_LorriVik_g1301._g1318(fileName, Environment.TickCount - tickCount, "FP");
    string result = output.ToString();
    _g2783._g2787(ref result);
    // Unless the _g21 flag is set, the option header text goes in front of the final result.
    if (!App.Copyright_LorriVik_g21 && Options._g365._g374.Length > 0)
      return Options._g365._g374 + result;
    else
      return result;
  }

  /// <summary>
  /// Converts a method or function header into a "def" line. It handles main, prototypes,
  /// operators, constructors, static methods and the insertion of self. It can also inject lines
  /// into the list, move index back, and choose the output buffer through target.
  /// </summary>
  private static void ConvertMethodHeader(
    ref string line,
    _g3854._g3855 state,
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
    if (_g738._g789(line))
    {
      emitLine = true;
      line = _g127._g138(line);
      comment = "";
      return;
    }
    Copyright_LorriVik_g606.Copyright_LorriVik_g651(ref line, ref purpose, lines, index);
    bool isDefaultSignature = Copyright_LorriVik_g876._g890(purpose, line);
    if (isDefaultSignature && _g738._g803(line, lines, index))
    {
      skipLine = true;
      return;
    }
    string className = _g3903._g3904._g2590();
    string methodName = _g738.Copyright_LorriVik_g801(line);
    // main only counts at global scope, never as a member of a class. A parameter list other than
    // "()" means main takes parameters.
    bool isMain = methodName == "main" && className.Length == 0;
    if (isMain)
    {
      foundMain = true;
      state._g3882 = true;
      if (_g2769._g2780(line, "()") == -1)
        mainHasParameters = true;
    }
    // A free function at file scope goes into the globals buffer. Inside a namespace the header
    // and every non-empty line of its body receive one extra indent level, because the namespace
    // turns into a class.
    if (atFileScope && _g3903._g3904._g2582 == 0 && _g3903._g3904.Copyright_LorriVik_g2586 == 0 && !isDefaultSignature && !isFunctionPointer && !isMain)
    {
      _g897._g910(ref target);
      if (state._g3864.Length > 0 && Copyright_LorriVik_g2791._g2813(line).Length == 0)
      {
        line = _g3700._g3712 + line;
        int bodyStart = _g2969._g3023(lines, index + 1, true);
        if (bodyStart > -1 && Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(lines[bodyStart], 0, '{', true))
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
    Copyright_LorriVik_g606._g694(ref line, ref purpose, true, lines, ref index, target, ref statementIndex, hasBody, className, state._g3869, attribute, _g2293._g2299(state._g3864, -1), out handled, out isPrototype, out state.Copyright_LorriVik_g3861, out implementationMissing, out keepOutsideBlock, insertedLines, out closeConditional, scopeStack);
    bool isAbstract = false;
    bool isConstructor = false;
    bool markMethod = false;
    // The prototype, function pointer and type-parameter handling runs only for a header that
    // _g694 neither consumed nor marked as a prototype.
    if (!handled && !isPrototype)
    {
      if (isFunctionPointer)
        Copyright_LorriVik_g606._g689(ref line, lines, ref statementIndex, state._g3883, false, false, state._g3859);
      string typeParameterName;
      if (_g738._g754(line) && _g738._g809(line, out typeParameterName))
        _g3805._g3820(ref line, ref typeParameterName, state, lines, index, ref statementIndex, target, state._g3859);
      Copyright_LorriVik_g606._g695(ref line, purpose, true, lines, index, className, out isPrototype, out state.Copyright_LorriVik_g3861, out isAbstract, out isConstructor, implementationMissing, out bool _, out bool _, out markMethod);
    }
    if (markMethod)
      state._g3880 = true;
    // Injected lines are converted on later passes, so the header stays unchanged for now.
    if (insertedLines.Count > 0)
      return;
    if (handled)
    {
      skipLine = true;
      return;
    }
    bool isStatic = Copyright_LorriVik_g2791._g2844(line, _g1239._g1283, 0, false, true) > -1;
    if (!isFunctionPointer && !isAbstract && !keepOutsideBlock)
    {
      Copyright_LorriVik_g606._g712(lines, index);
      // When _g1186 reports that the method should be dropped, the in-block flag is cleared and
      // index moves back by one. The main loop then resumes at the same list position.
      if (_g1184.Copyright_LorriVik_g1186(lines, index, isStatic || (_g897.Copyright_LorriVik_g911(target) && !isDefaultSignature), state.Copyright_LorriVik_g3876, state.Copyright_LorriVik_g3861, state._g3859))
      {
        skipLine = true;
        state._g3883 = false;
        index = index - 1;
        return;
      }
    }
    // Function pointers and headers that stay outside a block do not open a method block.
    if (!isFunctionPointer && !keepOutsideBlock)
    {
      state._g3883 = true;
      state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.MethodBlock));
    }
    if (isPrototype)
    {
      if (implementationMissing)
      {
        if (App.Copyright_LorriVik_g21)
        {
          Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.MethodImplementationNotFound);
          line = _g127._g138(line);
        }
        else
          line = _g127._g138(line) + "Dorbevo Method Implementation Not Found" + _g3903._g3904._g2599 + "-" + state.Copyright_LorriVik_g3861;
        emitLine = true;
      }
      return;
    }
    state._g3860 = isStatic;
    int headerKind = _g738._g780(line);
    _g487 returnType;
    _g3805._g3812(ref line, state, lines, ref index, target, state.Copyright_LorriVik_g3861, out state._g3873, className, _g3903._g3904._g2610, isAbstract, isStatic, state._g3878, out state._g3863, isConstructor, false, purpose, state._g3859, functionPointerInBlock, out returnType, "");
    string qualifiedClassName;
    _g4007 access;
    // When the class lookup in _g2927 succeeds, the method name in the line is replaced by the
    // qualified class name returned with it, and the stored method name follows.
    if (!isConstructor && _g4008._g3904._g2927(out qualifiedClassName, out access))
    {
      if (access != default(_g4007))
        _g4008._g3904._g4025(state.Copyright_LorriVik_g3861, access);
      line = Copyright_LorriVik_g2791._g2839(line, state.Copyright_LorriVik_g3861, qualifiedClassName, false, true);
      state.Copyright_LorriVik_g3861 = qualifiedClassName;
    }
    if (returnType != null)
      state._g3872 = new Copyright_LorriVik_g3896(returnType._g279, returnType._g255, returnType._g280, state._g3863);
    else
      state._g3872 = null;
    state._g3878 = "";
    if (line == "ignore" || purpose == _g737.FunctionPointer)
    {
      skipLine = true;
      return;
    }
    if (state._g3862.Count > 0)
      _g3832.Copyright_LorriVik_g3841(Copyright_LorriVik_g3831.RefObject);
    if (implementationMissing)
    {
      if (App.Copyright_LorriVik_g21)
      {
        Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.MethodImplementationNotFound);
        line = _g127._g138(line);
      }
      else
        line = _g127._g138(line) + "Dorbevo Method Implementation Not Found" + _g3903._g3904._g2599 + "-" + state.Copyright_LorriVik_g3861;
      emitLine = true;
      return;
    }
    bool handledOperator = false;
    if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, _g1239._g1295, true, false, true))
    {
      if (isAbstract)
        line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1295 + " ", "", false, true);
    }
    if (isAbstract && _g2769._g2777(_g2769._g2770(line), "=0;"))
      Copyright_LorriVik_g606._g683(ref line);
    if (purpose == _g737.DeclspecProperty)
    {
      comment = "";
    }
    else if (_g738.Copyright_LorriVik_g761(line))
    {
      handledOperator = true;
      bool methodReturnsReference = _g2769._g2770(App._g15).Contains("&operator");
      _g3805._g3813(ref line, methodReturnsReference, lines, index, returnType);
    }
    if (!handledOperator)
    {
      bool isOperatorMethod = Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(state.Copyright_LorriVik_g3861, 0, _g1239.Copyright_LorriVik_g1271, false, false, true);
      if (isOperatorMethod)
      {
        // A copy assignment ("operator =") with no "&&" in the line becomes a named copy method. A
        // move assignment, which has "&&", is left as it is.
        if (state.Copyright_LorriVik_g3861 == _g1239.Copyright_LorriVik_g1271 + " =")
        {
          if (Copyright_LorriVik_g2791._g2844(line, "&&", 0, false, true) == -1)
          {
            Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.CopyFromMethodConvertedFromCopyAssignmentOperator);
            line = Copyright_LorriVik_g2791._g2838(line, _g1239.Copyright_LorriVik_g1271 + " =", _g738._g834, false, false, true);
            state.Copyright_LorriVik_g3861 = _g738._g834;
          }
        }
        else if (state.Copyright_LorriVik_g3861 == _g1239.Copyright_LorriVik_g1271 + " ()")
        {
          line = Copyright_LorriVik_g2791._g2839(line, _g1239.Copyright_LorriVik_g1271 + " ()", Copyright_LorriVik_g606.Copyright_LorriVik_g611, false, true);
        }
        else
        {
          // Operators that _g1070 cannot map are commented out. A non-abstract operator also has
          // its block popped and its body removed, because no def exists to hold it.
          if (_g1070._g1072(line) == _g1069.OpNotConverted)
          {
            Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.OperatorCannotBeConverted);
            line = Copyright_LorriVik_g2791._g2813(line) + _g127._g138(App._g15.TrimStart());
            if (!isAbstract)
            {
              state._g3883 = false;
              state._g3858.Pop();
              _g1224._g1227(lines, index);
            }
          }
          else
          {
            _g1070.Copyright_LorriVik_g1071(ref line);
            // Operator methods are instance methods, so "self" is added as the first parameter.
            // For example, "(other)" becomes "(self, other)" and "()" becomes "(self)".
            int operatorParenIndex = line.IndexOf('(');
            if (operatorParenIndex > -1)
            {
              if (Copyright_LorriVik_g2791._g2860(line, operatorParenIndex + 1) == ')')
                line = line.Insert(operatorParenIndex + 1, "self");
              else
                line = line.Insert(operatorParenIndex + 1, "self, ");
            }
            line = Copyright_LorriVik_g2791._g2813(line) + "def " + line.TrimStart();
            line = line + ":";
            _g1099.Copyright_LorriVik_g1126(lines, index, false);
          }
          emitLine = true;
          return;
        }
      }
      // When the method name has more than one overload, a warning is raised. The target language
      // keeps only one definition per name.
      if (!isConstructor && !isOperatorMethod && methodName.Length > 0 && _g4008._g3904._g2930(methodName) > 1)
        Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.MethodOverloads);
    }
    bool hasScopeModifier = Copyright_LorriVik_g2791._g2845(line, _g1239._g1295, 0, true) > -1;
    bool hasStorageModifier = Copyright_LorriVik_g2791._g2845(line, _g1239._g1273, 0, true) > -1;
    bool hasClassModifier = Copyright_LorriVik_g2791._g2845(line, _g1239._g1257, 0, true) > -1;
    if (hasScopeModifier)
    {
      if (hasClassModifier)
        line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1295 + " ", "", false, true);
      else if (hasStorageModifier)
        line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1295 + " ", "", false, true);
    }
    if (!isConstructor && _g3903._g3904._g2582 > 0)
      _g970._g985(ref line, ref state.Copyright_LorriVik_g3861, headerKind);
    if (state.Copyright_LorriVik_g3866.Length > 0)
      state.Copyright_LorriVik_g3866 = "";
    // Static methods get an "@staticmethod" line before the def. Inside the globals buffer the
    // decorator is written one indent level deeper.
    if (state._g3860)
    {
      if (!isConstructor)
      {
        if (pendingLines.Count > 0)
          Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
        if (_g897.Copyright_LorriVik_g911(target))
        {
          if (pendingLines.Count > 0)
            Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
          target.Append("\r\n" + _g3700._g3712 + "@staticmethod");
        }
        else
          target.Append("\r\n" + Copyright_LorriVik_g2791._g2813(line) + "@staticmethod");
      }
      line = Copyright_LorriVik_g2791._g2839(line, "static ", "", false, true);
    }
    else
    {
      if (isConstructor)
      {
        Copyright_LorriVik_g3941 classConstructors = _g4008._g3904._g2892;
        if (className.Length > 0)
        {
          if (classConstructors != null && classConstructors._g3947 > 1)
            Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.MultipleConstructors);
          line = Copyright_LorriVik_g2791._g2839(line, className, "__init__", false, true);
        }
        else
          line = Copyright_LorriVik_g2791._g2839(line, state.Copyright_LorriVik_g3861, "__init__", false, true);
        // When the class needs generated initialisation, a single constructor gets the code
        // inline. With several constructors, each calls the shared helper named by _g3717 instead.
        if (classConstructors != null && classConstructors._g3950)
        {
          int constructorBodyIndex = _g2969.Copyright_LorriVik_g3021(lines, index + 1);
          string indent = Copyright_LorriVik_g2791._g2813(line);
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
        if (_g897.Copyright_LorriVik_g911(target))
        {
          if (pendingLines.Count > 0)
            Copyright_LorriVik_g606._g692(pendingLines, target, true, ref lineOffset);
          target.Append("\r\n" + _g3700._g3712 + "@staticmethod");
        }
        else if (_g3903._g3904._g2582 == 0 && _g3903._g3904.Copyright_LorriVik_g2586 > 0)
        {
          if (pendingLines.Count > 0)
            Copyright_LorriVik_g606._g692(pendingLines, target, false, ref lineOffset);
          target.Append("\r\n" + Copyright_LorriVik_g2791._g2813(line) + "@staticmethod");
        }
      }
      // Inside a class, instance methods get "self" as their first parameter. Static methods took
      // the other branch and never get it.
      if (_g3903._g3904._g2590().Length > 0)
      {
        int parameterListStart = line.IndexOf('(');
        if (parameterListStart > -1)
        {
          if (Copyright_LorriVik_g2791._g2860(line, parameterListStart + 1) == ')')
            line = line.Insert(parameterListStart + 1, "self");
          else
            line = line.Insert(parameterListStart + 1, "self, ");
        }
      }
    }
    line = Copyright_LorriVik_g2791._g2813(line) + "def " + line.TrimStart();
    // With type hints on, the return type goes after the "-:>" marker. The final pass turns that
    // marker into "->".
    if (!isConstructor && Options._g1137.Copyright_LorriVik_g1146)
    {
      if (returnType == null || returnType._g279.Length == 0)
        line = line + " -:> None";
      else
        line = line + " -:> " + Copyright_LorriVik_g3771._g3772(returnType._g279, returnType._g255, returnType._g280, state, false);
    }
    line = line + ":";
    // An abstract method gets a body of "{ pass }". The lines are inserted in reverse order at
    // index + 1 so they end up in the order "{", pass, "}".
    if (isAbstract)
    {
      lines.Insert(index + 1, Copyright_LorriVik_g2791._g2813(line) + "}");
      lines.Insert(index + 1, Copyright_LorriVik_g2791._g2813(line) + _g3700._g3712 + "pass");
      lines.Insert(index + 1, Copyright_LorriVik_g2791._g2813(line) + "{");
      return;
    }
    _g1099.Copyright_LorriVik_g1126(lines, index, false);
  }

  /// <summary>
  /// Turns a preprocessor line into a comment that is queued in pendingLines. Conditional
  /// directives also save or restore the converter state through savedStates, so each branch is
  /// converted from the same starting point.
  /// </summary>
  private static void ConvertPreprocessorLine(
    ref string line,
    ref _g3854._g3855 state,
    List<string> lines,
    int index,
    Stack<_g3854._g3855> savedStates,
    Stack<_g3903> savedScopes,
    List<string> pendingLines,
    Copyright_LorriVik_g2636 definitions,
    ref string comment,
    out bool handled)
  {
    bool replacedInLine = false;
    if (Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(line, 0, "#define ", true, true, true))
    {
      if (Options._g937._g957)
      {
        int defineIndex = _g2769._g2780(line, "#define ");
        string definition = line.Substring(defineIndex + "#define ".Length).Trim();
        string macroName = _g2293._g2302(definition, 0);
        // A macro that is already known is converted where it is used. Inside a conditional branch
        // this works only within that branch, and a warning says so.
        if (definitions != null && definitions._g2649(macroName))
        {
          if (savedStates.Count > 0 && definition != macroName)
            Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope);
        }
        else if (definition != macroName)
        {
          if (Options._g937._g959)
          {
            Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.MacroReplacedInLine);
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
        handled = true;
        return;
      }
    }
    else
    {
      string directive = line.TrimStart();
      // The "#else", "#elif" and "#endif" lines only continue a conditional that has already been
      // flagged, so they raise no new warning.
      if (!_g2769._g2775(directive, "#else") && !_g2769._g2775(directive, "#elif") && !_g2769._g2775(directive, "#endif"))
        Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.NoPreprocessor);
      _g3700.Copyright_LorriVik_g3716(directive, lines, index, savedStates, ref state, savedScopes);
    }
    if (comment.Length > 0)
    {
      line = line + " " + _g127._g129 + comment;
      comment = "";
    }
    line = Copyright_LorriVik_g2791._g2813(line) + "//" + line.TrimStart();
    Copyright_LorriVik_g2381._g2399(pendingLines);
    // When a macro is replaced at its uses, its "#define" line is not kept as a comment.
    if (!replacedInLine)
      pendingLines.Add(line);
    handled = true;
  }

  /// <summary>
  /// Converts a class, struct or union header into a class line with its bases, pushes the class
  /// scope, and injects generated constructors or an initialiser helper into the list.
  /// </summary>
  private static void ConvertTypeHeader(
    ref string line,
    _g3854._g3855 state,
    _g737 purpose,
    List<string> lines,
    int index)
  {
    _g4008._g3904._g4018();
    // Unions are not supported. The header is handled by _g1226, and when the line after the
    // closing brace ends in ';', it is commented out.
    if (purpose == _g737.UnionHeader)
    {
      Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.UnionsNotSupported);
      int unionEnd = _g1224._g1230(lines, index);
      if (unionEnd > -1)
      {
        _g1224.Copyright_LorriVik_g1226(ref line, lines, index);
        if (!_g2769._g2774(lines[unionEnd], ';') && unionEnd + 1 < lines.Count && _g2769._g2774(lines[unionEnd + 1], ';'))
          lines[unionEnd + 1] = _g127._g138(lines[unionEnd + 1]);
      }
      return;
    }
    bool hasBaseClass;
    bool doAutoName;
    string typeKeyword;
    string typeName;
    _g738._g790(line, purpose, out hasBaseClass, out doAutoName, out typeKeyword, out typeName);
    if (purpose != _g737.UnionHeader)
    {
      bool containsUnconvertedModifiers;
      Copyright_LorriVik_g606._g684(ref line, typeKeyword, typeName, out containsUnconvertedModifiers);
      if (containsUnconvertedModifiers)
        Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.OriginalTypeDeclarationContainedUnconvertedModifiers);
    }
    int typeParameterCount;
    if (state._g3870 == null)
      typeParameterCount = 0;
    else
      typeParameterCount = state._g3870.Count;
    Copyright_LorriVik_g606._g627(ref line, typeName, typeParameterCount, typeKeyword, _g738._g812(line, out string _), state._g3859, doAutoName);
    List<_g488> superclasses = new List<_g488>();
    if (purpose == _g737.ClassHeader || purpose == _g737.StructureHeader)
    {
      Copyright_LorriVik_g606.Copyright_LorriVik_g701(ref line, purpose == _g737.StructureHeader, superclasses, out _g1153 _);
      _g738._g813(superclasses, state._g3870);
    }
    if (typeName.Length == 0)
    {
      typeName = "AnonymousClass";
      _g4008._g3904._g1160(ref typeName);
      Copyright_LorriVik_g2381._g2404(Copyright_LorriVik_g496.ClassesMustBeNamed);
      line = Copyright_LorriVik_g2791._g2838(line, typeKeyword, typeKeyword + " " + typeName, false, false, true);
    }
    line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1284, _g1239.Copyright_LorriVik_g1246, false, true);
    Copyright_LorriVik_g606.Copyright_LorriVik_g656(ref line);
    if (Copyright_LorriVik_g2791._g2844(line, " " + _g1239._g1257, 0, false, true) > -1)
    {
      line = Copyright_LorriVik_g2791._g2838(line, " " + _g1239._g1257, "", false, false, true);
      int keywordIndex = Copyright_LorriVik_g2791._g2845(line, _g1239.Copyright_LorriVik_g1246, 0, true);
      line = line.Insert(keywordIndex, _g1239._g1257 + " ");
    }
    line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1240 + " ", "", false, true);
    line = Copyright_LorriVik_g2791._g2839(line, _g1239._g1257 + " ", "", false, true);
    if (purpose == _g737.ClassHeader)
      state._g3859 = _g1239._g1275;
    else
      state._g3859 = _g1239._g1277;
    state.Copyright_LorriVik_g3856.Push(state._g3859);
    state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.ClassBlock, typeName));
    if (state._g3878.Length > 0)
      state._g3878 = "";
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
    // With type hints on, a generic class adds "Generic[T, ...]" to its list of bases.
    if (Options._g1137.Copyright_LorriVik_g1146 && state._g3870 != null && state._g3870.Count > 0)
    {
      if (baseList.Length > 0)
        baseList += ", ";
      baseList += "Generic[";
      for (int parameterIndex = 0; parameterIndex < state._g3870.Count; ++parameterIndex)
      {
        if (parameterIndex > 0)
          baseList += ", ";
        baseList += state._g3870[parameterIndex];
      }
      baseList += "]";
      state._g3868._g268();
    }
    if (baseList.Length > 0)
      line = line + "(" + baseList + ")";
    line = line + ":";
    _g3903._g3904.Copyright_LorriVik_g3911(typeName, state._g3870, _g345.ClassType, superclasses, hasBaseClass, doAutoName);
    _g970._g982(typeName, _g2223._g2224(state._g3870));
    state._g3870 = null;
    if (superclasses != null)
    {
      List<string> superclassNames = new List<string>();
      foreach (_g488 superclass in superclasses)
        superclassNames.Add(superclass.Copyright_LorriVik_g491 + superclass._g492);
      _g970._g983(superclassNames);
    }
    _g3903._g3904._g2615(superclasses);
    if (state.Copyright_LorriVik_g3866.Length > 0)
      state.Copyright_LorriVik_g3866 = "";
    _g1099.Copyright_LorriVik_g1126(lines, index, false);
    Copyright_LorriVik_g3941 classConstructors = _g4008._g3904._g2892;
    if (classConstructors != null && classConstructors._g3950)
    {
      int insertIndex = _g2969.Copyright_LorriVik_g3021(lines, index + 1);
      if (insertIndex > -1 && Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(lines[insertIndex], 0, '{', true))
      {
        string indent = Copyright_LorriVik_g2791._g2813(line) + _g3700._g3712;
        // Inside a nested type the class line already carries the indent of the enclosing class,
        // so one indent level is removed.
        if (_g3903._g3904.Copyright_LorriVik_g2586 > 0 && indent.Length > _g3700._g3712.Length)
          indent = indent.Substring(_g3700._g3712.Length);
        // A class with no constructor gets a generated default constructor that holds the
        // initialisation. A class with several constructors gets a shared helper that each of them
        // calls.
        if (classConstructors._g3947 == 0)
        {
          insertIndex++;
          lines.Insert(insertIndex, "");
          insertIndex++;
          lines.Insert(insertIndex, indent + _g3903._g3904._g2590() + "()");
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
    string renamedTypeName;
    if (_g189._g230(typeName, out renamedTypeName))
      line = Copyright_LorriVik_g2791._g2839(line, typeName, renamedTypeName, false, true);
  }

  /// <summary>
  /// Handles braces and the keywords that need no expression: try, else, do, break and continue.
  /// recognized means the line was one of these. handled means it produces no output line of its
  /// own.
  /// </summary>
  private static void ConvertBraceLine(
    ref string line,
    _g3854._g3855 state,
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
    _g738._g747(line, state.Copyright_LorriVik_g3881, out recognized, out isTry, out isElse, out isDo, out isBreak, out isContinue, out isOpeningBrace, out isClosingBrace);
    if (!recognized)
      return;
    if (isOpeningBrace)
    {
      Copyright_LorriVik_g3791 block;
      if (state._g3858.Count > 0)
        block = state._g3858.Peek();
      else
        block = new Copyright_LorriVik_g3791(_g3790.UnknownBlock);
      // The opening brace of an __except block is absorbed into the ExceptBlock that is already
      // open.
      if (state._g3858.Count > 0 && block._g3794 != _g1187.WaitingForClosingBrace && block._g3793 == _g3790.ExceptBlock)
      {
        block._g3797();
        return;
      }
      // An opening brace that matches no pending block pushes an UnknownBlock that waits for its
      // closing brace. This keeps the stack in step with the braces.
      if (state._g3858.Count == 0 || block._g3794 != default(_g1187))
        state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.UnknownBlock, _g1187.WaitingForClosingBrace));
      else
        block._g3797();
      handled = true;
      return;
    }
    if (isClosingBrace)
    {
      if (state._g3858.Count > 0)
      {
        bool closedType;
        bool closedNestedType;
        bool closedMethod;
        bool closedEnum;
        bool closedNamespace;
        if (resetCondition)
        {
          state._g3869 = "";
        }
        else
        {
          // After an if, else-if or else block closes, its condition is kept in _g3869, so a
          // following else chain can refer to it.
          switch (state._g3858.Peek()._g3793)
          {
            case _g3790.ElseBlock:
            case _g3790.IfBlock:
            case _g3790.ElseIfBlock:
              state._g3869 = state._g3858.Peek()._g3792;
              break;
            case _g3790.SwitchBlock:
              if (state._g3877.Count > 0)
                state._g3877.Pop();
              break;
            default:
              state._g3869 = "";
              break;
          }
        }
        _g3799._g3804(state, lines, index, true, out closedType, out closedNestedType, out closedMethod, out closedEnum, out closedNamespace);
        if (closedEnum)
        {
          state.Copyright_LorriVik_g3881 = false;
          state._g3865._g3828();
        }
        else if (closedNamespace)
        {
          _g3903._g3904._g2588();
          state._g3864 = _g3903._g3904._g2595();
          target = output;
        }
        else if (closedMethod)
          ResetMethodState(state);
        if ((closedType || closedNestedType) && state.Copyright_LorriVik_g3856.Count > 0)
        {
          state.Copyright_LorriVik_g3856.Pop();
          if (state.Copyright_LorriVik_g3856.Count > 0)
            state._g3859 = state.Copyright_LorriVik_g3856.Peek();
          else
            state._g3859 = "";
        }
        if (closedNestedType)
        {
          if (_g3903._g3904._g2582 > 0)
            _g4008._g3904._g4019();
          _g3903._g3904._g2585();
        }
        else if (closedType)
        {
          Copyright_LorriVik_g331._g333();
          if (_g3903._g3904._g2582 > 0)
            _g4008._g3904._g4019();
          _g3903._g3904._g2585();
          ResetMethodState(state);
        }
        if (!isNested)
          Copyright_LorriVik_g2381._g2397(target);
        if (pendingLines.Count > 0)
          Copyright_LorriVik_g606._g692(pendingLines, target, _g897.Copyright_LorriVik_g911(target), ref lineOffset);
        _g3799._g3803(line, target, ref comment, state._g3883);
        handled = true;
        if (closedMethod && !state._g3883 && state.Copyright_LorriVik_g3871.Count > 0)
        {
          foreach (string str in state.Copyright_LorriVik_g3871)
          {
            if (_g897.Copyright_LorriVik_g911(target))
              target.Append("\r\n" + _g3700._g3712 + Copyright_LorriVik_g2791._g2813(line) + str);
            else
              target.Append("\r\n" + Copyright_LorriVik_g2791._g2813(line) + str);
          }
          state.Copyright_LorriVik_g3871.Clear();
        }
      }
      _g4008._g3904._g1212(state._g3858.Count + 1);
      handled = true;
      return;
    }
    if (isElse)
    {
      state._g3883 = true;
      line = line + ":";
      _g1099.Copyright_LorriVik_g1126(lines, index, false);
      state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.ElseBlock));
      return;
    }
    // A break that ends a case is dropped, because case blocks do not fall through. A break
    // directly inside the switch, or inside an unnamed block within it, counts.
    if (isBreak)
    {
      Copyright_LorriVik_g3791[] blocks = state._g3858.ToArray();
      bool insideSwitch;
      if (blocks.Length >= 1 && blocks[0]._g3793 == _g3790.SwitchBlock)
        insideSwitch = true;
      else if (blocks.Length >= 2 && blocks[1]._g3793 == _g3790.SwitchBlock && blocks[0]._g3793 == default(_g3790))
        insideSwitch = true;
      else
        insideSwitch = false;
      if (insideSwitch)
        handled = true;
    }
    else if (isContinue)
    {
      // A continue in a rewritten counted loop first emits the loop's increment, so the increment
      // is not skipped.
      Copyright_LorriVik_g3791 loopBlock = _g3847._g3848(state._g3858);
      if (loopBlock != null && loopBlock._g3795.Length > 0)
        target.Append("\r\n" + Copyright_LorriVik_g2791._g2813(line) + loopBlock._g3795.TrimStart());
    }
    else
    {
      if (isTry)
      {
        state._g3883 = true;
        line = line + ":";
        _g1099.Copyright_LorriVik_g1126(lines, index, false);
        state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.TryBlock));
        return;
      }
      if (isDo)
      {
        state._g3883 = true;
        _g1188._g1220(lines, index);
        ++state._g3879;
        string indent = Copyright_LorriVik_g2791._g2813(line);
        if (_g897.Copyright_LorriVik_g911(target))
          indent += _g3700._g3712;
        // A do loop becomes "while loop_condition:" with the flag set to True in front of it.
        // Nested loops get numbered flags, for example loop_condition2.
        if (state._g3879 > 1)
        {
          target.Append("\r\n" + indent + "loop_condition" + state._g3879.ToString() + " = True");
          line = indent + "while loop_condition" + state._g3879.ToString() + ":";
        }
        else
        {
          target.Append("\r\n" + indent + "loop_condition = True");
          line = indent + "while loop_condition:";
        }
        _g1099.Copyright_LorriVik_g1126(lines, index, true);
        state._g3858.Push(new Copyright_LorriVik_g3791(_g3790.DoWhileBlock));
      }
    }
  }

  /// <summary>
  /// When a namespace contains only braces, blank lines, nested namespace headers or "ignore"
  /// lines, its whole range is marked "ignore" and true is returned.
  /// </summary>
  private static bool IgnoreEmptyNamespace(List<string> lines, int namespaceIndex)
  {
    int statementEndingIx = _g1224._g1230(lines, namespaceIndex);
    if (statementEndingIx <= -1)
      return false;
    bool flag = false;
    for (int index = namespaceIndex + 1; index < statementEndingIx; ++index)
    {
      if (lines[index].Trim().Length > 0 && !(lines[index].Trim() == "{") && !(lines[index].Trim() == "}") && (!Copyright_LorriVik_g2791.Copyright_LorriVik_g2821(lines[index], 0, "namespace ", true, true, true) && !(lines[index] == "ignore")))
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

  internal sealed class _g3855
  {
    public bool _g3860;
    public bool _g3863;
    public List<string> _g3870;
    public Copyright_LorriVik_g3896 _g3872;
    public bool _g3873;
    public bool _g3874;
    public int _g3879;
    public bool _g3880;
    public bool Copyright_LorriVik_g3881;
    public bool _g3882;
    public bool _g3883;
    public Stack<string> Copyright_LorriVik_g3856 = new Stack<string>();
    public Dictionary<string, List<int>> _g3857 = new Dictionary<string, List<int>>();
    public Stack<Copyright_LorriVik_g3791> _g3858 = new Stack<Copyright_LorriVik_g3791>();
    public string _g3859 = "";
    public string Copyright_LorriVik_g3861 = "";
    public List<string> _g3862 = new List<string>();
    public string _g3864 = "";
    public Copyright_LorriVik_g3826 _g3865 = new Copyright_LorriVik_g3826();
    public string Copyright_LorriVik_g3866 = "";
    public HashSet<string> _g3867 = new HashSet<string>();
    public _g248 _g3868 = new _g248();
    public string _g3869 = "";
    public List<string> Copyright_LorriVik_g3871 = new List<string>();
    public Dictionary<string, int> _g3875 = new Dictionary<string, int>();
    public List<string> Copyright_LorriVik_g3876 = new List<string>();
    public Stack<_g1084> _g3877 = new Stack<_g1084>();
    public string _g3878 = "";

    /// <summary>
    /// Returns a copy that shares no mutable collections with this instance. Scalars and strings
    /// are copied by MemberwiseClone, and each stack, list, map and nested state is copied on its
    /// own.
    /// </summary>
    public _g3854._g3855 _g158
    {
      get
      {
        _g3854._g3855 copy = (_g3854._g3855) this.MemberwiseClone();
        copy.Copyright_LorriVik_g3856 = _g340._g158<string>(this.Copyright_LorriVik_g3856, null);
        copy._g3857 = _g340._g158<string, List<int>>(this._g3857, c => _g340._g158<int>(c, null));
        copy._g3858 = _g340._g158<Copyright_LorriVik_g3791>(this._g3858, c => c._g158);
        copy._g3862 = _g340._g158<string>(this._g3862, null);
        copy._g3865 = this._g3865._g158;
        copy._g3867 = _g340._g158<string>(this._g3867, null);
        copy._g3870 = _g340._g158<string>(this._g3870, null);
        copy.Copyright_LorriVik_g3871 = _g340._g158<string>(this.Copyright_LorriVik_g3871, null);
        copy._g3875 = _g340._g158<string, int>(this._g3875, null);
        copy.Copyright_LorriVik_g3876 = _g340._g158<string>(this.Copyright_LorriVik_g3876, null);
        copy._g3877 = _g340._g158<_g1084>(this._g3877, s => s._g158);
        return copy;
      }
    }
  }
}
