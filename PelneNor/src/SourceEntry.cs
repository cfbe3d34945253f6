/*
 * Holds the configuration for one telegram source reference: a baud rate, a source id and a filter
 * list. The filter list lives in a named subsection of the same storage. The setters write through
 * at once, and the Storage setter keeps the filter list bound to the matching subsection. Clone
 * copies the two numbers and clones the filter list with FilterList.Clone. GetSource resolves the
 * stored id against the telegram processor's sources on every call.
 */
using System;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramFilter.Filter;

internal sealed class SourceEntry : BosMonConfiguration, ICloneable
{
    private int _baudRate;
    private int _sourceId;
    private FilterList _filters;

    public SourceEntry(IBosMonConfigurationStorage section) : base(section)
    {
        // Binds the filters to the same subsection key that the Storage setter uses.
        _filters = new FilterList(section.GetSection(ResourceStrings.GetString(1302182400)));
    }

    public SourceEntry()
    {
        // No storage is given, so the filters stay unbound until Storage is assigned.
        _filters = new FilterList();
    }

    /// <summary>
    /// Used only by Clone; it takes values directly and receives no storage.
    /// </summary>
    private SourceEntry(int baudRate, int sourceId, FilterList filters)
    {
        _baudRate = baudRate;
        _sourceId = sourceId;
        _filters = filters;
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        // Without storage, the fields keep their current values.
        if (Storage != null)
        {
            _baudRate = Storage.ReadInteger(ResourceStrings.GetString(1302182463));
            _sourceId = Storage.ReadInteger(ResourceStrings.GetString(1302172113));
        }
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        if (Storage != null)
        {
            Storage.Write(ResourceStrings.GetString(1302182463), _baudRate);
            Storage.Write(ResourceStrings.GetString(1302172113), _sourceId);
        }
    }

    public override IBosMonConfigurationStorage Storage
    {
        get
        {
            return base.Storage;
        }
        set
        {
            base.Storage = value;
            // Assigning null storage also detaches the filter list.
            _filters.Storage = (value != null) ? value.GetSection(ResourceStrings.GetString(1302182400)) : null;
        }
    }

    public FilterList GetFilters()
    {
        return _filters;
    }

    public int GetBaudRate()
    {
        return _baudRate;
    }

    public void SetBaudRate(int value)
    {
        // Negative values throw before the field changes; zero is accepted.
        if (value < 0)
        {
            throw new BosMonArgumentException();
        }
        _baudRate = value;
        base.WriteIfNotNull(ResourceStrings.GetString(1302182463), value);
    }

    public int GetSourceId()
    {
        return _sourceId;
    }

    public void SetSourceId(int value)
    {
        // No range check applies here, unlike SetBaudRate.
        _sourceId = value;
        base.WriteIfNotNull(ResourceStrings.GetString(1302172113), value);
    }

    public ITelegramSource GetSource()
    {
        ITelegramSourceCollection sources = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(1302173125)).Sources;
        ITelegramSource source;

        // Returns null when the id is not among the current sources.
        if (sources.TryGetValue(_sourceId, out source))
        {
            return source;
        }
        return null;
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // Both keys default to 0 and are merged after the base variables.
            TKeyVal<int>[] variables = new TKeyVal<int>[]
            {
                new TKeyVal<int>(ResourceStrings.GetString(1302172113), 0),
                new TKeyVal<int>(ResourceStrings.GetString(1302182463), 0)
            };
            return base.Merge(base.IntVariables, variables);
        }
    }

    public override TKeyVal<bool>[] Sections
    {
        get
        {
            // Declares the filter subsection so it is handled with the other sections.
            TKeyVal<bool>[] sections = new TKeyVal<bool>[]
            {
                new TKeyVal<bool>(ResourceStrings.GetString(1302182400), true)
            };
            return base.Merge(base.Sections, sections);
        }
    }

    public object Clone()
    {
        return new SourceEntry(_baudRate, _sourceId, (FilterList)_filters.Clone());
    }
}
