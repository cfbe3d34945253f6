/*
 * Storage variant whose Initialize and UpdateStatus do nothing; the one-argument constructor
 * passes no previous store to the base constructor and then marks the storage as running.
 */
using FmsStatusStorage;
using FmsStatusStorage.Core;

internal sealed partial class DefaultStatusStorage : FmsStatusStoreBase
{
	#region ----------- Constructors -------------------------------------------------------------
	public DefaultStatusStorage(StatusStorageCoordinator coordinator) : this(coordinator, null)
	{
		// Runs after the base constructor, so only this constructor sets the Running state.
		SetState(StorageState.Running);
	}

	public DefaultStatusStorage(StatusStorageCoordinator coordinator, FmsStatusStoreBase previous) : base(coordinator, previous)
	{
	}
	#endregion

	public override void Initialize()
	{
	}
	public override void UpdateStatus(string zoneName, FmsStatusItem item)
	{
	}
}
