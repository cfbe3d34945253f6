using BosMon.Prefs;

namespace TetraInput.Models;

/// <summary>
/// A stored SDS template (one settings section of the plug-in's template list).
/// </summary>
public sealed class SdsTemplate : BosMonConfiguration
{
    public SdsTemplate()
    {
    }

    public SdsTemplate(IBosMonConfigurationStorage storage)
        : base(storage)
    {
    }
}
