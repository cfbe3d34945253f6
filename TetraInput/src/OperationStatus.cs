/// <summary>
/// Outcome codes for device sessions and requests; Fail is zero, the default value.
/// </summary>
internal enum OperationStatus
{
	Fail,
	Success,
	None,
	Begin,
	Processed,
	Timeout,
	Canceled,
	NotForMe
}
