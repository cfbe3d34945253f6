/*
 * Communication types: point-to-point, group, broadcast, and acknowledged or unacknowledged SDS.
 */
namespace TetraInput.Models;

public enum COMMS_TYPE
{
	PointToPoint,
	PointToMultipoint,
	PointToMultipointAcknowledged,
	Broadcast,
	IndividualCallWithoutPresenceCheck,
	AcknowledgedSDS,
	UnacknowledgedSDS
}
