namespace HttpPages.Menu
{
	/// <summary>
	/// Access the menu provider singleton object
	/// </summary>
	public static class MenuProvider
	{
		private static readonly IMenuHandler instance;

		/// <summary>
		/// The static constructor runs once per AppDomain, so every caller shares the same handler.
		/// </summary>
		static MenuProvider()
		{
			instance = new MenuHandler();
		}

		/// <summary>
		/// Get the menu handler provider.
		/// </summary>
		/// <returns>Returns the menu handler singleton.</returns>
		public static IMenuHandler GetInstance()
		{
			return instance;
		}
	}
}
