/// <summary>
/// Primitive types that are mapped between languages.
/// </summary>
public enum PrimitiveType
{
    None,
    Int,
    Long,
    Short,
    Byte,
    SByte,
    Double,
    Float,
    Decimal,
    Char,
    String,
    Boolean,
    UnsignedInt,
    UnsignedLong,
    UnsignedShort,
    IntPtr,
    UIntPtr,
    Date,
    Object
}
