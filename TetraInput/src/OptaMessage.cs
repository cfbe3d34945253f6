/*
 * Reads the OPTA value for one Id from OPTA_READ_TIMEOUT responses. Lines for other Ids are
 * consumed without changing the stored value.
 */
using TetraInput.Models;

internal sealed class OptaMessage : CommandProcessorBase, IOptaInformation, IATBase
{
    private string opta;
    public readonly int Id;
    public OptaMessage(int id) : base(false)
    {
        Id = id;
    }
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
    {
            return "OPTA_READ_TIMEOUT";
        }
    public override OperationStatus SendCommand(string command)
    {
        // This check runs before base processing, so an error line ends the request instead of
        // being parsed. The match is case-sensitive.
        if (command.StartsWith("error"))
        {
            return CompleteFailure();
        }
        else
        {
            return base.SendCommand(command);
        }
    }
    protected override OperationStatus ExecuteCommand(string response)
    {
        string[] fields = AtResponseBase.SplitCommaList(response);
        // Compares with the decimal form of Id, so Id 3 matches a first field "3". A matching line
        // with no second field sets the OPTA to null.
        if (fields[0] == Id.ToString())
        {
            SetOpta(fields.Length > 1 ? AtResponseBase.NormalizeField(fields[1]) : null);
        }
        return MarkProcessed();
    }
    public override string GetName()
    {
            return "AI22";
        }
    public override string GetVersion()
    {
        return string.Format("OPTA_READ({0})", Id);
    }
    public override string ToString()
    {
        return string.IsNullOrEmpty(Opta) ? "not transmitted" : ("OPTA=" + Opta);
    }
}
