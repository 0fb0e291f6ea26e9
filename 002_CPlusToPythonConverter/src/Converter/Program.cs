/*
 * Starts the Windows Forms app and runs its main form on the UI thread until that form closes.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Converter
{
    enum SourceType { ArrayObjectType, GenericTypeWithIndexer, NonGenericTypeWithIndexer, None }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must precede creating any window, or this call throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CPlusToPythonConverter.MainForm());
        }
    }
}
