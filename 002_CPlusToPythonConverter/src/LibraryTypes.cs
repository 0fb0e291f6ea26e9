using System.Collections.Generic;

/// <summary>
/// The C++ fundamental and standard-library types the use conversions know: which primitive a
/// type name is, and which library container it names.
/// </summary>
internal static class LibraryTypes
{
	private static readonly Dictionary<string, PrimitiveType> primitives = new Dictionary<string, PrimitiveType>
	{
		{ "int", PrimitiveType.Int }, { "signed", PrimitiveType.Int }, { "signed int", PrimitiveType.Int }, { "int32_t", PrimitiveType.Int },
		{ "long", PrimitiveType.Long }, { "long int", PrimitiveType.Long }, { "long long", PrimitiveType.Long }, { "int64_t", PrimitiveType.Long },
		{ "short", PrimitiveType.Short }, { "short int", PrimitiveType.Short }, { "int16_t", PrimitiveType.Short },
		{ "unsigned char", PrimitiveType.Byte }, { "uint8_t", PrimitiveType.Byte }, { "signed char", PrimitiveType.SByte }, { "int8_t", PrimitiveType.SByte },
		{ "double", PrimitiveType.Double }, { "long double", PrimitiveType.Double }, { "float", PrimitiveType.Float },
		{ "char", PrimitiveType.Char }, { "wchar_t", PrimitiveType.Char }, { "char16_t", PrimitiveType.Char }, { "char32_t", PrimitiveType.Char },
		{ "std::string", PrimitiveType.String }, { "string", PrimitiveType.String }, { "std::wstring", PrimitiveType.String }, { "wstring", PrimitiveType.String },
		{ "bool", PrimitiveType.Boolean },
		{ "unsigned", PrimitiveType.UnsignedInt }, { "unsigned int", PrimitiveType.UnsignedInt }, { "uint32_t", PrimitiveType.UnsignedInt }, { "size_t", PrimitiveType.UnsignedLong },
		{ "unsigned long", PrimitiveType.UnsignedLong }, { "unsigned long long", PrimitiveType.UnsignedLong }, { "uint64_t", PrimitiveType.UnsignedLong },
		{ "unsigned short", PrimitiveType.UnsignedShort }, { "uint16_t", PrimitiveType.UnsignedShort },
		{ "intptr_t", PrimitiveType.IntPtr }, { "uintptr_t", PrimitiveType.UIntPtr }, { "time_t", PrimitiveType.Date }
	};

	private static readonly Dictionary<string, StlContainerKind> containers = new Dictionary<string, StlContainerKind>
	{
		{ "std::vector", StlContainerKind.STLVector }, { "vector", StlContainerKind.STLVector }, { "std::array", StlContainerKind.STLVector },
		{ "std::map", StlContainerKind.STLMap }, { "map", StlContainerKind.STLMap },
		{ "std::unordered_map", StlContainerKind.STLUnorderedMap }, { "unordered_map", StlContainerKind.STLUnorderedMap },
		{ "std::list", StlContainerKind.STLLinkedList }, { "list", StlContainerKind.STLLinkedList },
		{ "std::stack", StlContainerKind.STLStack }, { "stack", StlContainerKind.STLStack },
		{ "std::queue", StlContainerKind.STLQueue }, { "queue", StlContainerKind.STLQueue },
		{ "std::deque", StlContainerKind.STLDeque }, { "deque", StlContainerKind.STLDeque },
		{ "std::set", StlContainerKind.STLSet }, { "set", StlContainerKind.STLSet },
		{ "std::unordered_set", StlContainerKind.STLUnorderedSet }, { "unordered_set", StlContainerKind.STLUnorderedSet }
	};

	/// <summary>
	/// The primitive a type name stands for ("const unsigned int" gives UnsignedInt), or None.
	/// </summary>
	public static PrimitiveType GetPrimitiveType(string typeName)
	{
		string name = typeName.Replace("const ", "").Replace("volatile ", "").Trim();
		PrimitiveType primitive;
		return primitives.TryGetValue(name, out primitive) ? primitive : PrimitiveType.None;
	}

	/// <summary>
	/// Whether a primitive maps to a Python number, character or boolean; strings are not
	/// counted.
	/// </summary>
	public static bool IsPrimitive(PrimitiveType primitive)
	{
		return primitive != PrimitiveType.None && primitive != PrimitiveType.String && primitive != PrimitiveType.Object;
	}

	public static StlContainerKind GetContainerKind(string typeName)
	{
		StlContainerKind kind;
		return containers.TryGetValue(typeName.Trim(), out kind) ? kind : StlContainerKind.None;
	}

	/// <summary>
	/// Whether a type is a standard-library type with a Python counterpart (a container, a string
	/// or a pair), as opposed to a type the conversion has no mapping for.
	/// </summary>
	public static bool IsLibraryType(string typeName)
	{
		string name = typeName.Trim();
		return containers.ContainsKey(name) || GetPrimitiveType(name) == PrimitiveType.String || name == "std::pair" || name == "pair" || name == "std::function";
	}
}
