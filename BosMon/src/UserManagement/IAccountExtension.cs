using BosMon.Collections;
using BosMon.Data.Serialization;

namespace BosMon.UserManagement {
	/// <summary>
	/// Describes an account extension.
	/// </summary>
	public interface IAccountExtension : IObservableItem<IAccountExtension>, IBosMonSerializable {
		/// <summary>
		/// Gets the name of the extension.
		/// </summary>
		string ExtensionName { get; }
	}
}
