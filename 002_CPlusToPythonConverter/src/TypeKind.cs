/// <summary>
/// Broad kinds of type.
/// </summary>
public enum TypeKind
{
    ClassType,
    InterfaceType,
    EnumType,
    DelegateType,
    None
}
