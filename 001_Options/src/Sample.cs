/*
 * Enumerates sample categories starting explicitly at zero, so each value equals its position; EOF
 * comes last, after TypeDefSamples.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625

public enum Sample 
{
    Arrays = 0,
    Collections,
    ConstructorsAndDestructors,
    DeclspecProperties,
    DefaultParameterValues,
    DefinesSample,
    FunctionPointers,
    Indexers,
    Inheritance,
    OperatorOverloading,
    PureVirtualMethods,
    TypeDefSamples,
    EOF
}
