using TetraInput.Models;

/// <summary>
/// Asks the terminal for its manufacturer (PEI manufacturer identification); the text after the reply prefix is
/// kept as it is (e.g. "Sepura", which chooses the device profile).
/// </summary>
internal class ManufacturerInfoResponse : CommandProcessorBase, IManufacturerInformation, IATBase
{
    private string manufacturerInformation;

    public ManufacturerInfoResponse(bool retained) : base(retained)
    {
    }

    public string ManufacturerInformation => manufacturerInformation;

    public override string GetName() => "Manufacturer";

    protected override string GetRequiredPrefix() => "+GMI: ";

    public override string GetVersion() => "AT+GMI?";

    protected override OperationStatus ExecuteCommand(string response)
    {
        manufacturerInformation = response.Trim();
        return MarkProcessed();
    }

    public override string ToString() => "Manufacturer: " + manufacturerInformation;
}
