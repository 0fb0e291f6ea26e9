/// <summary>
/// Holds a text string and a settings object built from base-class values; the constructor forwards
/// its arguments to the base in a different order, then builds the settings.
/// </summary>
internal sealed class ConversionUnit : _g2765
{
	public Copyright_LorriVik_g4016 Settings {get; private set;}

	public string Text {get; private set;}

	public ConversionUnit(string name, string displayName, string path, bool option1, bool option2, bool option3, bool option4, string extension, _g2257 context, string folder) : base(option1, option2, option3, option4, extension, folder, name, path, displayName, context)
	{
		_g2764();
	}
	public ConversionUnit Parent
	{
		get
		{
			// Null passes through, but a base value of another type throws InvalidCastException.
			return (ConversionUnit)base._g217;
		}
	}

	public void SetText(string text)
	{
		Text = text;
	}

	/// <summary>
	/// Each call replaces Settings with a new object made from the current base values.
	/// </summary>
	protected override void _g2764()
	{
		Settings = new Copyright_LorriVik_g4016(_g155, _g157, Copyright_LorriVik_g156, _g2770);
	}
}
