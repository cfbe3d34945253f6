/*
 * Collects cell information from READ_CELLINFO responses. Each response with at least four fields
 * adds one CellInformation to a list that grows across responses and is returned by GetCells.
 */
using System.Collections.Generic;
using System.Globalization;
using TetraInput.Models;
using TetraInput.Utils;

internal sealed class CellListResponse : CommandProcessorBase
{
    private List<CellInformation> cells;
    public CellListResponse(bool flag = false) : base(flag)
    {
        cells = new List<CellInformation>();
    }
    public List<CellInformation> GetCells()
    {
        return cells;
    }
    private void SetCells(List<CellInformation> value)
    {
        cells = value;
    }
    public override string GetName()
    {
            return "AI20";
        }

    protected override string GetRequiredPrefix()
    {
            return "READ_CELLINFO";
        }
    /// <summary>
    /// Unpacks a hex word: bits 16–17 pick a small offset, bits 12–15 a band worth 100 each, and
    /// bits 0–11 a carrier step of 0.025. Example: "13028" is 0x13028, giving offset code 1, band 3
    /// and carrier 40, so 300 + 1.0 + 0.00625 = 301.00625.
    /// </summary>
    public static float ParseFrequency(string value)
    {
        int raw = int.Parse(value, NumberStyles.HexNumber);
        int offsetCode = (raw >> 16) & 0x03;
        int band = (raw >> 12) & 0x0F;
        int carrier = raw & 0xFFF;
        float bandFrequency = band * 100;
        float carrierFrequency = carrier * 0.025f;
        float offset = 0;
        // Code 0 adds no offset.
        switch (offsetCode)
        {
            case 1:
                offset = 0.00625f;
                break;
            case 2:
                offset = -0.00625f;
                break;
            case 3:
                offset = 0.0125f;
                break;
            default:
                break;
        }
        return bandFrequency + carrierFrequency + offset;
    }

    protected override OperationStatus ExecuteCommand(string response)
    {
        string[] fields = AtResponseBase.SplitTrimmed(response);
        // Shorter responses add nothing but are still marked processed. The RSSI field is stored
        // both raw and as converted by RssiUtils.ToDbm, and a non-numeric field makes int.Parse
        // throw.
        if (fields.Length > 3)
        {
            int rssi = int.Parse(fields[2]);
            CellInformation cell = new(int.Parse(fields[0]), ParseFrequency(fields[1]), rssi, RssiUtils.ToDbm(rssi), int.Parse(fields[3]));
            GetCells().Add(cell);
        }
        return MarkProcessed();
    }

    public override string GetVersion()
    {
        return "READ_CELLINFO";
    }
    public override string ToString()
    {
        return "Cell info";
    }
}
