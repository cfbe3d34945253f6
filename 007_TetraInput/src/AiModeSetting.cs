using TetraInput.Models;

internal sealed class AiModeSetting : CommandBase, IOperationMode, IATBase
{
	public override string GetName()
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

	protected override string GetCommand()
	{
		return StringTable.GetString2(444647426);
	}

	/// <summary>
	/// The whole response must be an integer; int.Parse throws otherwise.
	/// </summary>
	protected override OperationStatus ApplyValue(string str)
	{
		AI_MODE mode;
		if (!ModeConverter.TryParseAiMode(int.Parse(str), out mode))
		{
			// An unknown value completes the command with the error flag and leaves Mode
			// unchanged.
			return this.CompleteCommand(true);
		}
		this.SetMode(mode);
		return this.CompleteCommand(false);
	}

	public override string ToString()
	{
		return string.Format(StringTable.GetString2(444648694), this.GetName(), this.Mode);
	}

	private AI_MODE currentMode;
}
