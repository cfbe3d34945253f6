/*
 * Holds the AI mode read back from a device response. ParseText parses the response text as an
 * integer and stores the mode only when ModeConverter accepts it.
 */
using TetraInput.Models;

internal sealed class AiModeSetting : BaseMessageHandler, IOperationMode, IATBase
{
	public override string GetResponsePrefix()
	{
		return StringTable.GetString2(444648600);
	}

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

	protected override string GetQueryCommand()
	{
		return StringTable.GetString2(444647426);
	}

	protected override OperationStatus ParseText(string str)
	{
		AI_MODE mode;
		// int.Parse throws on non-numeric text. A rejected number leaves the previous mode
		// unchanged and finishes with the flag set.
		if (!ModeConverter.TryParseAiMode(int.Parse(str), out mode))
		{
			return this.FinishWith(true);
		}
		this.SetMode(mode);
		return this.FinishWith(false);
	}

	public override string ToString()
	{
		return string.Format(StringTable.GetString2(444648694), this.GetResponsePrefix(), this.Mode);
	}

	private AI_MODE currentMode;
}
