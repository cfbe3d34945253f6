/*
 * Holds telegram action settings: an enabled switch, a logic expression text, two search flags and
 * a non-negative count, each persisted under a "Frame:/" key. Given a storage, the constructor
 * applies itself as the template and then loads all five values. Without one, the fields keep
 * their initial values: enabled, empty text, both flags false and a count of zero. Each setter
 * updates its field and writes through only while a storage is attached. Assigning a non-null
 * Storage writes the current values into it, and Clone returns a detached copy.
 */
using System;
using BosMon.Prefs;
using BosMon.Exceptions;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class StoredSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings, ICloneable
{
    private IBosMonConfigurationStorage _storage;
    private bool _searchInHTML;
    private bool _searchInTelegramDetails;
    private int _historyCount;
    private TelegramActionProvider _actionProvider;

    private bool _enabled = true;
    private string _logicExpressionText = string.Empty;

    /// <summary>
    /// No storage is kept here, so setters change only the fields until Storage is assigned.
    /// </summary>
    public StoredSettings(TelegramActionProvider actionProvider) : base("{92BD5DCE-C811-4bdb-A215-9E70D6E042FE}", null)
    {
        if (actionProvider == null)
        {
            throw new BosMonArgumentNullException();
        }
        this._actionProvider = actionProvider;
        this._storage = null;
    }

    public StoredSettings(TelegramActionProvider actionProvider, IBosMonConfigurationStorage storage) : base("{92BD5DCE-C811-4bdb-A215-9E70D6E042FE}", null)
    {
        if (storage == null || actionProvider == null)
        {
            throw new BosMonArgumentNullException();
        }
        this._actionProvider = actionProvider;
        this._storage = storage;
        // The template is applied first, and ReadVariables then reads the same keys that
        // BoolVariables, IntVariables and StringVariables declare.
        this._storage.ApplyTemplate(this);
        this.ReadVariables();
    }

    public TelegramsEvents.Actions.IActionProvider ActionProvider => _actionProvider;
    public int GetVersion() => 1;

    public IBosMonConfigurationStorage Storage 
    {
        get => this._storage;
        set
        {
            // The field is replaced before WriteDefaultIfEmpty runs, so the values go to the new
            // storage; assigning null only detaches and writes nothing.
            _storage = value;
            if (value != null)
            {
                WriteDefaultIfEmpty();
            }
        }

    }

    public bool Enabled 
    {
        get => this._enabled;
        set
        {
            this._enabled = value;
            // Copying the field into a local means the null check and the write use the same
            // reference.
            var storage = this._storage;
            if (storage != null) storage.Write("Frame:/Enabled", value);
        }
    }

    /// <summary>
    /// The primary flag is persisted as SearchInTelegramDetails and the secondary flag as
    /// SearchInHTML.
    /// </summary>
    public bool GetPrimaryFlag() => this._searchInTelegramDetails;

    public void SetPrimaryFlag(bool enabled)
    {
        this._searchInTelegramDetails = enabled;
        var storage = this._storage;
        if (storage != null) storage.Write("Frame:/SearchInTelegramDetails", enabled);
    }

    public bool GetSecondaryFlag() => this._searchInHTML;

    public void SetSecondaryFlag(bool enabled)
    {
        this._searchInHTML = enabled;
        var storage = this._storage;
        if (storage != null) storage.Write("Frame:/SearchInHTML", enabled);
    }
  
    public string GetLabel() => this._logicExpressionText;

    public void SetLabel(string text)
    {
        this._logicExpressionText = text;
        var storage = this._storage;
        if (storage != null) storage.Write("Frame:/LogicExpressionText", text);
    }


    public int GetRetryCount() => this._historyCount;

    public void SetRetryCount(int count)
    {
        // The check runs before anything changes: SetRetryCount(-1) throws and leaves both field
        // and storage as they were, while 0 is accepted.
        if (count < 0) throw new BosMonArgumentException();
        this._historyCount = count;

        var storage = this._storage;
        if (storage != null) storage.Write("Frame:/HistoryCount", count);
    }

    private void ReadVariables()
    {
        // Replaces every field, including the true initializer of _enabled, with what the storage
        // returns.
        _enabled = _storage.ReadBoolean("Frame:/Enabled");
        _logicExpressionText = _storage.ReadString("Frame:/LogicExpressionText");
        _searchInTelegramDetails = _storage.ReadBoolean("Frame:/SearchInTelegramDetails");
        _searchInHTML = _storage.ReadBoolean("Frame:/SearchInHTML");
        _historyCount = _storage.ReadInteger("Frame:/HistoryCount");

        // A negative stored count such as -3 becomes 0, matching the range SetRetryCount enforces;
        // the clamped value is not written back.
        if (_historyCount < 0)
        {
            _historyCount = 0;
        }
    }

    private void WriteDefaultIfEmpty()
    {
        // Writes without checking what the storage already holds: template version 1 and all five
        // current values overwrite those keys.
        _storage.Write("Frame:/TemplateVersion", 1);

        _storage.Write("Frame:/Enabled", _enabled);
        _storage.Write("Frame:/LogicExpressionText", this._logicExpressionText);
        _storage.Write("Frame:/SearchInTelegramDetails", _searchInTelegramDetails);
        _storage.Write("Frame:/SearchInHTML", _searchInHTML);
        _storage.Write("Frame:/HistoryCount", _historyCount);
    }

    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            // These defaults match the field initializers: Enabled true, both search flags false.
            return new TKeyVal<bool>[]            
            {
                new TKeyVal<bool>("Frame:/Enabled", true),
                new TKeyVal<bool>("Frame:/SearchInTelegramDetails", false),
                new TKeyVal<bool>("Frame:/SearchInHTML", false)
            };
        }
    }

    public TKeyVal<int>[] IntVariables
    {
        get
        {
            // The declared TemplateVersion default is -1, while WriteDefaultIfEmpty writes 1.
            return new TKeyVal<int>[]
            {
                new TKeyVal<int>("Frame:/TemplateVersion", -1),
                new TKeyVal<int>("Frame:/HistoryCount", 0)
            };
        }
    }
    public TKeyVal<long>[] LongVariables { get => null; }

    public TKeyVal<string>[] StringVariables
    {
        get
        {
            return new TKeyVal<string>[]
            {
                new TKeyVal<string>("Frame:/LogicExpressionText", string.Empty)
            };
        }
    }

    public TKeyVal<bool>[] Sections { get => null; }

    /// <summary>
    /// The shallow copy keeps every setting value and the same action provider. With its storage
    /// cleared, the clone's setters change only its own fields until a Storage is assigned to it.
    /// </summary>
    public object Clone()
    {
        var clone = (StoredSettings)this.MemberwiseClone();
        clone._storage = null;
        return clone;
    }
}
