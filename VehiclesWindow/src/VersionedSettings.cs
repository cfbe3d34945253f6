/*
 * Holds two integer values together with a format version. When storage is given, the constructor
 * applies itself as a template and loads, and it throws if the stored FormatVersion differs from
 * GetFormatVersion. Setters write only when the value changes, and only when a storage is
 * attached. SetStorage attaches storage by writing the current values into it, not by reading from
 * it. Members are virtual, so subclasses can change the version, the keys or the load and save
 * steps.
 */
using System;

using BosMon;
using BosMon.Exceptions;
using BosMon.Prefs;

// Two stored values with a format version check
internal class VersionedSettings : IBosMonConfigurationTemplate, ICloneable
{
    /// <summary>
    /// The key under which an entry's kind is stored: a free panel (Drag) or a vehicle group
    /// (Telegram).
    /// </summary>
    public const string TYPE_KEY = "Type";

    /// <summary>
    /// SaveValues stores Telegram for AlertSettings instances and Drag for all others.
    /// </summary>
    public enum TYPE { Telegram, Drag }

    private IBosMonConfigurationStorage storage;
    /// <summary>
    /// Starts at 100, the same default the template declares for both keys.
    /// </summary>
    private int firstValue = 100;
    private int secondValue = 100;

    /// <summary>
    /// Creates an instance with no storage. Its values stay in memory only until SetStorage is
    /// called. Clone uses this constructor.
    /// </summary>
    public VersionedSettings()
    {
        this.storage = null;
    }

    public VersionedSettings(IBosMonConfigurationStorage aStorage)
    {
        if (aStorage is null)
        {
            throw new BosMonArgumentNullException();
        }

        this.storage = aStorage;
        this.storage.ApplyTemplate(this);
        this.LoadValues();
    }

    public virtual IBosMonConfigurationStorage GetStorage()
    {
        return this.storage;
    }

    /// <summary>
    /// Attaching storage writes the in-memory values over whatever that storage held. Passing null
    /// detaches the instance.
    /// </summary>
    public virtual void SetStorage(IBosMonConfigurationStorage aStorage)
    {
        this.storage = aStorage;
        if (this.storage != null)
        {
            this.storage.ApplyTemplate(this);
            this.SaveValues();
        }
    }

    public virtual int GetFirstValue()
    {
        return this.firstValue;
    }

    public virtual void SetFirstValue(int value)
    {
        // Comparing first skips a storage write when the value is unchanged.
        if (this.firstValue != value)
        {
            this.firstValue = value;
            BosMonConfigurationTools.WriteIfNotNull(this.storage, "FirstValue", this.firstValue);
        }
    }

    public virtual int GetSecondValue()
    {
        return this.secondValue;
    }

    public virtual void SetSecondValue(int value)
    {
        if (this.secondValue != value)
        {
            this.secondValue = value;
            BosMonConfigurationTools.WriteIfNotNull(this.storage, "SecondValue", this.secondValue);
        }
    }

    /// <summary>
    /// LoadValues requires this version in storage and SaveValues writes it. An override changes
    /// both at once.
    /// </summary>
    public virtual int GetFormatVersion()
    {
        return 1;
    }

    public virtual object Clone()
    {
        // The clone has no storage. It can be attached with SetStorage, which then writes its
        // values.
        VersionedSettings result = new VersionedSettings();
        result.SetFirstValue(this.firstValue);
        result.SetSecondValue(this.secondValue);
        return result;
    }

    /// <summary>
    /// Assigns the fields directly without writing to storage, unlike the setters. Storage reflects
    /// the copied values only after a later save.
    /// </summary>
    public virtual void CopyFrom(VersionedSettings other)
    {
        this.firstValue = other.GetFirstValue();
        this.secondValue = other.GetSecondValue();
    }

    // Read values from storage, the stored format version must match
    protected virtual void LoadValues()
    {
        IBosMonConfigurationStorage config = this.storage;
        if (config != null)
        {
            // The template default for FormatVersion equals GetFormatVersion, so storage that has
            // only the default passes this check.
            if (config.ReadInteger("FormatVersion") != this.GetFormatVersion())
            {
                throw new BosMonInternalException("Configuration format version mismatch");
            }

            this.firstValue = config.ReadInteger("FirstValue");
            this.secondValue = config.ReadInteger("SecondValue");
        }
    }

    // Write version and values to storage
    protected virtual void SaveValues()
    {
        IBosMonConfigurationStorage config = this.storage;
        if (config != null)
        {
            config.Write("FormatVersion", this.GetFormatVersion());
            // The kind is chosen by the runtime type: AlertSettings is stored as Telegram, every
            // other instance as Drag.
            config.Write(TYPE_KEY, (int)(this is AlertSettings ? TYPE.Telegram : TYPE.Drag));
            config.Write("FirstValue", this.firstValue);
            config.Write("SecondValue", this.secondValue);
        }
    }

    #region Interface IBosMonConfigurationTemplate implementation

    public virtual TKeyVal<bool>[] BoolVariables
    {
        get { return null; }
    }

    public virtual TKeyVal<int>[] IntVariables
    {
        get
        {
            return new[]
            {
                new TKeyVal<int>("FirstValue", 100),
                new TKeyVal<int>("SecondValue", 100),
                new TKeyVal<int>("FormatVersion", this.GetFormatVersion())
            };
        }
    }

    public virtual TKeyVal<long>[] LongVariables
    {
        get { return null; }
    }

    public virtual TKeyVal<string>[] StringVariables
    {
        get { return null; }
    }

    public virtual TKeyVal<bool>[] Sections
    {
        get { return null; }
    }
    #endregion
}
