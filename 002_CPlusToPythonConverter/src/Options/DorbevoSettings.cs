using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// The program's one settings store. Every setting is a "key=value" line in a plain text file in
/// the user's application-data folder (for example ~/.config/CPlusToPythonConverter/settings.txt
/// under Mono, %APPDATA%\CPlusToPythonConverter\settings.txt on Windows). The file is read on every
/// get and rewritten on every set, so a value saved by one part of the program (or by an earlier
/// run) is what the next read returns, and a key with no stored value gives the caller's default.
/// </summary>
public static class DorbevoSettings
{
    /// <summary>
    /// Worked out on each use, so the folder follows the environment at the time of the call.
    /// </summary>
    public static string SettingsFilePath
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), App.ProductName, "settings.txt"); }
    }

    public static bool GetBoolean(string key, bool defaultValue)
    {
        string stored;
        bool value;
        if (ReadAll().TryGetValue(key, out stored) && bool.TryParse(stored, out value))
            return value;
        return defaultValue;
    }

    public static void SetBoolean(string key, bool value)
    {
        SetString(key, value ? "True" : "False");
    }

    public static int GetInteger(string key, int defaultValue)
    {
        string stored;
        int value;
        if (ReadAll().TryGetValue(key, out stored) && int.TryParse(stored, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        return defaultValue;
    }

    public static void SetInteger(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetString(string key, string defaultValue)
    {
        string stored;
        if (ReadAll().TryGetValue(key, out stored))
            return stored;
        return defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Dictionary<string, string> settings = ReadAll();
        settings[key] = value;

        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, string> setting in settings)
            text.Append(setting.Key).Append('=').Append(Escape(setting.Value)).Append('\n');

        string path = SettingsFilePath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text.ToString(), Encoding.UTF8);
    }

    /// <summary>
    /// All stored settings in file order; an absent file gives none. A line is split at its first
    /// '=', so keys hold no '=' while values may.
    /// </summary>
    private static Dictionary<string, string> ReadAll()
    {
        Dictionary<string, string> settings = new Dictionary<string, string>();
        string path = SettingsFilePath;
        if (!File.Exists(path))
            return settings;

        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            int equalsIndex = line.IndexOf('=');
            if (equalsIndex > 0)
                settings[line.Substring(0, equalsIndex)] = Unescape(line.Substring(equalsIndex + 1));
        }
        return settings;
    }

    /// <summary>
    /// Keeps a value on one line: backslashes and line breaks are written as \\, \n and \r.
    /// </summary>
    private static string Escape(string value)
    {
        return value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    private static string Unescape(string value)
    {
        StringBuilder result = new StringBuilder(value.Length);
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] == '\\' && i + 1 < value.Length)
            {
                i++;
                if (value[i] == 'n')
                    result.Append('\n');
                else if (value[i] == 'r')
                    result.Append('\r');
                else
                    result.Append(value[i]);
            }
            else
                result.Append(value[i]);
        }
        return result.ToString();
    }
}
