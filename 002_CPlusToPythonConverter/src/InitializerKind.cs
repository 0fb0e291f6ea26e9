/// <summary>
/// What a braced initializer initializes.
/// </summary>
internal enum InitializerKind
{
	ArrayType
}
