/*
 * Names four bracket shapes, plus None for no bracket at all.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625

internal enum BracketType
	{
		Round,
		Square,
		Curly,
		Angle,
		None
	}
