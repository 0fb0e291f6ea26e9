using System.Linq;
using System.Text;

internal static class Comments
{
    // used to create the static local variable initialization
    private static Static_Local_Section static_local_section;

    public static void Convert_Block_Comment_To_Single_Line_Comments_If_Empty(string full_line_with_possible_white_space_before, StringBuilder converted_text, ref string leading_whitespace, bool last_comment_empty_or_not)
    {
        // The pending leading whitespace is written before the comment marker is appended, so the
        // marker follows the re-emitted line.
        static_local_section.Append_With_Trimmed_End(full_line_with_possible_white_space_before, converted_text, last_comment_empty_or_not);

        // With empty leading whitespace nothing is appended; otherwise it is used once and then
        // cleared so it is not appended twice.
        if (leading_whitespace.Length > 0)
        {
            converted_text.Append(" " + Python_Syntax.Comment_Indicator + leading_whitespace);
            leading_whitespace = "";
        }
    }

    /// <summary>
    /// Pops the top brace and reports through the out flags which kind of block it closed; all
    /// flags are false on an empty stack.
    /// </summary>
    public static void Move_Static_Local_Declarations_To_Above_Function(Python_Converter.Conversion_State conversion_state, System.Collections.Generic.List<string> file_lines_list, int class_indentation_level, bool require_waiting_for_closing_brace, out bool is_class_block, out bool is_interface_block, out bool is_method_block, out bool is_enum_block, out bool is_namespace_block)
    {
        is_class_block = false;
        is_interface_block = false;
        is_method_block = false;
        is_enum_block = false;
        is_namespace_block = false;

        if (conversion_state.Brace_Stack.Count == 0)
        {
            return;
        }

        // The brace is popped even when the waiting test below fails, so a call always consumes
        // one stack entry if there is one.
        Brace_Info brace_info = conversion_state.Brace_Stack.Pop();

        // If waiting is not required, any popped brace counts; otherwise only one already waiting
        // for its closing brace.
        if (!require_waiting_for_closing_brace || brace_info.Block_Now == Block_Now.WaitingForClosingBrace)
        {
            switch (brace_info.Block_Type)
            {
                case Block_Type_Python.MethodBlock:
                    is_method_block = true;
                    break;
                case Block_Type_Python.EnumBlock:
                    is_enum_block = true;
                    break;
                case Block_Type_Python.InterfaceBlock:
                    is_interface_block = true;
                    break;
                case Block_Type_Python.ClassBlock:
                    is_class_block = true;
                    break;
                case Block_Type_Python.NamespaceBlock:
                    is_namespace_block = true;
                    break;
            }

            // Replaces the previous section, so later appends use this brace's leading whitespace.
            static_local_section = new Static_Local_Section(brace_info);
        }
    }

    private sealed class Static_Local_Section
    {
        private readonly string leading_whitespace;

        public Static_Local_Section(Brace_Info brace_info)
        {
            leading_whitespace = brace_info.Leading_Whitespace;
        }

        /// <summary>
        /// A line that is just "}" or "};" after trimming adds only the leading whitespace.
        /// Otherwise the line follows a CRLF; if keep_line_end is false, trailing semicolons are
        /// removed, so "x = 1;;" becomes "x = 1".
        /// </summary>
        public void Append_With_Trimmed_End(string full_line, StringBuilder converted_text, bool keep_line_end)
        {
            if (leading_whitespace.Length > 0)
            {
                converted_text.Append(leading_whitespace);
            }

            // Trim is applied per comparison, so a line like "  };  " still counts as a closing
            // brace.
            if (full_line.Trim() != "}" && full_line.Trim() != "};")
            {
                if (keep_line_end)
                {
                    converted_text.Append("\r\n" + full_line);
                    return;
                }

                converted_text.Append("\r\n" + full_line.TrimEnd(new char[] { ';' }));
            }
        }
    }
}
