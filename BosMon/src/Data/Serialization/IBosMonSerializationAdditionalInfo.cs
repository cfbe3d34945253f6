namespace BosMon.Data.Serialization {
	/// <summary>
	/// Additional information handed through a serialization to every serialized object.
	/// </summary>
	public interface IBosMonSerializationAdditionalInfo {
		/// <summary>
		/// Gets whether short numeric tags are written instead of the long names.
		/// </summary>
		bool Numeric { get; }
	}
}
