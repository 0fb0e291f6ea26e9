using System.Collections.Generic;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// Holds no state; its one method fills a dictionary the caller owns.
    /// </summary>
    internal static class CResources_CPlusToPython
    {
        /// <summary>
        /// The shared notes are added first. Dictionary.Add throws on a duplicate key, so each key
        /// below must not also be registered by that call.
        /// </summary>
        public static void AddResources(Dictionary<CStringKey, CResourceProperties> resources)
        {
            CConversionNotes.AddResources(resources);

            resources.Add(CStringKey.AnonymousNamespace_CPlusToPython, new CResourceProperties("Anonymous namespaces are not converted:", CConversionNote.Note, false));
            // The last argument differs between entries: true for the notes that are written only
            // at their first occurrence (CResourceProperties.OnlyFirstOccurrence).
            resources.Add(CStringKey.BlockLambda_CPlusToPython, new CResourceProperties("Only expression lambdas are converted by " + App.ProductName + ":", CConversionNote.ToDo, false));
            // Texts that include App.ProductName are built when AddResources runs, so they carry
            // the product name as it is at that moment.
            resources.Add(CStringKey.JaggedArrays_CPlusToPython, new CResourceProperties("Jagged array declarations without value initializers are not converted by " + App.ProductName + ":", CConversionNote.ToDo, false));
            resources.Add(CStringKey.DllImportAPIDeclaration_CPlusToPython, new CResourceProperties("DllImport API methods are not converted by " + App.ProductName + ":", CConversionNote.ToDo, false));
            // The two cout manipulator entries, zero padding, volatile variables, attributes and
            // maximum string width are the six entries flagged true.
            resources.Add(CStringKey.CoutBoolAlpha_CPlusToPython, new CResourceProperties("The cout 'boolalpha' manipulator is not converted by " + App.ProductName + ":", CConversionNote.ToDo, true));
            resources.Add(CStringKey.CoutNoBoolAlpha_CPlusToPython, new CResourceProperties("The cout 'noboolalpha' manipulator is not converted by " + App.ProductName + ":", CConversionNote.ToDo, true));
            resources.Add(CStringKey.FormatSpecifierZeroPaddingWithMinimumWidth_CPlusToPython, new CResourceProperties("Zero padding is not converted when combined with a minimum width specifier:", CConversionNote.ToDo, true));
            // This is the general format-specifier note; zero padding with a width and maximum
            // string width have their own entries.
            resources.Add(CStringKey.FormatSpecifierCannotBeConverted_CPlusToPython, new CResourceProperties("The following line has a C++ format specifier which cannot be directly translated to Python:", CConversionNote.ToDo, false));
            resources.Add(CStringKey.LockGuardBlock_CPlusToPython, new CResourceProperties("Lock guards are not converted by " + App.ProductName + ":", CConversionNote.ToDo, false));
            resources.Add(CStringKey.NoGotosOrLabels_CPlusToPython, new CResourceProperties("There are no gotos or labels in Python:", CConversionNote.ToDo, false));
            resources.Add(CStringKey.OperatorCannotBeConverted_CPlusToPython, new CResourceProperties("The following operator cannot be converted to Python:", CConversionNote.ToDo, false));
            resources.Add(CStringKey.NoEquivalentToVolatileVariables_CPlusToPython, new CResourceProperties("There are no equivalents to volatile variables in Python:", CConversionNote.ToDo, true));
            resources.Add(CStringKey.Attributes_CPlusToPython, new CResourceProperties("Python decorators will not correspond to C++ attributes:", CConversionNote.ToDo, true));
            // This text is a complete sentence ending in a period, unlike the colon-terminated
            // texts around it.
            resources.Add(CStringKey.CallsToPostIncrementAndPostIncrementInControlStatements_CPlusToPython, new CResourceProperties("Calls to post-increment and post-decrement operators in control statements must be converted manually.", CConversionNote.ToDo, false));
            resources.Add(CStringKey.StaticLocalVariableMoved_CPlusToPython, new CResourceProperties("This static local variable declaration (not allowed in Python) has been moved just prior to the method:", CConversionNote.Note, false));
            resources.Add(CStringKey.StaticLocalVariable_CPlusToPython, new CResourceProperties("This was formerly a static local variable declaration (not allowed in Python):", CConversionNote.Note, false));
            resources.Add(CStringKey.DefineConstantDefinedInDifferentWays_CPlusToPython, new CResourceProperties("The following #define constant was defined in different ways:", CConversionNote.ToDo, false));
            resources.Add(CStringKey.NoEquivalentToSizeOf_CPlusToPython, new CResourceProperties("There is no Python equivalent to 'sizeof':", CConversionNote.ToDo, false));
            resources.Add(CStringKey.NoPreprocessor_CPlusToPython, new CResourceProperties("There is no preprocessor in Python:", CConversionNote.ToDo, false));
            resources.Add(CStringKey.SettingFormatSpecifierMaximumStringWidth_CPlusToPython, new CResourceProperties("Python does not allow setting maximum string width in format specifiers:", CConversionNote.ToDo, true));
            resources.Add(CStringKey.DecompositionDeclaration_CPlusToPython, new CResourceProperties("Decomposition declarations are not available in Python:", CConversionNote.ToDo, false));
            resources.Add(CStringKey.NoEquivalentToNamespaceAliases_CPlusToPython, new CResourceProperties("There is no Python equivalent to C++ namespace aliases:", CConversionNote.ToDo, false));
            // A new note needs its own CStringKey member and one Add call here, with a key that
            // neither this list nor the common notes already use.
            resources.Add(CStringKey.NoEquivalentToDesignatedInitializers_CPlusToPython, new CResourceProperties("Python has no equivalent to C++20 designated initializers:", CConversionNote.ToDo, false));
        }
    }
}
