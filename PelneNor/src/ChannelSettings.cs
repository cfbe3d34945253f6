/*
 * Configures one decoder channel: it keeps two on/off flags and a demodulator type, writes them to
 * storage and hands them to native state when the channel starts. It also groups incoming symbol
 * samples into blocks of six for the telegram decoder. OnSourceChanged accepts only batches whose
 * clearMask equals module id 2 and passes each item to Packet. Packet fills _bitslipArray, and
 * once the block is full Save hands it to _model. The setters write configuration at once.
 * ReadConfiguration rejects storage whose marker value differs from the one WriteConfiguration
 * writes. RestoreDuration runs after base.RestoreDuration and rolls back through base.ClearState
 * if any native step fails.
 */
using System;
using BosMon.Data;
using BosMon.Prefs;
using BosMon.Utils;

internal sealed class ChannelSettings : SourceConfiguration
{
    /// <summary>
    /// Count of samples held for the current block; it stays between 0 and 5 between calls and
    /// returns to 0 when a block of six is complete.
    /// </summary>
    private int _count;
    /// <summary>
    /// Time of the block's first sample plus that sample's duration; the decoder receives it as the
    /// block timestamp.
    /// </summary>
    private long _modelStart;
    private long _modelEnd;
    private FmsTelegramDecoder _model;
    /// <summary>
    /// The length of this buffer, 6, sets the block size checked in Packet.
    /// </summary>
    private SymbolSample[] _bitslipArray = new SymbolSample[6];
    private bool _primaryEnabled = true;
    private bool _secondaryEnabled = true;
    /// <summary>
    /// Starts at 1, the same default that IntVariables declares.
    /// </summary>
    private int _demodType = 1;

    public ChannelSettings() : base(true)
    {
        // Every constructor creates the decoder bound to this instance, so _model is set once
        // construction finishes.
        _model = new FmsTelegramDecoder(this);
    }

    public ChannelSettings(int handle, int direction) : base(handle, true, direction)
    {
        _model = new FmsTelegramDecoder(this);
    }

    public ChannelSettings(IBosMonConfigurationStorage section) : base(section, true)
    {
        _model = new FmsTelegramDecoder(this);
    }

    public override string GetStringValue()
    {
        return ResourceStrings.GetString(1302172449);
    }

    public bool GetPrimaryEnabled()
    {
        return _primaryEnabled;
    }

    public void SetPrimaryEnabled(bool value)
    {
        _primaryEnabled = value;
        // Each change is written at once; WriteConfiguration writes no channel fields while
        // Storage is null.
        WriteConfiguration();
    }

    public bool GetSecondaryEnabled()
    {
        return _secondaryEnabled;
    }

    public void SetSecondaryEnabled(bool value)
    {
        _secondaryEnabled = value;
        WriteConfiguration();
    }

    public WaveDemodController GetSession()
    {
        return _model.GetController();
    }

    public void SetSession(WaveDemodController value)
    {
        _model.SetController(value);
    }

    public override ITelegramInputProvider Provider
    {
        get
        {
            // Goes through the controller stored in the decoder by SetSession.
            return _model.GetController().GetWaveProvider();
        }
    }

    public override void ReadConfiguration()
    {
        if (Storage.ReadString(ResourceStrings.GetString(1302172635), string.Empty) != ResourceStrings.GetString(1302172449))
        {
            throw new BosMon.Exceptions.BosMonInternalException();
        }
        base.ReadConfiguration();
        _demodType = Storage.ReadInteger(ResourceStrings.GetString(1302172628));
        _secondaryEnabled = Storage.ReadBoolean(ResourceStrings.GetString(1302172613));
        _primaryEnabled = Storage.ReadBoolean(ResourceStrings.GetString(1302172661));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        // base.WriteConfiguration always runs, but the channel's own keys are written only when
        // storage is attached.
        if (Storage != null)
        {
            Storage.Write(ResourceStrings.GetString(1302172635), ResourceStrings.GetString(1302172449));
            Storage.Write(ResourceStrings.GetString(1302172613), _secondaryEnabled);
            Storage.Write(ResourceStrings.GetString(1302172628), _demodType);
            Storage.Write(ResourceStrings.GetString(1302172661), _primaryEnabled);
        }
    }

    public override string ToString()
    {
        return ResourceStrings.GetString(1302172569);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetModuleId()
    {
        return 2u;
    }

    public override string SourceDescription
    {
        get
        {
            IWaveSource iWaveSource;
            if ((iWaveSource = FindWaveSource()) != null)
            {
                return iWaveSource.Description + ResourceStrings.GetString(1302172563);
            }
            return ResourceStrings.GetString(1302172558);
        }
    }

    public override void RestoreDuration()
    {
        base.RestoreDuration();
        try
        {
            // Each native call returns a negative code on failure, and that code is appended to
            // the exception message.
            int num;
            if ((num = PlatformInterop.GetProcessInfo((uint)GetState(), GetModuleId())) < 0)
            {
                throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302172525) + num);
            }
            // Slots 0, 1 and 2 receive the secondary flag, the primary flag and the demod type;
            // the flags are sent as 1 or 0.
            if ((num = PlatformInterop.AllocateMemory((uint)GetState(), GetModuleId(), 0u, (_secondaryEnabled) ? 1u : 0u)) < 0)
            {
                throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302172578) + num);
            }
            if ((num = PlatformInterop.AllocateMemory((uint)GetState(), GetModuleId(), 1u, (_primaryEnabled) ? 1u : 0u)) < 0)
            {
                throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302172578) + num);
            }
            if ((num = PlatformInterop.AllocateMemory((uint)GetState(), GetModuleId(), 2u, (uint)_demodType)) < 0)
            {
                throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302172578) + num);
            }
        }
        catch (Exception)
        {
            base.ClearState();
            throw;
        }
    }

    public override void ClearState()
    {
        int num;
        // If this native step fails, the exception stops base.ClearState from running.
        if ((num = PlatformInterop.GetThreadInfo((uint)GetState(), GetModuleId())) < 0)
        {
            throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302172428) + num);
        }
        base.ClearState();
    }

    public override void OnUpdated(object a)
    {
        // Copies only the two flags and leaves _demodType as it is; each setter writes
        // configuration, so this causes two writes.
        ChannelSettings channelSettings = a as ChannelSettings;
        if (channelSettings != null)
        {
            SetSecondaryEnabled(channelSettings.GetSecondaryEnabled());
            SetPrimaryEnabled(channelSettings.GetPrimaryEnabled());
        }
    }

    protected override void OnSourceChanged(object a, TelegramBatchArgs e)
    {
        if (e.clearMask != GetModuleId())
        {
            return;
        }

        // e.Priority is used as the number of valid entries in e.Items.
        for (int i = 0; i < e.Priority; i++)
        {
            Packet(e.Items[i], e.Timestamp);
        }
    }

    private void Packet(SymbolSample packetData, long time)
    {
        // Example: the first call stores at index 0, sets _count to 1 and records _modelStart.
        // Calls two to five only store. The sixth call stores at index 5, _count reaches 6, equal
        // to Length, so the block is decoded and _count returns to 0.
        int index = _count;
        _count = index + 1;
        _bitslipArray[index] = packetData;
        if (_count == 1)
        {
            _modelStart = time + packetData.Duration;
            return;
        }

        if (_count == _bitslipArray.Length)
        {
            _modelEnd = time + packetData.Duration;
            Save(_modelStart, _modelEnd);
            _count = 0;
        }
    }

    private void Save(long start, long stop)
    {
        // The buffer itself is passed, and the next six samples overwrite the same slots.
        _model.ProcessFrame(_bitslipArray, _modelStart);
    }

    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            // Adds defaults of true for both flags to the base list; IntVariables adds demod type
            // 1 the same way.
            TKeyVal<bool>[] baseVariables = base.BoolVariables;
            TKeyVal<bool>[] variables = new TKeyVal<bool>[]
            {
                new TKeyVal<bool>(ResourceStrings.GetString(1302172613), true),
                new TKeyVal<bool>(ResourceStrings.GetString(1302172661), true)
            };
            return ArrayEx.Merge<TKeyVal<bool>>(baseVariables, variables);
        }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            TKeyVal<int>[] baseVariables = base.IntVariables;
            TKeyVal<int>[] variables = new TKeyVal<int>[]
            {
                new TKeyVal<int>(ResourceStrings.GetString(1302172628), 1)
            };
            return ArrayEx.Merge<TKeyVal<int>>(baseVariables, variables);
        }
    }
}
