/*
 * Modal dialog that edits the miscellaneous conversion options. The constructor copies each stored
 * option into its checkbox or text box. OK writes every control back and closes with an OK result,
 * while Cancel or closing the window leaves the options untouched. The 'limit Optional hints' box
 * depends on 'include type hints': it is enabled only while hints are on and saved only then, so
 * turning hints off keeps the stored outer-level setting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class clsMiscOptionsForm : frmCommonForm
{
    /// <summary>
    /// Designer container; nothing in InitializeComponent adds to it, so it stays null, and Dispose
    /// checks for that.
    /// </summary>
    private IContainer components = null;
    private Panel panel3;
    private CheckBox chkConvertCharacterArraysToStrings;
    private CheckBox chkConvertCharacterPointersToStrings;
    private CheckBox chkAssumeUsingNamespaceStdForSnippets;
    private CheckBox chkIncludeCommentedDefineMacro;
    private CheckBox chkExpandMacrosInline;
    private CheckBox chkConvertBOOLTypedefToBool;
    private CheckBox chkTrueFalseMacrosToBoolLiterals;
    private CheckBox chkDetectCopyAssignmentOrConstruction;
    private TextBox txtFileExtensions;
    private Label label1;
    private Button cmdCancel;
    private Button cmdOK;
    private CheckBox chkCopyNonCodeFiles;
    private CheckBox chkWalrusOperator;
    private CheckBox chkMatchCase;
    private CheckBox chkIncludeTypeHints;
    private CheckBox chkLimitOptionalTypeHintsToOuterLevel;

    #region Construction

    internal clsMiscOptionsForm()
    {
        InitializeComponent();

        this.Text = "Miscellaneous Options";

        // Setting this fires chkIncludeTypeHints_CheckedChanged, which forces the limit box on
        // when hints are on. The stored value is therefore assigned after this line so the handler
        // does not overwrite it.
        chkIncludeTypeHints.Checked = Options.MiscOptions.IncludeTypeHints;

        if (chkIncludeTypeHints.Checked)
            this.chkLimitOptionalTypeHintsToOuterLevel.Checked = Options.MiscOptions.OuterPythonTypeHintLevelOnly;
        else
            this.chkLimitOptionalTypeHintsToOuterLevel.Enabled = false;

        this.chkCopyNonCodeFiles.Checked = Options.CopyNonCodeFiles.Enabled;
        this.chkExpandMacrosInline.Checked = Options.CPlusOptions.ExpandMacroFunctionsInline;
        this.chkIncludeCommentedDefineMacro.Checked = Options.CPlusOptions.IncludeCommentedOutDefineMacroFunctions;
        this.chkDetectCopyAssignmentOrConstruction.Checked = Options.CPlusOptions.AttemptToDetectAssignmentOrCopyConstruction;
        this.chkTrueFalseMacrosToBoolLiterals.Checked = Options.CPlusOptions.ConvertTrueFalseMacrosToBoolLiterals;
        this.chkConvertBOOLTypedefToBool.Checked = Options.CPlusOptions.ConvertBOOLTypedefToBool;
        this.chkConvertCharacterPointersToStrings.Checked = Options.CPlusOptions.ConvertCharacterPointersToString;
        this.chkConvertCharacterArraysToStrings.Checked = Options.CPlusOptions.ConvertCharacterArraysToString;
        this.chkAssumeUsingNamespaceStdForSnippets.Checked = Options.CPlusOptions.AutoIncludeUsingNamespaceStdForSnippetConversions;
        this.chkWalrusOperator.Checked = Options.MiscOptions.UseWalrusOperator;
        this.chkMatchCase.Checked = Options.MiscOptions.ConvertSwitchCaseToMatchCase;
        this.txtFileExtensions.Text = Options.CPlusOptions.FileExtensions;
    }

    #endregion

    /// <summary>
    /// Shows this dialog's help topic and cancels the event so WinForms does not switch to its
    /// context-help pointer.
    /// </summary>
    protected override void OnHelpButtonClicked(CancelEventArgs e)
    {
        base.OnHelpButtonClicked(e); // call base first
        clsHelp.ShowHelpTopic("misc-options");
        e.Cancel = true;
    }

    private void cmdOK_Click(object sender, EventArgs e)
    {
        Options.MiscOptions.IncludeTypeHints = chkIncludeTypeHints.Checked;

        // Skipped when hints are off, which keeps the previous outer-level setting.
        if (chkIncludeTypeHints.Checked)
            Options.MiscOptions.OuterPythonTypeHintLevelOnly = this.chkLimitOptionalTypeHintsToOuterLevel.Checked;

        Options.CopyNonCodeFiles.Enabled = this.chkCopyNonCodeFiles.Checked;
        Options.CPlusOptions.ExpandMacroFunctionsInline = this.chkExpandMacrosInline.Checked;
        Options.CPlusOptions.IncludeCommentedOutDefineMacroFunctions = this.chkIncludeCommentedDefineMacro.Checked;
        Options.CPlusOptions.AttemptToDetectAssignmentOrCopyConstruction = this.chkDetectCopyAssignmentOrConstruction.Checked;
        Options.CPlusOptions.ConvertTrueFalseMacrosToBoolLiterals = this.chkTrueFalseMacrosToBoolLiterals.Checked;
        Options.CPlusOptions.ConvertBOOLTypedefToBool = this.chkConvertBOOLTypedefToBool.Checked;
        Options.CPlusOptions.ConvertCharacterPointersToString = this.chkConvertCharacterPointersToStrings.Checked;
        Options.CPlusOptions.ConvertCharacterArraysToString = this.chkConvertCharacterArraysToStrings.Checked;
        Options.CPlusOptions.AutoIncludeUsingNamespaceStdForSnippetConversions = this.chkAssumeUsingNamespaceStdForSnippets.Checked;
        Options.MiscOptions.UseWalrusOperator = this.chkWalrusOperator.Checked;
        Options.MiscOptions.ConvertSwitchCaseToMatchCase = this.chkMatchCase.Checked;
        // Trimmed but otherwise stored as typed; the label asks for semicolon-separated
        // extensions.
        Options.CPlusOptions.FileExtensions = txtFileExtensions.Text.Trim();

        // ShowDialog callers see OK only through this line; Cancel relies on the button's
        // DialogResult set in InitializeComponent.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Each time hints are turned on, the limit box is checked again, discarding an earlier
    /// unchecked choice.
    /// </summary>
    private void chkIncludeTypeHints_CheckedChanged(object sender, EventArgs e)
    {
        chkLimitOptionalTypeHintsToOuterLevel.Enabled = chkIncludeTypeHints.Checked;

        if (chkIncludeTypeHints.Checked)
            chkLimitOptionalTypeHintsToOuterLevel.Checked = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The form's Text placeholder is replaced in the constructor, and
    /// CancelButton maps Escape to the Cancel button.
    /// </summary>
    private void InitializeComponent()
    {
        this.cmdCancel = new System.Windows.Forms.Button();
        this.cmdOK = new System.Windows.Forms.Button();
        this.panel3 = new System.Windows.Forms.Panel();
        this.chkLimitOptionalTypeHintsToOuterLevel = new System.Windows.Forms.CheckBox();
        this.chkIncludeTypeHints = new System.Windows.Forms.CheckBox();
        this.chkMatchCase = new System.Windows.Forms.CheckBox();
        this.chkWalrusOperator = new System.Windows.Forms.CheckBox();
        this.chkCopyNonCodeFiles = new System.Windows.Forms.CheckBox();
        this.chkConvertCharacterArraysToStrings = new System.Windows.Forms.CheckBox();
        this.chkConvertCharacterPointersToStrings = new System.Windows.Forms.CheckBox();
        this.chkAssumeUsingNamespaceStdForSnippets = new System.Windows.Forms.CheckBox();
        this.chkIncludeCommentedDefineMacro = new System.Windows.Forms.CheckBox();
        this.chkExpandMacrosInline = new System.Windows.Forms.CheckBox();
        this.chkConvertBOOLTypedefToBool = new System.Windows.Forms.CheckBox();
        this.chkTrueFalseMacrosToBoolLiterals = new System.Windows.Forms.CheckBox();
        this.chkDetectCopyAssignmentOrConstruction = new System.Windows.Forms.CheckBox();
        this.txtFileExtensions = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this.panel3.SuspendLayout();
        this.SuspendLayout();
        // 
        // cmdCancel
        // 
        this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cmdCancel.Location = new System.Drawing.Point(617, 420);
        this.cmdCancel.Name = "cmdCancel";
        this.cmdCancel.Size = new System.Drawing.Size(100, 32);
        this.cmdCancel.TabIndex = 26;
        this.cmdCancel.Text = "Cancel";
        this.cmdCancel.UseVisualStyleBackColor = true;
        this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
        // 
        // cmdOK
        // 
        this.cmdOK.Location = new System.Drawing.Point(512, 420);
        this.cmdOK.Name = "cmdOK";
        this.cmdOK.Size = new System.Drawing.Size(100, 32);
        this.cmdOK.TabIndex = 25;
        this.cmdOK.Text = "OK";
        this.cmdOK.UseVisualStyleBackColor = true;
        this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
        // 
        // panel3
        // 
        this.panel3.BackColor = System.Drawing.SystemColors.Window;
        this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panel3.Controls.Add(this.chkLimitOptionalTypeHintsToOuterLevel);
        this.panel3.Controls.Add(this.chkIncludeTypeHints);
        this.panel3.Controls.Add(this.chkMatchCase);
        this.panel3.Controls.Add(this.chkWalrusOperator);
        this.panel3.Controls.Add(this.chkCopyNonCodeFiles);
        this.panel3.Controls.Add(this.chkConvertCharacterArraysToStrings);
        this.panel3.Controls.Add(this.chkConvertCharacterPointersToStrings);
        this.panel3.Controls.Add(this.chkAssumeUsingNamespaceStdForSnippets);
        this.panel3.Controls.Add(this.chkIncludeCommentedDefineMacro);
        this.panel3.Controls.Add(this.chkExpandMacrosInline);
        this.panel3.Controls.Add(this.chkConvertBOOLTypedefToBool);
        this.panel3.Controls.Add(this.chkTrueFalseMacrosToBoolLiterals);
        this.panel3.Controls.Add(this.chkDetectCopyAssignmentOrConstruction);
        this.panel3.Controls.Add(this.txtFileExtensions);
        this.panel3.Controls.Add(this.label1);
        this.panel3.Location = new System.Drawing.Point(15, 15);
        this.panel3.Name = "panel3";
        this.panel3.Size = new System.Drawing.Size(702, 394);
        this.panel3.TabIndex = 0;
        // 
        // chkLimitOptionalTypeHintsToOuterLevel
        // 
        this.chkLimitOptionalTypeHintsToOuterLevel.Location = new System.Drawing.Point(45, 37);
        this.chkLimitOptionalTypeHintsToOuterLevel.Name = "chkLimitOptionalTypeHintsToOuterLevel";
        this.chkLimitOptionalTypeHintsToOuterLevel.Size = new System.Drawing.Size(396, 24);
        this.chkLimitOptionalTypeHintsToOuterLevel.TabIndex = 5;
        this.chkLimitOptionalTypeHintsToOuterLevel.Text = "Limit 'Optional' type hints to the outer level";
        this.chkLimitOptionalTypeHintsToOuterLevel.UseVisualStyleBackColor = true;
        // 
        // chkIncludeTypeHints
        // 
        this.chkIncludeTypeHints.Location = new System.Drawing.Point(12, 12);
        this.chkIncludeTypeHints.Name = "chkIncludeTypeHints";
        this.chkIncludeTypeHints.Size = new System.Drawing.Size(231, 24);
        this.chkIncludeTypeHints.TabIndex = 4;
        this.chkIncludeTypeHints.Text = "Include type hints";
        this.chkIncludeTypeHints.UseVisualStyleBackColor = true;
        this.chkIncludeTypeHints.CheckedChanged += new System.EventHandler(this.chkIncludeTypeHints_CheckedChanged);
        // 
        // chkMatchCase
        // 
        this.chkMatchCase.Location = new System.Drawing.Point(12, 317);
        this.chkMatchCase.Name = "chkMatchCase";
        this.chkMatchCase.Size = new System.Drawing.Size(481, 24);
        this.chkMatchCase.TabIndex = 39;
        this.chkMatchCase.Text = "Convert 'switch/case' to Python 3.10 'match/case'";
        this.chkMatchCase.UseVisualStyleBackColor = true;
        // 
        // chkWalrusOperator
        // 
        this.chkWalrusOperator.Location = new System.Drawing.Point(12, 292);
        this.chkWalrusOperator.Name = "chkWalrusOperator";
        this.chkWalrusOperator.Size = new System.Drawing.Size(655, 24);
        this.chkWalrusOperator.TabIndex = 38;
        this.chkWalrusOperator.Text = "Use the Python 3.8 'walrus operator' to handle assignments within expressions";
        this.chkWalrusOperator.UseVisualStyleBackColor = true;
        // 
        // chkCopyNonCodeFiles
        // 
        this.chkCopyNonCodeFiles.Location = new System.Drawing.Point(12, 67);
        this.chkCopyNonCodeFiles.Name = "chkCopyNonCodeFiles";
        this.chkCopyNonCodeFiles.Size = new System.Drawing.Size(381, 24);
        this.chkCopyNonCodeFiles.TabIndex = 12;
        this.chkCopyNonCodeFiles.Text = "Copy non-code files in folder conversions";
        this.chkCopyNonCodeFiles.UseVisualStyleBackColor = true;
        // 
        // chkConvertCharacterArraysToStrings
        // 
        this.chkConvertCharacterArraysToStrings.Location = new System.Drawing.Point(12, 242);
        this.chkConvertCharacterArraysToStrings.Name = "chkConvertCharacterArraysToStrings";
        this.chkConvertCharacterArraysToStrings.Size = new System.Drawing.Size(516, 24);
        this.chkConvertCharacterArraysToStrings.TabIndex = 32;
        this.chkConvertCharacterArraysToStrings.Text = "Convert char, wchar_t, && char16_t arrays to strings";
        this.chkConvertCharacterArraysToStrings.UseVisualStyleBackColor = true;
        // 
        // chkConvertCharacterPointersToStrings
        // 
        this.chkConvertCharacterPointersToStrings.Location = new System.Drawing.Point(12, 217);
        this.chkConvertCharacterPointersToStrings.Name = "chkConvertCharacterPointersToStrings";
        this.chkConvertCharacterPointersToStrings.Size = new System.Drawing.Size(516, 24);
        this.chkConvertCharacterPointersToStrings.TabIndex = 31;
        this.chkConvertCharacterPointersToStrings.Text = "Convert char, wchar_t, && char16_t pointers to strings";
        this.chkConvertCharacterPointersToStrings.UseVisualStyleBackColor = true;
        // 
        // chkAssumeUsingNamespaceStdForSnippets
        // 
        this.chkAssumeUsingNamespaceStdForSnippets.Location = new System.Drawing.Point(12, 267);
        this.chkAssumeUsingNamespaceStdForSnippets.Name = "chkAssumeUsingNamespaceStdForSnippets";
        this.chkAssumeUsingNamespaceStdForSnippets.Size = new System.Drawing.Size(516, 24);
        this.chkAssumeUsingNamespaceStdForSnippets.TabIndex = 37;
        this.chkAssumeUsingNamespaceStdForSnippets.Text = "Assume 'using namespace std' for snippet conversions";
        this.chkAssumeUsingNamespaceStdForSnippets.UseVisualStyleBackColor = true;
        // 
        // chkIncludeCommentedDefineMacro
        // 
        this.chkIncludeCommentedDefineMacro.Location = new System.Drawing.Point(12, 117);
        this.chkIncludeCommentedDefineMacro.Name = "chkIncludeCommentedDefineMacro";
        this.chkIncludeCommentedDefineMacro.Size = new System.Drawing.Size(497, 24);
        this.chkIncludeCommentedDefineMacro.TabIndex = 26;
        this.chkIncludeCommentedDefineMacro.Text = "Include commented original #define macros in output";
        this.chkIncludeCommentedDefineMacro.UseVisualStyleBackColor = true;
        // 
        // chkExpandMacrosInline
        // 
        this.chkExpandMacrosInline.Location = new System.Drawing.Point(12, 92);
        this.chkExpandMacrosInline.Name = "chkExpandMacrosInline";
        this.chkExpandMacrosInline.Size = new System.Drawing.Size(363, 24);
        this.chkExpandMacrosInline.TabIndex = 13;
        this.chkExpandMacrosInline.Text = "Expand #define function macros inline";
        this.chkExpandMacrosInline.UseVisualStyleBackColor = true;
        // 
        // chkConvertBOOLTypedefToBool
        // 
        this.chkConvertBOOLTypedefToBool.Location = new System.Drawing.Point(12, 192);
        this.chkConvertBOOLTypedefToBool.Name = "chkConvertBOOLTypedefToBool";
        this.chkConvertBOOLTypedefToBool.Size = new System.Drawing.Size(379, 24);
        this.chkConvertBOOLTypedefToBool.TabIndex = 30;
        this.chkConvertBOOLTypedefToBool.Text = "Convert BOOL typedef to bool";
        this.chkConvertBOOLTypedefToBool.UseVisualStyleBackColor = true;
        // 
        // chkTrueFalseMacrosToBoolLiterals
        // 
        this.chkTrueFalseMacrosToBoolLiterals.Location = new System.Drawing.Point(12, 167);
        this.chkTrueFalseMacrosToBoolLiterals.Name = "chkTrueFalseMacrosToBoolLiterals";
        this.chkTrueFalseMacrosToBoolLiterals.Size = new System.Drawing.Size(488, 24);
        this.chkTrueFalseMacrosToBoolLiterals.TabIndex = 29;
        this.chkTrueFalseMacrosToBoolLiterals.Text = "Always convert TRUE/FALSE macros to True/False literals";
        this.chkTrueFalseMacrosToBoolLiterals.UseVisualStyleBackColor = true;
        // 
        // chkDetectCopyAssignmentOrConstruction
        // 
        this.chkDetectCopyAssignmentOrConstruction.Location = new System.Drawing.Point(12, 142);
        this.chkDetectCopyAssignmentOrConstruction.Name = "chkDetectCopyAssignmentOrConstruction";
        this.chkDetectCopyAssignmentOrConstruction.Size = new System.Drawing.Size(379, 24);
        this.chkDetectCopyAssignmentOrConstruction.TabIndex = 27;
        this.chkDetectCopyAssignmentOrConstruction.Text = "Detect copy assignment or construction";
        this.chkDetectCopyAssignmentOrConstruction.UseVisualStyleBackColor = true;
        // 
        // txtFileExtensions
        // 
        this.txtFileExtensions.Location = new System.Drawing.Point(511, 355);
        this.txtFileExtensions.Name = "txtFileExtensions";
        this.txtFileExtensions.Size = new System.Drawing.Size(175, 22);
        this.txtFileExtensions.TabIndex = 44;
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(12, 357);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(472, 32);
        this.label1.TabIndex = 43;
        this.label1.Text = "C/C++ file extensions (use semi-colons to delimit values)";
        // 
        // frmMiscOptions
        // 
        this.AcceptButton = this.cmdOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.cmdCancel;
        this.ClientSize = new System.Drawing.Size(732, 466);
        this.Controls.Add(this.panel3);
        this.Controls.Add(this.cmdCancel);
        this.Controls.Add(this.cmdOK);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.HelpButton = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmMiscOptions";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "<set at runtime>";
        this.panel3.ResumeLayout(false);
        this.panel3.PerformLayout();
        this.ResumeLayout(false);
    }
}
