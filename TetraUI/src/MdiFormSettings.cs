/*
 * Adds one integer setting, under a single StringTable key, to the base MDI form configuration. It
 * is read and written together with the base settings and defaults to 0.
 */
using BosMon.Prefs;

internal sealed class MdiFormSettings : BosMon.Prefs.BosMonMdiFormConfiguration {
    private int storedValue = 0;

    public MdiFormSettings() { }

    public MdiFormSettings(IBosMonConfigurationStorage storage) : base(storage) { }

    public int GetStoredValue() {
        return storedValue;
    }

    public void SetStoredValue(int value) {
        storedValue = value;
        // Hands the value to WriteIfNotNull right away. WriteConfiguration writes the field again
        // later.
        WriteIfNotNull(StringTable.Get(831890742), value);
    }

    public override void ReadConfiguration() {
        base.ReadConfiguration();
        storedValue = base.ReadInteger(StringTable.Get(831890742));
    }

    public override void WriteConfiguration() {
        base.WriteConfiguration();
        Write(StringTable.Get(831890742), storedValue);
    }

    public override TKeyVal<int>[] IntVariables {
        get {
            // Registers the key with a default of 0, merged after the base variables.
            return base.Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>(StringTable.Get(831890742), 0) });
        }
    }
}
