using BosMon.Data.Descriptions;

/// <summary>
/// Verknüpft einen Schlüssel mit einer Statusbeschreibung.
/// </summary>
internal sealed class StatusEntry
{
	public readonly uint Key;
	public readonly StatusDescription Description;

	/// <summary>
	/// Key and description are stored as given; null is not rejected.
	/// </summary>
	public StatusEntry(uint key, StatusDescription description)
	{
		this.Key = key;
		this.Description = description;
	}
}
