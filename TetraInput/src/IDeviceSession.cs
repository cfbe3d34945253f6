/*
 * Timestamped device session that combines connection state with connect, disconnect, reset and
 * command calls, each returning an OperationStatus, plus name, description and version.
 */
using TetraInput.Models;

internal interface IDeviceSession : IConnectionState, IATBase
{
	int GetStatusCode();

	void SetStatusCode(int statusCode);

	bool IsConnected();

	string GetName();

	OperationStatus Connect();

	string GetDescription();

	OperationStatus Disconnect();

	OperationStatus ResetSession();

	OperationStatus SendCommand(string command);

	string GetVersion();
}
