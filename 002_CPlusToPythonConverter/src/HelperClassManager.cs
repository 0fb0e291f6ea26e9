using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Tracks which helper classes the generated Python code uses, so that only those are appended to
/// the output or written as files.
/// </summary>
internal static class HelperClassManager
    {
        /// <summary>
        /// One helper, holding the name it is reported under, its output file name, its Python text
        /// and a used flag.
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
                // The class name is reported only when the App flag is set and the name is not
                // empty.
                if (App.Copyright_Dorbevo_Software_Solutions_g21 && _className.Length > 0)
                    _g119._g122(_className);
            }

            public void ClearUsed() => IsUsed = false;
        }

        private static readonly Dictionary<Copyright_Dorbevo_Software_Solutions_g3831, HelperClassEntry> _helpers;

        static HelperClassManager()
        {
            _helpers = new Dictionary<Copyright_Dorbevo_Software_Solutions_g3831, HelperClassEntry>();
            Initialize();
        }

        /// <summary>
        /// Registers each known helper once; a helper that is not registered here is ignored by
        /// MarkUsed and reported unused by IsUsed.
        /// </summary>
        private static void Initialize()
        {
            _helpers.Clear();
            _helpers.Add(Copyright_Dorbevo_Software_Solutions_g3831.ArrayHelper, new HelperClassEntry(HelperClasses.ArrayHelperClassName, "dorbevo_arrays" + App._g105, HelperClasses.ArrayHelperClassText));
            _helpers.Add(Copyright_Dorbevo_Software_Solutions_g3831.RefObject, new HelperClassEntry(HelperClasses.RefObjectClassName, "dorbevo_ref_object" + App._g105, HelperClasses.RefObjectText));
        }

        public static void MarkUsed(Copyright_Dorbevo_Software_Solutions_g3831 helper)
        {
            if (_helpers.ContainsKey(helper))
                _helpers[helper].MarkUsed();
        }

        public static bool IsUsed(Copyright_Dorbevo_Software_Solutions_g3831 helper)
        {
            return _helpers.ContainsKey(helper) && _helpers[helper].IsUsed;
        }

        public static void ClearAll()
        {
            foreach (Copyright_Dorbevo_Software_Solutions_g3831 helper in _helpers.Keys)
                _helpers[helper].ClearUsed();
        }

        /// <summary>
        /// Appends every used helper after the code and clears its flag, so a second call will not
        /// append it again.
        /// </summary>
        public static void AppendHelperClasses(ref string code)
        {
            foreach (Copyright_Dorbevo_Software_Solutions_g3831 helper in _helpers.Keys)
            {
                if (_helpers[helper].IsUsed)
                {
                    string trailingComments = Environment.NewLine + Environment.NewLine + "# Helper class added by " + App.ProductName + ":";
                    trailingComments += Environment.NewLine + Environment.NewLine + _helpers[helper].Text;

                    code += trailingComments;

                    // Clearing here means WriteHelperFiles and AnyUsed no longer see this helper
                    // after it has been appended.
                    _helpers[helper].ClearUsed();
                }
            }
        }

        public static void WriteHelperFiles(string destinationPath)
        {
            // A trailing separator is stripped so that exactly one separator is placed before the
            // file name.
            if (_g2769._g2774(destinationPath, '\\'))
                destinationPath = destinationPath.TrimEnd('\\');
            else if (_g2769._g2774(destinationPath, '/'))
                destinationPath = destinationPath.TrimEnd('/');

            // Writes every helper still marked used, each to its own file; the used flags are left
            // set.
            foreach (Copyright_Dorbevo_Software_Solutions_g3831 helper in _helpers.Keys)
            {
                if (_helpers[helper].IsUsed)
                {
                    string path = destinationPath + Path.DirectorySeparatorChar + _helpers[helper].FileName;
                    string helperFileOutput = _helpers[helper].Text;

                    Copyright_Dorbevo_Software_Solutions_g1321._g1333(path, helperFileOutput, new UTF8Encoding(Copyright_Dorbevo_Software_Solutions_g1321._g1329));
                }
            }
        }

        public static bool AnyUsed
        {
            get
            {
                foreach (Copyright_Dorbevo_Software_Solutions_g3831 helper in _helpers.Keys)
                {
                    if (_helpers[helper].IsUsed)
                        return true;
                }

                return false;
            }
        }
    }
