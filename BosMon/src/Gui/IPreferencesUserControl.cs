namespace BosMon.Gui
{
	/// <summary>
	/// A preferences page registered with the host (IBosMonHost.RegisterConfigPage).
	/// </summary>
	public interface IPreferencesUserControl
	{
		/// <summary>
		/// Load all data from configuration storage.
		/// </summary>
		void LoadSettings();
		/// <summary>
		/// Save all data to a configuration storage.
		/// </summary>
		/// <returns>if the values within the page are valid</returns>
		bool SaveSettings();
	}
}
