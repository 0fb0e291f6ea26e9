/// <summary>
/// Fills a caller-supplied dictionary that maps each conversion message kind to the text and
/// heading reported when a C++ construct can't be carried into Python as it stands. It first hands
/// the dictionary to three other registrars, then adds Python-specific entries itself. All of them
/// write into the same dictionary with Dictionary.Add, which throws ArgumentException on a key
/// already present, so each key may be registered only once across all four sources.
/// </summary>
internal static class python_comment_converter
{
    /// <summary>
    /// The dictionary must not be null and must not already hold any key added here or by the
    /// delegated calls. Calling this twice on the same dictionary throws at the first repeated key.
    /// </summary>
    public static void add_conversion_messages(System.Collections.Generic.Dictionary<ConversionsMessageEnum, Message_Info> conversions_with_messages)
    {
        // Common messages go in first, then regex and string messages, then the entries below. If
        // two sources share a key, the failure comes at whichever Add runs second.
        Conversion_Messages.add_common_conversion_messages(conversions_with_messages);
        Python_Regex_Messages.add_conversion_messages(conversions_with_messages);
        Python_String_Messages.add_conversion_messages(conversions_with_messages);

        // Note entries here describe something the converter did or chose to leave alone. Task
        // entries say a construct was not converted or must be converted by hand.
        conversions_with_messages.Add(ConversionsMessageEnum.AnonymousNamespace, new Message_Info("Anonymous namespaces are not converted:", Heading_Prefix.Note, false));
        // App.ProductName is read once, when this method runs, and is joined into the stored text;
        // a later change to it doesn't reach entries already added.
        conversions_with_messages.Add(ConversionsMessageEnum.DllImportAPIDeclaration, new Message_Info("DllImport API methods are not converted by " + App.ProductName + ":", Heading_Prefix.Task, false));

        // The third Message_Info argument differs from entry to entry (true for both cout
        // manipulators, false for the two entries above) and is passed through unchanged.
        conversions_with_messages.Add(ConversionsMessageEnum.CoutBoolAlpha, new Message_Info("The cout 'boolalpha' manipulator is not converted by " + App.ProductName + ":", Heading_Prefix.Task, true));
        conversions_with_messages.Add(ConversionsMessageEnum.CoutNoBoolAlpha, new Message_Info("The cout 'noboolalpha' manipulator is not converted by " + App.ProductName + ":", Heading_Prefix.Task, true));

        conversions_with_messages.Add(ConversionsMessageEnum.FormatSpecifierZeroPaddingWithMinimumWidth, new Message_Info("Zero padding is not converted when combined with a minimum width specifier:", Heading_Prefix.Task, true));
        conversions_with_messages.Add(ConversionsMessageEnum.FormatSpecifierCannotBeConverted, new Message_Info("The following line has a C++ format specifier which cannot be directly translated to Python:", Heading_Prefix.Task, false));

        conversions_with_messages.Add(ConversionsMessageEnum.LockGuardBlock, new Message_Info("Lock guards are not converted by " + App.ProductName + ":", Heading_Prefix.Task, false));
        conversions_with_messages.Add(ConversionsMessageEnum.NoGotosOrLabels, new Message_Info("There are no gotos or labels in Python:", Heading_Prefix.Task, false));
        conversions_with_messages.Add(ConversionsMessageEnum.OperatorCannotBeConverted, new Message_Info("The following operator cannot be converted to Python:", Heading_Prefix.Task, false));

        conversions_with_messages.Add(ConversionsMessageEnum.NoEquivalentToVolatileVariables, new Message_Info("There are no equivalents to volatile variables in Python:", Heading_Prefix.Task, true));
        conversions_with_messages.Add(ConversionsMessageEnum.AttributesNotConverted, new Message_Info("Python decorators will not correspond to C++ attributes:", Heading_Prefix.Task, true));
        conversions_with_messages.Add(ConversionsMessageEnum.CallsToPostIncrementAndPostIncrementInControlStatements, new Message_Info("Calls to post-increment and post-decrement operators in control statements must be converted manually.", Heading_Prefix.Task, false));

        // These two texts describe the two places a static local declaration ends up: its new spot
        // just before the method, and the spot it was moved from.
        conversions_with_messages.Add(ConversionsMessageEnum.StaticLocalVariableMoved, new Message_Info("This static local variable declaration (not allowed in Python) has been moved just prior to the method:", Heading_Prefix.Note, false));
        conversions_with_messages.Add(ConversionsMessageEnum.StaticLocalVariable, new Message_Info("This was formerly a static local variable declaration (not allowed in Python):", Heading_Prefix.Note, false));

        conversions_with_messages.Add(ConversionsMessageEnum.DefineConstantDefinedInDifferentWays, new Message_Info("The following #define constant was defined in different ways:", Heading_Prefix.Task, false));

        conversions_with_messages.Add(ConversionsMessageEnum.NoEquivalentToSizeOf, new Message_Info("There is no Python equivalent to 'sizeof':", Heading_Prefix.Task, false));
        conversions_with_messages.Add(ConversionsMessageEnum.NoPreprocessor, new Message_Info("There is no preprocessor in Python:", Heading_Prefix.Task, false));
        conversions_with_messages.Add(ConversionsMessageEnum.DecompositionDeclaration, new Message_Info("Decomposition declarations are not available in Python:", Heading_Prefix.Task, false));
        conversions_with_messages.Add(ConversionsMessageEnum.NoEquivalentToNamespaceAliases, new Message_Info("There is no Python equivalent to C++ namespace aliases:", Heading_Prefix.Task, false));

        conversions_with_messages.Add(ConversionsMessageEnum.NoEquivalentToDesignatedInitializers, new Message_Info("Python has no equivalent to C++20 designated initializers:", Heading_Prefix.Task, false));
    }
}
