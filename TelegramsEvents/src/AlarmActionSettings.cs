/*
 * Holds the enabled switch of one alarm action and mirrors it into an optional configuration
 * storage. When storage is given to the constructor, this object is applied as a template (one
 * boolean key, default true) and the flag is then read back. Assigning Storage later writes the
 * version and the flag instead. While storage is attached, each Enabled change is written through.
 * Clone copies the members and detaches the copy, so its changes stay in memory.
 */
using System;
using BosMon.Prefs;
using BosMon.Exceptions;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class AlarmActionSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings, ICloneable
{
    private IBosMonConfigurationStorage m_Storage;
    private TelegramHandlerActionProvider m_Provider;
    private bool m_Enabled = true;

    public AlarmActionSettings(TelegramHandlerActionProvider provider, IAlarmSettings setting)
        : base("SETTINGS ACTION", setting)
    {
        if (provider == null)
        {
            throw new BosMonArgumentNullException();
        }
        
        m_Provider = provider;
        // Assigning null through the property skips WriteSettings, so an instance without storage
        // keeps Enabled only in memory, starting at true.
        Storage    = null;
    }

    public AlarmActionSettings(TelegramHandlerActionProvider provider, IAlarmSettings setting, IBosMonConfigurationStorage storage)
        : base("SETTINGS ACTION", setting)
    {
        if (storage == null || provider == null)
        {
            throw new BosMonArgumentNullException();
        }
        
        m_Provider = provider;
        m_Storage  = storage;
        // Runs before ReadSettings, so storage has been handed the key list from BoolVariables
        // before the enabled flag is read.
        m_Storage.ApplyTemplate(this);
        
        ReadSettings();
    }
    
    public IActionProvider ActionProvider
    {
        get
        {
            return m_Provider;
        }
    }

    /// <summary>
    /// The provider id, written under the key AlarmSettings reads it by each time storage is attached.
    /// </summary>
    public int GetSettingsVersion()
    {
        return 6;
    }

    public BosMon.Prefs.IBosMonConfigurationStorage Storage
    {
        get
        {
            return m_Storage;
        }

        set
        {
            // The field is set first because WriteSettings reads the storage back through this
            // property.
            m_Storage = value;
            
            if (value != null)
            {
                WriteSettings();
            }
        }
    }
            
    public bool Enabled
    {
        get
        {
            return m_Enabled;
        }

        set
        {
            m_Enabled = value;
            
            IBosMonConfigurationStorage storage = m_Storage;

            if (storage != null)
            {
                // Written immediately, so an instance with storage needs no separate save step for
                // this flag.
                storage.Write( "SETTINGS ACTION ENABLED" , value);     
            }
        }
    }

    private void ReadSettings()
    {
        m_Enabled = m_Storage.ReadBoolean("SETTINGS ACTION ENABLED");
    }
    
    private void WriteSettings()
    {
        // The version from GetSettingsVersion, 6, is written before the flag, under a key resolved
        // at runtime.
        Storage.Write(StringResolver.GetString(-1844668745), GetSettingsVersion());
        Storage.Write("SETTINGS ACTION ENABLED", m_Enabled);
    }
    
    public TKeyVal<bool>[]   BoolVariables 
    {
        get
        {
            // A new array is built on each get, and the single key's default of true matches the
            // initial value of m_Enabled.
            return new []
            {
                new TKeyVal<bool>("SETTINGS ACTION ENABLED", true),
            };
        }
    }

    public TKeyVal<int>[]    IntVariables
    {
        get
        {
            // Null means this template declares no int keys, and the same holds for the long,
            // string and section lists below.
            return null;
        }
    }
    
    public TKeyVal<long>[]    LongVariables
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

    public object Clone()
    {
        var clone = (AlarmActionSettings) MemberwiseClone();

        // Set through the property, so null skips WriteSettings: the copy keeps m_Enabled but
        // writes nothing back into the source's storage.
        clone.Storage = null;

        return clone;
    }
}
