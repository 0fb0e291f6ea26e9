/*
 * Runs the private static entry point by reflection and expects it to open a MainForm that is also
 * MainForm.Instance.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using CPlusToPythonConverter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void StartOpensTheMainWindow()
    {
        Form shown = null;
        EventHandler onIdle = null;
        // On the first idle the handler removes itself, records the open form and closes it, so
        // Invoke can return.
        onIdle = (sender, e) =>
        {
            Application.Idle -= onIdle;
            shown = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            shown?.Close();
        };
        Application.Idle += onIdle;

        MethodInfo main = typeof(MainForm).Assembly.GetType("Converter.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        main.Invoke(null, null);

        Assert.IsType<MainForm>(shown);
        Assert.Same(shown, MainForm.Instance);
    }
}
