/*
 * Stores the whole WRITE_OPTA_TEI response, after AtResponseBase.NormalizeField, as the OPTA
 * value, replacing any earlier one. ToString shows "not transmitted" while that value is null or
 * empty.
 */
using TetraInput.Models;

internal sealed class OptaInfo : CommandProcessorBase, IOptaInformation, IATBase
{
    private string opta;
    public string Opta
    {
        get
        {
            return opta;
        }
    }
    private void SetOpta(string value)
    {
        opta = value;
    }
    protected override string GetRequiredPrefix()
    { return "WRITE_OPTA_TEI"; }
    protected override OperationStatus ExecuteCommand(string response)
    {
        SetOpta(AtResponseBase.NormalizeField(response));
        return MarkProcessed();
    }

    public override string GetName()
    {
            return "AI22";
        }

    public override string GetVersion()
    {
        return "WRITE_OPTA_TEI";
    }

    public override string ToString()
    {
        return string.IsNullOrEmpty(Opta) ? "not transmitted" : ("OPTA=" + Opta);
    }
}
