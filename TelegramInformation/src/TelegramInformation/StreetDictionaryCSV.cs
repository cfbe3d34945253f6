/*
 * Declares a street dictionary subclass that adds nothing to the base class.
 */
namespace TelegramInformation
{
	internal class StreetDictionaryCSV : StreetDictionary
	{
	}
}
