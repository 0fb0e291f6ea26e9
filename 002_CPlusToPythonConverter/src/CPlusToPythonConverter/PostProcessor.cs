using System;

namespace CPlusToPythonConverter
{
    /// <summary>
    /// The last step of a conversion: the output settings applied to the finished Python.
    /// </summary>
    internal static class PostProcessor
    {
        /// <summary>
        /// Applies operator and comment-token spacing line by line and ends every line with the
        /// line ending the settings ask for.
        /// </summary>
        public static void Apply(ref string result)
        {
            string[] lines = result.Replace("\r\n", "\n").Split('\n');

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                Options.PythonOptions.AdjustOperatorSpacing(ref line);
                lines[i] = Options.PythonOptions.ApplyCommentTokenSpacing(line);
            }

            result = string.Join(Options.Common.UseNewlineOnlyLineEndings ? "\n" : "\r\n", lines);
        }
    }
}
