using System.Collections.Generic;

internal static class CPlusPlusToPython {
    /// <summary>
    /// The dictionary must not already hold any key added here, because Dictionary.Add throws
    /// ArgumentException on a duplicate key. Calling this twice on the same dictionary fails
    /// partway, and the entries added before the failure stay in it.
    /// </summary>
    public static void GetOutputMessages(Dictionary<Message, OutputMessage> messages) {
        // The three shared registrars run before any Python-specific entry, so none of the keys
        // added below may repeat one of theirs.
        CommonEnums.GetOutputMessages(messages);
        CSharpToVisualBasic.GetOutputMessages(messages);
        CSharpToCPlusPlus.GetOutputMessages(messages);
        messages.Add(Message.AnonymousNamespace, new OutputMessage("Anonymous namespaces are not converted:", OutputMessageType.Note, false));
        // App.ProductName is concatenated when the table is built, so the name in each text is
        // fixed at that moment.
        messages.Add(Message.BlockLambda, new OutputMessage("Only expression lambdas are converted by " + App.ProductName + ":", OutputMessageType.ToDo, false));
        messages.Add(Message.DllImportAPIDeclaration, new OutputMessage("DllImport API methods are not converted by " + App.ProductName + ":", OutputMessageType.ToDo, false));
        messages.Add(Message.CoutBoolAlpha, new OutputMessage("The cout 'boolalpha' manipulator is not converted by " + App.ProductName + ":", OutputMessageType.ToDo, true));
        messages.Add(Message.CoutNoBoolAlpha, new OutputMessage("The cout 'noboolalpha' manipulator is not converted by " + App.ProductName + ":", OutputMessageType.ToDo, true));
        messages.Add(Message.FormatSpecifierZeroPaddingWithMinimumWidth, new OutputMessage("Zero padding is not converted when combined with a minimum width specifier:", OutputMessageType.ToDo, true));
        messages.Add(Message.FormatSpecifierCannotBeConverted, new OutputMessage("The following line has a C++ format specifier which cannot be directly translated to Python:", OutputMessageType.ToDo, false));
        messages.Add(Message.LockGuardBlock, new OutputMessage("Lock guards are not converted by " + App.ProductName + ":", OutputMessageType.ToDo, false));
        messages.Add(Message.NoGotosOrLabels, new OutputMessage("There are no gotos or labels in Python:", OutputMessageType.ToDo, false));
        messages.Add(Message.OperatorCannotBeConverted, new OutputMessage("The following operator cannot be converted to Python:", OutputMessageType.ToDo, false));
        messages.Add(Message.NoEquivalentToVolatileVariables, new OutputMessage("There are no equivalents to volatile variables in Python:", OutputMessageType.ToDo, true));
        messages.Add(Message.PythonDecorators, new OutputMessage("Python decorators will not correspond to C++ attributes:", OutputMessageType.ToDo, true));
        messages.Add(Message.CallsToPostIncrementAndPostIncrementInControlStatements, new OutputMessage("Calls to post-increment and post-decrement operators in control statements must be converted manually.", OutputMessageType.ToDo, false));
        messages.Add(Message.StaticLocalVariableMoved, new OutputMessage("This static local variable declaration (not allowed in Python) has been moved just prior to the method:", OutputMessageType.Note, false));
        messages.Add(Message.StaticLocalVariable, new OutputMessage("This was formerly a static local variable declaration (not allowed in Python):", OutputMessageType.Note, false));
        messages.Add(Message.DefineConstantDefinedInDifferentWays, new OutputMessage("The following #define constant was defined in different ways:", OutputMessageType.ToDo, false));
        messages.Add(Message.NoEquivalentToSizeOf, new OutputMessage("There is no Python equivalent to 'sizeof':", OutputMessageType.ToDo, false));
        messages.Add(Message.NoPreprocessor, new OutputMessage("There is no preprocessor in Python:", OutputMessageType.ToDo, false));
        messages.Add(Message.DecompositionDeclaration, new OutputMessage("Decomposition declarations are not available in Python:", OutputMessageType.ToDo, false));
        messages.Add(Message.NoEquivalentToNamespaceAliases, new OutputMessage("There is no Python equivalent to C++ namespace aliases:", OutputMessageType.ToDo, false));
        messages.Add(Message.NoEquivalentToDesignatedInitializers, new OutputMessage("Python has no equivalent to C++20 designated initializers:", OutputMessageType.ToDo, false));
    }
}
