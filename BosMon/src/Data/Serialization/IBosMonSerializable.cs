namespace BosMon.Data.Serialization {
	/// <summary>
	/// Defines all classes which want to implement Key/Value based serialization mechanism.
	/// </summary>
	public interface IBosMonSerializable {
		/// <summary>
		/// Gets the serialized data.
		/// </summary>
		/// <param name="writer">The writer where serialized data will be writted.</param>
		/// <param name="additionalInfo">Additional information which might be required for the serialization.</param>
		void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo);
		/// <summary>
		/// Returns a unique identifier which has to match for each instance of the serializable class.
		/// </summary>
		/// <remarks>Typically instances are stored into key/value storage. On duplicate key insertion the new value overrides the old value. Assigning unique names should prevent any duplication.</remarks>
		string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo);
	}
}
