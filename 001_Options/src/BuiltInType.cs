/*
 * Enumerates built-in types by name, from numeric and text types to Date and Object, with None
 * first as the zero default.
 */
#pragma warning disable CS8601

using System;

public enum BuiltInType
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
