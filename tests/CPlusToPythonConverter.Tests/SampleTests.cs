/*
 * Picks Methods, then Pure Virtual Methods, from the Samples menu and checks that the C++ sample
 * lands in the source box and its Python prints each shape's area.
 */
using System.Linq;
using System.Windows.Forms;
using CPlusToPythonConverter;
using Xunit;

public class SampleTests
{
    [Fact]
    public void ChoosingASampleShowsItsCPlusPlusAndItsPython()
    {
        // Synchronous, so the result box is filled when the click returns.
        MainForm.ConvertSynchronously = true;
        using (MainForm window = new MainForm())
        {
            ToolStripMenuItem samples = TestSupport.Control<ToolStripMenuItem>(window, "mnuSamples");
            ToolStripMenuItem methods = samples.DropDownItems.OfType<ToolStripMenuItem>().Single(item => item.Text == "Methods");
            methods.DropDownItems.OfType<ToolStripMenuItem>().Single(item => item.Text == "Pure Virtual Methods").PerformClick();

            Assert.Contains("virtual int Area() = 0;", window.SourceText);
            Assert.Equal("Square has area 16\nRectangle has area 21\n", TestSupport.RunPython(TestSupport.Control<TextBox>(window, "txtResult").Text));
        }
    }
}
