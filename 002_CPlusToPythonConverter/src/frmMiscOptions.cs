internal partial class frmMiscOptions : CPPtoPython.StyledForm {
    /// <summary>
    /// Loads the current Options into the controls after InitializeComponent, so the saved values
    /// replace the designer defaults (4 spaces, Spaces checked, 2 underscores). Nothing is written
    /// back unless OK is clicked.
    /// </summary>
    public frmMiscOptions() {
        InitializeComponent();
        Text = "Miscellaneous Options";
        // NumericUpDown throws ArgumentOutOfRangeException for a Value outside its bounds. The
        // stored NumberOfSpaces must therefore lie between 2 and 8, and PrivateMemberUnderscores
        // between 0 and 2.
        numNumberOfSpaces.Value = Options.Common.NumberOfSpaces;
        if (Options.Common.UseTabs) {
            optTabs.Checked = true;
        } else {
            optSpaces.Checked = true;
        }
        // Called directly because when Spaces is loaded, optTabs does not change and so raises no
        // CheckedChanged event to refresh these controls.
        UpdateSpacesControls();
        // The designer checks neither line-ending button, so this branch always checks exactly one
        // of them.
        if (Options.Common.UseNewlineOnlyLineEndings) {
            optSlashN.Checked = true;
        } else {
            optSlashRSlashN.Checked = true;
        }
        numPrivateUnderscores.Value = Options.Python.PrivateMemberUnderscores;
        chkConvertConstantsToAllCaps.Checked = Options.Python.ConvertConstantsToAllCaps;
        chkConvertEnumItemsToAllCaps.Checked = Options.Python.ConvertEnumItemsToAllCaps;
        chkCopyNonCodeFilesInFolderConversions.Checked = Options.Common.CopyNonCodeFilesInFolderConversions;
        chkExpandMacrosInline.Checked = Options.CPlusPlus.ExpandMacrosInline;
        chkIncludeCommentedDefineMacro.Checked = Options.CPlusPlus.IncludeCommentedDefineMacro;
        chkDetectCopyAssignmentOrConstruction.Checked = Options.CPlusPlus.DetectCopyAssignmentOrConstruction;
        chkTrueFalseMacrosToBoolLiterals.Checked = Options.CPlusPlus.TrueFalseMacrosToBoolLiterals;
        chkConvertBOOLTypedefToBool.Checked = Options.CPlusPlus.ConvertBOOLTypedefToBool;
        chkConvertCharacterPointersToStrings.Checked = Options.CPlusPlus.ConvertCharacterPointersToStrings;
        chkConvertCharacterArraysToStrings.Checked = Options.CPlusPlus.ConvertCharacterArraysToStrings;
        chkAssumeUsingNamespaceStdForSnippets.Checked = Options.CPlusPlus.AssumeUsingNamespaceStdForSnippets;
        chkWalrusOperator.Checked = Options.Python.UseWalrusOperator;
        txtFileExtensions.Text = Options.CPlusPlus.FileExtensions;
    }

    /// <summary>
    /// The space-count controls are enabled only while Spaces is selected. With Tabs chosen, both
    /// are disabled, but the number is still saved on OK.
    /// </summary>
    private void UpdateSpacesControls() {
        lblNumberSpaces.Enabled = optSpaces.Checked;
        numNumberOfSpaces.Enabled = optSpaces.Checked;
    }

    /// <summary>
    /// Shows the help topic and then sets e.Cancel, so the form does not go on into its default
    /// context-help mode.
    /// </summary>
    protected override void OnHelpButtonClicked(System.ComponentModel.CancelEventArgs e) {
        base.OnHelpButtonClicked(e);
        HelpViewer.ShowTopic("misc-options");
        e.Cancel = true;
    }

    /// <summary>
    /// Each radio pair is saved through a single button, because the other button in its group
    /// holds the complement.
    /// </summary>
    private void cmdOKClick(object sender, System.EventArgs e) {
        Options.Common.NumberOfSpaces = (int)numNumberOfSpaces.Value;
        Options.Common.UseTabs = optTabs.Checked;
        Options.Common.UseNewlineOnlyLineEndings = optSlashN.Checked;
        Options.Python.PrivateMemberUnderscores = (int)numPrivateUnderscores.Value;
        Options.Python.ConvertConstantsToAllCaps = chkConvertConstantsToAllCaps.Checked;
        Options.Python.ConvertEnumItemsToAllCaps = chkConvertEnumItemsToAllCaps.Checked;
        Options.Common.CopyNonCodeFilesInFolderConversions = chkCopyNonCodeFilesInFolderConversions.Checked;
        Options.CPlusPlus.ExpandMacrosInline = chkExpandMacrosInline.Checked;
        Options.CPlusPlus.IncludeCommentedDefineMacro = chkIncludeCommentedDefineMacro.Checked;
        Options.CPlusPlus.DetectCopyAssignmentOrConstruction = chkDetectCopyAssignmentOrConstruction.Checked;
        Options.CPlusPlus.TrueFalseMacrosToBoolLiterals = chkTrueFalseMacrosToBoolLiterals.Checked;
        Options.CPlusPlus.ConvertBOOLTypedefToBool = chkConvertBOOLTypedefToBool.Checked;
        Options.CPlusPlus.ConvertCharacterPointersToStrings = chkConvertCharacterPointersToStrings.Checked;
        Options.CPlusPlus.ConvertCharacterArraysToStrings = chkConvertCharacterArraysToStrings.Checked;
        Options.CPlusPlus.AssumeUsingNamespaceStdForSnippets = chkAssumeUsingNamespaceStdForSnippets.Checked;
        Options.Python.UseWalrusOperator = chkWalrusOperator.Checked;
        // Only surrounding whitespace is trimmed; the semicolon-separated list inside is stored as
        // typed.
        Options.CPlusPlus.FileExtensions = txtFileExtensions.Text.Trim();
        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
    }

    private void cmdCancelClick(object sender, System.EventArgs e) {
        // The designer gives cmdCancel DialogResult.Cancel, so the dialog returns Cancel and
        // Options stays as it was.
        Close();
    }

    /// <summary>
    /// This handler is attached only to optTabs, but choosing Spaces unchecks Tabs, so it also runs
    /// when the user switches to Spaces.
    /// </summary>
    private void OptTabsCheckedChanged(object sender, System.EventArgs e) {
        UpdateSpacesControls();
    }
}
