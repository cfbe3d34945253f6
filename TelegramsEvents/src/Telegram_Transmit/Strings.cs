namespace Telegram_Transmit
{
	/// <summary>
	/// The resource texts the e-mail action's dialog (DeviceAccountForm) shows without a user licence: the resource is not
	/// in the source, so each text returns its own name.
	/// </summary>
	internal static class Strings
	{
		public static string UnregisteredUseMessage => nameof(UnregisteredUseMessage);
		public static string UnregisteredUseCaption => nameof(UnregisteredUseCaption);
		public static string OrderUrl => nameof(OrderUrl);
	}
}
