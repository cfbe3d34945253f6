/// <summary>
/// Async, cancellable predicate on one serializable item, used as the record filter by SendRecords.
/// </summary>
internal delegate global::System.Threading.Tasks.Task<bool> SerializableFilterAsync(global::BosMon.Data.Serialization.IBosMonSerializable item, global::System.Threading.CancellationToken cancellationToken);
