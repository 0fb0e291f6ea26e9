/*
 * Enumerates primitive type kinds. None is first, so it is the zero default.
 */
using System;

internal enum PrimitiveTypeKind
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
    Object,
}
