using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Shows the program's help. Each topic is a plain text file, help/&lt;topic&gt;.txt, shipped in the
/// program's folder.
/// </summary>
internal static class HelpViewer {
    public static string TopicFilePath(string topic) {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help", topic + ".txt");
    }

    /// <summary>
    /// Shows the topic's text in a message box; a topic without a help file says so instead.
    /// </summary>
    public static void ShowTopic(string topic) {
        string path = TopicFilePath(topic);
        if (File.Exists(path)) {
            MessageBox.Show(File.ReadAllText(path), App.ProductName + " Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        } else {
            MessageBox.Show("No help is available for '" + topic + "' (" + path + " was not found).", App.ProductName + " Help", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
