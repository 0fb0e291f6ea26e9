#pragma warning disable CS8618

// Special class files that are used with converted C++ code
internal enum SpecialClassFileCategory
{
    None,
    PreUtilityClass,
    VectorHelper,
    RandomNumbersHelper,
    RefObject,
    StringFunctionsHelper,
    NestedLambdaClass,
    ConsoleInput,
    PairTuple
}
