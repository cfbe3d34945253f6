/// <summary>
/// Keyed store of locations with try-get, set, Save, a listing of all entries and a count.
/// </summary>
internal interface ILocationStore
{
    bool TryGetLocation(string key, out BosMon.Data.Location.Location location);
    void SetLocation(string key, BosMon.Data.Location.Location location);
    void Save();
    BosMon.Data.Location.Location[] GetAll();
    int Count();
}
