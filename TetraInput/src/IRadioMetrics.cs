/// <summary>
/// Exposes registration state plus integer signal level, error rate and slot readings.
/// </summary>
internal interface IRadioMetrics
{
	bool IsRegistered();

	int GetSignalLevel();

	int GetErrorRate();

	int GetSlots();
}
