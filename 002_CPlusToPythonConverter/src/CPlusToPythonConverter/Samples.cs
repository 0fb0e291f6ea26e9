using System;
using System.IO;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// The built-in C++ sample programs, one per <see cref="Sample"/> value but EOF. They ship as
    /// data files in the "samples" folder beside the program.
    /// </summary>
    static class Samples
    {
        /// <summary>
        /// Reads samples/&lt;sampleName&gt;.cpp from the program's folder into source. Samples have no
        /// stored conversion, so target is always empty. A name without a file throws
        /// FileNotFoundException.
        /// </summary>
        public static void GetSourceAndTarget(string sampleName, out string source, out string target)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", sampleName + ".cpp");

            // The files may hold bare line feeds; the source box and the converter get the same
            // "\r\n" line breaks as text typed into the window.
            source = File.ReadAllText(path).Replace("\r\n", "\n").Replace("\n", "\r\n");
            target = "";
        }
    }
}
