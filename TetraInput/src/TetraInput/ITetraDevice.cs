/*
 * Exposes a TETRA radio's identity, power, signal, operation mode and group data as read-only
 * properties, and most of these records carry begin and end timestamps through IATBase. Active
 * groups and the group history are the exceptions. SwitchGroupAsync is the only operation: it
 * takes an operation mode, a group TSI and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TetraInput.Models;

namespace TetraInput;

public interface ITetraDevice
{
	IReadOnlyList<IGroupData> ActiveGroups { get; }

	IGroupList GroupListDMO { get; }

	IGroupList GroupListTMO { get; }

	IManufacturerInformation ManufacturerInformation { get; }

	IModelInformation ModelIdentification { get; }

	ISerialNumber SerialNumber { get; }

	IBatteryStatus BatteryStatus { get; }

	ISignalStrength SignalStrength { get; }

	IDeviceItsi DeviceItsi { get; }

	IDeviceVersion DeviceVersion { get; }

	IOptaInformation OptaInformation { get; }

	IOperationMode OperationMode { get; }

	GssiAndMode[] GroupsHistory { get; }

	Task SwitchGroupAsync(OPERATION_MODE mode, string gtsi, CancellationToken cancellationToken);
}
