using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Describes a telegram extension.
	/// </summary>
	public interface ITelegramExtension : IBosMonSerializable {
		/// <summary>
		/// Gets the extension name.
		/// </summary>
		string ExtensionName { get; }
		/// <summary>
		/// Gets a value indicating whether this extension has to be stored in a persistent storage.
		/// </summary>
		bool StoreInStorage { get; }
	}
}
