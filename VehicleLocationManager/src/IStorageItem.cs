/// <summary>
/// Contract for items that report whether they are loaded, expose a payload object and can refresh.
/// </summary>
internal interface IStorageItem
{
	bool IsLoaded();
	object GetPayload();
	void Refresh();
}
