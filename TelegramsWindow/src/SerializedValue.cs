/*
 * Pairs a value with its serialized string so that callers can reuse the string until the value
 * changes. Each caller keeps the cache in its own ref field.
 */
using BosMon.Data.Serialization;

#nullable enable

internal sealed class SerializedValue<T> where T : IBosMonSerializable
{
	public readonly T Value;

	public readonly string Serialized;

	public SerializedValue(T obj, IBosMonSerializationWriter writer)
	{
		Value = obj;
		Serialized = writer.Serialize(obj);
	}

	public SerializedValue(T obj, IBosMonSerializationWriter writer, string name, IBosMonSerializationAdditionalInfo? additionalInfo)
	{
		Value = obj;
		Serialized = writer.Serialize(obj, name, additionalInfo);
	}

	public static string GetOrCreate(T obj, IBosMonSerializationWriterFactory factory, ref SerializedValue<T>? cachedSerialized)
	{
		// The cache is reused whenever the stored Value equals obj; otherwise a fresh writer from
		// the factory re-serializes and replaces the cached entry.
		if (cachedSerialized == null || !cachedSerialized.Value.Equals(obj))
		{
			cachedSerialized = new SerializedValue<T>(obj, factory.CreateInstance());
		}
		return cachedSerialized.Serialized;
	}

	public static string GetOrCreate(T obj, IBosMonSerializationWriterFactory factory, string name, IBosMonSerializationAdditionalInfo? additionalInfo, ref SerializedValue<T>? cachedSerialized)
	{
		// Only obj is compared here, so name and additionalInfo affect the result only when a new
		// entry is built.
		if (cachedSerialized == null || !cachedSerialized.Value.Equals(obj))
		{
			cachedSerialized = new SerializedValue<T>(obj, factory.CreateInstance(), name, additionalInfo);
		}
		return cachedSerialized.Serialized;
	}
}
