public enum CodeLanguage
{
    /// <summary>
    /// The languages that a piece of code is tagged with, including FooCode.
    /// </summary>
    VBCode,
    CPlusCode,
    JavaCode,
    CSharpCode,
    PythonCode,
    FooCode
}
