/// <summary>
/// Snippet elements that can be given their own colour.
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
