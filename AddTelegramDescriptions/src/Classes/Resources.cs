namespace AddTelegramDescriptions.Classes {
	/// <summary>
	/// The part's message texts; the resource behind them is not in the repo, so each stands in as
	/// its own name.
	/// </summary>
	internal static class Resources {
		public static string BosCodeCannotBeEmpty => nameof(BosCodeCannotBeEmpty);
		public static string BosCodeNeedsToBeGivenAsHexadecimal => nameof(BosCodeNeedsToBeGivenAsHexadecimal);
	}
}
