using System.Threading;
using System.Threading.Tasks;
using TetraInput.Models;

internal abstract class OperationModeBase
{
	/// <summary>
	/// Both modes are shared singletons, so implementations must not keep per-device state in
	/// fields.
	/// </summary>
	internal static readonly OperationModeBase DefaultMode = new OperationModeFactory();

	internal static readonly OperationModeBase SepuraMode = new OperationModeFactory2();

	public abstract string Describe();

	public virtual IDeviceSession GetNextState()
	{
		return null;
	}

	public abstract IDeviceSession CreateStandbyState();

	public abstract IDeviceSession CreateActiveState();

	public abstract IDeviceSession CreatePttState();

	public virtual bool IsAllowed()
	{
		return true;
	}

	public abstract IDeviceSession CreateDmoState();

	public virtual int Adjust(int a)
	{
		int result = a;
		return result;
	}

	public virtual bool __n939fc08ad07caefa04053833()
	{
		return false;
	}

	public abstract IDeviceSession __naca4448fa51ef189732e818e(OPERATION_MODE self);

	public abstract Task<IOperationMode> SwitchModeAsync(PendingTransfer self, int timeoutInMiliseconds, CancellationToken token);

	public abstract Task<(IOperationMode, IGroupList)> SwitchModeWithGroupsAsync(PendingTransfer self, int timeoutInMiliseconds, CancellationToken token);

	public abstract string BuildCommand(string self, string ssi);

	public abstract IDeviceSession CreateOffState();

	internal static OperationModeBase ModeFor(BosMonSettings.RadioBrand a)
	{
		if (a != BosMonSettings.RadioBrand.SEPURA)
		{
			return DefaultMode;
		}
		return SepuraMode;
	}
}
