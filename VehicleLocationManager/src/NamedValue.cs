/// <summary>
/// Pairs display text with an arbitrary tag object; ToString returns the text, so list controls
/// show it.
/// </summary>
internal sealed class NamedValue
{
	public string Text;
	
	public object Tag;
	
	public NamedValue(string text)
	{
		Text = text;
	}
	public override string ToString()
	{
		return Text;
	}
}
