/*
 * Raises a DtmfTelegram through settings when qualifying samples arrive in consecutive packets. It
 * accepts only batches whose clearMask is 1. Detect drops samples by amplitude and frequency, then
 * uses response and index to decide whether a sample arms detection or raises a telegram.
 * RestoreDuration and ClearState pass 1 to the native calls instead of GetModuleId's 65535.
 */
using System;
using BosMon.Data.Telegrams;

internal sealed class DtmfDevice : SourceConfiguration
{
    private SymbolSample dtmf;
    private bool response;
    private uint index;

    public DtmfDevice() : base(false)
    {
    }

    public override string SourceDescription
    {
        get
        {
            return ResourceStrings.GetString(1302172501);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetModuleId()
    {
        return 65535u;
    }

    protected override void OnSourceChanged(object sender, TelegramBatchArgs args)
    {
        // The filter value is 1, not the 65535 that GetModuleId returns.
        if (args.clearMask != 1u)
        {
            return;
        }
        for (int i = 0; i < args.Priority; i++)
        {
            // args.setMask is passed as the packet number that Detect compares against index.
            Detect(args.Items[i], args.setMask, args.Timestamp);
        }
    }

    public void Detect(SymbolSample sample, uint packet, long time)
    {
        // Samples with amplitude below 2, or with a frequency other than 16, return early and
        // leave index unchanged.
        if (sample.Amplitude < 2u)
        {
            return;
        }
        if (sample.Frequency != 16u)
        {
            return;
        }
        // The first qualifying sample only arms detection. Later, a gap of more than one packet
        // re-arms, and the same or the next packet raises a telegram. Example: with index 7,
        // packet 8 tests 7 < 7, which is false, so a telegram is raised; packet 10 tests 7 < 9 and
        // re-arms. If packet is 0, packet - 1 wraps to uint.MaxValue and the sample re-arms.
        if (!this.response)
        {
            this.response = true;
            this.dtmf = sample;
        }
        else if (this.index < packet - 1u)
        {
            this.dtmf = sample;
        }
        else
        {
            this.Response(ResourceStrings.GetString(1302172530));
        }
        // Updated for every sample that passes the filters.
        this.index = packet;
    }

    public override void RestoreDuration()
    {
        base.RestoreDuration();
        try
        {
            int num;
            if ((num = PlatformInterop.GetProcessInfo((uint)GetState(), 1u)) < 0)
            {
                throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302172525) + num);
            }
        }
        catch (Exception)
        {
            // The rollback calls the override, which runs the native step before base.ClearState.
            ClearState();
            throw;
        }
    }

    public override void ClearState()
    {
        int num;
        if ((num = PlatformInterop.GetThreadInfo((uint)GetState(), 1u)) < 0)
        {
            throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302172428) + num);
        }
        base.ClearState();
    }

    private void Response(string digit)
    {
        if (settings != null)
        {
            // The telegram takes a unique timestamp from the host, not the sample's time.
            DtmfTelegram telegram = new DtmfTelegram(BosMon.Instance.Host.GetUniqueTimestamp(), digit, 0u, Id, null);
            settings?.Invoke(this, new TelegramEventArgs2(telegram));
        }
    }
}
