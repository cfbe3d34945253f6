using System;
using System.Runtime.InteropServices;
using BosMon.Data;
using BosMon.Log;

/// <summary>
/// The capture task of one input device: opens it (16-bit PCM, 22050 Hz, stereo), keeps its buffers queued and
/// hands each filled buffer to the wave processor once per configured channel (left, right, or both mixed to one).
/// </summary>
internal sealed class WaveChannelGroup : ScanItem
{
    private const int SampleRate = 22050;
    private const int BufferCount = 4;
    private const int BufferMilliseconds = 100;
    private const int CallbackFunction = 0x30000;

    private readonly WaveInputManager manager;
    private readonly FrequencyEntry[] channels;
    private readonly WaveChannelSource[] sources;
    private readonly BaseHeader format = new BaseHeader(SampleRate, 16, 2);
    // Kept referenced until close: the driver calls it.
    private readonly WaveInInterop.WaveInCallback callback;
    private readonly object sync = new object();
    private readonly RunningStatistics intervals = new RunningStatistics();
    private readonly RunningStatistics durations = new RunningStatistics();
    private nint handle;
    private WaveHeader[] headers;
    private GCHandle[] pins;
    private bool capturing;
    private bool enabled = true;
    private long lastBuffer;
    private long lastSignal;
    private DateTime stateModified = DateTime.UtcNow;

    public WaveChannelGroup(WaveInputManager manager, FrequencyEntry[] channels)
    {
        this.manager = manager;
        this.channels = channels;
        callback = OnWaveIn;
        sources = new WaveChannelSource[channels.Length];
        for (int i = 0; i < channels.Length; i++)
        {
            sources[i] = new WaveChannelSource(this, channels[i]);
            manager.GetEventProcessor().Register(sources[i]);
            manager.GetMonitoredSources().Add(sources[i]);
        }
    }

    /// <summary>
    /// The product names of the input devices, by device id.
    /// </summary>
    public static string[] GetDeviceNames()
    {
        string[] names = new string[WaveInInterop.WaveInGetNumDevs()];
        for (int i = 0; i < names.Length; i++)
        {
            WaveInCapabilities caps;
            WaveInputException.ThrowIfUnset(WaveInInterop.WaveInGetDevCaps(i, out caps, Marshal.SizeOf(typeof(WaveInCapabilities))), "waveInGetDevCaps");
            names[i] = caps.GetProductName();
        }
        return names;
    }

    /// <summary>
    /// Opens the device named by the entries and starts capturing; false when no channel is enabled.
    /// </summary>
    public bool TryStart()
    {
        if (capturing || !IsActive())
        {
            return capturing;
        }
        int device = Array.IndexOf(GetDeviceNames(), channels[0].GetName());
        if (device < 0)
        {
            throw new WaveInputException(WaveErrorCode.BadDeviceId, channels[0].GetName());
        }
        WaveInputException.ThrowIfUnset(WaveInInterop.WaveInOpen(out handle, device, format, callback, 0, CallbackFunction), "waveInOpen");
        int size = format.GetBytesForDuration(BufferMilliseconds);
        headers = new WaveHeader[BufferCount];
        pins = new GCHandle[2 * BufferCount];
        // From here Pause undoes what is done.
        capturing = true;
        try
        {
            for (int i = 0; i < BufferCount; i++)
            {
                pins[i] = GCHandle.Alloc(new byte[size], GCHandleType.Pinned);
                headers[i] = new WaveHeader { DataPointer = pins[i].AddrOfPinnedObject(), BufferLength = size, UserData = i };
                pins[BufferCount + i] = GCHandle.Alloc(headers[i], GCHandleType.Pinned);
                WaveInputException.ThrowIfUnset(WaveInInterop.WaveInPrepareHeader(handle, headers[i], Marshal.SizeOf(typeof(WaveHeader))), "waveInPrepareHeader");
                WaveInputException.ThrowIfUnset(WaveInInterop.WaveInAddBuffer(handle, headers[i], Marshal.SizeOf(typeof(WaveHeader))), "waveInAddBuffer");
            }
            lastBuffer = lastSignal = Environment.TickCount;
            WaveInputException.ThrowIfUnset(WaveInInterop.WaveInStart(handle), "waveInStart");
        }
        catch (Exception)
        {
            Pause();
            throw;
        }
        stateModified = DateTime.UtcNow;
        return true;
    }

    public void Resume()
    {
        TryStart();
    }

    /// <summary>
    /// Stops capturing, takes the buffers back and closes the device.
    /// </summary>
    public void Pause()
    {
        lock (sync)
        {
            if (!capturing)
            {
                return;
            }
            capturing = false;
            stateModified = DateTime.UtcNow;
        }
        // Outside the lock: the driver's thread may be waiting for it in the callback.
        WaveInInterop.WaveInStop(handle);
        WaveInInterop.WaveInReset(handle);
        for (int i = 0; i < BufferCount; i++)
        {
            if (headers[i] != null)
            {
                WaveInInterop.WaveInUnprepareHeader(handle, headers[i], Marshal.SizeOf(typeof(WaveHeader)));
            }
        }
        foreach (GCHandle pin in pins)
        {
            if (pin.IsAllocated)
            {
                pin.Free();
            }
        }
        WaveErrorCode result = WaveInInterop.WaveInClose(handle);
        handle = 0;
        WaveInputException.ThrowIfUnset(result, "waveInClose");
    }

    public bool IsCapturing()
    {
        return capturing;
    }

    /// <summary>
    /// Switches all channels of the task on or off (off: the task is left out until switched on).
    /// </summary>
    public void SetCapturing(bool value)
    {
        enabled = value;
    }

    public bool IsActive()
    {
        return enabled && Array.Exists(channels, c => c.IsEnabled());
    }

    public FrequencyEntry[] GetActiveChannels()
    {
        return Array.FindAll(channels, c => c.IsEnabled());
    }

    /// <summary>
    /// Milliseconds between filled buffers.
    /// </summary>
    public RunningStatistics GetCurrentFormat()
    {
        return intervals;
    }

    /// <summary>
    /// Milliseconds spent handing a buffer on.
    /// </summary>
    public RunningStatistics GetAlternateFormat()
    {
        return durations;
    }

    public DateTime GetStateModifiedUtc()
    {
        return stateModified;
    }

    public override string ToString()
    {
        return channels[0].GetName();
    }

    public void Dispose()
    {
        Pause();
        foreach (WaveChannelSource source in sources)
        {
            manager.GetEventProcessor().Remove(source);
            manager.GetMonitoredSources().Remove(source);
        }
    }

    /// <summary>
    /// Driver callback (on the driver's thread): hands the filled buffer on and queues it again.
    /// </summary>
    private void OnWaveIn(nint device, WaveNative.WaveMessage message, int instance, WaveHeader header, int reserved)
    {
        try
        {
            lock (sync)
            {
                if (message != WaveNative.WaveMessage.MM_WIM_DATA || !capturing)
                {
                    return;
                }
                long now = Environment.TickCount;
                intervals.AddSample(now - lastBuffer);
                lastBuffer = now;
                int index = (int)header.UserData;
                byte[] data = new byte[header.BytesRecorded];
                Array.Copy((byte[])pins[index].Target, data, data.Length);
                Deliver(data, now);
                durations.AddSample(Environment.TickCount - now);
                WaveInInterop.WaveInAddBuffer(handle, headers[index], Marshal.SizeOf(typeof(WaveHeader)));
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, TextResources.GetText(1754064774), TextResources.GetText(1754064790), ex);
        }
    }

    /// <summary>
    /// One wave event per enabled channel. With the empty-buffer timeout on, a device whose buffers have held only
    /// silence for longer than the timeout is left out until signal returns.
    /// </summary>
    private void Deliver(byte[] data, long time)
    {
        if (Array.Exists(data, b => b != 0))
        {
            lastSignal = time;
        }
        WaveInputConfigurationStorage settings = manager.GetConfigurationStorage();
        if (!enabled || (settings.IsEnabled() && time - lastSignal > settings.GetPollInterval()))
        {
            return;
        }
        for (int c = 0; c < channels.Length; c++)
        {
            if (!channels[c].IsEnabled())
            {
                continue;
            }
            WavePacket packet;
            if (channels[c].GetKind() == ChannelKind.LeftRight)
            {
                byte[] mixed = new byte[data.Length / 2];
                for (int i = 0; i + 1 < mixed.Length; i += 2)
                {
                    short sample = (short)((BitConverter.ToInt16(data, 2 * i) + BitConverter.ToInt16(data, 2 * i + 2)) / 2);
                    mixed[i] = (byte)sample;
                    mixed[i + 1] = (byte)(sample >> 8);
                }
                packet = new WavePacket(time, SampleRate, 16, 1, 0, mixed, mixed.Length);
            }
            else
            {
                packet = new WavePacket(time, SampleRate, 16, 2, channels[c].GetKind() == ChannelKind.Right ? 1 : 0, data, data.Length);
            }
            manager.GetEventProcessor().NewEvent(sources[c], new WaveEventArgs(sources[c], packet));
        }
    }
}
