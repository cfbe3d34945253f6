using System.Text;

namespace BosMon.Data.Serialization {
	/// <summary>
	/// Serializes a whole <see cref="IBosMonSerializable"/> object, either into a new string or
	/// appended to a StringBuilder.
	/// </summary>
	public interface IBosMonSerializer {
		string Serialize(IBosMonSerializable data);
		string Serialize(IBosMonSerializable data, string tag, IBosMonSerializationAdditionalInfo additionalInfo);
		void Serialize(IBosMonSerializable data, StringBuilder sb);
		void Serialize(IBosMonSerializable data, string tag, StringBuilder sb, IBosMonSerializationAdditionalInfo additionalInfo);
	}
}
