namespace PelneNor
{
	internal sealed partial class WaveDemodController
	{
		/// <summary>
		/// Called after the data CSV path changed on the preferences page; the path is kept in the settings, and
		/// nothing in the plug-in reads the file, so there is nothing to reload.
		/// </summary>
		internal void ReloadDataCsv()
		{
		}
	}
}
