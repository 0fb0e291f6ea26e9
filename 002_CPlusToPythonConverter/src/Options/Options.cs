/*
 * Holds the converter's user settings and the shared enums and interface that the rest of the
 * program uses. SourceOptions and PythonOptions expose each setting as a static property backed by
 * a string key in DorbevoSettings. Each getter passes its own default to that store, and each
 * setter writes straight back, so the store is the only shared state. FileExtensions is the one
 * property with logic: the setter normalizes a semicolon-separated list before storing it, and the
 * getter adds header extensions if they are absent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using static System.Math;

namespace Options
{
    /// <summary>
    /// Each option is read through DorbevoSettings on every access with a fixed default, so
    /// nothing is cached here and a changed setting takes effect on the next read.
    /// </summary>
    public static class SourceOptions
    {
        private const string AnonymousEnumValuesKey = "convert_anonymous_enum_values_to_integer_constants";
        /// <summary>
        /// Defaults to true, as do most flags in this class, so a fresh settings store enables the
        /// conversion.
        /// </summary>
        public static bool ConvertAnonymousEnumValuesToIntegerConstants { get { return DorbevoSettings.GetBoolean(AnonymousEnumValuesKey, true); } set { DorbevoSettings.SetBoolean(AnonymousEnumValuesKey, value); } }

        private const string TrueFalseMacrosKey = "convert_true_false_macros_to_bool_literals";
        public static bool ConvertTrueFalseMacrosToBoolLiterals { get { return DorbevoSettings.GetBoolean(TrueFalseMacrosKey, true); } set { DorbevoSettings.SetBoolean(TrueFalseMacrosKey, value); } }

        private const string BoolTypedefKey = "convert_bool_typedef_to_boolean";
        public static bool ConvertBoolTypedefToBoolean { get { return DorbevoSettings.GetBoolean(BoolTypedefKey, true); } set { DorbevoSettings.SetBoolean(BoolTypedefKey, value); } }

        private const string UsingNamespaceStdKey = "assume_using_namespace_std_for_snippets";
        public static bool AssumeUsingNamespaceStdForSnippets { get { return DorbevoSettings.GetBoolean(UsingNamespaceStdKey, true); } set { DorbevoSettings.SetBoolean(UsingNamespaceStdKey, value); } }

        private const string CharArraysKey = "convert_char_and_wchar_t_arrays_to_strings";
        /// <summary>
        /// The default is not a literal. When this key has never been stored, the value of the
        /// wchar_t key is used instead. For example, if only
        /// convert_wchar_t_arrays_and_pointers_to_strings is stored as false, this property and
        /// ConvertCharPointersToStrings both read false.
        /// </summary>
        public static bool ConvertCharArraysToStrings { get { return DorbevoSettings.GetBoolean(CharArraysKey, ConvertWcharTArraysAndPointersToStrings); } set { DorbevoSettings.SetBoolean(CharArraysKey, value); } }

        private const string CharPointersKey = "convert_char_and_wchar_t_pointers_to_strings";
        public static bool ConvertCharPointersToStrings { get { return DorbevoSettings.GetBoolean(CharPointersKey, ConvertWcharTArraysAndPointersToStrings); } set { DorbevoSettings.SetBoolean(CharPointersKey, value); } }
        /// <summary>
        /// Read-only with its key written inline. It serves only as the shared fallback for the two
        /// string-conversion flags above and itself falls back to true. No setter is shown here, so
        /// this class cannot change it.
        /// </summary>
        private static bool ConvertWcharTArraysAndPointersToStrings { get { return DorbevoSettings.GetBoolean("convert_wchar_t_arrays_and_pointers_to_strings", true); } }

        public const string OriginalFileOptionStart = "Dorbevo Original File Option Start";
        public const string OriginalFileOptionEnd = "Dorbevo Original File Option End";

        private const string OriginalFileNotesKey = "include_original_file_notes";
        /// <summary>
        /// Defaults to false, unlike most other flags in this class.
        /// </summary>
        public static bool IncludeOriginalFileNotes { get { return DorbevoSettings.GetBoolean(OriginalFileNotesKey, false); } set { DorbevoSettings.SetBoolean(OriginalFileNotesKey, value); } }

        private const string CopyAssignmentKey = "detect_copy_assignment_or_construction";
        public static bool DetectCopyAssignmentOrConstruction { get { return DorbevoSettings.GetBoolean(CopyAssignmentKey, true); } set { DorbevoSettings.SetBoolean(CopyAssignmentKey, value); } }

        private const string ExpandMacrosKey = "expand_macros";
        public static bool ExpandMacros { get { return DorbevoSettings.GetBoolean(ExpandMacrosKey, true); } set { DorbevoSettings.SetBoolean(ExpandMacrosKey, value); } }

        private const string CommentedDefineMacrosKey = "include_commented_define_macros";
        public static bool IncludeCommentedDefineMacros { get { return DorbevoSettings.GetBoolean(CommentedDefineMacrosKey, true); } set { DorbevoSettings.SetBoolean(CommentedDefineMacrosKey, value); } }

        private const string PromptForHeaderFilesKey = "prompt_for_header_files";
        public static bool PromptForHeaderFiles { get { return DorbevoSettings.GetBoolean(PromptForHeaderFilesKey, true); } set { DorbevoSettings.SetBoolean(PromptForHeaderFilesKey, value); } }

        private const string EmbedAllHeaderFilesKey = "embed_all_header_files";
        /// <summary>
        /// Defaults to false. It sits alongside PromptForHeaderFiles, which defaults to true.
        /// </summary>
        public static bool EmbedAllHeaderFiles { get { return DorbevoSettings.GetBoolean(EmbedAllHeaderFilesKey, false); } set { DorbevoSettings.SetBoolean(EmbedAllHeaderFilesKey, value); } }

        private const string EmbedNonAngleBracketHeaderFilesKey = "embed_all_non_angle_bracket_header_files";
        /// <summary>
        /// Defaults to false, like EmbedAllHeaderFiles.
        /// </summary>
        public static bool EmbedAllNonAngleBracketHeaderFiles { get { return DorbevoSettings.GetBoolean(EmbedNonAngleBracketHeaderFilesKey, false); } set { DorbevoSettings.SetBoolean(EmbedNonAngleBracketHeaderFilesKey, value); } }

        /// <summary>
        /// Used when nothing is stored, and also by the setter when the cleaned input is empty. It
        /// already contains .c, .cpp, .h and .hpp, so the getter's appends leave it unchanged.
        /// </summary>
        private const string DefaultFileExtensions = ".cpp;.c;.cc;.cxx;.cppm;.hpp;.h;.hh;.hxx;.inc;.inl";
        private const string FileExtensionsKey = "file_extensions";
        public static string FileExtensions
        {
            get
            {
                // Contains is a substring test on the whole list. It is not a check of individual
                // entries.
                string fileExtensions = DorbevoSettings.GetString(FileExtensionsKey, DefaultFileExtensions);
                // A stored list such as ".cpp;.c" comes back as ".cpp;.c;.h;.hpp". The appends
                // happen only in the returned string and are not written back to the store.
                if (!fileExtensions.Contains(".h"))
                    fileExtensions += ";.h";
                if (!fileExtensions.Contains(".hpp"))
                    fileExtensions += ";.hpp";
                return fileExtensions;
            }
            set
            {
                string newFileExtensions = value;

                // Filtering happens first, so the emptiness test below sees the filtered text and
                // not the raw input.
                newFileExtensions = newFileExtensions.RemoveIllegalCharactersForFilenames();

                // Input that is empty, or that becomes empty after filtering, restores the full
                // default list instead of storing nothing.
                if (newFileExtensions.Length == 0)
                    newFileExtensions = DefaultFileExtensions;
                else
                {
                    // Turns wildcard patterns into bare extensions, so "*.cpp" becomes ".cpp"
                    // before the split.
                    newFileExtensions = newFileExtensions.Replace("*.", ".");
                    var extensions = newFileExtensions.Split(';');
                    newFileExtensions = "";
                    // These flags record whether each of the four core extensions was entered
                    // exactly. Any that stay false are put in front of the list after the loop.
                    bool include_c = false, include_cpp = false, include_h = false, include_hpp = false;
                    for (int i = 0; i < extensions.Length; i++)
                    {
                        extensions[i] = extensions[i].Trim();
                        // Entries that are blank after trimming, or that are a lone dot, are
                        // dropped. This covers doubled or trailing separators such as ".c;;.h;".
                        if (extensions[i].Length == 0 || extensions[i] == "." )
                            continue;
                        // A missing leading dot is added, so "inl" is stored as ".inl".
                        if (!extensions[i].StartsWith("."))
                            extensions[i] = "." + extensions[i];
                        // The comparison is exact and case sensitive. An entry such as ".CPP" is
                        // kept as written, but it does not set include_cpp, so ".cpp" is still
                        // added in front.
                        if (extensions[i] == ".c")
                            include_c = true;
                        else if (extensions[i] == ".cpp")
                            include_cpp = true;
                        else if (extensions[i] == ".h")
                            include_h = true;
                        else if (extensions[i] == ".hpp")
                            include_hpp = true;
                        // Entries are kept in the order typed. Duplicates are not removed, so
                        // ".cc;.cc" stays as two entries.
                        newFileExtensions += extensions[i];
                        // The separator is decided by index, not by whether a later entry
                        // survives. If the final entries are skipped, the text ends in ';', which
                        // the next TrimEnd removes.
                        if (i < extensions.Length - 1)
                            newFileExtensions += ";";
                    }
                    newFileExtensions = newFileExtensions.TrimEnd(';');
                    // Missing core extensions are put in front in the order .h, .hpp, .c, .cpp, so
                    // the last one added comes first. Trace of "*.cc; inl": the loop yields
                    // ".cc;.inl", and the four prepends give ".cpp;.c;.hpp;.h;.cc;.inl".
                    if (!include_h)
                        newFileExtensions = ".h;" + newFileExtensions;
                    if (!include_hpp)
                        newFileExtensions = ".hpp;" + newFileExtensions;
                    // If every entry was skipped, the list is empty here; the TrimEnd below drops
                    // the ';' that would otherwise end the result.
                    if (!include_c)
                        newFileExtensions = ".c;" + newFileExtensions;
                    if (!include_cpp)
                        newFileExtensions = ".cpp;" + newFileExtensions;
                    newFileExtensions = newFileExtensions.TrimEnd(';');
                }
                // Every non-empty result of the setter contains .h and .hpp, so the getter's
                // appends do nothing for lists written through this property.
                DorbevoSettings.SetString(FileExtensionsKey, newFileExtensions);
            }
        }
        /// <summary>
        /// Splits whatever the getter returns without trimming entries or dropping empty ones. That
        /// cleanup happens only in the setter, so a value placed in the store some other way is
        /// split exactly as stored.
        /// </summary>
        public static string[] FileExtensionList { get { return FileExtensions.Split(';'); } }
    }

    public static partial class PythonOptions
    {
        private const string UnderscoresForPrivateKey = "underscores_for_private";
        /// <summary>
        /// Integer setting with a default of 1. The setter stores any int it is given, with no
        /// range check, so zero or negative counts are kept as they are.
        /// </summary>
        public static int UnderscoresForPrivate { get { return DorbevoSettings.GetInteger(UnderscoresForPrivateKey, 1); } set { DorbevoSettings.SetInteger(UnderscoresForPrivateKey, value); } }

        private const string AllCapsConstantsKey = "all_caps_constants";
        /// <summary>
        /// Defaults to true, like the enum-item flag below.
        /// </summary>
        public static bool AllCapsConstants { get { return DorbevoSettings.GetBoolean(AllCapsConstantsKey, true); } set { DorbevoSettings.SetBoolean(AllCapsConstantsKey, value); } }

        private const string AllCapsEnumItemNamesKey = "all_caps_enum_item_names";
        public static bool AllCapsEnumItemNames { get { return DorbevoSettings.GetBoolean(AllCapsEnumItemNamesKey, true); } set { DorbevoSettings.SetBoolean(AllCapsEnumItemNamesKey, value); } }
    }
}


/// <summary>
/// Names how a second scope relates to a first. Because SameScope is the first member, it is also
/// the zero default.
/// </summary>
internal enum ScopeRelation { SameScope, SecondIsOutsideOfFirst, SecondIsNestedWithinFirst }

/// <summary>
/// None is the first member, so a field of this type that was never assigned reads None.
/// </summary>
public enum PrimitiveType { None, Int, Long, Short, Byte, SByte, Double, Float, Decimal, Char, String, Boolean, UnsignedInt, UnsignedLong, UnsignedShort, IntPtr, UIntPtr, Date, Object }

/// <summary>
/// VBCode is the first member and therefore the zero default of an unassigned field.
/// </summary>
public enum CodeLanguage { VBCode, CPlusCode, JavaCode, CSharpCode, PythonCode, FooCode }

/// <summary>
/// Public list of note kinds. Members get implicit values in declaration order, so inserting one
/// shifts the numeric value of every member after it.
/// </summary>
public enum ConversionNote { InvalidSyntax, AssignmentsWithinExpressionsNotConverted, ExtractedAssignmentWithinExpression, PossibleIntegerDivision,
    MultipleConstructors, UsingEnum, ConstexprVirtual, ConstexprLambda, PointerArithmeticOnArray, ConstEvalMethod, ConstInitField, CPlus20Coroutines,
    EnumsMustBeNamed, ClassesMustBeNamed, ConceptsNotConverted, ConstraintsNotConverted, SpaceshipOperator, AutoFunctionTypeNotDetermined, IfConstexpr, IfConsteval,
    FunctionTryBlock, ConditionalTypeDef, MemberNamedSameAsNestedType, ClassCannotInheritFromTypeParameter, CinBoolAlpha, CinNoBoolAlpha, CinHex, CinOct,
    DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced, DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope,
    TypedefDefinedInMultiplePreprocessorConditionalsAndCannotBeReplaced, TypedefsDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope,
    MethodReturningPointerToValueType, CopyConstructor, CopyAssignment,
    PointerArithmeticDetectedOnVariable, PointerArithmeticDetectedOnParameter, ConstructorHasCallsToMultipleBaseClassConstructors, MultipleInheritance,
    AccessDeclarations, ExternVariableDeclarations, LambdasCapturingParameterPacksCannotBeConverted, OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted,
    MethodFormatNotRecognized, StatementNotRecognized, DataMemberPointer, RValueReference, ExceptBlocks, UnionsNotSupported, ClassicTypeId,
    MethodImplementationNotFound, MacroReplacedInLine, DefineMacroIgnored, CPlus11AttributesIgnored, NoEscapingQuestionMark, StaticAssert, InlineNamespaces, AlignAs, AlignOf,
    NoEquivalentToTheFollowingMacro, NoNeedToImportTemplateClasses, NoNeedToExportTemplateClasses, MostDeclSpecModifiersCannotBeConverted, OpExplicitMustBeConvertedManually,
    NoEquivalentToCPlus11TemplatesAliases, NoEquivalentToUsingDeclarationsWhichOperateOnBaseClassMembers, SizeOfRatioWasReplaced, NoEquivalentToDecltype,
    OriginalTypeDeclarationContainedUnconvertedModifiers, CPlusTemplateSpecializationIsRemoved, CPlusNestedTemplates, CPlusTemplateSpecifierCannotBeConverted,
    CPlusTemplateSpecifiersContainingDefaultsCannotBeConverted, TemplateOnVariable, NoEquivalentToVariadicTemplates,
    NoEquivalentToReinterpretCast, NoEquivalentToConstCast, MethodDeclarationNotFound, FollowingIncludeDirectiveIgnored, CantSetMaximumStringWidthInFormatSpecifier, CallsToSetfUsingTwoArgs, CoutFillFunction, CoutInternal, CoutShowBase, CoutShowPoint, CoutShowPos, CoutUnitBuf, CoutUppercase,
    CoutFlush, CoutNoShowBase, CoutNoShowPoint, CoutNoShowPos, CoutNoUnitBuf, CoutNoUppercase, CoutSetBase, CoutSetFill, MemoryMgtFunction, NoEquivalentToSTLQueueBackMethod,
    NoEquivalentToSTLListEraseMethod, NoEquivalentToSTLListInsertMethod, NoEquivalentToSTLVectorEraseMethod, NoEquivalentToSTLVectorInsertMethod,
    NoEquivalentToStandardStringEraseIfUsedAsRValue, NoEquivalentToStandardStringInsertIfUsedAsRValue, NoEquivalentToStandardStringReplaceIfUsedAsRValue, IteratorContext,
    HWDArgumentInMessageBoxCallIgnored, NoEquivalentToNoExcept, NoEquivalentToEqualsDelete, NoEquivalentToEqualsDefault,
    CallbackNotAvailable, WINAPINotAvailable, APIENTRYNotAvailable, EXPORTNotAvailable, EXAPINotAvailable, FastcallNotAvailable, SaveregsNotAvailable, StdcallNotAvailable, CheckReturnNotAvailable, CDeclNotAvailable,
    InterruptModifer, FarModifier, SegmentRegisterKeywordsNotSupported, AutoVariables, HugeVariables, RegisterVariables,
    NoEquivalentToReferencesToValueTypes, NoEquivalentToPointersToValueTypes, NoEquivalentToReferencesToVariables, NoEquivalentToCPlus11SuffixReturnTypeSyntax,
    TargetLanguageHasNoConceptOfFriendFunction, CopyFromMethodConvertedFromCopyAssignmentOperator, ConstructorDeclaredOutsideOfClass, NoNeedOfForwardClassDeclarations,
    ImplementationOfTypeNotFound, TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions, NoEquivalentToDefiningStructInParameterList,
    NoConceptOfPrivateInheritance, NoConceptOfProtectedInheritance, TargetLanguageDoesNotAllowBitFields, ConstVolatileMethodsNotAvailable, ConstMethodsNotAvailable, VolatileMethodsNotAvailable,
    AnonymousNamespace, BlockLambda, DllImportAPIDeclaration, CoutBoolAlpha, CoutNoBoolAlpha, FormatSpecifierZeroPaddingWithMinimumWidth, FormatSpecifierCannotBeConverted, LockGuardBlock,
    NoGotosOrLabels, OperatorCannotBeConverted, NoEquivalentToVolatileVariables, CommentedDeclspecSpecificMethod, CallsToPostIncrementAndPostIncrementInControlStatements,
    StaticLocalVariableMoved, StaticLocalVariable, DefineConstantDefinedInDifferentWays, NoEquivalentToSizeOf, NoPreprocessor, DecompositionDeclaration, NoEquivalentToNamespaceAliases, NoEquivalentToDesignatedInitializers, AttributesNotConverted, UnconvertedConstruct
}

/// <summary>
/// None is the first member and therefore the zero default.
/// </summary>
internal enum MemberCategory { None, Fields, Methods, Properties }

/// <summary>
/// None is the last member here, so the zero default of this enum is PrivateField, not None.
/// </summary>
internal enum IdentifierKind { PrivateField, NonPrivateField, Method, Local, None }

internal enum CodeOrigin { UserCode, CustomAssemblyCode, SystemAssemblyCode }
internal enum CollectionKind { ListType, DictionaryType, ArrayType }
internal enum VariableScope { Local, ClassLevel, Global }
internal enum CodeVersion { OriginalCode, ConvertedCode }

/// <summary>
/// None comes last, so an unassigned field of this type reads Round.
/// </summary>
internal enum BracketType { Round, Square, Curly, Angle, None }

/// <summary>
/// HeaderState is first and is therefore the default state of an unassigned field.
/// </summary>
internal enum ParseState { HeaderState, WaitingForClosingBrace }
/// <summary>
/// NotApplicable is first and is therefore the zero default.
/// </summary>
internal enum InheritanceType { NotApplicable, PrivateInheritance, PublicInheritance, ProtectedInheritance }

public enum CommentType { Note, Warning, ToDo }


internal enum CodeLocation { SampleLocation, FileLocation }

/// <summary>
/// UnknownBlock is first and is therefore the zero default.
/// </summary>
internal enum BlockType { UnknownBlock, ExceptBlock, NamespaceBlock, ClassBlock, EnumBlock, InterfaceBlock, MethodBlock, IfBlock, ElseIfBlock, ElseBlock, SwitchBlock, DoWhileBlock, WhileBlock, ForBlock, TryBlock, CatchBlock, StructureBlock, UnionBlock }

/// <summary>
/// Other is first, so an unassigned statement type reads Other.
/// </summary>
internal enum StatementType { Other, APIDeclaration, FunctionPointer, DeclspecProperty, NamespaceAlias, NamespaceStatement, AbstractMethodHeader, MethodHeader, MethodHeaderDeclaration, ClassHeader, StructureHeader, EnumHeader, FieldDeclaration, AccessRedeclaration, UnionHeader }

/// <summary>
/// None is the last member, so an unassigned field of this type reads UnaryOps rather than None.
/// </summary>
internal enum OperatorPrecedence { UnaryOps, MultiplicativeOrHigher, VBIntegerDivisionOrHigher, VBModulusOrHigher, AdditiveOrHigher, BitShiftsOrHigher, RelationalOrHigher, EqualityOrHigher, BitwiseOrHigher, LogicalOrHigher, None }

/// <summary>
/// NoBlock is first and is therefore the zero default.
/// </summary>
internal enum EnclosingBlockType { NoBlock, IfBlock, ElseIfBlock, ForBlock, WhileBlock, DoWhileBlock, SwitchBlock, OtherBlock }
/// <summary>
/// None is first and is therefore the zero default.
/// </summary>
internal enum HelperClassType { None, RefObject, ArrayHelper }

/// <summary>
/// None comes last, so the zero default is ArrayObjectType.
/// </summary>
internal enum IndexerTypeCategory { ArrayObjectType, GenericTypeWithIndexer, NonGenericTypeWithIndexer, None }
/// <summary>
/// None is first, so an unassigned container type reads None.
/// </summary>
internal enum StlContainerType { None, STLVector, STLMap, STLUnorderedMap, STLLinkedList, STLStack, STLQueue, STLDeque, STLSet, STLUnorderedSet }
/// <summary>
/// None is first and is therefore the zero default.
/// </summary>
internal enum NamingConflict { None, MemberNamedSameAsNestedType }

/// <summary>
/// Read-only pairing of a line number with its text. Implementers only have to supply the two
/// getters, and nothing here requires the values to stay fixed between reads.
/// </summary>
internal interface ILineItem
{
    int LineNumber { get; }
    string Text { get; }
}
