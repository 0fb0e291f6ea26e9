internal partial class frmMiscOptions {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.CheckBox chkConvertCharacterArraysToStrings;
    private System.Windows.Forms.CheckBox chkConvertCharacterPointersToStrings;
    private System.Windows.Forms.CheckBox chkAssumeUsingNamespaceStdForSnippets;
    private System.Windows.Forms.CheckBox chkIncludeCommentedDefineMacro;
    private System.Windows.Forms.CheckBox chkExpandMacrosInline;
    private System.Windows.Forms.CheckBox chkConvertBOOLTypedefToBool;
    private System.Windows.Forms.CheckBox chkTrueFalseMacrosToBoolLiterals;
    private System.Windows.Forms.CheckBox chkDetectCopyAssignmentOrConstruction;
    private System.Windows.Forms.TextBox txtFileExtensions;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button cmdCancel;
    private System.Windows.Forms.Button cmdOK;
    private System.Windows.Forms.CheckBox chkCopyNonCodeFilesInFolderConversions;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.NumericUpDown numPrivateUnderscores;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.RadioButton optSlashN;
    private System.Windows.Forms.RadioButton optSlashRSlashN;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Label lblIndentType;
    private System.Windows.Forms.RadioButton optSpaces;
    private System.Windows.Forms.RadioButton optTabs;
    private System.Windows.Forms.Label lblNumberSpaces;
    private System.Windows.Forms.NumericUpDown numNumberOfSpaces;
    private System.Windows.Forms.CheckBox chkConvertConstantsToAllCaps;
    private System.Windows.Forms.CheckBox chkConvertEnumItemsToAllCaps;
    private System.Windows.Forms.CheckBox chkWalrusOperator;

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        cmdCancel = new System.Windows.Forms.Button();
        cmdOK = new System.Windows.Forms.Button();
        panel3 = new System.Windows.Forms.Panel();
        chkConvertEnumItemsToAllCaps = new System.Windows.Forms.CheckBox();
        chkConvertConstantsToAllCaps = new System.Windows.Forms.CheckBox();
        label2 = new System.Windows.Forms.Label();
        numPrivateUnderscores = new System.Windows.Forms.NumericUpDown();
        groupBox4 = new System.Windows.Forms.GroupBox();
        optSlashN = new System.Windows.Forms.RadioButton();
        optSlashRSlashN = new System.Windows.Forms.RadioButton();
        groupBox3 = new System.Windows.Forms.GroupBox();
        lblIndentType = new System.Windows.Forms.Label();
        optSpaces = new System.Windows.Forms.RadioButton();
        optTabs = new System.Windows.Forms.RadioButton();
        lblNumberSpaces = new System.Windows.Forms.Label();
        numNumberOfSpaces = new System.Windows.Forms.NumericUpDown();
        chkCopyNonCodeFilesInFolderConversions = new System.Windows.Forms.CheckBox();
        chkConvertCharacterArraysToStrings = new System.Windows.Forms.CheckBox();
        chkConvertCharacterPointersToStrings = new System.Windows.Forms.CheckBox();
        chkAssumeUsingNamespaceStdForSnippets = new System.Windows.Forms.CheckBox();
        chkIncludeCommentedDefineMacro = new System.Windows.Forms.CheckBox();
        chkExpandMacrosInline = new System.Windows.Forms.CheckBox();
        chkConvertBOOLTypedefToBool = new System.Windows.Forms.CheckBox();
        chkTrueFalseMacrosToBoolLiterals = new System.Windows.Forms.CheckBox();
        chkDetectCopyAssignmentOrConstruction = new System.Windows.Forms.CheckBox();
        txtFileExtensions = new System.Windows.Forms.TextBox();
        label1 = new System.Windows.Forms.Label();
        chkWalrusOperator = new System.Windows.Forms.CheckBox();
        panel3.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)numPrivateUnderscores).BeginInit();
        groupBox4.SuspendLayout();
        groupBox3.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)numNumberOfSpaces).BeginInit();
        SuspendLayout();
        // 
        // cmdCancel
        // 
        cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cmdCancel.Location = new System.Drawing.Point(641, 634);
        cmdCancel.Name = "cmdCancel";
        cmdCancel.Size = new System.Drawing.Size(90, 32);
        cmdCancel.TabIndex = 26;
        cmdCancel.Text = "Cancel";
        cmdCancel.UseVisualStyleBackColor = true;
        cmdCancel.Click += new System.EventHandler(this.cmdCancelClick);
        // 
        // cmdOK
        // 
        cmdOK.Location = new System.Drawing.Point(546, 634);
        cmdOK.Name = "cmdOK";
        cmdOK.Size = new System.Drawing.Size(90, 32);
        cmdOK.TabIndex = 25;
        cmdOK.Text = "OK";
        cmdOK.UseVisualStyleBackColor = true;
        cmdOK.Click += new System.EventHandler(this.cmdOKClick);
        // 
        // panel3
        // 
        panel3.BackColor = System.Drawing.SystemColors.Window;
        panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        panel3.Controls.Add(chkWalrusOperator);
        panel3.Controls.Add(chkConvertEnumItemsToAllCaps);
        panel3.Controls.Add(chkConvertConstantsToAllCaps);
        panel3.Controls.Add(label2);
        panel3.Controls.Add(numPrivateUnderscores);
        panel3.Controls.Add(groupBox4);
        panel3.Controls.Add(groupBox3);
        panel3.Controls.Add(chkCopyNonCodeFilesInFolderConversions);
        panel3.Controls.Add(chkConvertCharacterArraysToStrings);
        panel3.Controls.Add(chkConvertCharacterPointersToStrings);
        panel3.Controls.Add(chkAssumeUsingNamespaceStdForSnippets);
        panel3.Controls.Add(chkIncludeCommentedDefineMacro);
        panel3.Controls.Add(chkExpandMacrosInline);
        panel3.Controls.Add(chkConvertBOOLTypedefToBool);
        panel3.Controls.Add(chkTrueFalseMacrosToBoolLiterals);
        panel3.Controls.Add(chkDetectCopyAssignmentOrConstruction);
        panel3.Controls.Add(txtFileExtensions);
        panel3.Controls.Add(label1);
        panel3.Location = new System.Drawing.Point(15, 15);
        panel3.Name = "panel3";
        panel3.Size = new System.Drawing.Size(716, 608);
        panel3.TabIndex = 0;
        // 
        // chkConvertEnumItemsToAllCaps
        // 
        chkConvertEnumItemsToAllCaps.Location = new System.Drawing.Point(12, 277);
        chkConvertEnumItemsToAllCaps.Name = "chkEnumItemAllCaps";
        chkConvertEnumItemsToAllCaps.Size = new System.Drawing.Size(318, 24);
        chkConvertEnumItemsToAllCaps.TabIndex = 5;
        chkConvertEnumItemsToAllCaps.Text = "Convert enum items to all caps";
        chkConvertEnumItemsToAllCaps.UseVisualStyleBackColor = true;
        // 
        // chkConvertConstantsToAllCaps
        // 
        chkConvertConstantsToAllCaps.Location = new System.Drawing.Point(12, 252);
        chkConvertConstantsToAllCaps.Name = "chkConstantsAllCaps";
        chkConvertConstantsToAllCaps.Size = new System.Drawing.Size(318, 24);
        chkConvertConstantsToAllCaps.TabIndex = 4;
        chkConvertConstantsToAllCaps.Text = "Convert constants to all caps";
        chkConvertConstantsToAllCaps.UseVisualStyleBackColor = true;
        // 
        // label2
        // 
        label2.Location = new System.Drawing.Point(12, 211);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(395, 20);
        label2.TabIndex = 2;
        label2.Text = "Leading underscores for private members:";
        // 
        // numPrivateUnderscores
        // 
        numPrivateUnderscores.Location = new System.Drawing.Point(434, 208);
        numPrivateUnderscores.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
        numPrivateUnderscores.Name = "numPrivateUnderscores";
        numPrivateUnderscores.Size = new System.Drawing.Size(44, 22);
        numPrivateUnderscores.TabIndex = 3;
        numPrivateUnderscores.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
        // 
        // groupBox4
        // 
        groupBox4.Controls.Add(optSlashN);
        groupBox4.Controls.Add(optSlashRSlashN);
        groupBox4.Location = new System.Drawing.Point(12, 12);
        groupBox4.Name = "groupBox4";
        groupBox4.Size = new System.Drawing.Size(213, 65);
        groupBox4.TabIndex = 0;
        groupBox4.TabStop = false;
        groupBox4.Text = "Line endings";
        // 
        // optSlashN
        // 
        optSlashN.Location = new System.Drawing.Point(123, 30);
        optSlashN.Name = "optSlashN";
        optSlashN.Size = new System.Drawing.Size(73, 24);
        optSlashN.TabIndex = 1;
        optSlashN.Text = "\\n";
        optSlashN.UseVisualStyleBackColor = true;
        // 
        // optSlashRSlashN
        // 
        optSlashRSlashN.Location = new System.Drawing.Point(30, 30);
        optSlashRSlashN.Name = "optSlashRSlashN";
        optSlashRSlashN.Size = new System.Drawing.Size(80, 24);
        optSlashRSlashN.TabIndex = 0;
        optSlashRSlashN.Text = "\\r\\n";
        optSlashRSlashN.UseVisualStyleBackColor = true;
        // 
        // groupBox3
        // 
        groupBox3.Controls.Add(lblIndentType);
        groupBox3.Controls.Add(optSpaces);
        groupBox3.Controls.Add(optTabs);
        groupBox3.Controls.Add(lblNumberSpaces);
        groupBox3.Controls.Add(numNumberOfSpaces);
        groupBox3.Location = new System.Drawing.Point(12, 93);
        groupBox3.Name = "groupBox3";
        groupBox3.Size = new System.Drawing.Size(466, 100);
        groupBox3.TabIndex = 1;
        groupBox3.TabStop = false;
        groupBox3.Text = "Indentation";
        // 
        // lblIndentType
        // 
        lblIndentType.Location = new System.Drawing.Point(30, 30);
        lblIndentType.Name = "lblIndentType";
        lblIndentType.Size = new System.Drawing.Size(201, 20);
        lblIndentType.TabIndex = 0;
        lblIndentType.Text = "Preferred type:";
        // 
        // optSpaces
        // 
        optSpaces.Checked = true;
        optSpaces.Location = new System.Drawing.Point(256, 28);
        optSpaces.Name = "optSpaces";
        optSpaces.Size = new System.Drawing.Size(110, 24);
        optSpaces.TabIndex = 1;
        optSpaces.TabStop = true;
        optSpaces.Text = "Spaces";
        optSpaces.UseVisualStyleBackColor = true;
        // 
        // optTabs
        // 
        optTabs.Location = new System.Drawing.Point(373, 28);
        optTabs.Name = "optTabs";
        optTabs.Size = new System.Drawing.Size(87, 24);
        optTabs.TabIndex = 2;
        optTabs.Text = "Tabs";
        optTabs.UseVisualStyleBackColor = true;
        optTabs.CheckedChanged += new System.EventHandler(this.OptTabsCheckedChanged);
        // 
        // lblNumberSpaces
        // 
        lblNumberSpaces.Location = new System.Drawing.Point(30, 65);
        lblNumberSpaces.Name = "lblNumberSpaces";
        lblNumberSpaces.Size = new System.Drawing.Size(201, 20);
        lblNumberSpaces.TabIndex = 3;
        lblNumberSpaces.Text = "Number of spaces:";
        // 
        // numNumberOfSpaces
        // 
        numNumberOfSpaces.Location = new System.Drawing.Point(256, 62);
        numNumberOfSpaces.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
        numNumberOfSpaces.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
        numNumberOfSpaces.Name = "numNumberOfSpaces";
        numNumberOfSpaces.Size = new System.Drawing.Size(44, 22);
        numNumberOfSpaces.TabIndex = 4;
        numNumberOfSpaces.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
        // 
        // chkCopyNonCodeFilesInFolderConversions
        // 
        chkCopyNonCodeFilesInFolderConversions.Location = new System.Drawing.Point(12, 302);
        chkCopyNonCodeFilesInFolderConversions.Name = "chkCopyNonCodeFilesInFolderConversions";
        chkCopyNonCodeFilesInFolderConversions.Size = new System.Drawing.Size(381, 24);
        chkCopyNonCodeFilesInFolderConversions.TabIndex = 6;
        chkCopyNonCodeFilesInFolderConversions.Text = "Copy non-code files in folder conversions";
        chkCopyNonCodeFilesInFolderConversions.UseVisualStyleBackColor = true;
        // 
        // chkConvertCharacterArraysToStrings
        // 
        chkConvertCharacterArraysToStrings.Location = new System.Drawing.Point(12, 477);
        chkConvertCharacterArraysToStrings.Name = "chkConvertCharacterArraysToStrings";
        chkConvertCharacterArraysToStrings.Size = new System.Drawing.Size(516, 24);
        chkConvertCharacterArraysToStrings.TabIndex = 32;
        chkConvertCharacterArraysToStrings.Text = "Convert char, wchar_t, && char16_t arrays to strings";
        chkConvertCharacterArraysToStrings.UseVisualStyleBackColor = true;
        // 
        // chkConvertCharacterPointersToStrings
        // 
        chkConvertCharacterPointersToStrings.Location = new System.Drawing.Point(12, 452);
        chkConvertCharacterPointersToStrings.Name = "chkConvertCharacterPointersToStrings";
        chkConvertCharacterPointersToStrings.Size = new System.Drawing.Size(516, 24);
        chkConvertCharacterPointersToStrings.TabIndex = 31;
        chkConvertCharacterPointersToStrings.Text = "Convert char, wchar_t, && char16_t pointers to strings";
        chkConvertCharacterPointersToStrings.UseVisualStyleBackColor = true;
        // 
        // chkAssumeUsingNamespaceStdForSnippets
        // 
        chkAssumeUsingNamespaceStdForSnippets.Location = new System.Drawing.Point(12, 502);
        chkAssumeUsingNamespaceStdForSnippets.Name = "chkAssumeUsingNamespaceStdForSnippets";
        chkAssumeUsingNamespaceStdForSnippets.Size = new System.Drawing.Size(516, 24);
        chkAssumeUsingNamespaceStdForSnippets.TabIndex = 37;
        chkAssumeUsingNamespaceStdForSnippets.Text = "Assume 'using namespace std' for snippet conversions";
        chkAssumeUsingNamespaceStdForSnippets.UseVisualStyleBackColor = true;
        // 
        // chkIncludeCommentedDefineMacro
        // 
        chkIncludeCommentedDefineMacro.Location = new System.Drawing.Point(12, 352);
        chkIncludeCommentedDefineMacro.Name = "chkIncludeCommentedDefineMacro";
        chkIncludeCommentedDefineMacro.Size = new System.Drawing.Size(497, 24);
        chkIncludeCommentedDefineMacro.TabIndex = 26;
        chkIncludeCommentedDefineMacro.Text = "Include commented original #define macros in output";
        chkIncludeCommentedDefineMacro.UseVisualStyleBackColor = true;
        // 
        // chkExpandMacrosInline
        // 
        chkExpandMacrosInline.Location = new System.Drawing.Point(12, 327);
        chkExpandMacrosInline.Name = "chkExpandMacrosInline";
        chkExpandMacrosInline.Size = new System.Drawing.Size(363, 24);
        chkExpandMacrosInline.TabIndex = 7;
        chkExpandMacrosInline.Text = "Expand #define function macros inline";
        chkExpandMacrosInline.UseVisualStyleBackColor = true;
        // 
        // chkConvertBOOLTypedefToBool
        // 
        chkConvertBOOLTypedefToBool.Location = new System.Drawing.Point(12, 427);
        chkConvertBOOLTypedefToBool.Name = "chkConvertBOOLTypedefToBool";
        chkConvertBOOLTypedefToBool.Size = new System.Drawing.Size(379, 24);
        chkConvertBOOLTypedefToBool.TabIndex = 30;
        chkConvertBOOLTypedefToBool.Text = "Convert BOOL typedef to bool";
        chkConvertBOOLTypedefToBool.UseVisualStyleBackColor = true;
        // 
        // chkTrueFalseMacrosToBoolLiterals
        // 
        chkTrueFalseMacrosToBoolLiterals.Location = new System.Drawing.Point(12, 402);
        chkTrueFalseMacrosToBoolLiterals.Name = "chkTrueFalseMacrosToBoolLiterals";
        chkTrueFalseMacrosToBoolLiterals.Size = new System.Drawing.Size(488, 24);
        chkTrueFalseMacrosToBoolLiterals.TabIndex = 29;
        chkTrueFalseMacrosToBoolLiterals.Text = "Always convert TRUE/FALSE macros to True/False literals";
        chkTrueFalseMacrosToBoolLiterals.UseVisualStyleBackColor = true;
        // 
        // chkDetectCopyAssignmentOrConstruction
        // 
        chkDetectCopyAssignmentOrConstruction.Location = new System.Drawing.Point(12, 377);
        chkDetectCopyAssignmentOrConstruction.Name = "chkDetectCopyAssignmentOrConstruction";
        chkDetectCopyAssignmentOrConstruction.Size = new System.Drawing.Size(379, 24);
        chkDetectCopyAssignmentOrConstruction.TabIndex = 27;
        chkDetectCopyAssignmentOrConstruction.Text = "Detect copy assignment or construction";
        chkDetectCopyAssignmentOrConstruction.UseVisualStyleBackColor = true;
        // 
        // txtFileExtensions
        // 
        txtFileExtensions.Location = new System.Drawing.Point(524, 568);
        txtFileExtensions.Name = "txtFileExtensions";
        txtFileExtensions.Size = new System.Drawing.Size(175, 22);
        txtFileExtensions.TabIndex = 44;
        // 
        // label1
        // 
        label1.Location = new System.Drawing.Point(12, 570);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(508, 20);
        label1.TabIndex = 43;
        label1.Text = "C/C++ file extensions (use semi-colons to delimit values):";
        // 
        // chkWalrusOperator
        // 
        chkWalrusOperator.Location = new System.Drawing.Point(12, 527);
        chkWalrusOperator.Name = "chkWalrusOperator";
        chkWalrusOperator.Size = new System.Drawing.Size(667, 24);
        chkWalrusOperator.TabIndex = 38;
        chkWalrusOperator.Text = "Use the Python 3.8 'walrus operator' to handle assignments within expressions";
        chkWalrusOperator.UseVisualStyleBackColor = true;
        // 
        // frmMiscOptions
        // 
        AcceptButton = cmdOK;
        AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        BackColor = System.Drawing.SystemColors.Control;
        CancelButton = cmdCancel;
        ClientSize = new System.Drawing.Size(746, 679);
        Controls.Add(panel3);
        Controls.Add(cmdCancel);
        Controls.Add(cmdOK);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        HelpButton = true;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "frmMiscOptions";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "<set at runtime>";
        panel3.ResumeLayout(false);
        panel3.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)numPrivateUnderscores).EndInit();
        groupBox4.ResumeLayout(false);
        groupBox3.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)numNumberOfSpaces).EndInit();
        ResumeLayout(false);
    }
    #endregion
}
