/*
 * Configuration type whose read and write overrides only call the BosMonConfiguration base
 * versions, adding nothing.
 */
using BosMon.Prefs;

internal sealed class ConfigurationPersistence : BosMonConfiguration
{            
    #region Interfejs

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();        
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
    }
    #endregion
}
