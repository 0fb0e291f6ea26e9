using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

/// <summary>
/// Pairs a piece of text with its position in the source.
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

/// <summary>
/// None comes last here, so the default value of this type is ClassType, not None.
/// </summary>
internal enum TypeCategory
{
    ClassType,
    DotNetStructType,
    InterfaceType,
    EnumType,
    DelegateType,
    None
}

internal enum CommentKind
{
    Note,
    Warning,
    ToDo
}

/// <summary>
/// None is the default value, meaning the type is not one of the listed containers.
/// </summary>
internal enum StlContainerType
{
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

/// <summary>
/// NoBlock is the default value, meaning no control block applies.
/// </summary>
internal enum ControlBlockType
{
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

/// <summary>
/// Each name states the construct the warning is about. The suffix names the direction:
/// _PythonTarget concerns the Python output, _CPlusSource concerns C++ input in general, and
/// _CPlusToPython concerns this pair of languages only. The default value is InvalidSyntax.
/// </summary>
internal enum ConversionNoteType
{
    InvalidSyntax,
    /// <summary>
    /// Assignments inside expressions either stay unconverted or are pulled out into their own
    /// statement. The next value covers the extracted case.
    /// </summary>
    AssignmentsWithinExpressionsNotConverted_PythonTarget,
    ExtractedAssignmentWithinExpression_PythonTarget,
    /// <summary>
    /// Marks a division that may have been integer division in C++. It may act differently in
    /// Python.
    /// </summary>
    PossibleIntegerDivision_PythonTarget,
    MultipleConstructors_PythonTarget,
    PointerArithmeticOnArray_CPlusSource,
    NoEquivalentToStdFormatFillChar_CPlusSource,
    NoEquivalentToStdFormatSignOption_CPlusSource,
    NoEquivalentToStdFormatCenterAlignment_CPlusSource,
    NoEquivalentToStdFormatType_CPlusSource,
    NoEquivalentToStdFormatAlternateForm_CPlusSource,
    ConstEvalMethod_CPlusSource,
    ConstInitField_CPlusSource,
    CPlus20Coroutines_CPlusSource,
    EnumsMustBeNamed_CPlusSource,
    ClassesMustBeNamed_CPlusSource,
    ConceptsNotConverted_CPlusSource,
    ConstraintsNotConverted_CPlusSource,
    SpaceshipOperator_CPlusSource,
    AutoFunctionTypeNotDetermined_CPlusSource,
    IfConstexpr_CPlusSource,
    FunctionTryBlock_CPlusSource,
    ConditionalTypeDef_CPlusSource,
    MemberNamedSameAsNestedType_CPlusSource,
    ClassCannotInheritFromTypeParameter_CPlusSource,
    /// <summary>
    /// The Cin and Cout groups mark stream manipulators and flags that get no direct equivalent.
    /// Each flag and its "No" form are separate values.
    /// </summary>
    CinBoolAlpha_CPlusSource,
    CinNoBoolAlpha_CPlusSource,
    CinHex_CPlusSource,
    CinOct_CPlusSource,
    /// <summary>
    /// The next four values concern a define or typedef that appears inside preprocessor
    /// conditionals. It is either left unreplaced or replaced only within that conditional's scope.
    /// </summary>
    DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced_CPlusSource,
    DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope_CPlusSource,
    TypedefDefinedInMultiplePreprocessorConditionalsAndCannotBeReplaced_CPlusSource,
    TypedefsDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope_CPlusSource,
    MethodReturningPointerToValueType_CPlusSource,
    CopyConstructor_CPlusSource,
    CopyAssignment_CPlusSource,
    PointerArithmeticDetectedOnVariable_CPlusSource,
    PointerArithmeticDetectedOnParameter_CPlusSource,
    ConstructorHasCallsToMultipleBaseClassConstructors_CPlusSource,
    FriendClass_CPlusSource,
    AccessDeclarations_CPlusSource,
    ExternVariableDeclarations_CPlusSource,
    OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted_CPlusSource,
    MethodFormatNotRecognized_CPlusSource,
    StatementNotRecognized_CPlusSource,
    DataMemberPointer_CPlusSource,
    RValueReference_CPlusSource,
    ExceptBlocks_CPlusSource,
    UnionsNotSupported_CPlusSource,
    ClassicTypeId_CPlusSource,
    MethodImplementationNotFound_CPlusSource,
    MacroReplacedInLine_CPlusSource,
    MultipleInheritance_CPlusSource,
    DefineMacroIgnored_CPlusSource,
    CPlus11AttributesIgnored_CPlusSource,
    NoEscapingQuestionMark_CPlusSource,
    StaticAssert_CPlusSource,
    InlineNamespaces_CPlusSource,
    AlignAs_CPlusSource,
    AlignOf_CPlusSource,
    NoEquivalentToTheFollowingMacro_CPlusSource,
    NoNeedToImportTemplateClasses_CPlusSource,
    NoNeedToExportTemplateClasses_CPlusSource,
    MostDeclSpecModifiersCannotBeConverted_CPlusSource,
    OpExplicitMustBeConvertedManually_CPlusSource,
    NoEquivalentToCPlus11TemplatesAliases_CPlusSource,
    NoEquivalentToUsingDeclarationsWhichOperateOnBaseClassMembers_CPlusSource,
    SizeOfRatioWasReplaced_CPlusSource,
    NoEquivalentToDecltype_CPlusSource,
    OriginalTypeDeclarationContainedUnconvertedModifiers_CPlusSource,
    CPlusTemplateSpecializationIsRemoved_CPlusSource,
    CPlusNestedTemplates_CPlusSource,
    CPlusTemplateSpecifiersWithNonTypeParametersCannotBeConverted_CPlusSource,
    CPlusTemplateSpecifiersContainingDefaultsCannotBeConverted_CPlusSource,
    CPlusTemplateSpecifierWasReplaced_CPlusSource,
    TemplateOnVariable_CPlusSource,
    NoEquivalentToVariadicTemplates_CPlusSource,
    NoEquivalentToReinterpretCast_CPlusSource,
    NoEquivalentToConstCast_CPlusSource,
    MethodDeclarationNotFound_CPlusSource,
    FollowingIncludeDirectiveIgnored_CPlusSource,
    CantSetMaximumStringWidthInFormatSpecifier_CPlusSource,
    CallsToSetfUsingTwoArgs_CPlusSource,
    CoutFillFunction_CPlusSource,
    CoutInternal_CPlusSource,
    CoutShowBase_CPlusSource,
    CoutShowPoint_CPlusSource,
    CoutShowPos_CPlusSource,
    CoutUnitBuf_CPlusSource,
    CoutUppercase_CPlusSource,
    CoutFlush_CPlusSource,
    CoutNoShowBase_CPlusSource,
    CoutNoShowPoint_CPlusSource,
    CoutNoShowPos_CPlusSource,
    CoutNoUnitBuf_CPlusSource,
    CoutNoUppercase_CPlusSource,
    CoutSetBase_CPlusSource,
    CoutSetFill_CPlusSource,
    MemoryMgtFunction_CPlusSource,
    NoEquivalentToSTLQueueBackMethod_CPlusSource,
    NoEquivalentToSTLListEraseMethod_CPlusSource,
    NoEquivalentToSTLListInsertMethod_CPlusSource,
    NoEquivalentToSTLVectorEraseMethod_CPlusSource,
    NoEquivalentToSTLVectorInsertMethod_CPlusSource,
    NoEquivalentToStandardStringEraseIfUsedAsRValue_CPlusSource,
    NoEquivalentToStandardStringInsertIfUsedAsRValue_CPlusSource,
    NoEquivalentToStandardStringReplaceIfUsedAsRValue_CPlusSource,
    IteratorContext_CPlusSource,
    HWDArgumentInMessageBoxCallIgnored_CPlusSource,
    NoEquivalentToNoExcept_CPlusSource,
    NoEquivalentToEqualsDelete_CPlusSource,
    NoEquivalentToEqualsDefault_CPlusSource,
    CallbackNotAvailable_CPlusSource,
    WINAPINotAvailable_CPlusSource,
    APIENTRYNotAvailable_CPlusSource,
    EXPORTNotAvailable_CPlusSource,
    EXAPINotAvailable_CPlusSource,
    FastcallNotAvailable_CPlusSource,
    SaveregsNotAvailable_CPlusSource,
    StdcallNotAvailable_CPlusSource,
    CheckReturnNotAvailable_CPlusSource,
    CDeclNotAvailable_CPlusSource,
    InterruptModifer_CPlusSource,
    FarModifier_CPlusSource,
    SegmentRegisterKeywordsNotSupported_CPlusSource,
    AutoVariables_CPlusSource,
    HugeVariables_CPlusSource,
    RegisterVariables_CPlusSource,
    NoEquivalentToReferencesToValueTypes_CPlusSource,
    NoEquivalentToPointersToValueTypes_CPlusSource,
    NoEquivalentToReferencesToVariables_CPlusSource,
    NoEquivalentToCPlus11SuffixReturnTypeSyntax_CPlusSource,
    TargetLanguageHasNoConceptOfFriendFunction_CPlusSource,
    CopyFromMethodConvertedFromCopyAssignmentOperator_CPlusSource,
    ConstructorDeclaredOutsideOfClass_CPlusSource,
    NoNeedOfForwardClassDeclarations_CPlusSource,
    ImplementationOfTypeNotFound_CPlusSource,
    TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions_CPlusSource,
    NoEquivalentToDefiningStructInParameterList_CPlusSource,
    NoConceptOfPrivateInheritance_CPlusSource,
    NoConceptOfProtectedInheritance_CPlusSource,
    TargetLanguageDoesNotAllowBitFields_CPlusSource,
    ConstVolatileMethodsNotAvailable_CPlusSource,
    ConstMethodsNotAvailable_CPlusSource,
    VolatileMethodsNotAvailable_CPlusSource,
    /// <summary>
    /// From here on, values apply only to C++ to Python conversion.
    /// </summary>
    AnonymousNamespace_CPlusToPython,
    BlockLambda_CPlusToPython,
    JaggedArrays_CPlusToPython,
    DllImportAPIDeclaration_CPlusToPython,
    CoutBoolAlpha_CPlusToPython,
    CoutNoBoolAlpha_CPlusToPython,
    FormatSpecifierZeroPaddingWithMinimumWidth_CPlusToPython,
    FormatSpecifierCannotBeConverted_CPlusToPython,
    LockGuardBlock_CPlusToPython,
    NoGotosOrLabels_CPlusToPython,
    OperatorCannotBeConverted_CPlusToPython,
    NoEquivalentToVolatileVariables_CPlusToPython,
    Attributes_CPlusToPython,
    CallsToPostIncrementAndPostIncrementInControlStatements_CPlusToPython,
    StaticLocalVariableMoved_CPlusToPython,
    StaticLocalVariable_CPlusToPython,
    DefineConstantDefinedInDifferentWays_CPlusToPython,
    NoEquivalentToSizeOf_CPlusToPython,
    NoPreprocessor_CPlusToPython,
    SettingFormatSpecifierMaximumStringWidth_CPlusToPython,
    DecompositionDeclaration_CPlusToPython,
    NoEquivalentToNamespaceAliases_CPlusToPython,
    NoEquivalentToDesignatedInitializers_CPlusToPython,
}

/// <summary>
/// OpNotConverted is the last value and marks an operator with no conversion. OpFunctorMethod is
/// the function-call operator form.
/// </summary>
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
    /// Must stay last if code treats it as the end marker after the real operators.
    /// </summary>
    OpNotConverted
}

/// <summary>
/// None is the default value. The other value matches
/// ConversionNoteType.MemberNamedSameAsNestedType_CPlusSource.
/// </summary>
internal enum NameConflictKind
{
    None,
    MemberNamedSameAsNestedType
}

/// <summary>
/// The first two names carry a _CPlusToCSharp suffix, unlike the rest, so they mark scopes tied to
/// that other pair of languages.
/// </summary>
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
    None,
    FundamentalType,
    EnumType,
    TemplateTypeParameter,
    ClassicUserDefinedType,
    FunctionPointerType
}

/// <summary>
/// Other is the default value, used for a line that fits none of the listed kinds.
/// </summary>
internal enum LineCategory
{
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

/// <summary>
/// The private and protected values match the warnings NoConceptOfPrivateInheritance and
/// NoConceptOfProtectedInheritance.
/// </summary>
internal enum InheritanceAccess
{
    NotApplicable,
    PrivateInheritance,
    PublicInheritance,
    ProtectedInheritance
}

/// <summary>
/// HeaderState is the default value, so parsing starts there.
/// </summary>
internal enum ParseState
{
    HeaderState,
    WaitingForClosingBrace
}
