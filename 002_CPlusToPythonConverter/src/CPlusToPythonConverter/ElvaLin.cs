/*
 * Declares three enums for the converter: named samples, the kinds of parsed code block, and the
 * kinds of helper class. The first member of each is zero and is the default value.
 */
namespace CPlusToPythonConverter
{
    internal enum Sample
    {
        Arrays,
        Collections,
        ConstructorsAndDestructors,
        DefaultParameterValues,
        DefinesSample,
        ExceptionHandling,
        FunctionPointers,
        Indexers,
        Inheritance,
        Loops,
        ModernCPlus,
        Operators,
        PureVirtualMethods,
        Switch,
        VariableParams,
        /// <summary>
        /// EOF comes right after the fifteen samples, so its value is 15, which equals the number
        /// of samples before it.
        /// </summary>
        EOF
    }

    internal enum CodeBlockType
    {
        UnknownBlock,
        ExceptBlock,
        NamespaceBlock,
        ClassBlock,
        EnumBlock,
        InterfaceBlock,
        MethodBlock,
        IfBlock,
        ElseIfBlock,
        ElseBlock,
        SwitchBlock,
        DoWhileBlock,
        WhileBlock,
        ForBlock,
        TryBlock,
        CatchBlock
    }

    internal enum HelperClassKind
    {
        None,
        RefObject,
        ArrayHelper
    }
}
