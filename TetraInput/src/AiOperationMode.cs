/*
 * Handles a command response that carries an AI mode. ExecuteCommand takes the first trimmed field
 * of the response, parses it as an integer and stores it as the current mode when it is a defined
 * AI_MODE value. Otherwise it records an error and continues.
 */
using TetraInput.Models;

internal sealed class AiOperationMode : CommandProcessorBase, IOperationMode, IATBase
{
	public AI_MODE Mode
	{
		get
		{
			return this.currentMode;
		}
	}

	private void SetMode(AI_MODE value)
	{
		this.currentMode = value;
	}

	public override string GetName()
	{
		return StringTable.GetString2(444651050);
	}

	protected override string GetRequiredPrefix()
	{
		return StringTable.GetString2(444651014);
	}

	protected override OperationStatus ExecuteCommand(string str)
	{
		AI_MODE mode;
		// Only the first field counts. For example, a first field of "1" sets the mode only if 1
		// is defined in AI_MODE, and a non-numeric field makes int.Parse throw.
		if (!AiModeHelper.TryParseMode(int.Parse(AtResponseBase.SplitTrimmed(str)[0]), out mode))
		{
			return this.AccumulateErrorAndContinue(true);
		}
		this.SetMode(mode);
		return this.MarkProcessed();
	}

	public override string GetVersion()
	{
		return StringTable.GetString2(444651024);
	}

	public override string ToString()
	{
		return string.Format(StringTable.GetString2(444651107), this.Mode);
	}

	private AI_MODE currentMode;
}
