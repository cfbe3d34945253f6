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

	internal static readonly OperationModeBase SepuraMode = new SepuraOperationModeFactory();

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
		return a;
	}

	public virtual bool DisplayPerformanceInformations()
	{
		return false;
	}

	public abstract IDeviceSession CreateModeRequest(OPERATION_MODE mode);

	public abstract Task<IOperationMode> SwitchModeAsync(PendingTransfer transfer, int timeoutMs, CancellationToken cancellationToken);

	/// <summary>
	/// After a mode request: reads the mode the radio is in and its group list (null where a query fails).
	/// </summary>
	public virtual async Task<(IOperationMode, IGroupList)> SwitchModeWithGroupsAsync(PendingTransfer transfer, int timeoutMs, CancellationToken cancellationToken)
	{
		IDeviceSession mode = CreatePttState();
		var groups = new RegionMessageParser();
		bool modeRead = await transfer.SendOneAsync(mode, cancellationToken).ConfigureAwait(false);
		bool groupsRead = await transfer.SendOneAsync(groups, cancellationToken).ConfigureAwait(false);
		return (modeRead ? (IOperationMode)mode : null, groupsRead ? groups : null);
	}

	public abstract string BuildCommand(string ownIssi, string groupId);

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
