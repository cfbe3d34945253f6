/*
 * Keeps one column's persisted settings: the constructor registers the instance as a template on
 * the configuration storage, then reads the primary value, secondary value and enabled flag back.
 * Setters of those three write through to storage at once, while the third value and the
 * ColumnDefinition stay only in memory. Serialization writes the definition's default, identifier
 * and caption together with the current values.
 */
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Prefs;

/// <summary>
/// Holds a set of values that are kept in a configuration storage
/// and can be serialized.
/// </summary>
internal sealed class StationConfiguration : IBosMonConfigurationTemplate, IBosMonSerializable
{
    #region Private fields

    private int primaryValue;

    private int secondaryValue;

    /// <summary>
    /// Never read from or written to storage; starts at 0 and lives only as long as the instance.
    /// </summary>
    private int thirdValue;

    private ColumnDefinition settings;

    private IBosMonConfigurationStorage storage;

    /// <summary>
    /// The initializer is replaced by the stored value read in the constructor.
    /// </summary>
    private bool enabled = true;
    #endregion

    #region Constructors
    /// <summary>
    /// Creates an instance of the class and reads the stored values.
    /// </summary>
    public StationConfiguration(IBosMonConfigurationStorage storage, ColumnDefinition settings)
    {
        if (storage == null)
        {
            throw new BosMonArgumentNullException();
        }

        // settings must be assigned before ApplyTemplate, since the template properties read
        // defaults from it and would throw on null.
        this.settings = settings;
        this.storage = storage;
        this.storage.ApplyTemplate(this);
        // Uses the same keys as IntVariables and BoolVariables, so values read here match those
        // the template declared.
        primaryValue = this.storage.ReadInteger(ResourceStrings.GetString(-2076586134));
        secondaryValue = this.storage.ReadInteger(ResourceStrings.GetString(-2076586128));
        enabled = this.storage.ReadBoolean(ResourceStrings.GetString(-2076575117));
    }
    #endregion

    #region Accessors
    public int GetThirdValue()
    {
        return thirdValue;
    }

    public void SetThirdValue(int value)
    {
        thirdValue = value;
    }

    public int GetPrimaryValue()
    {
        return primaryValue;
    }

    public void SetPrimaryValue(int value)
    {
        primaryValue = value;
        storage.Write(ResourceStrings.GetString(-2076586134), primaryValue);
    }

    public int GetSecondaryValue()
    {
        return secondaryValue;
    }

    public void SetSecondaryValue(int value)
    {
        secondaryValue = value;
        storage.Write(ResourceStrings.GetString(-2076586128), secondaryValue);
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
        storage.Write(ResourceStrings.GetString(-2076575117), enabled);
    }

    public ColumnDefinition GetSettings()
    {
        return settings;
    }

    public void SetSettings(ColumnDefinition value)
    {
        // Replacing settings neither re-applies the template nor rewrites stored values; it only
        // affects later serialization and template reads.
        settings = value;
    }
    #endregion

    #region Implementation of IBosMonSerializable
    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
    {
        writer.Begin();
        writer.Write(ResourceStrings.GetString(-2076586108), settings.DefaultPrimaryValue);
        writer.Write(ResourceStrings.GetString(-2076586099), settings.Identifier);
        writer.Write(ResourceStrings.GetString(-2076586095), settings.Caption);
        // The secondary value is written under its storage key, while the primary value on the
        // next line uses a key separate from its storage one.
        writer.Write(ResourceStrings.GetString(-2076586128), GetSecondaryValue());
        writer.Write(ResourceStrings.GetString(-2076586065), GetPrimaryValue());
        writer.Write(ResourceStrings.GetString(-2076575117), IsEnabled());
        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
    {
        return ResourceStrings.GetString(-2076586050);
    }
    #endregion

    #region Implementation of IBosMonConfigurationTemplate
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[]
            {
                new TKeyVal<bool>(ResourceStrings.GetString(-2076575117), settings.DefaultEnabled)
            };
        }
    }

    public TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[]
            {
                new TKeyVal<int>(ResourceStrings.GetString(-2076586134), settings.DefaultPrimaryValue),
                new TKeyVal<int>(ResourceStrings.GetString(-2076586128), settings.DefaultSecondaryValue)
            };
        }
    }

    /// <summary>
    /// Null here declares no variables of this kind; only one bool and two ints are declared.
    /// </summary>
    public TKeyVal<long>[] LongVariables
    {
        get
        {
            return null;
        }
    }

    public TKeyVal<string>[] StringVariables
    {
        get
        {
            return null;
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            return null;
        }
    }
    #endregion
}
