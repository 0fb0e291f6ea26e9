/// <summary>
/// VBCode comes first, so it is what a new variable of this type holds.
/// </summary>
public enum SourceCodeType // source code type
{
    VBCode,
    CPlusCode,
    JavaCode,
    CSharpCode,
    PythonCode,
    FooCode
}
