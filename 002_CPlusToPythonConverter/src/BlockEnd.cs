using System.Linq;
using System.Text;

internal static class BlockEnd
{
    // used to create the static local variable initialization
    private static Static_Local_Section static_local_section;

    /// <summary>
    /// Writes what a closing-brace line leaves: the pending text of the block Close popped, the
    /// line unless it is only "}" or "};", and the trailing comment passed in the third
    /// argument, which is then cleared.
    /// </summary>
    public static void WriteEnd(string full_line_with_possible_white_space_before, StringBuilder converted_text, ref string trailing_comment, bool keep_line_end)
    {
        // The pending leading whitespace is written before the comment marker is appended, so the
        // marker follows the re-emitted line.
        static_local_section.Append_With_Trimmed_End(full_line_with_possible_white_space_before, converted_text, keep_line_end);

        // With an empty trailing comment nothing is appended; otherwise it is used once and then
        // cleared so it is not appended twice.
        if (trailing_comment.Length > 0)
        {
            converted_text.Append(" " + Comments.Marker + trailing_comment);
            trailing_comment = "";
        }
    }

    /// <summary>
    /// Pops the top brace and reports through the out flags which kind of block it closed; all
    /// flags are false on an empty stack. A class, struct or union inside another one counts as a
    /// nested class.
    /// </summary>
    public static void Close(ConversionPasses.ConversionState conversion_state, System.Collections.Generic.List<string> file_lines_list, int line_index, bool require_waiting_for_closing_brace, out bool is_class_block, out bool is_nested_class_block, out bool is_method_block, out bool is_enum_block, out bool is_namespace_block)
    {
        is_class_block = false;
        is_nested_class_block = false;
        is_method_block = false;
        is_enum_block = false;
        is_namespace_block = false;

        if (conversion_state.Blocks.Count == 0)
        {
            // With no brace to pop, WriteEnd has no pending text to write, not even an earlier one.
            static_local_section = new Static_Local_Section(new Block(BlockType.UnknownBlock));
            return;
        }

        // The brace is popped even when the waiting test below fails, so a call always consumes
        // one stack entry if there is one.
        Block brace_info = conversion_state.Blocks.Pop();
        // Replaces the previous section, so later appends use this brace's leading whitespace, also
        // when the brace was not waiting for its closing brace.
        static_local_section = new Static_Local_Section(brace_info);

        // If waiting is not required, any popped brace counts; otherwise only one already waiting
        // for its closing brace.
        if (!require_waiting_for_closing_brace || brace_info.Status == BlockStatus.WaitingForClosingBrace)
        {
            switch (brace_info.Type)
            {
                case BlockType.MethodBlock:
                    is_method_block = true;
                    break;
                case BlockType.EnumBlock:
                    is_enum_block = true;
                    break;
                case BlockType.InterfaceBlock:
                case BlockType.ClassBlock:
                case BlockType.StructureBlock:
                case BlockType.UnionBlock:
                    is_nested_class_block = IsInsideClass(conversion_state.Blocks);
                    is_class_block = !is_nested_class_block;
                    break;
                case BlockType.NamespaceBlock:
                    is_namespace_block = true;
                    break;
            }
        }
    }

    private static bool IsInsideClass(System.Collections.Generic.Stack<Block> blocks)
    {
        return blocks.Any(block => block.Type == BlockType.ClassBlock || block.Type == BlockType.StructureBlock || block.Type == BlockType.UnionBlock || block.Type == BlockType.InterfaceBlock);
    }

    private sealed class Static_Local_Section
    {
        private readonly string leading_whitespace;

        public Static_Local_Section(Block brace_info)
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
