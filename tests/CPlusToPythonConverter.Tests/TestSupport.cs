using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// What the tests share: a settings folder of their own, access to a window's controls, and
/// running the converted Python.
/// </summary>
static class TestSupport
{
    static TestSupport()
    {
        // Mono reads the application-data folder from XDG_CONFIG_HOME, so the settings of a test
        // run never touch the user's.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "cpp2py-tests-" + Process.GetCurrentProcess().Id));
    }

    public static void ClearSettings()
    {
        if (File.Exists(DorbevoSettings.SettingsFilePath))
            File.Delete(DorbevoSettings.SettingsFilePath);
    }

    public static T Control<T>(object form, string name)
    {
        return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>
    /// Runs the Python with python3 and gives back what it printed; a failing run fails the test
    /// with Python's error.
    /// </summary>
    public static string RunPython(string code, string input = "")
    {
        string path = Path.Combine(Path.GetTempPath(), "cpp2py-" + Guid.NewGuid().ToString("N") + ".py");
        File.WriteAllText(path, code);
        ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + path + "\"")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        using (Process python = Process.Start(start))
        {
            python.StandardInput.Write(input);
            python.StandardInput.Close();
            string output = python.StandardOutput.ReadToEnd();
            string error = python.StandardError.ReadToEnd();
            python.WaitForExit();
            File.Delete(path);
            if (python.ExitCode != 0)
                throw new Exception("python3 failed: " + error + Environment.NewLine + code);
            return output.Replace("\r\n", "\n");
        }
    }
}
