/*
 * Implements a telegram source that the host can observe, start, stop and persist, but it supplies
 * no input provider of its own. Register adds the instance to the telegram event processor's
 * sources and to the host's monitored-source list, and Unregister removes it from both. The
 * numeric id and the name are saved to and loaded from configuration storage under fixed keys. A
 * missing or non-positive id is replaced with a new UID, which is written back when storage is
 * present. Name and state changes raise ObservableItemModifiedEvent so observers can refresh.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using BosMon;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Utils;

internal class MonitoredTelegramSource : BosMonConfiguration, ITelegramSource, ISourceObservableItem, IObservableItem, IMonitoredSource, IDisposable
{
    int m_Id;
    WaveDemodController m_Controller;
    string m_SourceDescription = ResourceStrings.GetString(1302182443);
    string m_MonitoredSourceGroupName = ResourceStrings.GetString(1302182495);
    SourceState m_SourceState = SourceState.Active;
    DateTime m_StateModified = DateTime.UtcNow;

    /// <summary>
    /// Only this constructor assigns an id directly. The storage-backed constructor leaves m_Id at
    /// zero until ReadConfiguration sees a non-positive value and calls InitializeId.
    /// </summary>
    public MonitoredTelegramSource()
    {
        InitializeId();
    }

    public MonitoredTelegramSource(IBosMonConfigurationStorage  aStorage) : base(aStorage)
    {
    }

    public virtual int Id
    {
        get { return m_Id; }
    }

    public virtual string SourceDescription
    {
        // Appends a resource suffix for display. GetSourceName and MonitoredSourceName return the
        // bare stored name.
        get { return m_SourceDescription + ResourceStrings.GetString(1302182619); }
    }

    public virtual string GetSourceName()
    {
        return m_SourceDescription;
    }

    public virtual void SetSourceName(string value)
    {
        // The comparison is taken before assignment so the event fires only on a real change,
        // while the storage write below happens every time.
        bool changed = m_SourceDescription != value;
        m_SourceDescription = value; 
        WriteIfNotNull(ResourceStrings.GetString(1302182597), value); 
        if (changed)
            RaiseModified();
    }

    public virtual string MonitoredSourceGroupName
    {
        get { return m_MonitoredSourceGroupName; }
    }

    protected virtual void SetGroupName(string aValue)
    {
        m_MonitoredSourceGroupName = aValue;
    }

    public bool IsSourceControllable
    {
        get { return true; }
    }

    public virtual string MonitoredSourceName
    {
        get { return m_SourceDescription; }
    }

    public virtual int MonitoredSourceId
    {
        get { return m_Id; }
    }

    public virtual WaveDemodController GetSourceSettings()
    {
        return m_Controller;
    }

    public virtual void SetSourceSettings(WaveDemodController aController)
    {
        m_Controller = aController;
    }

    #region ITelegramSource Members

    public virtual ITelegramInputProvider Provider
    {
        // Always null, so this source produces no telegrams through a provider.
        get { return null; }
    }

    protected void InitializeId()
    {
        // When storage exists, the whole configuration is written right away so the new id
        // survives a restart.
        m_Id = Misc.CreateUID();
        if (null != Storage)
            WriteConfiguration();
    }

    public virtual void Register()
    {
        IBosMonHost processor = Instance.Host;
        // The same instance goes into two collections, and Unregister must remove it from both.
        processor.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(1302173125)).Sources.Add(this);
        processor.GetMonitoredSources().Sources.Add(this);
    }

    public virtual void Unregister()
    {
        IBosMonHost processor = Instance.Host;
        processor.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(1302173125)).Sources.Remove(this);
        processor.GetMonitoredSources().Sources.Remove(this);
    }

    #endregion

    #region BosMonConfiguration members

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        if (null != Storage)
        {
            // These keys match those used in WriteConfiguration and those listed in IntVariables
            // and StringVariables.
            m_Id = Storage.ReadInteger(ResourceStrings.GetString(1302172108));
            m_SourceDescription = Storage.ReadString(ResourceStrings.GetString(1302182597));
        }
        // Example: a stored id of 0 or -5 triggers InitializeId, which generates a new UID and
        // persists it.
        if (0 >= m_Id)
            InitializeId();
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        if (null != Storage)
        {
            Storage.Write(ResourceStrings.GetString(1302172108), m_Id);
            Storage.Write(ResourceStrings.GetString(1302182597), m_SourceDescription);
        }
    }

    #endregion

    #region ISourceObservableItem members

    public virtual void SourceStart()
    {
        SetState(SourceState.Active);
    }

    public virtual void SourceStop()
    {
        SetState(SourceState.Inactive);
    }

    public virtual bool IsSourceEnabled
    {
        get { return true; }
    }

    public virtual BosMon.Data.SourceState SourceState
    {
        get { return m_SourceState; }
    }

    private void SetState(SourceState aState)
    {
        // Repeated SourceStart on an Active source is a no-op, so the timestamp is kept and no
        // event fires. Active to Inactive updates StateModifiedUtc and then raises the event.
        if (m_SourceState != aState)
        {
            m_SourceState = aState;
            SetStateModifiedUtc(DateTime.UtcNow);
            RaiseModified();
        }
    }

    public DateTime StateModifiedUtc
    {
        get { return m_StateModified; }
    }

    private void SetStateModifiedUtc(DateTime value)
    {
        this.m_StateModified = value;
    }

    #endregion

    #region IObservableItem Members

    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

    protected void RaiseModified()
    {
        // Copying the delegate to a local prevents a null call if a handler unsubscribes between
        // the check and the invocation.
        ItemModifiedEventHandler<IObservableItem> o = ObservableItemModifiedEvent;
        if (null != o)
            o(this, new ItemModifiedEventArgs<IObservableItem>(this));
    }
    #endregion

    #region IConfigurationVariables Members

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // Declares the integer id key with a default of 0 and merges it with the base
            // variables.
            TKeyVal<int>[] sources = new TKeyVal<int>[]
            {
                new TKeyVal<int>(ResourceStrings.GetString(1302172108), 0),

            };
            // combine the base implementation of IntVariables...
            return Merge(base.IntVariables, sources);
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            // Declares the name key with an empty default, merged in the same way as the integer
            // variables.
            TKeyVal<string>[] sources = new TKeyVal<string>[]
            {
                new TKeyVal<string>(ResourceStrings.GetString(1302182597), string.Empty),

            };
            // combine the base implementation of StringVariables...
            return Merge(base.StringVariables, sources);
        }
    }
    #endregion

    /// <summary>
    /// Dispose does not call Unregister, so owners must unregister the source themselves before
    /// discarding it.
    /// </summary>
    public virtual void Dispose()
    {
    }
}
