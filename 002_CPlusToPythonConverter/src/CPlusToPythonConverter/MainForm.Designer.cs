namespace CPlusToPythonConverter
{
    internal partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem mnuConvert;
        private System.Windows.Forms.ToolStripMenuItem mnuCancel;
        private System.Windows.Forms.ToolStripMenuItem mnuSamples;
        private System.Windows.Forms.ToolStripMenuItem mnuOptions;
        private System.Windows.Forms.ToolStripMenuItem mnuMiscOptions;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.TextBox txtSource;
        private System.Windows.Forms.TextBox txtResult;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            menuStrip = new System.Windows.Forms.MenuStrip();
            mnuConvert = new System.Windows.Forms.ToolStripMenuItem();
            mnuCancel = new System.Windows.Forms.ToolStripMenuItem();
            mnuSamples = new System.Windows.Forms.ToolStripMenuItem();
            mnuOptions = new System.Windows.Forms.ToolStripMenuItem();
            mnuMiscOptions = new System.Windows.Forms.ToolStripMenuItem();
            splitContainer = new System.Windows.Forms.SplitContainer();
            lblSource = new System.Windows.Forms.Label();
            lblResult = new System.Windows.Forms.Label();
            txtSource = new System.Windows.Forms.TextBox();
            txtResult = new System.Windows.Forms.TextBox();
            menuStrip.SuspendLayout();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip
            // 
            menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { mnuConvert, mnuCancel, mnuSamples, mnuOptions });
            menuStrip.Location = new System.Drawing.Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new System.Drawing.Size(984, 24);
            // 
            // mnuConvert
            // 
            mnuConvert.Name = "mnuConvert";
            mnuConvert.Text = "&Convert";
            mnuConvert.Click += new System.EventHandler(mnuConvert_Click);
            // 
            // mnuCancel
            // 
            mnuCancel.Enabled = false;
            mnuCancel.Name = "mnuCancel";
            mnuCancel.Text = "C&ancel";
            mnuCancel.Click += new System.EventHandler(mnuCancel_Click);
            // 
            // mnuSamples
            // 
            mnuSamples.Name = "mnuSamples";
            mnuSamples.Text = "&Samples";
            // 
            // mnuOptions
            // 
            mnuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { mnuMiscOptions });
            mnuOptions.Name = "mnuOptions";
            mnuOptions.Text = "&Options";
            // 
            // mnuMiscOptions
            // 
            mnuMiscOptions.Name = "mnuMiscOptions";
            mnuMiscOptions.Text = "&Miscellaneous Options...";
            mnuMiscOptions.Click += new System.EventHandler(mnuMiscOptions_Click);
            // 
            // splitContainer
            // 
            splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer.Location = new System.Drawing.Point(0, 24);
            splitContainer.Name = "splitContainer";
            splitContainer.Panel1.Controls.Add(txtSource);
            splitContainer.Panel1.Controls.Add(lblSource);
            splitContainer.Panel2.Controls.Add(txtResult);
            splitContainer.Panel2.Controls.Add(lblResult);
            splitContainer.Size = new System.Drawing.Size(984, 637);
            splitContainer.SplitterDistance = 490;
            // 
            // lblSource
            // 
            lblSource.Dock = System.Windows.Forms.DockStyle.Top;
            lblSource.Name = "lblSource";
            lblSource.Size = new System.Drawing.Size(490, 20);
            lblSource.Text = "C++ source";
            // 
            // lblResult
            // 
            lblResult.Dock = System.Windows.Forms.DockStyle.Top;
            lblResult.Name = "lblResult";
            lblResult.Size = new System.Drawing.Size(490, 20);
            lblResult.Text = "Python";
            // 
            // txtSource
            // 
            txtSource.AcceptsReturn = true;
            txtSource.AcceptsTab = true;
            txtSource.Dock = System.Windows.Forms.DockStyle.Fill;
            txtSource.Font = new System.Drawing.Font("Courier New", 9.75F);
            txtSource.MaxLength = 0;
            txtSource.Multiline = true;
            txtSource.Name = "txtSource";
            txtSource.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txtSource.WordWrap = false;
            // 
            // txtResult
            // 
            txtResult.Dock = System.Windows.Forms.DockStyle.Fill;
            txtResult.Font = new System.Drawing.Font("Courier New", 9.75F);
            txtResult.Multiline = true;
            txtResult.Name = "txtResult";
            txtResult.ReadOnly = true;
            txtResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txtResult.WordWrap = false;
            // 
            // MainForm
            // 
            ClientSize = new System.Drawing.Size(984, 661);
            Controls.Add(splitContainer);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            Name = "MainForm";
            Text = "C++ to Python Converter";
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel1.PerformLayout();
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.Panel2.PerformLayout();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
