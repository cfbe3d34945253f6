/*
 * Builds a configuration list over a storage given at construction, and supplies an
 * AppConfiguration built from a storage whenever the base list asks for a new one.
 */
using System.Windows.Forms;
using BosMon.Prefs;

/// <summary>
/// Represents the configuration list of VehicleStatusManager
/// </summary>
internal sealed class ConfigurationList : BosMonConfigurationList<AppConfiguration>
{
    public ConfigurationList(IBosMonConfigurationStorage storage) { LoadStorage(storage); }

    /// <inheritdoc/>
    protected override AppConfiguration CreateNewConfiguation(IBosMonConfigurationStorage cs)
    {
        // Delegates to a static factory so construction logic stays in one place.
        return CreateConfiguration(cs);
    }

    private static AppConfiguration CreateConfiguration(IBosMonConfigurationStorage storage)
    {
        return new AppConfiguration(storage);
    }
}
