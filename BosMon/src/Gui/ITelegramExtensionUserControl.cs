namespace BosMon.Gui {
	/// <summary>
	/// Defines the base interface requirements for a generic telegram extension configuration page.
	/// </summary>
	public interface ITelegramExtensionUserControl {
		/// <summary>
		/// Load all data from configuration storage.
		/// </summary>
		void LoadSettings();
		/// <summary>
		/// Save all data to a configuration storage.
		/// </summary>
		/// <returns>if the values within the page are valid</returns>
		bool SaveSettings();
		/// <summary>
		/// Reset all datas to default values.
		/// </summary>
		void ResetSettings();
	}
}
