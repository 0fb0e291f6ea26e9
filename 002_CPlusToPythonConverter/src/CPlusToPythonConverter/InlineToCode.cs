/*
 * Keeps a static registry of the Python helper classes that converted code can depend on, each
 * with a flag that is set when conversion uses it. helperClassUsed sets the flag. addHelperClasses
 * appends the text of flagged helpers to one output file and then clears their flags.
 * writeHelperClasses writes flagged helpers as separate .py files and leaves the flags set. The
 * flags are shared across all files until cleared, so the order of these calls decides which
 * helpers end up where.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CPlusToPythonConverter
{
    internal static class InlineToCode
    {
        // ***************************
        // **** Add Helper Classes ***
        // ***************************

        static readonly Dictionary<HelperClass, HelperClassInfo> _helperClassLibrary = new Dictionary<HelperClass, HelperClassInfo>();

        /// <summary>
        /// Fills the registry once before the class is first used.
        /// </summary>
        static InlineToCode()
        {
            initializeHelperClassLibraryAndFileList();
        }

        public static void initializeHelperClassLibraryAndFileList()
        {
            // Clearing first keeps Dictionary.Add from throwing on keys already present when this
            // is called again. The entries are replaced by fresh ones with no flags set.
            _helperClassLibrary.Clear();
            _helperClassLibrary.Add(HelperClass.ArrayHelper, new HelperClassInfo(HelperClassesCPlusToPython.ArrayHelperClassName, HelperClassesCPlusToPython.ArrayHelperClassName + ".py", HelperClassesCPlusToPython.ArrayHelperClassText));
            _helperClassLibrary.Add(HelperClass.RefObject, new HelperClassInfo(HelperClassesCPlusToPython.RefObjectClassName, HelperClassesCPlusToPython.RefObjectClassName + ".py", HelperClassesCPlusToPython.RefObjectText));
        }

        public static void helperClassUsed(HelperClass helper)
        {
            // Helpers missing from the registry are ignored.
            if (!_helperClassLibrary.ContainsKey(helper))
                return;

            _helperClassLibrary[helper].used();
        }

        public static bool helperClassWillBeOutput(HelperClass helper)
        {
            if (!_helperClassLibrary.ContainsKey(helper))
                return false;

            return _helperClassLibrary[helper].willBeOutput;
        }

        public static void clearHelperClassUsage()
        {
            // Only resets flags. The registry entries themselves remain.
            foreach (HelperClass helper in _helperClassLibrary.Keys)
            {
                _helperClassLibrary[helper].clearDelayedProcessingFlag();
            }
        }

        /// <summary>
        /// After this call, the helpers it appended read as unused to writeHelperClasses and
        /// atLeastOneHelperClassWillBeAdded until helperClassUsed flags them again.
        /// </summary>
        public static void addHelperClasses(ref string fileText)
        {
            foreach (HelperClass helper in _helperClassLibrary.Keys)
            {
                if (!_helperClassLibrary[helper].willBeOutput)
                    continue;
                
                string helperText = "\r\n\r\n#Helper class added by " + App.ProductName + ":";

                helperText += "\r\n\r\n" + _helperClassLibrary[helper].text;

                fileText += helperText;

                _helperClassLibrary[helper].clearDelayedProcessingFlag();
            }
        }

        // write helper class files in same folder as converted output
        public static void writeHelperClasses(string folderPath)
        {
            string fullpath;

            // remove trailing separator so we don't have two separators when the file name is appended
            if (StringUtility.endsWith(folderPath, '\\'))
            {
                folderPath = folderPath.TrimEnd('\\');
            }
            else if (StringUtility.endsWith(folderPath, '/'))
            {
                folderPath = folderPath.TrimEnd('/');
            }

            foreach (HelperClass helper in _helperClassLibrary.Keys)
            { 
                if (_helperClassLibrary[helper].willBeOutput)
                {   
                    // Example: folder "out/" and helper "X" give "out" + separator + "X.py".
                    fullpath = folderPath + Path.DirectorySeparatorChar + _helperClassLibrary[helper].outputFileName;
                    string extraNamespaceQualifierAddedByUser = _helperClassLibrary[helper].text;

                    // The helper text is written unchanged. Whether it has a byte order mark
                    // depends on FileUtility.useByteOrderMark.
                    FileUtility.writeTextToFile(fullpath, extraNamespaceQualifierAddedByUser, new UTF8Encoding(FileUtility.useByteOrderMark));
                }
            }
        }

        public static bool atLeastOneHelperClassWillBeAdded
        {
            get
            {
                foreach (HelperClass helper in _helperClassLibrary.Keys)
                {
                    if (_helperClassLibrary[helper].willBeOutput)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// One registry entry: the helper's class name, output file name and Python text, plus its
        /// output flag.
        /// </summary>
        private class HelperClassInfo
        {
            readonly string _className;
            public string outputFileName { get; private set; }
            public string text { get; private set; }
            public bool willBeOutput { get; private set; }

            public HelperClassInfo(string className, string outFilename, string helperText)
            {
                _className = className;
                outputFileName = outFilename;
                text = helperText;
            }

            public void used()
            {
                // Setting the flag again has no further effect, but the project step below runs on
                // every call while the option is on.
                willBeOutput = true;

                // add class to project if this option is selected
                if (App._addHelperClassesToProject && _className.Length > 0)
                    ProjectFilesUtility.addCreatedFileToVSProject(_className);
            }

            /// <summary>
            /// Clears only the output flag. The name, file name and text are kept.
            /// </summary>
            public void clearDelayedProcessingFlag()
            {
                willBeOutput = false;
            }
        }
    }
}
