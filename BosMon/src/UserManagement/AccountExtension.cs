using BosMon.Collections;
using BosMon.Data.Serialization;

namespace BosMon.UserManagement {
	/// <summary>
	/// Base of an account extension: named data a plug-in keeps on an account, reporting its changes.
	/// </summary>
	public abstract class AccountExtension : ObservableItem<IAccountExtension>, IAccountExtension {
		protected AccountExtension(string name) {
			ExtensionName = name;
		}

		public string ExtensionName { get; }

		public abstract void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo);

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo) {
			return ExtensionName;
		}
	}
}
