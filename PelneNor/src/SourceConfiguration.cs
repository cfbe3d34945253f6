/*
 * Base configuration for a telegram source that keeps a wave source id, an observer id and a text
 * note in Storage, and tracks the ReceiverContext it is attached to. Constructors take explicit
 * ids, load them from storage, or generate a new observer id. SetReceiver moves the
 * SamplesReceived subscription for OnSourceChanged. SetReceiver and SetDuration raise
 * ObservableItemModifiedEvent only when the value actually changes. _State is -1 while inactive
 * and takes the wave source id through RestoreDuration.
 */
using System;
using System.Text;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Data;
using BosMon.Utils;
using BosMon.Collections;

internal abstract class SourceConfiguration : BosMonConfiguration, ITelegramSource, ISourceObservableItem, IObservableItem
{
    #region KeyWords
    /// <summary>
    /// Resource ids that ResourceStrings.GetString turns into the storage key names and the
    /// invalid-config message.
    /// </summary>
    private const int KeyWaveSourceId = 1302172113;
    private const int KeyWaveObserverID = 1302172108;
    private const int KeyWaveObserverNote = 1302172635;
    private const int KeyInvalidConfigMessage = 1302172103;
    #endregion

    private int _WaveSourceId;
    private int _WaveObserverID;
    private ReceiverContext _Provider;
    private bool _EnumFlag;
    /// <summary>
    /// -1 means inactive; IsActive treats zero or more as active.
    /// </summary>
    private int _State;
    public ModuleEventHandler settings;

    public virtual ITelegramInputProvider Provider { get { return null; } }

    /// <summary>
    /// GenerateId writes at once, but WriteConfiguration skips writing while Storage is null.
    /// </summary>
    public SourceConfiguration(bool enumFlag)
    {
        GenerateId();
        _EnumFlag = enumFlag;
        SetState(-1);
    }

    public abstract string SourceDescription { get; }

    /// <summary>
    /// constructor for new config
    /// </summary>
    public SourceConfiguration(int waveObserverID, bool enumFlag, int waveSourceId)
    {
        // Both ids must be positive.
        if (waveSourceId <= 0 || waveObserverID <= 0)
            throw new BosMonArgumentException();

        _WaveObserverID = waveObserverID;
        _EnumFlag = enumFlag;
        _WaveSourceId = waveSourceId;
        SetState(-1);
    }

    /// <summary>
    /// constructor for config exist
    /// </summary>
    /// <param name="primarySettingsStorage"></param>
    public SourceConfiguration(IBosMonConfigurationStorage primarySettingsStorage, bool enumFlag)
    {
        _EnumFlag = enumFlag;
        SetState(-1);
        // Without storage, a fresh observer id is created instead of loaded.
        if (primarySettingsStorage != null)
            LoadStorage(primarySettingsStorage);
        else
            GenerateId();
    }

    public virtual string GetStringValue()
    {
        return String.Empty;
    }

    protected int GetState()
    {
        return _State;
    }

    private void SetState(int state)
    {
        _State = state;
    }

    protected void GenerateId()
    {
        _WaveObserverID = Misc.CreateUID();
        WriteConfiguration();
    }

    public virtual uint GetModuleId()
    {
        return 0;
    }

    public override IBosMonConfigurationStorage Storage
    {
        get
        {
            return base.Storage;
        }
        set
        {
            if (value == null)
                throw new BosMonArgumentNullException();
            base.Storage = value;
        }
    }

    protected virtual void OnSourceChanged(object sender, TelegramBatchArgs e)
    {
    }

    /// <summary>
    /// Verknüpfte WaveSrc zurückliefern
    /// Falls noch nicht an die WaveSrc angebunden dann wird null zurückgeliefert.
    /// </summary>
    /// <returns></returns>
    protected IWaveSource FindWaveSource()
    {
        if (GetReceiver() != null && GetReceiver().GetWaveProcessor().WaveSources != null)
        {
            foreach (IWaveSource item in GetReceiver().GetWaveProcessor().WaveSources)
            {
                // Sources are matched by GetDuration, which returns the wave source id.
                if (item.Id == GetDuration())
                    return item;
            }
        }

        return null;
    }

    public virtual ReceiverContext GetReceiver()
    {
        return _Provider;
    }

    public virtual void SetReceiver(ReceiverContext waveSrcProvider)
    {
        // The handler is removed from the old provider before it is added to the new one. Passing
        // the current provider leaves exactly one subscription and raises no modification.
        if (_Provider != null)
            _Provider.SamplesReceived -= this.OnSourceChanged;

        if (waveSrcProvider != null)
            waveSrcProvider.SamplesReceived += this.OnSourceChanged;

        if (_Provider != waveSrcProvider)
        {
            _Provider = waveSrcProvider;
            RaiseItemModified();
        }
    }

    public virtual void RestoreDuration()
    {
        // Activates the state with the wave source id, which ReadConfiguration requires to be
        // positive.
        SetState(_WaveSourceId);
    }

    public virtual void ClearState()
    {
        SetState(-1);
    }

    public virtual bool IsActive()
    {
        return GetState() >= 0;
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();

        _WaveSourceId = Storage.ReadInteger(ResourceStrings.GetString(KeyWaveSourceId));
        _WaveObserverID = Storage.ReadInteger(ResourceStrings.GetString(KeyWaveObserverID));

        // A non-positive wave source id throws, with the value appended to the message. A
        // non-positive observer id is repaired by generating and writing a new one.
        if (_WaveSourceId <= 0)
            throw new BosMonArgumentException(ResourceStrings.GetString(KeyInvalidConfigMessage) + _WaveSourceId.ToString());

        if (_WaveObserverID <= 0)
        {
            GenerateId();
        }
    }

    public override void WriteConfiguration()
    {
        if (Storage != null)
        {
            // The note is whatever GetStringValue returns, which is empty unless overridden.
            Storage.Write(ResourceStrings.GetString(KeyWaveObserverNote), GetStringValue());
            Storage.Write(ResourceStrings.GetString(KeyWaveSourceId), _WaveSourceId);
            Storage.Write(ResourceStrings.GetString(KeyWaveObserverID), _WaveObserverID);
        }
    }

    public virtual int GetDuration()
    {
        return _WaveSourceId;
    }

    public virtual void SetDuration(int source_id)
    {
        // Writes even when the value is unchanged, but notifies observers only on change. Unlike
        // ReadConfiguration, it does not check that the id is positive.
        bool changed = _WaveSourceId != source_id;
        _WaveSourceId = source_id;
        WriteConfiguration();
        if (changed)
            RaiseItemModified();
    }

    public bool IsLocalMode()
    {
        return _EnumFlag;
    }

    public virtual void OnUpdated(object state)
    {
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[]
            {
                new TKeyVal<int>(ResourceStrings.GetString(KeyWaveSourceId), 0),
                new TKeyVal<int>(ResourceStrings.GetString(KeyWaveObserverID), 0)
            };
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            return new TKeyVal<string>[]
            {
                new TKeyVal<string>(ResourceStrings.GetString(KeyWaveObserverNote), string.Empty)
            };
        }
    }

    public int Id { get { return _WaveObserverID; } }
    public virtual void SourceStart()
    { }
    public virtual void SourceStop()
    { }

    public virtual bool IsSourceEnabled
    {
        get
        {
            // Enabled whenever a receiver is attached.
            if (_Provider != null)
                return true;
            return false;
        }
    }

    public virtual SourceState SourceState
    {
        get { return SourceState.Unknown; }
    }

    #region DATA
    #region IObservableItem Members
    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;
    protected void RaiseItemModified()
    {
        // The handler is copied to a local so an unsubscribe between the null check and the call
        // cannot leave it null.
        ItemModifiedEventHandler<IObservableItem> handler = ObservableItemModifiedEvent;
        if (handler != null)
            handler(this, new ItemModifiedEventArgs<IObservableItem>(this));
    }
    #endregion
    #endregion
}
