using System;
using System.Drawing;
using System.Windows.Forms;

namespace CPPtoPython
{
    internal class StyledForm : Form
    {
        // One font serves every styled form, so opening forms makes no new font handles.
        private static readonly Font ControlFont = new Font("Segoe UI", 9f);

        public StyledForm()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // Base load runs first so Load handlers see controls before the font is reset.
            base.OnLoad(e);
            // Only direct children get the font; controls nested inside panels or group boxes keep
            // theirs.
            foreach (object control in this.Controls)
            {
                ((Control)control).Font = ControlFont;
            }
        }
    }
}
