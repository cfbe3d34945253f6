/*
 * Holds one component's settings in typed fields backed by an IBosMonConfigurationStorage, with a
 * write-through setter for most of them. The constructor copies a value from an older key to a
 * newer one when only the older exists, hands this object to the storage through ApplyTemplate,
 * then calls ReadConfig. ReadConfig loads every field and repairs empty, negative or unparseable
 * values, writing some repairs back through the setters. The *Variables and Sections properties
 * list keys with their defaults and section flags, and ReadConfig reads those same keys. Getters
 * only return the cached fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BosMon;
using BosMon.Prefs;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Gui;
using TelegramFilter.Filter;


internal sealed class CacheConfiguration : IBosMonConfigurationTemplate
{
    #region N: Constructors.
    /// <summary>
    /// A null storage throws before anything is read; otherwise the steps run in a fixed order:
    /// migrate, apply template, read.
    /// </summary>
    public CacheConfiguration(IBosMonConfigurationStorage template)
    {
        if (template == null)
            throw new BosMonArgumentNullException();

        _tmpl = template;

        //Update ConfiguratioN:
        if (_tmpl.ContainsKey(StringTable.kv(1490390257)))
        {
            // Copies the integer under the older key to the key ReadConfig uses for _maxItems,
            // only when that newer key is absent, so an existing newer value is never overwritten;
            // the older key is left in place.
            if (!_tmpl.ContainsKey(StringTable.kv(1490390252)))
                _tmpl.Write(StringTable.kv(1490390252), _tmpl.ReadInteger(StringTable.kv(1490390257), 0));
        }


        // Runs before ReadConfig, handing the storage this object's key lists and defaults, so the
        // reads below see whatever the storage sets up from them.
        _tmpl.ApplyTemplate(this);

        ReadConfig();
    }
    #endregion

    #region N: Privates.
    /// <summary>
    /// Backing storage; each setter that accepts its value writes it here right after updating the
    /// matching field.
    /// </summary>
    IBosMonConfigurationStorage _tmpl;

    String _exportPath;
    Boolean _notifyEnabled;
    Boolean _loggingEnabled;
    Boolean _autoReload;
    Boolean _keepHistory;
    LOAD_MODES _loadMode;
    Int32 _maxItems;
    FilterList _allowList;
    FilterList _blockList;
    FilterList _muteList;
    String _storeName;
    String _dateFormat;
    Int32 _limit;

    CACHE_MODES _cacheMode;
    Boolean _filterSources;
    /// <summary>
    /// Kept sorted ascending when set by ReadConfig or by a non-null SetIds; holds null after
    /// SetIds(null).
    /// </summary>
    Int32[] _ids;
    Int32 _timeout;
    String _hostName;
    Int32 _retryCount;
    Int32 _batchSize;
    Int32 _pageSize;

    /// <summary>
    /// Loads every field, then normalises: empty names and formats get defaults written back, four
    /// counts are floored at zero in memory only, and enum values that fail to parse fall back with
    /// a logged warning.
    /// </summary>
    void ReadConfig()
    {

        _storeName = _tmpl.ReadString(StringTable.kv(1490390045));
        _maxItems = _tmpl.ReadInteger(StringTable.kv(1490390252));

        _exportPath = _tmpl.ReadString(StringTable.kv(1490390021));
        _dateFormat = _tmpl.ReadString(StringTable.kv(1490390060));

        _loggingEnabled = _tmpl.ReadBoolean(StringTable.kv(1490390090));
        _notifyEnabled = _tmpl.ReadBoolean(StringTable.kv(1490390138));
        _autoReload = _tmpl.ReadBoolean(StringTable.kv(1490390124));

        _pageSize = _tmpl.ReadInteger(StringTable.kv(1490390429));

        _batchSize = _tmpl.ReadInteger(StringTable.kv(1490390415));
        _keepHistory = _tmpl.ReadBoolean(StringTable.kv(1490390449));
        _limit = _tmpl.ReadInteger(StringTable.kv(1490390489));

        _allowList = new FilterList(_tmpl.GetSection(StringTable.kv(1490390467)));
        _blockList = new FilterList(_tmpl.GetSection(StringTable.kv(1490390518)));
        _muteList = new FilterList(_tmpl.GetSection(StringTable.kv(1490390503)));

        _timeout = _tmpl.ReadInteger(StringTable.kv(1490390282));
        _hostName = _tmpl.ReadString(StringTable.kv(1490390320));

        _retryCount = _tmpl.ReadInteger(StringTable.kv(1490390365));

        _filterSources = _tmpl.ReadBoolean(StringTable.kv(1490390339));


        // Unparseable pieces are dropped, duplicates are kept and the rest are sorted; for example
        // "7,3,x,3" gives [3, 3, 7].
        string[] fileIds = _tmpl.ReadString(StringTable.kv(1490390380)).Split(new char[] { ',' });
        List<Int32> lstids = new List<int>();
        int id;
        foreach (string s in fileIds)
        {
            if (int.TryParse(s, out id))
                lstids.Add(id);
        }

        //sorting:
        lstids.Sort();

        _ids = lstids.ToArray();


        // SetStoreName also writes the replacement to storage; the host name below gets the same
        // fallback string.
        if (String.IsNullOrEmpty(_storeName))
            SetStoreName(StringTable.kv(1490389661));

        if (String.IsNullOrEmpty(_hostName))
            SetHostName(StringTable.kv(1490389661));

        if (String.IsNullOrEmpty(_dateFormat))
            SetDateFormat(StringTable.kv(1490389635));
        else
        {
            try
            {
                // Formatting the current time is only a validity probe and its result is
                // discarded; a pattern that DateTime.ToString rejects throws FormatException.
                System.DateTime.Now.ToString(_dateFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                // The user sees the exception message, and the stored format is reset to the same
                // default used for an empty value.
                BosMonErrorBox.Show(StringTable.kv(1490389691) + ex.Message);
                SetDateFormat(StringTable.kv(1490389635));
            }
        }

        // Negative counts become zero in the fields only, and storage keeps the stored value. For
        // example, a stored page size of -5 makes GetPageSize return 0. _maxItems and _timeout are
        // left as read.
        if (_limit < 0)
            _limit = 0;
        if (_pageSize < 0)
            _pageSize = 0;
        if (_batchSize < 0)
            _batchSize = 0;
        if (_retryCount < 0)
            _retryCount = 0;



        // The load mode is read as a string and parsed by EnumEx.TryParse. On failure a warning is
        // logged, auto reload is switched off in memory only, and the mode becomes ALL.
        if (!EnumEx.TryParse<LOAD_MODES>(_tmpl.ReadString(StringTable.kv(1490389708)), out _loadMode))
        {
            BosMonLog.WriteLine(LogSeverity.Warning,
                StringTable.kv(1490389661),
                StringTable.kv(1490389757),
                StringTable.kv(1490389733));
            _autoReload = false;
            _loadMode = LOAD_MODES.ALL;
        }

        // A cache mode that fails to parse falls back to NONE, which differs from the MEMORY
        // default listed in IntVariables.
        if (!EnumEx.TryParse<CACHE_MODES>(_tmpl.ReadString(StringTable.kv(1490389567)), out _cacheMode))
        {
            BosMonLog.WriteLine(LogSeverity.Warning,
                StringTable.kv(1490389661),
                StringTable.kv(1490389757),
                StringTable.kv(1490389551));
            _cacheMode = CACHE_MODES.NONE;
        }
    }
    #endregion

    #region N: Public Methods.
    public bool GetFilterSources()
    {
        return _filterSources;
    }
    /// <summary>
    /// Like the other setters, updates the cached field first and then writes the same value to
    /// storage, so getters reflect it without rereading.
    /// </summary>
    public void SetFilterSources(bool value)
    {
        _filterSources = value;
        _tmpl.Write(StringTable.kv(1490390339), value);
    }

    /// <summary>
    /// Returns the internal array, not a copy, so changing its elements changes this configuration
    /// without writing to storage.
    /// </summary>
    public int[] GetIds()
    {
        return _ids;
    }
    public void SetIds(int[] value)
    {
        // Null is kept as is and stored as an empty string, so GetIds returns null until the next
        // SetIds or reload.
        if (value == null)
        {
            _ids = value;
            _tmpl.Write(StringTable.kv(1490390380), String.Empty);
            return;
        }

        // Array.Sort reorders the caller's array in place, and that same array is kept. For
        // example, [12, 3, 7] is stored as the text "3,7,12"; an empty array stores an empty
        // string.
        System.Array.Sort(value);
        _ids = value;

        StringBuilder sb = new StringBuilder();
        foreach (int id in value)
        {
            if (sb.Length > 0)
            {
                sb.Append(',');
            }
            sb.Append(id.ToString());
        }

        _tmpl.Write(StringTable.kv(1490390380), sb.ToString());
    }

    public string GetDateFormat()
    {
        return _dateFormat;
    }
    /// <summary>
    /// No validation happens here; the format probe in ReadConfig only runs when the configuration
    /// is loaded.
    /// </summary>
    public void SetDateFormat(string value)
    {
        _dateFormat = value;
        _tmpl.Write(StringTable.kv(1490390060), value);
    }

    /// <summary>
    /// The three filter lists are built once in ReadConfig from storage sections and have no
    /// setters; callers get the shared instances.
    /// </summary>
    public FilterList GetBlockList()
    {
        return _blockList;
    }
    public FilterList GetAllowList()
    {
        return _allowList;
    }
    public FilterList GetMuteList()
    {
        return _muteList;
    }

    public int GetMaxItems()
    {
        return _maxItems;
    }
    /// <summary>
    /// Accepts any value, negatives included, and ReadConfig does not floor this one.
    /// </summary>
    public void SetMaxItems(int value)
    {
        _maxItems = value;
        _tmpl.Write(StringTable.kv(1490390252), value);
    }

    public int GetTimeout()
    {
        return _timeout;
    }
    public void SetTimeout(int value)
    {
        _timeout = value;
        _tmpl.Write(StringTable.kv(1490390282), value);
    }

    public int GetRetryCount()
    {
        return _retryCount;
    }
    public void SetRetryCount(int value)
    {
        _retryCount = value;
        _tmpl.Write(StringTable.kv(1490390365), value);
    }

    public CACHE_MODES GetCacheMode()
    {
        return _cacheMode;
    }
    /// <summary>
    /// Stores the numeric enum value; ReadConfig reads this key back as a string and parses it with
    /// EnumEx.TryParse.
    /// </summary>
    public void SetCacheMode(CACHE_MODES value)
    {
        _cacheMode = value;
        _tmpl.Write(StringTable.kv(1490389567), (int)value);
    }

    public bool GetKeepHistory()
    {
        return _keepHistory;
    }
    public void SetKeepHistory(bool value)
    {
        _keepHistory = value;
        _tmpl.Write(StringTable.kv(1490390449), value);
    }

    public string GetExportPath()
    {
        return _exportPath;
    }
    public void SetExportPath(string value)
    {
        _exportPath = value;
        _tmpl.Write(StringTable.kv(1490390021), value);
    }

    public bool GetLoggingEnabled()
    {
        return _loggingEnabled;
    }
    public void SetLoggingEnabled(bool value)
    {
        _loggingEnabled = value;
        _tmpl.Write(StringTable.kv(1490390090), value);
    }

    public bool GetNotifyEnabled()
    {
        return _notifyEnabled;
    }
    public void SetNotifyEnabled(bool value)
    {
        _notifyEnabled = value;
        _tmpl.Write(StringTable.kv(1490390138), value);
    }

    public bool GetAutoReload()
    {
        return _autoReload;
    }
    public void SetAutoReload(bool value)
    {
        _autoReload = value;
        _tmpl.Write(StringTable.kv(1490390124), value);
    }

    public LOAD_MODES GetLoadMode()
    {
        return _loadMode;
    }
    public void SetLoadMode(LOAD_MODES value)
    {
        _loadMode = value;
        _tmpl.Write(StringTable.kv(1490389708), (int)value);
    }

    public int GetPageSize()
    {
        return _pageSize;
    }
    /// <summary>
    /// Negative values are stored as given here, though ReadConfig floors page size, batch size and
    /// retry count at zero on the next load.
    /// </summary>
    public void SetPageSize(int value)
    {
        _pageSize = value;
        _tmpl.Write(StringTable.kv(1490390429), value);
    }

    public int GetBatchSize()
    {
        return _batchSize;
    }
    public void SetBatchSize(int value)
    {
        _batchSize = value;
        _tmpl.Write(StringTable.kv(1490390415), value);
    }

    public string GetHostName()
    {
        return _hostName;
    }
    public void SetHostName(string value)
    {
        _hostName = value;
        _tmpl.Write(StringTable.kv(1490390320), value);
    }

    public string GetStoreName()
    {
        return _storeName;
    }
    public void SetStoreName(string value)
    {
        _storeName = value;
        _tmpl.Write(StringTable.kv(1490390045), value);
    }

    public int GetLimit()
    {
        return _limit;
    }
    /// <summary>
    /// Unlike the other numeric setters, this rejects negatives with BosMonArgumentException before
    /// touching the field or storage, which matches the zero floor in ReadConfig.
    /// </summary>
    public void SetLimit(int value)
    {
        if (value < 0)
            throw new BosMonArgumentException();

        _limit = value;
        _tmpl.Write(StringTable.kv(1490390489), value);
    }
    #endregion

    #region N: Configuration Properties.
    #region N: Boolean Variables.
    /// <summary>
    /// Builds a new array on each call; the five keys are the ones ReadConfig reads with
    /// ReadBoolean, and all of them default to false.
    /// </summary>
    public TKeyVal<Boolean>[] BoolVariables
    {
        get
        {
            return new TKeyVal<Boolean>[]{
                new TKeyVal<Boolean>(
                    StringTable.kv(1490390090),
                    false),
                new TKeyVal<Boolean>(
                    StringTable.kv(1490390138),
                    false),
                new TKeyVal<Boolean>(
                    StringTable.kv(1490390124),
                    false),
                new TKeyVal<Boolean>(
                    StringTable.kv(1490390449),
                    false),
                new TKeyVal<Boolean>(
                    StringTable.kv(1490390339),
                    false)
            };
        }
    }
    #endregion

    #region N: Int Variables.
    /// <summary>
    /// The -1 defaults for max items and timeout are not floored by ReadConfig. The two enum keys
    /// default to the numbers of CACHE_MODES.MEMORY (2) and LOAD_MODES.ALL (0), while ReadConfig
    /// reads those keys as strings.
    /// </summary>
    public TKeyVal<Int32>[] IntVariables
    {
        get
        {
            return new TKeyVal<Int32>[]{
                new TKeyVal<Int32>(
                    StringTable.kv(1490390252),
                    -1),
                new TKeyVal<Int32>(
                    StringTable.kv(1490390282),
                    -1),
                new TKeyVal<Int32>(
                    StringTable.kv(1490389567),
                    (int)CACHE_MODES.MEMORY),
                new TKeyVal<Int32>(
                    StringTable.kv(1490390365),
                    1000),
                new TKeyVal<Int32>(
                    StringTable.kv(1490389708),
                    (int)LOAD_MODES.ALL),
                new TKeyVal<Int32>(
                    StringTable.kv(1490390429),
                    24),
                new TKeyVal<Int32>(
                    StringTable.kv(1490390415),
                    1000),
                new TKeyVal<Int32>(
                    StringTable.kv(1490390489),
                    300)
            };
        }
    }
    #endregion

    #region N: Long Variables.
    /// <summary>
    /// Declares no long-valued keys and returns null rather than an empty array.
    /// </summary>
    public TKeyVal<Int64>[] LongVariables
    {
        get
        {
            return null;
        }
    }
    #endregion

    #region N: String Variables.
    /// <summary>
    /// The date format default is the same string ReadConfig falls back to. The ids key holds a
    /// comma-separated list that ReadConfig splits and SetIds rebuilds.
    /// </summary>
    public TKeyVal<String>[] StringVariables
    {
        get
        {
            return new TKeyVal<String>[]{
                new TKeyVal<String>(
                    StringTable.kv(1490390045),
                    String.Empty),
                new TKeyVal<String>(
                    StringTable.kv(1490390320),
                    String.Empty),
                new TKeyVal<String>(
                    StringTable.kv(1490390021),
                    String.Empty),
                new TKeyVal<String>(
                    StringTable.kv(1490390060),
                    StringTable.kv(1490389635)),
                new TKeyVal<String>(
                    StringTable.kv(1490390380),
                    String.Empty)
            };
        }
    }
    #endregion

    #region N: Sections.
    /// <summary>
    /// Lists the same three section keys that ReadConfig opens with GetSection to build the allow,
    /// block and mute lists, each flagged true.
    /// </summary>
    public TKeyVal<Boolean>[] Sections
    {
        get
        {
            return new TKeyVal<Boolean>[] {
                new TKeyVal<Boolean>(StringTable.kv(1490390518),  true),
                new TKeyVal<Boolean>(StringTable.kv(1490390467),  true),
                new TKeyVal<Boolean>(StringTable.kv(1490390503),  true)
            };
        }
    }
    #endregion
    #endregion

    #region N: Enums.
    /// <summary>
    /// SetCacheMode stores these numeric values, so renumbering members would change what existing
    /// stored settings mean.
    /// </summary>
    public enum CACHE_MODES : int
    {
        NONE = 0,
        DATABASE = 1,
        MEMORY = 2,
    }

    /// <summary>
    /// SetLoadMode stores these numbers, and ALL is the fallback when parsing fails.
    /// </summary>
    public enum LOAD_MODES : int
    {
        ALL = 0,
        HOURS = 1,
        LINES = 2,
    }
    #endregion
}
