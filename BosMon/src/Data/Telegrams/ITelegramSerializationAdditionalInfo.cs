using System.Collections.Generic;

using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Describes additional information which is required during serialization or deserialization of extensions.
	/// </summary>
	/// <seealso cref="IBosMonSerializationWriter"/>
	/// <seealso cref="IBosMonSerializable"/>
	public interface ITelegramSerializationAdditionalInfo : IBosMonSerializationAdditionalInfo {
		/// <summary>
		/// Gets the extension identifiers.
		/// </summary>
		/// <remarks>The collection stores the indices of all extensions which shall be considered during the serialization or deserialization operation. Use the collection with caution.</remarks>
		IList<int> ExtensionIds { get; }
		/// <summary>
		/// Additional flags which will be used during deserialization.
		/// </summary>
		uint AdditionalFlags { get; }
	}
}
