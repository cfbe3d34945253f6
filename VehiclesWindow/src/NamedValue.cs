/// <summary>
/// Holds a name with any value; ToString shows just the name.
/// </summary>
internal class NamedValue
{
	public string Name;
	public object Value;

	public NamedValue(string text)
	{
		this.Name = text;
	}

	public override string ToString()
	{
		return Name;
	}
}
