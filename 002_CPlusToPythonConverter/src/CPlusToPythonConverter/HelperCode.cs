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
            }

            if (withHeading)
                code = "# Helper code added by " + App.ProductName + ":\r\n" + code;

            return code;
        }
    }
}
