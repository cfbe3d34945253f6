using System;
using BosMon.UserManagement;
using BosMon.Collections;
namespace BosMon.AccessManagement
{
	/// <summary>
	/// An item which is deriving from IUserSetting has to implement access rights for each available entity.
	/// 
	/// The name of the "user" is normally the same as the "item version".
	/// </summary>
	public interface IUserSetting : IUserName, IDisposable
	{
		/// <summary>
		/// Checks if the passed entity can be accessed.
		/// 
		/// Returns AccessResult.Allowed if the passed entity is allowed to be accessed
		/// Returns AccessResult.Denied if the passed entity is denied to be accessed
		/// </summary>
		AccessResult CheckPath(string path);

		/// <summary>
		/// Returns the user's password.
		/// </summary>
		string Password { get; }

		/// <summary>
		/// Raised when this user setting is modified.
		/// </summary>
		event ItemModifiedEventHandler<IUserSetting> ItemModifiedEvent;

		/// <summary>
		/// The rules that this user's paths are checked against.
		/// </summary>
		IAccessRule[] AccessRules { get; set; }
	}
}
