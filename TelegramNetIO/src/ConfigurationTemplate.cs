using System.Linq;

using BosMon.Prefs;

/// <summary>
/// Configuration template for the
/// <see cref="TelegramChannelPage"/> class
/// </summary>
internal sealed class ConfigurationTemplate
    : ConfigItem, IBosMonConfigurationTemplate
{
    /// <summary>
    /// Constructor
    /// </summary>
    public ConfigurationTemplate() : base(ConfigItem.ItemKind.Channel)
    {
    }

    public ConfigurationTemplate(IBosMonConfigurationStorage storage) : base(storage, ConfigItem.ItemKind.Channel)
    {
        LoadState();
    }

    /// <summary>
    /// Copies the values of another template
    /// </summary>
    /// <param name="other">Template to copy from</param>
    public void CopyFrom(ConfigurationTemplate other)
    {
        // Copies only the values held by the base item, as this template adds no fields of its
        // own.
        base.CopyFrom(other);
    }

    /// <summary>
    /// Gets the name
    /// </summary>
    public string GetName()
    {
        // The name is stored as the base item's label, so both names refer to one value.
        return base.GetLabel();
    }

    /// <summary>
    /// Sets the name
    /// </summary>
    /// <param name="v">The new name</param>
    public void SetName(string v)
    {
        base.SetLabel(v);
    }
}
