using BosMon.Data.Serialization;

namespace HttpPages.Menu
{
	/// <summary>
	/// Serialize a menu link result, containing a single menu link
	/// </summary>
	public class MenuLinkResult : IBosMonSerializable
	{
		/// <summary>
		/// The menu link stored
		/// </summary>
		public readonly MenuLink MenuLink;

		/// <summary>
		/// Create a new menu link result based on the menu link.
		/// </summary>
		/// <param name="menuLink"></param>
		public MenuLinkResult(MenuLink menuLink)
		{
			MenuLink = menuLink;
		}

		/// <summary>
		/// Delegates both members to the wrapped link, so a null MenuLink throws here, not in the
		/// constructor.
		/// </summary>
		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			MenuLink.GetSerializedData(writer, additionalInfo);
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return MenuLink.GetSerializedObjectName(additionalInfo);
		}
	}
}
