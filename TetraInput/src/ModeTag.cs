/*
 * Operation tagging a mode as disabled or enabled; it reports one of two fixed version strings
 * depending on that choice.
 */
using System.Runtime.CompilerServices;
using BosMon.Utils;
using TetraInput.Models;


internal sealed partial class ModeTag : OperationBase
{
	public ModeTag(ModeTag.ModeKind mode) : base(false)
	{
		this.mode = mode;
	}

	[SpecialName]
	public override string GetName()
	{
		return StringTable.GetString2(444651951);
	}

	public override string GetVersion()
	{
		// Disabled is the enum default, so it gets the first string; Enabled and any other cast
		// value get the second.
		if (this.mode == default(ModeTag.ModeKind))
		{
			return StringTable.GetString2(444651911);
		}
		return StringTable.GetString2(444651922);
	}

	public readonly ModeTag.ModeKind mode;

	public enum ModeKind { Disabled, Enabled }
}
