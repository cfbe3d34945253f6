/*
 * Manages one wave channel. It holds the detector configurations and passes each audio packet to
 * native processing. It delivers the resulting symbol batches through SamplesReceived and forwards
 * telegrams of types 1, 2, 3 and 5 to the telegram processor. Start attaches OnWaveDemodEvent to
 * each detector, runs RestoreDuration, then subscribes to wave events; any failure undoes all of
 * this and rethrows. Stop reverses Start. The channel id and the detector list cannot change while
 * Initiated is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Log;

internal sealed class ReceiverContext
{
    private WaveDemodController _controller;
    private IWaveEventProcessor iWaveEventProcessor;
    private ITelegramEventProcessor iTelegramEventProcessor;
    private List<SourceConfiguration> _demodulators;
    private uint _wave;
    private uint _currentPacket;
    private SymbolSample[] _packetData;
    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check; it is a public field,
    /// so callers can assign it directly.
    /// </summary>
    public EventPayloadHandler SamplesReceived;
    private NotifyEventHandler stateChanged;
    private bool Initiated;
    private bool created;

    public ReceiverContext(WaveDemodController controller, int wave)
    {
        _demodulators = new List<SourceConfiguration>();
        _packetData = new SymbolSample[100];
        SamplesReceived = (sender, e) => { };
        stateChanged = (sender, e) => { };

        if (controller == null)
        {
            throw new BosMonArgumentNullException();
        }
        _controller = controller;
        iWaveEventProcessor = controller.GetWaveEventProcessor();
        iTelegramEventProcessor = controller.GetTelegramEventProcessor();
        _wave = (uint)wave;
        // Set only after the null check passes; Start and Stop throw while it is false.
        created = true;
    }

    public void AddStateChanged(NotifyEventHandler e)
    {
        // Lock-free add: CompareExchange keeps retrying until no other thread has replaced the
        // field between the read and the write.
        NotifyEventHandler value = stateChanged;
        NotifyEventHandler eventHandler;
        do
        {
            eventHandler = value;
            value = Interlocked.CompareExchange(ref stateChanged, (NotifyEventHandler)Delegate.Combine(eventHandler, e), eventHandler);
        }
        while (value != eventHandler);
    }

    public void RemoveStateChanged(NotifyEventHandler e)
    {
        NotifyEventHandler value = stateChanged;
        NotifyEventHandler handleEvent;
        do
        {
            handleEvent = value;
            value = Interlocked.CompareExchange(ref stateChanged, (NotifyEventHandler)Delegate.Remove(handleEvent, e), handleEvent);
        }
        while (value != handleEvent);
    }

    public SourceConfiguration[] GetDetectors()
    {
        // Returns a copy, so callers cannot change the internal list.
        return _demodulators.ToArray();
    }

    public IWaveEventProcessor GetWaveProcessor()
    {
        return iWaveEventProcessor;
    }

    public WaveDemodController GetSession()
    {
        return _controller;
    }

    public uint GetChannelId()
    {
        return _wave;
    }

    public void SetChannelId(uint value)
    {
        if (Initiated)
        {
            throw new BosMonInternalException(ResourceStrings.GetString(1302172260));
        }
        _wave = value;
    }

    public uint GetSampleCount()
    {
        return _currentPacket;
    }

    public void AddDetector(SourceConfiguration demod)
    {
        if (Initiated)
        {
            throw new BosMonInternalException(ResourceStrings.GetString(1302172260));
        }
        // A detector of the same type is rejected unless both are PocsagWaveDecoder with different
        // baud rates; for example, 512 and 1200 can coexist, but two at 1200 throw.
        foreach (SourceConfiguration demod1 in _demodulators)
        {
            if (demod.GetType() != demod1.GetType())
            {
                continue;
            }

            if (!(demod1 is PocsagWaveDecoder) || !(demod is PocsagWaveDecoder) || ((PocsagWaveDecoder)demod1).GetBaudRate() == ((PocsagWaveDecoder)demod).GetBaudRate())
            {
                throw new BosMonArgumentException(ResourceStrings.GetString(1302172170));
            }
        }

        demod.SetReceiver(this);
        _demodulators.Add(demod);

        // A ZVEI receiver gets a companion monitor added right after it; the channel id is passed
        // to SetDuration, and the monitor bypasses the duplicate check.
        if (demod is ZveiReceiver)
        {
            ZveiDtmfMonitor monitor = new ZveiDtmfMonitor(null);
            monitor.SetReceiver(this);
            monitor.SetDuration((int)_wave);
            _demodulators.Add(monitor);
        }
    }

    private void OnWaveEvent(object sender, WaveEventArgs e)
    {
        int num;
        try
        {
            // Events for other channels return before the counter advances.
            if (e.Source.Id != _wave)
            {
                return;
            }
            // The counter wraps to 0 after uint.MaxValue.
            unchecked
            {
                _currentPacket += 1U;
            }
            if (e.Packet.NumChannels == 1)
            {
                num = PlatformInterop.ReadMemory(_wave, e.Packet.Data, (uint)e.Packet.Length);
            }
            else
            {
                // The byte offset is channel times bytes per sample; for example, channel 1 at 16
                // bits gives 2.
                num = PlatformInterop.WriteMemory(_wave, e.Packet.Data, (uint)e.Packet.Length, (uint)(e.Packet.Channel * (e.Packet.BitsPerSample / 8)));
            }
            if (num < 0)
            {
                throw new BosMonInternalException(num.ToString());
            }

            // A zero result means nothing to deliver, but listeners still get the state
            // notification.
            if (num == 0)
            {
                stateChanged(this, EventArgs.Empty);
                return;
            }

            foreach (SourceConfiguration device in _demodulators)
            {
                uint num3 = 0u;
                // num is a bit mask, and a detector is served only when every bit of its module id
                // is set: id 2 needs bit 1, and 65535 needs all low 16 bits.
                if ((num & device.GetModuleId()) != device.GetModuleId())
                {
                    continue;
                }
                PlatformInterop.ChangeProtection(_wave, device.GetModuleId(), ref num3);
                // An out-of-range count ends delivery for all remaining detectors, because the
                // loop breaks instead of continuing; stateChanged still fires afterwards.
                if (num3 < 1u || num3 > 100u)
                {
                    break;
                }
                if (PlatformInterop.QueryMemory(_wave, device.GetModuleId(), _packetData, num3) != (int)num3)
                {
                    throw new BosMonInternalException();
                }
                // The same _packetData buffer is reused for every detector and packet, and num3
                // tells the receiver how many entries are valid.
                SamplesReceived(this, new TelegramBatchArgs(e.Packet.SamplingTime, _currentPacket, device.GetModuleId(), _packetData, (int)num3));
            }

            stateChanged(this, EventArgs.Empty);
        }
        catch (Exception exception)
        {
            // Exceptions are logged and not propagated, so the event source keeps running.
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302172410), exception);
        }
    }

    private void OnWaveDemodEvent(object sender, TelegramEventArgs2 e)
    {
        try
        {
            // Telegrams of any other type are dropped silently.
            switch (e.Telegram.Type)
            {
                case 1:
                case 2:
                case 3:
                case 5:
                    {
                        iTelegramEventProcessor.NewEvent(this, new TelegramEventArgs(e.Telegram));
                        break;
                    }
            }
        }
        catch (Exception exception)
        {
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302172394), exception);
        }
    }

    public void Start()
    {
        int num;
        Exception exception = null;

        if (!created)
        {
            throw new BosMonInternalException(ResourceStrings.GetString(1302172318));
        }
        if (Initiated)
        {
            // Calling Start again while running does nothing.
            return;
        }
        // This native step runs before any subscription, so failing here leaves nothing to undo.
        if ((num = PlatformInterop.CloseHandle(_wave)) < 0)
        {
            throw new BosMonInternalException(ResourceStrings.GetString(1302172350) + num);
        }

        // Every detector is attempted even after one fails; only the last exception is kept.
        foreach (SourceConfiguration wdl in _demodulators)
        {
            wdl.settings += new ModuleEventHandler(OnWaveDemodEvent);
            try
            {
                wdl.RestoreDuration();
            }
            catch (Exception e)
            {
                BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302171984), ResourceStrings.GetString(1302171980), e);
                exception = e;
            }
        }

        // Wave events are subscribed only if every detector started.
        if (exception == null)
        {
            try
            {
                iWaveEventProcessor.WaveEvent += new WaveEventHandler(OnWaveEvent);
            }
            catch (Exception e)
            {
                BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302172030), ResourceStrings.GetString(1302172011), e);
                exception = e;
            }
        }

        // The rollback detaches and clears every detector, including ones that failed, releases
        // the native channel and drops the wave subscription while ignoring errors. It then
        // rethrows the kept exception with its original trace.
        if (exception != null)
        {
            foreach (SourceConfiguration wdl in _demodulators)
            {
                wdl.settings -= new ModuleEventHandler(OnWaveDemodEvent);
                try
                {
                    wdl.ClearState();
                }
                catch (Exception e)
                {
                    BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302172030), ResourceStrings.GetString(1302171921), e);
                }
            }
            PlatformInterop.ReleaseMemory(_wave);
            try
            {
                iWaveEventProcessor.WaveEvent -= new WaveEventHandler(OnWaveEvent);
            }
            catch (Exception)
            {
            }
            ExceptionDispatchInfo.Capture(exception).Throw();
        }

        Initiated = true;
    }

    public void Stop()
    {
        int num;
        if (!created)
        {
            throw new BosMonInternalException(ResourceStrings.GetString(1302172318));
        }
        if (!Initiated)
        {
            return;
        }
        // Unsubscribing first stops packets from reaching detectors while they are being cleared.
        iWaveEventProcessor.WaveEvent -= new WaveEventHandler(OnWaveEvent);
        foreach (SourceConfiguration wDl in _demodulators)
        {
            wDl.settings -= new ModuleEventHandler(OnWaveDemodEvent);
            try
            {
                wDl.ClearState();
            }
            catch (Exception e)
            {
                BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302171906), ResourceStrings.GetString(1302171921), e);
            }
        }
        // A failure here throws after the detectors have been cleared and leaves Initiated true.
        if ((num = PlatformInterop.ReleaseMemory(_wave)) < 0)
        {
            throw new BosMonInternalException(ResourceStrings.GetString(1302171966) + num);
        }
        Initiated = false;
    }
}
