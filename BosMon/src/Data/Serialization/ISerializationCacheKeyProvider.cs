/*
 * Internal contract that exposes a single string key for a serialization context.
 */
namespace BosMon.Data.Serialization {
	internal interface ISerializationCacheKeyProvider {
		string ContextKey { get; }
	}
}
