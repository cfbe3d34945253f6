/// <summary>
/// The name of the JSON writer factory (BosMonJsonSerializationWriterFactory.Name).
/// </summary>
internal static class JSONSerializer
{
    public static readonly string Name = new global::BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory(false, 0).Name;
}
