/// <summary>
/// Classifies a type as class, interface, enum or delegate; ClassType, not None, is the zero
/// default.
/// </summary>
public enum TypeCategory // typeCategory
{
    ClassType,
    InterfaceType,
    EnumType,
    DelegateType,
    None
}
