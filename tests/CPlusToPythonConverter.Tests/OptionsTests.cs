/*
 * Checks that the options dialog shows the stored settings, that OK writes them to the settings
 * file while Cancel leaves file and values alone, and how stored text and the file extension list
 * come back. The constructor clears settings so each test starts from defaults.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

public class OptionsTests
{
    public OptionsTests()
    {
        TestSupport.ClearSettings();
    }

    [Fact]
    public void DialogShowsStoredValues()
    {
        Options.Common.NumberOfSpaces = 6;
        Options.Common.UseTabs = true;
        // Only cxx is given, yet the dialog shows the required extensions first and a dot added.
        Options.CPlusPlus.FileExtensions = "cxx";

        using (frmMiscOptions dialog = new frmMiscOptions())
        {
            Assert.Equal(6, TestSupport.Control<NumericUpDown>(dialog, "numNumberOfSpaces").Value);
            Assert.True(TestSupport.Control<RadioButton>(dialog, "optTabs").Checked);
            // The space count is disabled while tabs are chosen.
            Assert.False(TestSupport.Control<NumericUpDown>(dialog, "numNumberOfSpaces").Enabled);
            Assert.Equal(".cpp;.c;.hpp;.h;.cxx", TestSupport.Control<TextBox>(dialog, "txtFileExtensions").Text);
        }
    }

    [Fact]
    public void OkSavesEverySettingForTheNextRun()
    {
        using (frmMiscOptions dialog = new frmMiscOptions())
        {
            dialog.Show();
            TestSupport.Control<NumericUpDown>(dialog, "numNumberOfSpaces").Value = 2;
            TestSupport.Control<RadioButton>(dialog, "optSlashN").Checked = true;
            TestSupport.Control<CheckBox>(dialog, "chkWalrusOperator").Checked = false;
            TestSupport.Control<Button>(dialog, "cmdOK").PerformClick();
        }

        // Reads the file itself to show OK wrote to disk, not only to memory.
        string stored = File.ReadAllText(DorbevoSettings.SettingsFilePath);
        Assert.Contains("number_of_spaces=2", stored);
        Assert.Equal(2, Options.Common.NumberOfSpaces);
        Assert.True(Options.Common.UseNewlineOnlyLineEndings);
        Assert.False(Options.Python.UseWalrusOperator);
    }

    [Fact]
    public void CancelWritesNothing()
    {
        Options.Common.NumberOfSpaces = 3;
        string before = File.ReadAllText(DorbevoSettings.SettingsFilePath);

        using (frmMiscOptions dialog = new frmMiscOptions())
        {
            dialog.Show();
            TestSupport.Control<NumericUpDown>(dialog, "numNumberOfSpaces").Value = 8;
            TestSupport.Control<RadioButton>(dialog, "optTabs").Checked = true;
            TestSupport.Control<Button>(dialog, "cmdCancel").PerformClick();
        }

        Assert.Equal(before, File.ReadAllText(DorbevoSettings.SettingsFilePath));
        Assert.Equal(3, Options.Common.NumberOfSpaces);
    }

    [Fact]
    public void StoredTextKeepsLineBreaksAndEqualSigns()
    {
        // Line breaks, an equal sign and a backslash in one value must come back unchanged and
        // leave the next setting intact.
        Options.General.HeaderText = "# a = b\r\n# c\\d";
        Options.Common.NumberOfSpaces = 5;

        Assert.Equal("# a = b\r\n# c\\d", Options.General.HeaderText);
        Assert.Equal(5, Options.Common.NumberOfSpaces);
    }

    /// <summary>
    /// Empty input gives the full default list; stars are stripped and dots added; missing required
    /// extensions go first, then the entered ones in their order, without repeats.
    /// </summary>
    [Theory]
    [InlineData("", ".cpp;.c;.cc;.cxx;.cppm;.hpp;.h;.hh;.hxx;.inc;.inl")]
    [InlineData("*.cc;*.hh", ".cpp;.c;.hpp;.h;.cc;.hh")]
    [InlineData("c;cpp", ".hpp;.h;.c;.cpp")]
    public void FileExtensionsGetTheRequiredOnesAndTheirDots(string entered, string stored)
    {
        Options.CPlusPlus.FileExtensions = entered;

        Assert.Equal(stored, Options.CPlusPlus.FileExtensions);
    }
}
