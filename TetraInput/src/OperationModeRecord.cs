/*
 * Message handler that queries the radio's air-interface mode and records it. ParseText reads the
 * first trimmed field of the reply as an integer and maps it through AiModeHelper, and Mode
 * exposes the result.
 */
using System.Runtime.CompilerServices;
using TetraInput.Models;
using TetraInput.Models.Enums;


internal sealed class OperationModeRecord : BaseMessageHandler, IOperationMode, IATBase
{
	public AI_MODE Mode
	{
		get
		{
			return this.mode;
		}
	}

	private void SetMode(AI_MODE value)
	{
		this.mode = value;
	}

	[SpecialName]
	public override string GetResponsePrefix()
	{
		return StringTable.GetString2(444648852);
	}

	[SpecialName]
	protected override string GetQueryCommand()
	{
		return StringTable.GetString2(444651014);
	}

	protected override OperationStatus ParseText(string response)
	{
		AI_MODE parsedMode;
		// int.Parse throws on a non-numeric first field. A number with no known mode finishes with
		// true and leaves Mode at its previous value.
		if (!AiModeHelper.TryParseMode(int.Parse(AtResponseBase.SplitTrimmed(response)[0]), out parsedMode))
		{
			return this.FinishWith(true);
		}
		this.SetMode(parsedMode);
		return this.FinishWith(false);
	}

	public override string ToString()
	{
		return string.Format(StringTable.GetString2(444651107), this.Mode);
	}

	private AI_MODE mode;
}
