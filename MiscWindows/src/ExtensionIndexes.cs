using AddTelegramDescriptions;
using TelegramInformation;

/// <summary>
/// The telegram extension slots the alarm-monitor and map windows read (missing in the source): the location and
/// keywords of 018 and the description of 032.
/// </summary>
internal static class ExtensionIndexes
{
	public static int ExtensionIndexLocation => TelegramInformationPlugin.TelegramLocationIndex;

	public static int ExtensionIndexKeyword => TelegramInformationPlugin.TelegramKeywordsIndex;

	public static int ExtensionIndexDescription => AddTelegramDescriptionsPlugin.TelegramDescriptionIndex;
}
