/*
 * Declares shared internal types in the global namespace and holds no logic. One interface pairs a
 * piece of text with an integer position. The enums name categories for parsing and conversion,
 * such as bracket shapes, STL containers, operators, line categories and parse states. Each member
 * takes its ordinal value from zero, so the first member listed is what an unset field or
 * default() holds.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

/// <summary>
/// Implementers expose read-only Text and Position; nothing here fixes what Position counts or what
/// range it may take.
/// </summary>
internal interface IPositionedText
{
    int Position { get; }
    String Text { get; }

}

internal enum SourceLocationKind
{
    SampleLocation,
    FileLocation
}

internal enum BracketType
{
    Round,
    Square,
    Curly,
    Angle,
    /// <summary>
    /// None is listed last, so its value is 4, while default(BracketType) is Round (0) and not
    /// None.
    /// </summary>
    None
}

internal enum CollectionKind
{
    ListType,
    DictionaryType,
    ArrayType
}

internal enum CodeOrigin
{
    UserCode,
    CustomAssemblyCode,
    SystemAssemblyCode
}

internal enum VariableScope
{
    Local,
    ClassLevel,
    Global
}

internal enum TypeCategory
{
    ClassType,
    DotNetStructType,
    InterfaceType,
    EnumType,
    DelegateType,
    /// <summary>
    /// None is last here too (value 5), so an unset TypeCategory reads as ClassType.
    /// </summary>
    None
}

internal enum CommentKind
{
    Note,
    Warning,
    ToDo
}

internal enum StlContainerType
{
    /// <summary>
    /// None is first (0), so an unset field means no STL container.
    /// </summary>
    None,
    STLVector,
    STLMap,
    STLUnorderedMap,
    STLLinkedList,
    STLStack,
    STLQueue,
    STLDeque,
    STLSet,
    STLUnorderedSet
}

internal enum ControlBlockType
{
    /// <summary>
    /// NoBlock is first, so it is the zero default for an unset field.
    /// </summary>
    NoBlock,
    IfBlock,
    ElseIfBlock,
    ForBlock,
    WhileBlock,
    DoWhileBlock,
    SwitchBlock,
    OtherBlock
}

internal enum CodeView
{
    OriginalCode,
    ConvertedCode
}



internal enum OperatorKind
{
    OpAddition,
    OpBitwiseAnd,
    OpBitwiseOr,
    OpFunctorMethod,
    OpLogicalAnd,
    OpLogicalOr,
    OpIndirection,
    OpDereference,
    OpAdditionAssignment,
    OpSubtractionAssignment,
    OpMultiplyAssignment,
    OpDivisionAssignment,
    OpExclusiveOrAssignment,
    OpModulusAssignment,
    OpBitwiseAndAssignment,
    OpBitWiseOrAssignment,
    OpLeftShiftAssignment,
    OpRightShiftAssignment,
    OpDecrement,
    OpDivision,
    OpEquality,
    OpExclusiveOr,
    OpExplicitCast,
    OpGreaterThan,
    OpGreaterThanOrEqual,
    OpIncrement,
    OpInequality,
    OpLeftShift,
    OpLessThan,
    OpLessThanOrEqual,
    OpLogicalNot,
    OpModulus,
    OpMultiply,
    OpOnesComplement,
    OpRightShift,
    OpSubtraction,
    OpUnaryNegation,
    OpUnaryPlus,
    /// <summary>
    /// OpNotConverted is last (value 38) and is not the default; default(OperatorKind) is
    /// OpAddition.
    /// </summary>
    OpNotConverted
}

internal enum NameConflictKind
{
    None,
    MemberNamedSameAsNestedType
}

internal enum MemberLookupScope
{
    None_CPlusToCSharp,
    FieldInitializers_CPlusToCSharp,
    TypesAndStaticMembers,
    BaseClasses,
    Members,
    BaseClassMembers
}

internal enum TypeKind
{
    /// <summary>
    /// None is first (0) and is the default for an unset TypeKind.
    /// </summary>
    None,
    FundamentalType,
    EnumType,
    TemplateTypeParameter,
    ClassicUserDefinedType,
    FunctionPointerType
}

internal enum LineCategory
{
    /// <summary>
    /// Other is first, so any line left unclassified defaults to it.
    /// </summary>
    Other,
    APIDeclaration,
    FunctionPointer,
    DeclspecProperty,
    NamespaceAlias,
    NamespaceStatement,
    AbstractMethodHeader,
    MethodHeader,
    MethodHeaderDeclaration,
    ClassHeader,
    StructureHeader,
    EnumHeader,
    FieldDeclaration,
    AccessRedeclaration,
    UnionHeader
}

internal enum InheritanceAccess
{
    NotApplicable,
    PrivateInheritance,
    PublicInheritance,
    ProtectedInheritance
}

internal enum ParseState
{
    /// <summary>
    /// HeaderState is zero, so an unset ParseState starts in the header state.
    /// </summary>
    HeaderState,
    WaitingForClosingBrace
}
