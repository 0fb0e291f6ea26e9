using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// The main window: C++ source on the left, the Python conversion on the right.
    /// </summary>
    internal partial class MainForm : Form
    {
        /// <summary>
        /// The window that is open; the sample runner shows its source and result here.
        /// </summary>
        public static MainForm Instance { get; private set; }

        /// <summary>
        /// When set, a conversion runs on the caller's thread instead of the background worker.
        /// </summary>
        public static bool ConvertSynchronously { get; set; }

        public MainForm()
        {
            InitializeComponent();
            Instance = this;
            SampleRunner.AddSampleMenus();
        }

        public string SourceText
        {
            get { return txtSource.Text; }
            set
            {
                // Mono's TextBox fails when its whole text is replaced under a selection.
                txtSource.Select(0, 0);
                txtSource.Text = value;
            }
        }

        public void SetResult(string result)
        {
            txtResult.Select(0, 0);
            txtResult.Text = result;
        }

        public void AddSampleMenuItem(string caption, string tag)
        {
            mnuSamples.DropDownItems.Add(NewSampleItem(caption, tag));
        }

        public void AddSampleSubMenu(string caption, Dictionary<string, string> captionToTag)
        {
            ToolStripMenuItem subMenu = new ToolStripMenuItem(caption);

            foreach (KeyValuePair<string, string> item in captionToTag)
                subMenu.DropDownItems.Add(NewSampleItem(item.Key, item.Value));

            mnuSamples.DropDownItems.Add(subMenu);
        }

        private ToolStripMenuItem NewSampleItem(string caption, string tag)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(caption);
            item.Tag = tag;
            item.Click += mnuSample_Click;
            return item;
        }

        private void mnuSample_Click(object sender, EventArgs e)
        {
            RunConversion(() => SampleRunner.LoadSample(true, (string)((ToolStripMenuItem)sender).Tag));
        }

        private void mnuConvert_Click(object sender, EventArgs e)
        {
            RunConversion(() => SetResult(ConversionEngine.Convert(SourceText, false, "", "")));
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            App.CancelRequested = true;
        }

        /// <summary>
        /// Only Cancel is available while a conversion runs.
        /// </summary>
        private void RunConversion(Action conversion)
        {
            mnuConvert.Enabled = mnuSamples.Enabled = mnuOptions.Enabled = false;
            mnuCancel.Enabled = true;

            try
            {
                conversion();
            }
            finally
            {
                mnuConvert.Enabled = mnuSamples.Enabled = mnuOptions.Enabled = true;
                mnuCancel.Enabled = false;
            }
        }

        private void mnuMiscOptions_Click(object sender, EventArgs e)
        {
            using (frmMiscOptions dialog = new frmMiscOptions())
            {
                dialog.ShowDialog(this);
            }
        }
    }
}
