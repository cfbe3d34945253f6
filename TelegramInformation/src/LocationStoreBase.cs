/// <summary>
/// Implements ILocationStore with only abstract members, so each subclass must supply every
/// operation; it holds no shared state.
/// </summary>
abstract class LocationStoreBase : ILocationStore
{
    public abstract bool TryGetLocation(string key, out BosMon.Data.Location.Location location);
    public abstract void SetLocation(string key, BosMon.Data.Location.Location location);
    public abstract void Save();
    public abstract BosMon.Data.Location.Location[] GetAll();
    public abstract int Count();
}
