/*
 * Timestamped device request with a status code, a response prefix, a start timestamp, and submit
 * and result calls.
 */
using TetraInput.Models;

internal interface IDeviceRequest : IATBase
{
	int GetStatusCode();

	void SetStatusCode(int statusCode);

	string GetResponsePrefix();

	void SetBeginTimestamp(long timeout);

	OperationStatus Submit(string command);

	OperationStatus GetResult();
}
