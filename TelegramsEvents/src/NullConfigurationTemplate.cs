/*
 * Registers an empty configuration template with a storage: it rejects a null storage, applies
 * itself to the storage, then runs a ReadSettings that reads nothing.
 */
using BosMon.Prefs;
using BosMon.Exceptions;


internal sealed class NullConfigurationTemplate : IBosMonConfigurationTemplate
{
    private IBosMonConfigurationStorage _storage;

    public NullConfigurationTemplate(IBosMonConfigurationStorage storage)
    {
        if (storage == null)
        {
            throw new BosMonArgumentNullException();
        }
        this._storage = storage;
        this._storage.ApplyTemplate(this);
        ReadSettings();
    }

    private void ReadSettings()
    {

    }

    /// <summary>
    /// All five lists return null rather than empty arrays, so this template declares no keys or
    /// sections.
    /// </summary>
    public TKeyVal<bool>[] BoolVariables { get => null; }
    public TKeyVal<int>[] IntVariables { get => null; }
    public TKeyVal<long>[] LongVariables { get => null; }
    public TKeyVal<string>[] StringVariables { get => null; }
    public TKeyVal<bool>[] Sections { get => null; }
}
