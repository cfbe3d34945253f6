namespace Tests.P032_AddTelegramDescriptions {
	internal static class Blocked {
		/// <summary>Why the plug-in cannot start here.</summary>
		public const string HiddenTexts = "blocked: the FMS direction entries' addresses (DirectionDescriptions) are hidden texts; their stand-ins are no valid address, so the controller cannot be created";
	}
}
