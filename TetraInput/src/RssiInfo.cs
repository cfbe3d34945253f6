/*
 * Parses a comma-separated signal-quality response into a raw RSSI value, its dBm conversion and a
 * bit error rate, and formats them for display.
 */
using System;
using System.Linq;
using TetraInput.Models;
using BosMon.Exceptions;
using TetraInput.Utils;

internal sealed class RssiInfo : CommandProcessorBase, ISignalStrength, IATBase
{

    private int rssi;
    private int? dbm;
    private int ber;

    public override string GetName() => "AT+CA";

    protected override string GetRequiredPrefix() => "+CA";

    public override string GetVersion() => "Get values of RSSI and BER (4 - no info)";

    public int GetRawRssi() => rssi;

    private void SetLevel(int level) => rssi = level;

    public int? RssidBm => dbm;

    private void SetDbm(int? value) => dbm = value;

    public int Ber => ber;

    private void SetBer(int value) => ber = value;

    protected override OperationStatus ExecuteCommand(string fullStr)
    {
        var parts = AtResponseBase.SplitCommaList(fullStr);

        // Every field must be an integer or Int32.Parse throws. At least two fields are needed for
        // the indexes below, and any further fields are ignored.
        int[] ints = parts.Select(Int32.Parse).ToArray();

        SetLevel(ints[0]);
        // The dBm value is derived from the raw value just stored, so SetLevel must run first. A
        // null from ToDbm is shown by ToString as an undefined value.
        SetDbm(RssiUtils.ToDbm(GetRawRssi()));
        SetBer(ints[1]);

        return MarkProcessed();
    }

    public override string ToString()
    {
        int? dbmInt = this.RssidBm;

        string dbmString = "Значение не определено";
        if (dbmInt.HasValue)
        {
            dbmString = dbmInt.ToString();
        }

        return String.Format("Уровень сигнала: {0} кДб; коэффициент битовых ошибок: {1}", dbmString, Ber);
    }

}
