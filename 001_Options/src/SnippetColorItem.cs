/// <summary>
/// Categories of snippet text that each take a color, from keywords to module names.
/// </summary>
public enum SnippetColorItem
{
    KeywordItems,
    TypeItems,
    CommentItems,
    PreprocessorTermItems,
    StringLiteralItems,
    IncludeFilesOrModuleNames
}
