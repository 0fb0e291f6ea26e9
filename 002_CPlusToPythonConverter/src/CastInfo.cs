/*
 * Describes the type of one C++ variable or parameter and rewrites the code that uses such a
 * variable during conversion to Python. The constructor classifies the type once: string,
 * primitive, enum, object, type_info, library or unmapped class, function pointer, std::function,
 * array, list, map, pair or struct. It reads the class registry and library tables to do so, and
 * for arrays, lists and types with indexers it builds a nested CastInfo for the element type.
 * ConvertUsage takes an expression span in a line and applies the converters that fit the type. It
 * then steps through each following subscript or .get( access, switching to the element's CastInfo
 * each time, and keeps the by-reference start and end indices on the expression as the text around
 * it changes. HandleCase and UpdateMemberPointer turn calls and assignments of function-pointer
 * and std::function variables into .invoke calls and lambdas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

    /// <summary>
    /// Sets the inherited members ClassType, TemplateArguments, ArraySuffix, ArrayRank,
    /// IsArrayType, IsListType, IsEnumType and HasIndexers in the constructor, and reads them again
    /// in ConvertUsage and GetElementInfo.
    /// </summary>
    internal sealed class CastInfo : VariableTypeBase
    {
        /// <summary>
        /// Rewrites the use according to type name, template arguments, array suffix and pointer
        /// flag. It is built near the end of the constructor, and ConvertUsage runs it right after
        /// UpdateVariableUsage on every pass.
        /// </summary>
        private readonly TypeUsageUpdater UsageUpdater;
        /// <summary>
        /// Set only for a class that is neither a library type nor an enum, string, string-like,
        /// primitive, object or type_info; its uses go through UnmappedTypes.ConvertUsage.
        /// </summary>
        private readonly bool IsUnmappedType;
        private readonly bool IsArrayVariable;
        /// <summary>
        /// True when the suffix contains a comma or "][", as in "[3][4]"; such arrays skip
        /// ConvertIndexableUsage in ConvertUsage.
        /// </summary>
        private readonly bool IsMultiDimensionalArray;
        private readonly bool IsFunctionPointerType;
        /// <summary>
        /// Both flags are filled by classInfo.GetFunctionPointerInfo, and only for the
        /// FunctionPointerType category; UpdateMemberPointer acts only when IsMemberFunctionPointer
        /// is false.
        /// </summary>
        private readonly bool IsMemberFunctionPointer;
        private readonly bool IsStaticMemberFunctionPointer;
        /// <summary>
        /// Set for a std::function with template arguments; HandleCase then treats calls of the
        /// variable as delegate calls expecting StdFunctionParameterCount arguments.
        /// </summary>
        private readonly bool IsClassLambda;
        /// <summary>
        /// Parameter count read from the std::function signature, e.g. 2 for "&lt;void(int,
        /// double)&gt;". It is 0 for an empty list or the empty-parameter keyword, and stays 0 when
        /// the signature does not end in ')' before the closing bracket.
        /// </summary>
        private readonly int StdFunctionParameterCount;
        private readonly bool IsObjectType;
        private readonly bool IsTypeInfoType;
        private readonly bool IsPrimitiveType;
        private readonly bool IsStringType;
        /// <summary>
        /// Selects the extra UpdateSubscriptIndex call at the end of UpdateVariableUsage; set for
        /// string and string-like types and for unmapped classes, cleared for library types.
        /// </summary>
        private readonly bool IsReferenceLikeType;
        /// <summary>
        /// Indexer methods registered for ClassType, possibly null; HasIndexers is derived from it,
        /// and the return type of its first entry gives IndexerElementInfo.
        /// </summary>
        private readonly System.Collections.Generic.List<MethodEntry> Indexers;
        /// <summary>
        /// Member rewrites collected for the type, its template arguments and its base classes; a
        /// successful MemberReplacer.TryReplace with them ends ConvertUsage for this use.
        /// </summary>
        private readonly System.Collections.Generic.List<MemberReplacement> MemberReplacements;
        /// <summary>
        /// The three container flags are not readonly because SetContainerKind sets them after
        /// construction starts, from the type and from each base class CheckBaseClass reaches; they
        /// pick the vector, map or pair converter.
        /// </summary>
        private bool IsSTLVectorType;
        private bool IsSTLMapType;
        private bool IsSTLPairType;
        /// <summary>
        /// The same type with the array suffix removed, returned by GetElementInfo once a subscript
        /// covers all ArrayRank dimensions.
        /// </summary>
        private CastInfo ArrayElementInfo;
        /// <summary>
        /// CreateElementInfo builds the element type of a list, vector or deque from its first
        /// template argument.
        /// </summary>
        private CastInfo ListElementInfo;
        /// <summary>
        /// Type returned by the first indexer, used for "x.get(...)" reads on types that are not
        /// lists.
        /// </summary>
        private CastInfo IndexerElementInfo;
        public readonly bool IsStruct;
        public readonly bool IsPointer;
        /// <summary>
        /// Both operator flags come from the class's overloads and are cleared again for pointer
        /// variables. As a result, only object values get the operator rewrites of the
        /// operatorsOnly pass.
        /// </summary>
        public readonly bool HasIndirectionOperator;
        public readonly bool HasDereferenceOperator;
        public readonly bool IsCompoundCaseStatement;
        public readonly bool IsReference;
        public readonly bool IsStringLike;
        public readonly TypeCategory UserTypeCategory;
        /// <summary>
        /// Static guard against endless recursion when an indexer returns the type that declares
        /// it, a list of it, or a type whose indexer returns it again: the types whose indexer
        /// element instance is being built, each removed again in a finally block.
        /// </summary>
        private static readonly List<string> TypesCreatingIndexerElement = new List<string>();
        /// <summary>
        /// Comma-separated parameter names of a function-pointer type. UpdateMemberPointer uses
        /// them to build a lambda and HandleCase to count expected arguments; they stay empty
        /// without class information.
        /// </summary>
        private readonly string FunctionPointerParameterNames = "";
        /// <summary>
        /// Filled only for non-enum class types that have class information. A non-empty list sends
        /// each use through OperatorOverloads.ConvertOperatorUsage, and the operatorsOnly pass
        /// searches it.
        /// </summary>
        private readonly System.Collections.Generic.List<OperatorMethod> OverloadedOperators = new System.Collections.Generic.List<OperatorMethod>();

        /// <summary>
        /// Later steps read flags set by earlier ones, so the order matters: class lookup before
        /// the primitive check, IsEnumType before container kinds and element info, IsPointer
        /// before the operator flags are cleared, Indexers before CreateElementInfo. templateInfo
        /// is only passed on to the array element instance.
        /// </summary>
        public CastInfo(string classType, bool isPointer, bool isReference, TypeCategory userTypeCategory, bool isStringLike, string templateArguments, string arraySuffix, TemplateInfo templateInfo, bool isCompoundCaseStatement)
        {
            ClassType = classType;
            TemplateArguments = templateArguments;
            Category = userTypeCategory;
            // TypeArguments is filled only when template arguments exist.
            if (TemplateArguments.Length > 0)
            {
                TypeArguments = TemplateHelper.GetTypeArguments(TemplateArguments);
            }
            if (arraySuffix.Length > 0)
            {
                IsArrayType = true;
                ArraySuffix = arraySuffix;
                // The rank counts '[' characters: "[3][4]" splits into three pieces, so ArrayRank
                // is 2.
                ArrayRank = ArraySuffix.Split('[').Length - 1;
            }

            ClassDefinition classInfo;
            bool classInfoFound;
            // Whether a class was found decides the struct flag and the base classes used for
            // member replacements and container checks. It also decides whether the primitive
            // table is consulted at all.
            GetClassInfo(out classInfo, out classInfoFound);
            System.Collections.Generic.List<BaseClass> baseClasses;
            if (classInfoFound)
            {
                IsStruct = classInfo.IsStruct;
                baseClasses = classInfo.BaseClasses;
            }
            else
            {
                baseClasses = null;
            }

            IsCompoundCaseStatement = isCompoundCaseStatement;
            MemberReplacements = GetMemberReplacements(ClassType, TemplateArguments, baseClasses);
            if (IsArrayType)
            {
                IsArrayVariable = true;
                IsMultiDimensionalArray = ArraySuffix.IndexOf(',') > -1 || ArraySuffix.Contains("][");
            }

            UserTypeCategory = userTypeCategory;
            IsStringLike = isStringLike;
            if (IsStringLike)
            {
                IsReferenceLikeType = true;
            }

            PrimitiveType primitiveType;
            // A registered class is never classified as primitive or string, so a user class whose
            // name matches a library primitive keeps class handling.
            if (classInfoFound)
            {
                primitiveType = PrimitiveType.None;
            }
            else
            {
                primitiveType = LibraryTypes.GetPrimitiveType(ClassType);
                IsStringType = primitiveType == PrimitiveType.String;
                if (IsStringType)
                {
                    IsReferenceLikeType = true;
                }
                else
                {
                    IsPrimitiveType = LibraryTypes.IsPrimitive(primitiveType);
                }
            }

            // Type names are collected only for non-primitive types, and only during the type scan.
            if (primitiveType == PrimitiveType.None && App.IsTypeScan)
            {
                TypeCollector.Add(ClassType);
            }

            // Double and Float are excluded here even if LibraryTypes.IsPrimitive rejects them, so
            // they never reach the object, enum or unmapped-type classification below.
            if (!IsStringType && !IsPrimitiveType && primitiveType != PrimitiveType.Double && primitiveType != PrimitiveType.Float)
            {
                if (ClassType == "object")
                {
                    IsObjectType = true;
                }
                else if (ClassType == "std::type_info")
                {
                    IsTypeInfoType = true;
                }
                else if (!IsStringLike)
                {
                    // Enums are recognised only from the class registry; an unregistered type name
                    // is never an enum here.
                    IsEnumType = classInfoFound && classInfo.Kind == TypeKind.EnumType;
                    if (!IsEnumType)
                    {
                        // A library type maps to a known replacement and is not
                        // reference-like. Any other class is marked unmapped and reference-like,
                        // and a later step sends it through UnmappedTypes.ConvertUsage.
                        if (LibraryTypes.IsLibraryType(ClassType))
                        {
                            IsReferenceLikeType = false;
                        }
                        else
                        {
                            IsReferenceLikeType = true;
                            IsUnmappedType = true;
                        }

                        // Operator overloads are read only when class information is present; a
                        // null operator list leaves all operator flags false.
                        if (classInfo != null)
                        {
                            bool hasOtherOperators;
                            bool hasIndirectionOperator;
                            bool hasDereferenceOperator;
                            System.Collections.Generic.List<OperatorMethod> operators = classInfo.GetOperatorMethods(out hasOtherOperators, out hasIndirectionOperator, out hasDereferenceOperator);
                            if (operators != null)
                            {
                                OverloadedOperators.AddRange(operators);

                                if (hasIndirectionOperator)
                                {
                                    HasIndirectionOperator = true;
                                }

                                if (hasDereferenceOperator)
                                {
                                    HasDereferenceOperator = true;
                                }
                            }
                        }
                    }
                }
            }

            IsPointer = isPointer;
            IsReference = isReference;
            IsFunctionPointerType = UserTypeCategory == TypeCategory.FunctionPointerType;
            // Function pointers and std::function are exclusive: a function-pointer category never
            // reaches the std::function check.
            if (IsFunctionPointerType)
            {
                if (classInfo != null)
                {
                    classInfo.GetFunctionPointerInfo(out IsMemberFunctionPointer, out IsStaticMemberFunctionPointer, out FunctionPointerParameterNames);
                }
            }
            else if (ClassType == "std::function" && TemplateArguments.Length > 0)
            {
                IsClassLambda = true;
                // Only a signature whose last non-space character before the closing bracket is
                // ')' is parsed. Its parameter text is taken between the last ')' and the '(' that
                // matches it, then split on commas outside brackets.
                if (LineTools.PreviousNonSpaceChar(TemplateArguments, TemplateArguments.Length - 2) == ')')
                {
                    int index = TemplateArguments.LastIndexOf(')');
                    int matchingIndex = Parentheses.FindOpening(TemplateArguments, index);
                    if (matchingIndex > -1)
                    {
                        string delegateParams = Parentheses.Inner(TemplateArguments, matchingIndex, index);
                        if (delegateParams.Length == 0 || delegateParams == Keywords.EmptyParameterList)
                        {
                            StdFunctionParameterCount = 0;
                        }
                        else
                        {
                            StdFunctionParameterCount = LineTools.SplitOutsideBrackets(delegateParams, ',', false).Length;
                        }
                    }
                }
            }

            // Container kinds and base classes are examined only for class types. Base classes of
            // names starting with std:: are not walked.
            if (primitiveType == PrimitiveType.None && !IsEnumType)
            {
                SetContainerKind(ClassType);
                if (!TextTools.StartsWith(ClassType, "std::") && baseClasses != null)
                {
                    foreach (BaseClass baseClass in baseClasses)
                    {
                        CheckBaseClass(baseClass);
                    }
                }
            }

            // Indexers are looked up for every type, enums and primitives included, so IsIndexable
            // can hold for them too.
            Indexers = MemberRegistry.Current.GetIndexers(ClassType);
            HasIndexers = Indexers != null && Indexers.Count > 0;
            // A pointer variable does not use the class's overloaded indirection or dereference
            // operators, so these flags must be cleared after the operator scan above.
            if (IsPointer)
            {
                HasIndirectionOperator = false;
                HasDereferenceOperator = false;
            }

            UsageUpdater = new TypeUsageUpdater(ClassType, TemplateArguments, ArraySuffix, IsPointer);
            // An array variable gets an element instance of the same type without the suffix and
            // stops here. An array of vectors therefore gets its list element info only through
            // that element instance, not on itself.
            if (ArraySuffix.Length > 0)
            {
                ArrayElementInfo = new CastInfo(ClassType, isPointer, isReference, userTypeCategory, isStringLike, TemplateArguments, "", templateInfo, isCompoundCaseStatement);
                return;
            }

            // Element info is built only for class types; primitives and enums have no elements to
            // descend into.
            if (primitiveType == PrimitiveType.None && !IsEnumType)
            {
                CreateElementInfo();
            }
        }

        /// <summary>
        /// Whether uses of members of this type ("v.size()") have rewrites of their own.
        /// </summary>
        public bool HasMemberAccessConversions
        {
            get
            {
                // ConvertUsage uses this to decide whether to try
                // LibraryUsageConverter.TryConvertAlgorithmCall.
                return MemberReplacements != null && MemberReplacements.Count > 0;
            }
        }

        public bool IsIndexable
        {
            get
            {
                // Lists are included through HasIndexers, which CreateElementInfo sets for them.
                return IsStringType || IsArrayType || HasIndexers || IsStringLike;
            }
        }

        public bool IsNonArrayClassType
        {
            get
            {
                // UpdateReturnExpressionWithCast wraps a returned value in a copy construction
                // only when this holds.
                return !IsPointer && !IsArrayType && UserTypeCategory == TypeCategory.ClassicUserDefinedType;
            }
        }

        /// <summary>
        /// Rewrites an assignment of a named function to a non-member function-pointer variable
        /// into a lambda taking the pointer's parameter names. With names "a, b", "fp = f;" becomes
        /// "fp = (a, b) =&gt; f(a, b);" when f is a registered function, and "fp = (a, b) =&gt;
        /// f.invoke(a, b);" otherwise.
        /// </summary>
        public void UpdateMemberPointer(ref string output, string varName, int nameIndex, int nameEnd)
        {
            if (IsFunctionPointerType)
            {
                if (!IsMemberFunctionPointer)
                {
                    if (nameIndex < output.Length)
                    {
                        // The variable must stand as a whole word at nameIndex and be followed by
                        // '='. The right side is everything after the first '=' from nameEnd, with
                        // spaces and semicolons trimmed from its end.
                        if (LineTools.HasAt(output, nameIndex, varName, false, false, true) && LineTools.NextNonSpaceChar(output, nameEnd) == '=')
                        {
                            int equalsSignIndex = output.IndexOf('=', nameEnd);
                            string rightSide = output.Substring(equalsSignIndex + 1).Trim().TrimEnd(';', ' ');
                            // The literal None and any right side that is not a plain or qualified
                            // name, such as a call or an expression, are left as written.
                            if (rightSide != "None" && IsFunctionName(rightSide))
                            {
                                if (MemberRegistry.Current.IsFunction(rightSide))
                                {
                                    output = output.Substring(0, equalsSignIndex + 1) + " (" + FunctionPointerParameterNames + ") => " + rightSide + "(" + FunctionPointerParameterNames + ");";
                                }
                                else
                                {
                                    output = output.Substring(0, equalsSignIndex + 1) + " (" + FunctionPointerParameterNames + ") => " + rightSide + ".invoke(" + FunctionPointerParameterNames + ");";
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true after rewriting one matching call of the variable into an .invoke call;
        /// other types return false and leave code unchanged. For function pointers the expected
        /// argument count is the number of parameter names, for std::function the counted signature
        /// parameters.
        /// </summary>
        public bool HandleCase(ref string code, VariableEntry variable, Scope scope, bool isInFunctionBody, string currentScope)
        {
            if (IsFunctionPointerType)
            {
                if (FunctionPointerParameterNames.Length == 0)
                {
                    return HandleCaseHelper(ref code, variable, scope, isInFunctionBody, currentScope, 0);
                }
                else
                {
                    return HandleCaseHelper(ref code, variable, scope, isInFunctionBody, currentScope, LineTools.SplitOutsideBrackets(FunctionPointerParameterNames, ',', false).Length);
                }
            }
            else if (IsClassLambda)
            {
                return HandleCaseHelper(ref code, variable, scope, isInFunctionBody, currentScope, StdFunctionParameterCount);
            }

            return false;
        }

        /// <summary>
        /// Scans whole-word occurrences of the identifier from left to right and rewrites only the
        /// first that parses as a call and matches scope, static-ness, owner and the exact argument
        /// count. With one argument, "cb(x);" becomes "cb.invoke(x);", or "self.cb.invoke(x);" for
        /// an unqualified instance field.
        /// </summary>
        private bool HandleCaseHelper(ref string code, VariableEntry variable, Scope scope, bool isInFunctionBody, string currentScope, int argumentCount)
        {
            // Starting at -1 makes the first search begin at index 0; each later search starts one
            // past the previous hit.
            int searchStart = -1;
            while ((searchStart = LineTools.IndexOfWord(code, variable.Identifier, searchStart + 1, true)) > -1)
            {
                // A cancelled run reports no rewrite and leaves code as it is.
                if (App.CancelRequested)
                {
                    return false;
                }

                // The minimum and maximum argument counts are both the expected count.
                string qualifier;
                int thisIndex;
                int callEndIndex;
                string templateArguments;
                if (CallMatcher.TryParseCall(code, variable.Identifier, searchStart, out qualifier, out thisIndex, out callEndIndex, out templateArguments))
                {
                    if (CallMatcher.IsMatchingCall(code, variable.Identifier, searchStart, scope, variable.IsStatic, variable.OwnerClassName, variable.OwnerScope, qualifier, currentScope, argumentCount, argumentCount))
                    {
                        // The call must end in ')'; its opening parenthesis is found by matching
                        // backwards, and ".invoke" goes directly before it.
                        if (code[callEndIndex - 1] == ')')
                        {
                            int closeParenIndex = code.LastIndexOf(')', callEndIndex - 1);
                            int openParenIndex = Parentheses.FindOpening(code, closeParenIndex);
                            if (openParenIndex > -1)
                            {
                                code = code.Insert(openParenIndex, ".invoke");
                                // Only an unqualified, non-static instance field gets "self."
                                // added, at thisIndex; an explicit qualifier already names the
                                // object.
                                if (variable.IsInstanceField && !variable.IsStatic && qualifier.Length == 0)
                                {
                                    code = code.Insert(thisIndex, "self.");
                                }
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the base classes depth-first and sets container flags from each base name, so a
        /// class deriving from a vector is handled as a vector. Bases whose name starts with std::
        /// are not expanded, and a base equal in name and template arguments to its own class is
        /// skipped. Cancellation stops the walk early.
        /// </summary>
        private void CheckBaseClass(BaseClass baseClass)
        {
            if (baseClass != null)
            {
                SetContainerKind(baseClass.QualifiedName);
                ClassDefinition classInfo;
                if (!TextTools.StartsWith(baseClass.QualifiedName, "std::") && MemberRegistry.Current.TryGetClassInfo(baseClass.QualifiedName, baseClass.TemplateArguments, out classInfo) && classInfo.BaseClasses != null)
                {
                    foreach (BaseClass innerBaseClass in classInfo.BaseClasses)
                    {
                        if (classInfo.Name != innerBaseClass.Name || classInfo.TypeArguments != innerBaseClass.TemplateArguments)
                        {
                            if (App.CancelRequested)
                            {
                                return;
                            }

                            CheckBaseClass(innerBaseClass);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only sets flags and never clears them, so flags from the type and from every base add
        /// up. std::pair is matched by exact name before the library lookup, and unordered_map
        /// counts as a map.
        /// </summary>
        private void SetContainerKind(string typeName)
        {
            if (typeName == "std::pair")
            {
                IsSTLPairType = true;
                return;
            }

            switch (LibraryTypes.GetContainerKind(typeName))
            {
                case StlContainerKind.STLVector:
                    IsSTLVectorType = true;
                    break;
                case StlContainerKind.STLMap:
                case StlContainerKind.STLUnorderedMap:
                    IsSTLMapType = true;
                    break;
            }
        }

        public bool IsListElementEnum
        {
            get
            {
                return ListElementInfo != null && ListElementInfo.IsEnumType;
            }
        }

        /// <summary>
        /// Reads one element access right after endIndex and returns the CastInfo of what it
        /// yields, extending expression and endIndex over the access. Null ends ConvertUsage's
        /// descent, and comes back when no access follows or it does not fit. A subscript of an
        /// array covering fewer than ArrayRank dimensions still advances endIndex but yields null.
        /// </summary>
        private CastInfo GetElementInfo(ref string code, ref string expression, ref int endIndex, out ElementAccessKind accessKind)
        {
            accessKind = ElementAccessKind.None;
            if (IsArrayType)
            {
                if (endIndex < code.Length && LineTools.NextNonSpaceChar(code, endIndex) == '[')
                {
                    int subscriptStart = code.IndexOf('[', endIndex);
                    char firstSubscriptChar = LineTools.NextNonSpaceChar(code, subscriptStart + 1);
                    // Empty or malformed subscripts such as "[]", "[,", or "[[" are not element
                    // reads.
                    if (firstSubscriptChar != ']' && firstSubscriptChar != ',' && firstSubscriptChar != '[')
                    {
                        int dimensionCount;
                        int subscriptEnd = GetSubscriptEnd(code, subscriptStart, ArrayRank, out dimensionCount);
                        if (subscriptEnd > -1)
                        {
                            endIndex = subscriptEnd + 1;
                            // Only a subscript reaching all dimensions yields the element. For
                            // rank 2, "a[i][j]" and "a[i, j]" do, while "a[i]" does not.
                            if (dimensionCount == ArrayRank)
                            {
                                expression = expression + code.Substring(subscriptStart, 1 + subscriptEnd - subscriptStart);
                                if (ArrayElementInfo != null)
                                {
                                    accessKind = ElementAccessKind.ArrayObjectType;
                                    return ArrayElementInfo;
                                }
                                return null;
                            }
                        }
                    }
                }
            }
            else if (IsListType)
            {
                // A list without element info stops the descent even when a subscript follows.
                if (ListElementInfo == null)
                {
                    return null;
                }

                if (endIndex < code.Length)
                {
                    if (LineTools.NextNonSpaceChar(code, endIndex) == '[')
                    {
                        int subscriptStart = code.IndexOf('[', endIndex);
                        int subscriptEnd = Parentheses.FindClosing(code, subscriptStart);
                        if (subscriptEnd > -1)
                        {
                            // For a vector "v" followed by "[i]", expression becomes "v[i]" and
                            // endIndex moves just past ']'; text between endIndex and '[' is taken
                            // into expression.
                            expression = expression + code.Substring(endIndex, 1 + subscriptEnd - endIndex);
                            endIndex = subscriptEnd + 1;
                            accessKind = ElementAccessKind.ListElement;
                            return ListElementInfo;
                        }
                    }
                    else if (LineTools.HasAt(code, endIndex, ".get(", false, false, true))
                    {
                        int argumentsStart = code.IndexOf('(', endIndex);
                        int argumentsEnd = Parentheses.FindClosing(code, argumentsStart);
                        if (argumentsEnd > -1)
                        {
                            expression = expression + code.Substring(endIndex, 1 + argumentsEnd - endIndex);
                            endIndex = argumentsEnd + 1;
                            accessKind = ElementAccessKind.ListElement;
                            return ListElementInfo;
                        }
                    }
                }
            }
            else if (IndexerElementInfo != null && endIndex < code.Length && LineTools.HasAt(code, endIndex, ".get(", false, false, true))
            {
                int argumentsStart = code.IndexOf('(', endIndex);
                if (LineTools.NextNonSpaceChar(code, argumentsStart + 1) != ')')
                {
                    int argumentsEnd = Parentheses.FindClosing(code, argumentsStart);
                    if (argumentsEnd > -1)
                    {
                        expression = expression + code.Substring(endIndex, 1 + argumentsEnd - endIndex);
                        endIndex = argumentsEnd + 1;
                        accessKind = ElementAccessKind.NonGenericTypeWithIndexer;
                        return IndexerElementInfo;
                    }
                }
            }

            return null;
        }

        public bool IsListElementArray
        {
            get
            {
                return ListElementInfo != null && ListElementInfo.IsArrayType;
            }
        }

        public bool IsListElementPointer
        {
            get
            {
                return ListElementInfo != null && ListElementInfo.IsPointer;
            }
        }

        /// <summary>
        /// Builds the element CastInfo for a templated list, vector or deque from its first type
        /// argument. For any other type with indexers it uses the first indexer's return type.
        /// Element instances are created as non-pointer, non-reference, not string-like, with a
        /// fresh TemplateInfo.
        /// </summary>
        private void CreateElementInfo()
        {
            if (TemplateArguments.Length > 0)
            {
                StlContainerKind containerKind = LibraryTypes.GetContainerKind(ClassType);
                // A templated type named "list" counts as a list, besides vectors and deques.
                IsListType = ClassType == "list" || containerKind == StlContainerKind.STLVector || containerKind == StlContainerKind.STLDeque;
                if (IsListType)
                {
                    string typeArg = TemplateHelper.GetFirstTypeArgument(TemplateArguments);
                    // Without a first type argument the type is not treated as a list at all.
                    if (typeArg.Length == 0)
                    {
                        IsListType = false;
                        return;
                    }

                    // A list counts as having indexers, so IsIndexable reports it and
                    // ConvertUsage's loop can descend into its elements.
                    HasIndexers = true;
                    string elementType;
                    string elementTemplateArguments;
                    string elementArraySuffix;
                    SplitType(typeArg, out elementType, out elementTemplateArguments, out elementArraySuffix);
                    TypeCategory elementCategory = MemberRegistry.Current.GetTypeCategory(elementType);
                    ListElementInfo = new CastInfo(elementType, false, false, elementCategory, false, elementTemplateArguments, elementArraySuffix, new TemplateInfo(), false);
                }
            }
            else if (HasIndexers && !TypesCreatingIndexerElement.Contains(ClassType) && Indexers != null)
            {
                string elementType;
                string elementTemplateArguments;
                string elementArraySuffix;
                SplitType(Indexers[0].ReturnType, out elementType, out elementTemplateArguments, out elementArraySuffix);
                // While the declaring type is listed, an indexer that leads back to it (itself, a
                // list of it, or through another type) builds no indexer element again.
                TypesCreatingIndexerElement.Add(ClassType);
                try
                {
                    TypeCategory elementCategory = MemberRegistry.Current.GetTypeCategory(elementType);
                    IndexerElementInfo = new CastInfo(elementType, false, false, elementCategory, false, elementTemplateArguments, elementArraySuffix, new TemplateInfo(), false);
                }
                finally
                {
                    TypesCreatingIndexerElement.Remove(ClassType);
                }
            }
        }

        /// <summary>
        /// Converts one use of a variable of paramInfo's type, the text from startIndex up to
        /// endIndex. The enclosing expression is converted first. A loop then applies the type's
        /// converters and, on later passes, steps into an element through GetElementInfo.
        /// Converters rewrite code and move the indices. operatorsOnly limits the work to
        /// overloaded indirection and dereference operators.
        /// </summary>
        public static void ConvertUsage(CastInfo paramInfo, ref string code, bool isAssignmentTarget, System.Collections.Generic.List<string> lines, ref int lineIndex, ref int startIndex, ref int endIndex, bool operatorsOnly, bool isCasting)
        {
            // A name wrapped directly in parentheses is handled with them: for "(p)" at start 5
            // and end 6 the span becomes 4 to 7. The finally block moves both bounds back in by
            // one, however the method exits.
            bool isParenthesized = startIndex > 0 && endIndex < code.Length && code[startIndex - 1] == '(' && code[endIndex] == ')';
            if (isParenthesized)
            {
                endIndex = endIndex + 1;
                startIndex = startIndex - 1;
            }

            try
            {
                string expression = code.Substring(startIndex, endIndex - startIndex);
                int enclosingStart;
                int enclosingEnd;
                // When an enclosing expression exists, it is converted first by a recursive call.
                // If the original expression text is then found only at another position after
                // startIndex, the bounds move there and this use is done. If the text is gone, the
                // use is done with the bounds unchanged.
                if (!operatorsOnly && ExpressionFinder.TryGetEnclosingExpression(code, startIndex, endIndex, out enclosingStart, out enclosingEnd))
                {
                    if (App.CancelRequested)
                    {
                        return;
                    }

                    // The enclosing end from ExpressionFinder is inclusive, while ConvertUsage
                    // takes an exclusive end.
                    int enclosingEndExclusive = enclosingEnd + 1;
                    ConvertUsage(paramInfo, ref code, false, lines, ref lineIndex, ref enclosingStart, ref enclosingEndExclusive, false, isCasting);
                    int newStartIndex = TextTools.IndexOf(code, expression, startIndex);
                    if (newStartIndex != startIndex)
                    {
                        if (newStartIndex > -1)
                        {
                            startIndex = newStartIndex;
                            endIndex = startIndex + expression.Length;
                        }
                        return;
                    }
                }

                bool isFirstPass = true;
                // The first pass handles the variable's own type, and later passes run only while
                // the current type has elements. For a vector<vector<int>> used as "v[i][j]", pass
                // 1 converts v, pass 2 v[i] and pass 3 v[i][j], unless a step returns earlier.
                while (isFirstPass || paramInfo.IsListType || paramInfo.IndexerElementInfo != null || paramInfo.IsArrayType)
                {
                    if (isFirstPass)
                    {
                        isFirstPass = false;
                    }
                    else
                    {
                        ElementAccessKind accessKind;
                        paramInfo = paramInfo.GetElementInfo(ref code, ref expression, ref endIndex, out accessKind);
                        if (paramInfo == null)
                        {
                            return;
                        }
                    }

                    // The operators-only pass touches nothing but overloaded operators, and never
                    // for pointer values.
                    if (operatorsOnly)
                    {
                        if (!paramInfo.IsPointer)
                        {
                            if (paramInfo.HasIndirectionOperator)
                            {
                                ConvertIndirectionOverloadUse(ref code, paramInfo.OverloadedOperators, paramInfo.ClassType, expression, ref startIndex, ref endIndex);
                            }

                            if (paramInfo.HasDereferenceOperator)
                            {
                                ConvertDereferenceOverloadUse(ref code, paramInfo.OverloadedOperators, paramInfo.ClassType, endIndex);
                            }
                        }
                    }
                    else
                    {
                        bool isClassReference = false;
                        // isClassReference from the operator conversion is passed on and forces
                        // the copy-constructor logic to treat the value as a class object.
                        if (paramInfo.OverloadedOperators.Count > 0)
                        {
                            OperatorOverloads.ConvertOperatorUsage(ref code, expression, paramInfo.ClassType, paramInfo.OverloadedOperators, lines, paramInfo.IsPointer, out isClassReference, ref lineIndex, ref startIndex, ref endIndex);
                        }

                        // Single-dimension arrays and string-like values get the indexable
                        // rewrite; multi-dimensional arrays do not.
                        if ((paramInfo.IsArrayType && !paramInfo.IsMultiDimensionalArray) || paramInfo.IsStringLike)
                        {
                            VariableUsageConverter.ConvertIndexableUsage(ref code, expression, ref startIndex, ref endIndex);
                        }

                        UpdateVariableUsage(ref code, paramInfo, expression, isClassReference, isCasting, ref startIndex, ref endIndex);
                        paramInfo.UsageUpdater.Update(ref code, ref startIndex, ref endIndex);
                        // An array use ends after an assignment or array-call conversion succeeds.
                        // Otherwise the loop goes on to its element, which ends the method at once
                        // when the expression reaches the end of code.
                        if (paramInfo.IsArrayType)
                        {
                            if (endIndex >= code.Length)
                            {
                                continue;
                            }

                            if (LibraryUsageConverter.TryConvertArrayAssignment(ref code, expression, startIndex, endIndex))
                            {
                                return;
                            }

                            if (!ArrayConversions.TryConvertArrayCall(ref code, expression, paramInfo.ClassType, startIndex))
                            {
                                continue;
                            }

                            return;
                        }

                        if (paramInfo.HasMemberAccessConversions && LibraryUsageConverter.TryConvertAlgorithmCall(ref code, expression, paramInfo.IsStringType, ref startIndex, ref endIndex))
                        {
                            return;
                        }

                        // A braced argument builds an element: "v.push_back({a, b})" of a vector<Point>
                        // passes "Point(a, b)", of a vector of pairs "(a, b)".
                        System.Text.RegularExpressions.Match bracedElement = System.Text.RegularExpressions.Regex.Match(code.Substring(endIndex), @"^\s*(?:\.|->)\s*(?:push_back|push_front|emplace_back|emplace_front)\s*\(\s*(?=\{)");
                        if (bracedElement.Success && paramInfo.TemplateArguments.Length > 0)
                        {
                            // open is the index of '{'. The braces are replaced by the constructor
                            // text and a closing ')', so "{a, b}" becomes "Point(a, b)", but only
                            // when the call's ')' follows the closing brace directly.
                            int open = endIndex + bracedElement.Length;
                            int close = Parentheses.FindClosing(code, open);
                            string element = TemplateHelper.GetFirstTypeArgument(paramInfo.TemplateArguments).Trim();
                            // Class and struct elements use their nested type path when it is
                            // non-empty. Pair and tuple elements become a plain parenthesised
                            // tuple, and other element types leave the braces untouched.
                            string built = MemberRegistry.Current.IsClassType(element) || MemberRegistry.Current.IsStructType(element) ? (MemberRegistry.Current.NestedTypePath(element).Length > 0 ? MemberRegistry.Current.NestedTypePath(element) : element) + "(" : System.Text.RegularExpressions.Regex.IsMatch(element, @"^(std\s*::\s*)?(pair|tuple)\b") ? "(" : null;
                            if (close > -1 && built != null && System.Text.RegularExpressions.Regex.IsMatch(code.Substring(close + 1), @"^\s*\)"))
                            {
                                code = code.Substring(0, open) + built + code.Substring(open + 1, close - open - 1) + ")" + code.Substring(close + 1);
                            }
                        }

                        MemberReplacement replacement;
                        // A member replacement is final: no later conversion runs for this use.
                        if (paramInfo.MemberReplacements != null && MemberReplacer.TryReplace(ref code, paramInfo.MemberReplacements, expression, ref startIndex, ref endIndex, out replacement))
                        {
                            return;
                        }

                        if (paramInfo.IsUnmappedType)
                        {
                            UnmappedTypes.ConvertUsage(ref code, expression, ref startIndex, ref endIndex);
                        }

                        // At most one of the primitive, enum or object conversions applies, chosen
                        // in this order; string-like primitives are left to the string handling
                        // below.
                        if (paramInfo.IsPrimitiveType && !paramInfo.IsStringLike)
                        {
                            VariableUsageConverter.ConvertPrimitiveUsage(ref code, paramInfo.ClassType, ref startIndex, ref endIndex);
                        }
                        else if (paramInfo.IsEnumType)
                        {
                            AddIntCastForEnumSubscript(ref code, expression, ref startIndex, ref endIndex);
                        }
                        else if (paramInfo.IsObjectType)
                        {
                            LibraryUsageConverter.ConvertObjectUsage(ref code, expression, ref startIndex, ref endIndex);
                        }

                        // Each indexer's accessor calls after endIndex are renamed to get and set.
                        if (paramInfo.HasIndexers && paramInfo.Indexers != null)
                        {
                            foreach (MethodEntry indexer in paramInfo.Indexers)
                            {
                                IndexerConversions.ReplaceAccessors(ref code, endIndex, indexer.Name, "get", "set");
                            }
                        }

                        // Only the first matching kind is converted, in the order string, vector,
                        // map, pair, struct, type_info. A struct deriving from a vector is
                        // therefore handled as a vector.
                        if (paramInfo.IsStringType || paramInfo.IsStringLike)
                        {
                            ConvertStringLikeUsage(ref code, paramInfo.IsStringType, paramInfo.IsStringLike, isAssignmentTarget, expression, ref startIndex, ref endIndex);
                        }
                        else if (paramInfo.IsSTLVectorType)
                        {
                            LibraryUsageConverter.ConvertVectorUsage(ref code, expression, paramInfo.TemplateArguments, ref startIndex, ref endIndex);
                        }
                        else if (paramInfo.IsSTLMapType)
                        {
                            // Map uses get the general map conversion first, then element
                            // conversion using the map's template arguments.
                            LibraryUsageConverter.ConvertMapUsage(ref code, expression, ref startIndex, ref endIndex);
                            LibraryUsageConverter.ConvertMapElement(ref code, expression, paramInfo.TemplateArguments, ref startIndex, ref endIndex);
                        }
                        else if (paramInfo.IsSTLPairType)
                        {
                            LibraryUsageConverter.ConvertPairUsage(ref code, expression, paramInfo.TemplateArguments, ref startIndex, ref endIndex);
                        }
                        else if (paramInfo.IsStruct)
                        {
                            VariableUsageConverter.ConvertStructUsage(ref code, endIndex);
                        }
                        else if (paramInfo.IsTypeInfoType)
                        {
                            LibraryUsageConverter.ConvertTypeInfoUsage(ref code, expression, ref startIndex, ref endIndex);
                        }
                    }
                }
            }
            finally
            {
                if (isParenthesized)
                {
                    startIndex = startIndex + 1;
                    endIndex = endIndex - 1;
                }
            }
        }

        /// <summary>
        /// Applies spacing, subscript, reference and copy-construction rewrites for the variable
        /// named varName. Pointers, strings and arrays are checked for referring to a class object.
        /// That result, or isClassReference, decides whether a copy construction is added on
        /// assignment or return.
        /// </summary>
        private static void UpdateVariableUsage(ref string output, CastInfo typeInfo, string varName, bool isClassReference, bool isCasting, ref int startIndex, ref int endIndex)
        {
            // Only the variable itself, in code: "s=" in a string literal or "abs=" stay as written.
            output = LineTools.ReplaceWords(output, varName + "=", varName + " =", true, true);

            if (typeInfo.IsArrayVariable)
            {
                output = output.Replace("]=", "] =");
            }

            if (typeInfo.IsArrayVariable)
            {
                ReferenceConversions.HandleSubscriptAssignment(ref output, varName, ref startIndex, ref endIndex);
            }

            bool refersToClassObject;
            if (isClassReference)
            {
                refersToClassObject = true;
            }
            else
            {
                if (typeInfo.IsPointer || typeInfo.IsStringType || typeInfo.IsArrayVariable)
                {
                    refersToClassObject = ReferenceConversions.UpdateIfClassReference(ref output, varName, typeInfo.IsStringType || typeInfo.IsArrayVariable, ref startIndex, ref endIndex);
                }
                else
                {
                    refersToClassObject = false;
                }
            }

            if (typeInfo.IsArrayVariable)
            {
                ReferenceConversions.UpdateSubscriptIndex(ref output, varName, ref startIndex, ref endIndex);
            }

            // Copies are considered only for uses that are not casts, strings, arrays, references
            // or string-like. The value must be a non-pointer, this or base, or a pointer found to
            // refer to a class object.
            if (!isCasting && !typeInfo.IsStringType && !typeInfo.IsArrayVariable && !typeInfo.IsReference && !typeInfo.IsStringLike)
            {
                if (refersToClassObject || !typeInfo.IsPointer || varName == "this" || varName == "base")
                {
                    if (Options.Instance.AddCopyConstructorCalls)
                    {
                        // The assignment form needs only whitespace before startIndex and the
                        // unindented line to begin with "name =". The spacing step above produces
                        // that form from "name=".
                        if (output.Substring(0, startIndex).Trim().Length == 0 && LineTools.HasAt(output.TrimStart(), 0, varName + " =", false, false, true))
                        {
                            VariableUsageConverter.AddCopyConstructorCall(ref output, varName, typeInfo.UserTypeCategory, typeInfo.IsPointer, typeInfo.ClassType, typeInfo.TemplateArguments, refersToClassObject);
                        }
                        else if (output.Substring(0, startIndex).Trim() == Keywords.Return && LineTools.NextNonSpaceChar(output, endIndex) == ';')
                        {
                            UpdateReturnExpressionWithCast(ref output, varName, typeInfo, ref startIndex, ref endIndex);
                        }
                    }
                }
            }

            if (typeInfo.IsReferenceLikeType)
            {
                ReferenceConversions.UpdateSubscriptIndex(ref output, varName, ref startIndex, ref endIndex);
            }
        }

        /// <summary>
        /// Replaces the whole line with a return of a copy built from the type and its template
        /// arguments, keeping the indentation. For a Point variable "a" this gives "new Point(a)",
        /// and startIndex and endIndex then point at "a" inside the parentheses. A note is added
        /// when the known class has no copy constructor.
        /// </summary>
        private static void UpdateReturnExpressionWithCast(ref string output, string varName, CastInfo typeInfo, ref int startIndex, ref int endIndex)
        {
            if (Options.Instance.AddCopyConstructorCalls && typeInfo.IsNonArrayClassType)
            {
                string copyExpression = "new " + typeInfo.ClassType + typeInfo.TemplateArguments;
                output = LineTools.GetIndent(output) + Keywords.Return + " " + copyExpression + "(" + varName + ");";
                startIndex = TextTools.IndexOf(output, "(" + varName + ")", 0) + 1;
                endIndex = startIndex + varName.Length;
                ClassDefinition classInfo = MemberRegistry.Current.GetClass(typeInfo.ClassType);
                if (classInfo != null && !classInfo.HasCopyConstructor)
                {
                    Notes.Add(ConversionNote.CopyConstructor);
                }
            }
        }

        /// <summary>
        /// Order matters: string-like reads first, skipped for an assignment target, then string
        /// library conversions, then string-like access. A type can be both string and string-like,
        /// and then all three steps run.
        /// </summary>
        private static void ConvertStringLikeUsage(ref string code, bool isString, bool isStringLike, bool isAssignmentTarget, string expression, ref int startIndex, ref int endIndex)
        {
            if (isStringLike && !isAssignmentTarget)
            {
                VariableUsageConverter.ConvertStringLikeRead(ref code, expression, startIndex, endIndex);
            }

            if (isString)
            {
                LibraryUsageConverter.ConvertStringUsage(ref code, expression, ref startIndex, ref endIndex);
            }

            if (isStringLike)
            {
                VariableUsageConverter.ConvertStringLikeAccess(ref code, ref startIndex, ref endIndex);
            }
        }

        /// <summary>
        /// Uses the first indirection overload in the list and converts with its return type; later
        /// overloads of that kind are ignored.
        /// </summary>
        private static void ConvertIndirectionOverloadUse(ref string output, System.Collections.Generic.List<OperatorMethod> operators, string classType, string varName, ref int startIndex, ref int endIndex)
        {
            if (operators != null)
            {
                foreach (OperatorMethod operatorMethod in operators)
                {
                    if (operatorMethod.Kind == OperatorType.OpIndirection)
                    {
                        VariableUsageConverter.ConvertIndirectionOperator(ref output, varName, classType, operatorMethod.ReturnType, false, ref startIndex, ref endIndex);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the first dereference overload in the list, converting the text after endIndex with
        /// its return type.
        /// </summary>
        private static void ConvertDereferenceOverloadUse(ref string output, System.Collections.Generic.List<OperatorMethod> operators, string classType, int endIndex)
        {
            if (operators != null)
            {
                foreach (OperatorMethod operatorMethod in operators)
                {
                    if (operatorMethod.Kind == OperatorType.OpDereference)
                    {
                        VariableUsageConverter.ConvertDereferenceOperator(ref output, classType, operatorMethod.ReturnType, endIndex);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Whether text names a function: an identifier, possibly qualified ("ns::f", "A.f") or
        /// taken by address ("&amp;f").
        /// </summary>
        private static bool IsFunctionName(string text)
        {
            // "::" becomes '.', so "ns::f" is checked as "ns.f". Text such as "f(1)" or "a + b"
            // fails on its '(' or spaces.
            string name = text.TrimStart('&').Trim().Replace("::", ".");
            if (name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_'))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.'))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The index of the last ']' of the subscripts that start at open ("[i][j]" or "[i, j]"),
        /// reading at most rank indices; dimensionCount tells how many were read. -1 when a
        /// bracket does not close.
        /// </summary>
        private static int GetSubscriptEnd(string code, int open, int rank, out int dimensionCount)
        {
            // For "[i][j]" at open 0 with rank 2, the first pass reads one index and ends at 2,
            // the second one more and ends at 5, giving dimensionCount 2 and result 5. A '[' after
            // spaces is not followed, and rank 0 returns -1.
            dimensionCount = 0;
            int end = -1;
            int next = open;
            while (next < code.Length && code[next] == '[' && dimensionCount < rank)
            {
                end = Parentheses.FindClosing(code, next);
                if (end == -1)
                {
                    return -1;
                }
                // Commas count as extra dimensions, so "[i, j]" adds 2 in one pass.
                dimensionCount += LineTools.SplitOutsideBrackets(code.Substring(next + 1, end - next - 1), ',', false).Length;
                next = end + 1;
            }
            return end;
        }

        /// <summary>
        /// Wraps an enum used as a subscript index in an int cast, either right after '[' or as the
        /// last index after ','. "a[c]" becomes "a[(int)c]", and the bounds move past the inserted
        /// text to the name.
        /// </summary>
        private static void AddIntCastForEnumSubscript(ref string code, string expression, ref int startIndex, ref int endIndex)
        {
            bool isSubscript = false;
            if (startIndex > 0)
            {
                if (LineTools.PreviousNonSpaceChar(code, startIndex - 1) == '[')
                {
                    isSubscript = true;
                }
                else if (LineTools.PreviousNonSpaceChar(code, startIndex - 1) == ',' && endIndex < code.Length && LineTools.NextNonSpaceChar(code, endIndex) == ']')
                {
                    isSubscript = true;
                }
            }

            if (isSubscript)
            {
                code = code.Insert(startIndex, "(int)");
                startIndex = TextTools.IndexOf(code, expression, startIndex);
                endIndex = startIndex + expression.Length;
            }
        }
    }
