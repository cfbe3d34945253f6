/// <summary>
/// The kinds of column of the telegram log (the other half of ScanOptions is in Preferences.cs).
/// </summary>
internal sealed partial class ScanOptions
{
	public enum ScanMode
	{
		Text,
		DispoStatis,
		GasDieselStrom
	}
}
