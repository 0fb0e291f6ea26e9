/// <summary>
/// Lists the C++ inheritance access kinds, plus a not-applicable value.
/// </summary>
internal enum InheritanceKind
{
	NotApplicable,
	PrivateInheritance,
	PublicInheritance,
	ProtectedInheritance
}
