/*
 * Reads a response line as an integer AI mode and stores it when ModeConverter accepts it; Mode
 * and ToString expose the stored value. Name, prefix, version and display format all come from
 * StringTable.
 */
using TetraInput.Models;

internal sealed class AiModeMessage : CommandProcessorBase, IOperationMode, IATBase
{
    public AiModeMessage(bool retained) : base(retained)
    {
    }

    private TetraInput.Models.AI_MODE mode;

    public AI_MODE Mode
    {
        get
        {
            return mode;
        }
    }

    private void SetMode(AI_MODE value)
    {
        mode = value;
    }

    public override string GetName()
    {
        return StringTable.GetString2(444651050);
    }

    protected override string GetRequiredPrefix()
    {
        return StringTable.GetString2(444652266);
    }

    protected override OperationStatus ExecuteCommand(string line)
    {
        TetraInput.Models.AI_MODE parsedMode;
        // int.Parse throws on text that is not a whole integer. A number the converter rejects
        // goes to AccumulateErrorAndContinue(true) and leaves the stored mode unchanged.
        if (!ModeConverter.TryParseAiMode(int.Parse(line), out parsedMode))
        {
            return AccumulateErrorAndContinue(true);
        }
        this.SetMode(parsedMode);
        return MarkProcessed();
    }

    public override string GetVersion()
    {
        return StringTable.GetString2(444652282);
    }

    public override string ToString()
    {
        return string.Format(StringTable.GetString2(444651107), Mode);
    }
}
