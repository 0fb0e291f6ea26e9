/// <summary>
/// Abstract base that holds one symbol's import mapping: the primary and alternate source and
/// target import names, plus a namespace, all set by derived classes through protected setters.
/// TryGetImport is the entry point. It chooses the primary or the alternate name pair, works out a
/// package or a qualifier from the given name, and passes these to ImportMapper.TryMapImport, which
/// may rewrite them. Results are returned only when that call succeeds.
/// </summary>
internal abstract class ImportMapping
{
    protected int priority;
    
    public SymbolInfo Symbol {get;protected set;}
    public bool RequiresImport {get;protected set;}
    public bool IsWildcard {get;protected set;}
    public bool IsStaticImport {get;protected set;}
    
    protected bool initialized;
    public string AltSourceImportName {get {return altSourceImportName;} protected set {altSourceImportName = value;}}
    public string AltTargetImportName {get {return altTargetImportName;} protected set {altTargetImportName = value;}}
    
    protected int matchCount;
    public bool TryGetImport(string name, out string sourceImportName, out string targetImportName, out string namespaceName, bool useAlternate = false)
    {
        if (Symbol.IsType || Symbol.IsMember)
        {
            // For a member with a dotted name, only its qualifier is passed on. For a type, only
            // the package is passed. A member without a dot passes both as empty strings.
            string package = "", classIfExists = "";
            if (Symbol.IsMember && name.IndexOf('.') > -1)
                classIfExists = NameUtils.GetQualifier(name);
            else if (Symbol.IsType)
                package = ImportMapper.GetPackageName(name);

            string csImportStatementTypeName;
            string javaImportStatementTypeName;
            string newNamespace;
            // Only the name pair depends on useAlternate. The namespace starts as NewNamespace
            // either way.
            if (useAlternate)
            {  //parameter useAlternate is "true", indicating to use the "Alt" strings
                csImportStatementTypeName = AltSourceImportName;
                javaImportStatementTypeName = AltTargetImportName;
                newNamespace = NewNamespace;
            }
            else
            {
                csImportStatementTypeName = SourceImportName;
                javaImportStatementTypeName = TargetImportName;
                newNamespace = NewNamespace;
            }
            	
            // The chosen names go in by ref, so TryMapImport's rewritten values are what get
            // returned on success.
            if (ImportMapper.TryMapImport(package, Symbol, classIfExists, ref csImportStatementTypeName, ref javaImportStatementTypeName, ref newNamespace, useAlternate))
            {
                sourceImportName = csImportStatementTypeName;
                targetImportName = javaImportStatementTypeName;
                namespaceName = newNamespace;
                return true;
            }
        }

        // Every failure path, including a symbol that is neither type nor member, yields empty
        // strings and false.
        sourceImportName = "";
        targetImportName = "";
        namespaceName = "";
        return false;
    }

    /// <summary>
    /// Alternate names start as empty strings, like the primary names.
    /// </summary>
    private string altSourceImportName = "";
    private string altTargetImportName = "";
    public string SourceImportName {get;protected set;} = "";
    
    public string TargetImportName {get;protected set;} = "";
    public string NewNamespace {get;protected set;} = "";
}
