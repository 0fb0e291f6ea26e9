/// <summary>
/// Built-in samples; EOF is a sentinel that marks the end of the sample list.
/// </summary>
public enum Sample
{
    Arrays,
    Collections,
    ConstructorsAndDestructors,
    DeclspecProperties,
    DefaultParameterValues,
    DefinesSample,
    ExceptionHandling,
    FunctionPointers,
    Indexers,
    Inheritance,
    Loops,
    OperatorOverloading,
    PureVirtualMethods,
    Switch,
    EOF
}
