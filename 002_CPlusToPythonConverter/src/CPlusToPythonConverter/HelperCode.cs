using System.Collections.Generic;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// Helper code that converted code depends on; the engine appends each required helper after
    /// the converted code. A new conversion starts with none required.
    /// </summary>
    internal static class HelperCode
    {
        /// <summary>
        /// Copies an object passed by value whose class has no copy constructor of its own.
        /// </summary>
        public const string CopyConstructor = "CopyConstructor";

        /// <summary>
        /// Console input as C++ streams read it: read_token() gives the next whitespace-separated
        /// token ("cin &gt;&gt; x") converted by the given type, or one character for a char, and
        /// read_line() the rest of the current line ("getline(cin, s)"). Both share one buffer
        /// over sys.stdin, and read_token() gives None at the end of the input.
        /// </summary>
        public const string ConsoleInput = "ConsoleInput";

        private static readonly List<string> required = new List<string>();

        public static bool HasHelpers
        {
            get { return required.Count > 0; }
        }

        public static IEnumerable<string> Helpers
        {
            get { return required.ToArray(); }
        }

        public static void Require(string helper)
        {
            if (!required.Contains(helper))
                required.Add(helper);
        }

        public static void Reset()
        {
            required.Clear();
        }

        /// <summary>
        /// The Python text of a helper; with withHeading it starts with a comment that names the
        /// program that added it.
        /// </summary>
        public static string GetHelperCode(string helper, bool withHeading)
        {
            string code = "";

            switch (helper)
            {
                case CopyConstructor:
                    code = "import copy";
                    break;
                case ConsoleInput:
                    // A tab in these lines stands for one indent unit.
                    code = string.Join("\r\n", new string[] {
                        "import sys",
                        "",
                        "_input_rest = \"\"",
                        "",
                        "def read_line():",
                        "\tglobal _input_rest",
                        "\tsys.stdout.flush()",
                        "\tline = _input_rest if _input_rest else sys.stdin.readline()",
                        "\t_input_rest = \"\"",
                        "\treturn line[:-1] if line.endswith(\"\\n\") else line",
                        "",
                        "def read_token(kind = str):",
                        "\tglobal _input_rest",
                        "\tsys.stdout.flush()",
                        "\t_input_rest = _input_rest.lstrip()",
                        "\twhile not _input_rest:",
                        "\t\t_input_rest = sys.stdin.readline()",
                        "\t\tif not _input_rest:",
                        "\t\t\treturn None",
                        "\t\t_input_rest = _input_rest.lstrip()",
                        "\ttoken = _input_rest[0] if kind is None else _input_rest.split(None, 1)[0]",
                        "\t_input_rest = _input_rest[len(token):]",
                        "\treturn token if kind is None else kind(token)" }).Replace("\t", OutputFormat.IndentUnit);
                    break;
            }

            if (withHeading)
                code = "# Helper code added by " + App.ProductName + ":\r\n" + code;

            return code;
        }
    }
}
