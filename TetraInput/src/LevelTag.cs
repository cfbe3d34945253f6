/*
 * Operation that carries a fixed report level and exposes it as its version string by formatting
 * the level's integer value.
 */
using System.Runtime.CompilerServices;
using BosMon.Utils;
using TetraInput.Models.Enums;


internal sealed class LevelTag : OperationBase
{
	public LevelTag(ReportLevel level) : base(false)
	{
		this.level = level;
	}

	[SpecialName]
	public override string GetName()
	{
		return StringTable.GetString2(444651838);
	}

	public override string GetVersion()
	{
		// The level is cast to int, so the string shows its numeric value rather than its enum
		// name.
		return string.Format(StringTable.GetString2(444651801), (int)this.level);
	}

	public readonly ReportLevel level;
}
