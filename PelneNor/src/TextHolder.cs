/// <summary>
/// A list entry showing a text and carrying the object it stands for in <see cref="Tag"/>.
/// </summary>
internal sealed class TextHolder
{
	private readonly string text;

	public TextHolder(string text)
	{
		this.text = text;
	}

	public object Tag { get; set; }

	public override string ToString()
	{
		return text;
	}
}
