using System.Collections.Generic;

namespace BosMon.Data.Serialization {
	/// <summary>
	/// Key/value writer an <see cref="IBosMonSerializable"/> writes itself into: Begin, then Write
	/// calls, then End.
	/// </summary>
	public interface IBosMonSerializationWriter : IBosMonSerializer {
		/// <summary>
		/// Gets the name of the output format.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Returns the text written so far for the object being serialized.
		/// </summary>
		string GetWritten();
		/// <summary>
		/// Writes text already serialized by a writer of the same settings in place of Begin/Write/End.
		/// </summary>
		void WritePreSerialized(string data);
		void Begin();
		void End();
		void Write(string key, int value);
		void Write(string key, long value);
		void Write(string key, double value);
		void Write(string key, string value);
		void Write(string key, bool value);
		void Write(string key, IEnumerable<int> values);
		void Write(string key, IEnumerable<long> values);
		void Write(string key, IEnumerable<string> values);
		void Write(string key, IEnumerable<bool> values);
		void Write(IBosMonSerializable value, IBosMonSerializationAdditionalInfo additionalInfo);
		void Write(string key, IBosMonSerializable value, IBosMonSerializationAdditionalInfo additionalInfo);
		void Write(string key, IEnumerable<IBosMonSerializable> values, IBosMonSerializationAdditionalInfo additionalInfo);
		void WriteAsArray(string key, IEnumerable<IBosMonSerializable> values, IBosMonSerializationAdditionalInfo additionalInfo);
	}
}
