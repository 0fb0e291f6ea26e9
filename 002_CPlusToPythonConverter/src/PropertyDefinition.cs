/// <summary>
/// A property of the current class (a C++/CLI "property" or a __declspec(property) method), whose
/// accessor syntax the main pass rewrites into get/set calls.
/// </summary>
internal sealed class PropertyDefinition
{
	public string Name { get; private set; }

	public PropertyDefinition(string name)
	{
		Name = name;
	}
}
