/*
 * Tracks which Python helper classes the converted code needs and emits their text. The static
 * constructor registers each helper once in a shared dictionary. Conversion code calls Require to
 * flag a helper as used. Output then takes one of two routes: AppendHelperClasses or Code appends
 * the text inline and clears the flags, while WriteHelperFiles writes one file per used helper and
 * leaves the flags set. WriteHelperFiles therefore has to run before any inline append, or it
 * finds nothing to write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal static class HelperClasses
    {
        /// <summary>
        /// One registered helper: its class name, its output file name, its Python text and a used
        /// flag that persists across calls until cleared.
        /// </summary>
        private sealed class HelperClassEntry
        {
            private readonly string _className;
            public readonly string FileName;
            public readonly string Text;
            public bool IsUsed { get; private set; }
            
            public HelperClassEntry(string className, string fileName, string pytext)
            {
                _className = className;
                FileName = fileName;
                Text = pytext;
            }

            public void MarkUsed()
            {
                IsUsed = true;
                // During a type scan the class name is collected as a type, unless the name is
                // empty.
                if (App.IsTypeScan && _className.Length > 0)
                    TypeCollector.Add(_className);
            }

            public void ClearUsed() => IsUsed = false;
        }

        private static readonly Dictionary<HelperClass, HelperClassEntry> _helpers;

        static HelperClasses()
        {
            _helpers = new Dictionary<HelperClass, HelperClassEntry>();
            Initialize();
        }

        /// <summary>
        /// Registers each known helper once; a helper that is not registered here is ignored by
        /// Require and reported unused by IsUsed.
        /// </summary>
        private static void Initialize()
        {
            // Clearing first means a repeat call rebuilds the table instead of throwing
            // ArgumentException on duplicate keys.
            _helpers.Clear();
            _helpers.Add(HelperClass.ArrayHelper, new HelperClassEntry(HelperClassesCPlusToPython.ArrayHelperClassName, "dorbevo_arrays.py", HelperClassesCPlusToPython.ArrayHelperClassText));
            _helpers.Add(HelperClass.RefObject, new HelperClassEntry(HelperClassesCPlusToPython.RefObjectClassName, "dorbevo_ref_object.py", HelperClassesCPlusToPython.RefObjectText));
        }

        public static void Require(HelperClass helper)
        {
            if (_helpers.ContainsKey(helper))
                _helpers[helper].MarkUsed();
        }

        public static bool IsUsed(HelperClass helper)
        {
            return _helpers.ContainsKey(helper) && _helpers[helper].IsUsed;
        }

        public static void ClearAll()
        {
            // Only the entry objects change, not the dictionary, so changing the flags while
            // enumerating Keys is allowed.
            foreach (HelperClass helper in _helpers.Keys)
                _helpers[helper].ClearUsed();
        }

        public static void AppendHelperClasses(ref string code)
        {
            foreach (HelperClass helper in _helpers.Keys)
            {
                if (_helpers[helper].IsUsed)
                {
                    // With two used helpers, each block begins with two blank-line separators and
                    // a "# Helper class added by" header naming App.ProductName.
                    string helperBlock = Environment.NewLine + Environment.NewLine + "# Helper class added by " + App.ProductName + ":";
                    helperBlock += Environment.NewLine + Environment.NewLine + _helpers[helper].Text;

                    code += helperBlock;

                    // The flag is cleared as the helper is appended, so a second call appends
                    // nothing. AnyUsed turns false afterwards.
                    _helpers[helper].ClearUsed();
                }
            }
        }

        public static void WriteHelperFiles(string destinationPath)
        {
            // TrimEnd removes every trailing separator of that kind, so "out\\" becomes "out". One
            // platform separator is then added before the file name, for example "out" plus the
            // separator plus "dorbevo_arrays.py".
            if (TextTools.EndsWith(destinationPath, '\\'))
                destinationPath = destinationPath.TrimEnd('\\');
            else if (TextTools.EndsWith(destinationPath, '/'))
                destinationPath = destinationPath.TrimEnd('/');

            foreach (HelperClass helper in _helpers.Keys)
            {
                if (_helpers[helper].IsUsed)
                {
                    string path = destinationPath + Path.DirectorySeparatorChar + _helpers[helper].FileName;

                    // The file is written without a byte-order mark and replaces any existing
                    // file. An I/O exception stops the loop, and files already written stay in
                    // place.
                    File.WriteAllText(path, _helpers[helper].Text, new UTF8Encoding(false));
                }
            }
        }

        /// <summary>
        /// Reading this does not clear any flag, unlike Code.
        /// </summary>
        public static bool AnyUsed
        {
            get
            {
                foreach (HelperClass helper in _helpers.Keys)
                {
                    if (_helpers[helper].IsUsed)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The text of every helper class the conversion used, each under a header comment, to be
        /// appended to the converted code. Reading it clears the used flags.
        /// </summary>
        public static string Code
        {
            get
            {
                // Starts empty, so the result is "" when no helper is used.
                string code = "";
                AppendHelperClasses(ref code);
                return code;
            }
        }
    }
