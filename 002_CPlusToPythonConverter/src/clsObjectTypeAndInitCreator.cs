/*
 * Runs one whole conversion of a code string to Python. Comments are stripped, declarations are
 * removed and converted, members are collected in four passes, and methods are converted. Helper
 * code, conversion notes and a main guard are then appended before final cleanup. The constructor
 * only stores the inputs; Convert must be called to fill Output, and ChangeTheCode may replace the
 * source before that. After each stage, a set App.TerminateConversion makes Convert return at once
 * and leaves Output as it was.
 */
using System;
using System.Collections.Generic;

internal sealed class clsObjectTypeAndInitCreator
{
    /// <summary>
    /// Passed unchanged to the declaration pass and to FinalizeConversion.
    /// </summary>
    private readonly bool mCallingMethodIsExpanded;

    internal string CtorArgInitialization { get; private set; } = "";
    internal string ObjectType { get; private set; } = "";

    internal string Code { get; private set; } = "";

    internal string Output { get; private set; } = "";

    internal clsObjectTypeAndInitCreator(string code, bool theCallingMethodIsExpanded, string theOutputCodeForArgList, string theCallingTypeName)
    {
        this.Code = code;
        mCallingMethodIsExpanded = theCallingMethodIsExpanded;
        this.CtorArgInitialization = theOutputCodeForArgList;
        this.ObjectType = theCallingTypeName;
    }

    internal void ChangeTheCode(string newCode)
    {
        this.Code = newCode;
    }

    /// <summary>
    /// typesMembers and typeLookup are created on each call and passed to both the declaration pass
    /// and clsMethods.ConvertCode, so both see the same instances.
    /// </summary>
    internal void Convert()
    {
        bool removeSimpleClassAccessors = false;
        bool usingComplexAccessModifyMutate = false;
        clsTypesFieldsVars typesMembers = new clsTypesFieldsVars();
        clsTypeLookup typeLookup = new clsTypeLookup();

        string fileContents = this.Code;

        // With empty code, stripping and member collection are skipped, but method conversion and
        // finalization still run on the empty text.
        if (fileContents.Length > 0)
        {
            List<string> lines = new List<string>(clsComments.RemoveCommentsAndMore(fileContents));

            fileContents = clsDeclarations.RemoveStatementAndClassLevelDeclarations(lines, true, mCallingMethodIsExpanded, this.CtorArgInitialization, this.ObjectType, ref usingComplexAccessModifyMutate, typesMembers, typeLookup);
            if (App.TerminateConversion)
                return;

            fileContents = clsDeclarations.ConvertRemainingDeclarations(fileContents, this.CtorArgInitialization);
            if (App.TerminateConversion)
                return;

            removeSimpleClassAccessors = clsMemberCollector.UsesSimpleClassAccessors(fileContents);

            // Collection order is types and static members, base classes, members, then base-class
            // members; only the members pass receives usingComplexAccessModifyMutate.
            clsMemberCollector.CollectMembers(fileContents, enumMemberCategories.TypesAndStaticMembers, removeSimpleClassAccessors, false, this.CtorArgInitialization);
            if (App.TerminateConversion)
                return;

            clsMemberCollector.CollectMembers(fileContents, enumMemberCategories.BaseClasses, removeSimpleClassAccessors, false, this.CtorArgInitialization);
            if (App.TerminateConversion)
                return;

            clsMemberCollector.CollectMembers(fileContents, enumMemberCategories.Members, removeSimpleClassAccessors, usingComplexAccessModifyMutate, this.CtorArgInitialization);
            if (App.TerminateConversion)
                return;

            clsMemberCollector.CollectMembers(fileContents, enumMemberCategories.BaseClassMembers, removeSimpleClassAccessors, false, this.CtorArgInitialization);
            if (App.TerminateConversion)
                return;
        }

        bool mainMethodFound, mainMethodHasArgs;

        fileContents = clsMethods.ConvertCode(fileContents, false, false, removeSimpleClassAccessors, usingComplexAccessModifyMutate, this.CtorArgInitialization, typesMembers, typeLookup, out mainMethodFound, out mainMethodHasArgs);
        if (App.TerminateConversion)
            return;

        string output;

        // Each required helper's code is joined to the next with a blank line, and the block is
        // added after a blank line at the end.
        if (clsHelperCode.HelpersRequired)
        {
            string helperCode = "";

            foreach (string helperName in clsHelperCode.RequiredHelpers)
            {
                if (helperCode.Length > 0)
                    helperCode += "\r\n\r\n";

                helperCode += clsHelperCode.GetHelperCode(helperName, false);
            }

            fileContents = fileContents + "\r\n\r\n" + helperCode;
        }

        fileContents += clsConversionNotes.AppendedText;

        // When ConvertCode reports a main method, a __name__ guard that calls it is added. When
        // main takes arguments, it is passed an empty list, as in 'main([])'.
        if (mainMethodFound)
        {
            fileContents = fileContents.TrimEnd();
            fileContents += "\r\n";
            fileContents += "\r\nif __name__ == \"__main__\":";

            if (mainMethodHasArgs)
                fileContents = fileContents + "\r\n" + clsIndentation.IndentText + "main([])";
            else
                fileContents = fileContents + "\r\n" + clsIndentation.IndentText + "main()";
        }

        output = clsMethods.FinalizeConversion(fileContents, this.CtorArgInitialization, mCallingMethodIsExpanded);
        if (App.TerminateConversion)
            return;
        // Cleanup edits output in place before it is stored as the result.
        clsCleaner.PerformCleanupOfCommentsEtc(ref output);
        this.Output = output;
    }
}
