/*
 * Builds objects from JsonObject data, with or without an identifier; TryDeserialize reports
 * success as a bool.
 */
using System.Diagnostics.CodeAnalysis;

using BosMon.Utils;

namespace BosMon.Data.Serialization {
	public interface IBosMonReadonlyJsonDeserializationFactory {
		object Deserialize(string identifier, JsonObject obj);
		object Deserialize(JsonObject obj);
		bool TryDeserialize(JsonObject jsObj, out object obj);
	}
}
