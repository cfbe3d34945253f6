using System;
using System.Threading;

using AddTelegramDescriptions;
using BosMon.DBManagement;
using BosMon.Log;

/// <summary>
/// State of the descriptions as a whole: hands the database chosen in the settings to the stores,
/// loads them from it, saves them when they change, refreshes them on a timer, and raises the
/// action events (Loading, LoadingFinished, START, STOP) on the way.
/// </summary>
sealed class DescriptionsStateManager
{
	readonly AddTelegramDescriptionsController controller;
	AddTelegramDescriptionsState state = AddTelegramDescriptionsState.None;
	Timer refreshTimer;
	bool enabled;
	readonly object sync = new object();

	event EventHandler<DescriptionsActionEventArgs> DescriptionsAction;

	public DescriptionsStateManager(AddTelegramDescriptionsController controller)
	{
		this.controller = controller;
	}

	public void AddDescriptionsActionHandler(EventHandler<DescriptionsActionEventArgs> handler)
	{
		this.DescriptionsAction += handler;
	}

	public AddTelegramDescriptionsState GetState()
	{
		return this.state;
	}

	void Raise(DescriptionsActionEventArgs.ACTIONS action)
	{
		this.DescriptionsAction?.Invoke(this, new DescriptionsActionEventArgs(action));
	}

	/// <summary>The database of the settings (null: none chosen or no longer configured in the host).</summary>
	IBosMonDBConfiguration GetDatabase()
	{
		int id = this.controller.GetSettings().DatabaseId;
		return id > 0 ? this.controller.GetPluginHost().GetDatabase(id) : null;
	}

	/// <summary>Enabled: the stores get the database and are loaded from it (tables created where missing),
	/// and each change is saved; disabled: pending changes are saved and saving on change stops.</summary>
	public void SetDescriptionsEnabled(bool value)
	{
		if (value == this.enabled)
			return;
		if (!value) {
			this.controller.RemoveDescriptionsModifiedHandler(this.OnDescriptionsModified);
			this.controller.GetDescriptionRegistry().RemoveModifiedHandler(this.OnDescriptionsModified);
			this.Save();
			this.enabled = false;
			this.SetState(AddTelegramDescriptionsState.None);
			return;
		}
		IBosMonDBConfiguration database = this.GetDatabase();
		((ZveiDescriptionStore)this.controller.GetZveiProvider()).SetConfiguration(database);
		((FmsDescriptionRepository)this.controller.GetFmsProvider()).SetConfiguration(database);
		((DescriptionStore)this.controller.GetPocsagProvider()).SetConfiguration(database);
		((GssiDatabaseTable)this.controller.GetTetraGssiProvider()).SetConfiguration(database);
		((VehicleStore)this.controller.GetTetraIssiProvider()).SetConfiguration(database);
		((DescriptionTableSyncer)this.controller.GetDescriptionRegistry()).SetConfiguration(database);
		this.Load(false);
		this.controller.AddDescriptionsModifiedHandler(this.OnDescriptionsModified);
		this.controller.GetDescriptionRegistry().AddModifiedHandler(this.OnDescriptionsModified);
		this.enabled = true;
	}

	/// <summary>START while the descriptions are shown, STOP when not.</summary>
	public void SetDescriptionsVisible(bool value)
	{
		this.Raise(value ? DescriptionsActionEventArgs.ACTIONS.START : DescriptionsActionEventArgs.ACTIONS.STOP);
	}

	/// <summary>Save the descriptions (force: also while saving on change is off).</summary>
	public void ApplyDescriptionState(bool description, bool force)
	{
		if (description && (this.enabled || force))
			this.Save();
	}

	void SetState(AddTelegramDescriptionsState value)
	{
		this.state = value;
	}

	/// <summary>Loads every store from the database; merge reloads in place (the refresh).</summary>
	void Load(bool merge)
	{
		lock (this.sync) {
			this.SetState(merge ? AddTelegramDescriptionsState.Refreshing : AddTelegramDescriptionsState.Loading);
			this.Raise(DescriptionsActionEventArgs.ACTIONS.Loading);
			try {
				Step(() => merge ? this.controller.GetZveiProvider().ReloadAll() : this.controller.GetZveiProvider().LoadAll());
				Step(() => merge ? this.controller.GetFmsProvider().ReloadAll() : this.controller.GetFmsProvider().LoadAll());
				Step(() => merge ? this.controller.GetPocsagProvider().ReloadAll() : this.controller.GetPocsagProvider().LoadAll());
				Step(() => merge ? this.controller.GetTetraGssiProvider().ReloadAll() : this.controller.GetTetraGssiProvider().LoadAll());
				Step(() => merge ? this.controller.GetTetraIssiProvider().ReloadAll() : this.controller.GetTetraIssiProvider().LoadAll());
				Step(() => merge ? this.controller.GetDescriptionRegistry().LoadFromDatabase() : this.controller.GetDescriptionRegistry().Reload());
			} finally {
				this.SetState(AddTelegramDescriptionsState.Running);
				this.Raise(DescriptionsActionEventArgs.ACTIONS.LoadingFinished);
			}
		}
	}

	/// <summary>Writes the changed descriptions of every store.</summary>
	public void Save()
	{
		lock (this.sync) {
			AddTelegramDescriptionsState previous = this.state;
			this.SetState(AddTelegramDescriptionsState.Storing);
			try {
				Step(() => this.controller.GetZveiProvider().SaveChanges());
				Step(() => this.controller.GetFmsProvider().SaveChanges());
				Step(() => this.controller.GetPocsagProvider().SaveChanges());
				Step(() => this.controller.GetTetraGssiProvider().SaveChanges());
				Step(() => this.controller.GetTetraIssiProvider().SaveChanges());
				Step(() => this.controller.GetDescriptionRegistry().Save());
			} finally {
				this.SetState(previous);
			}
		}
	}

	/// <summary>One store's database step; a failure is logged and the other stores go on.</summary>
	static void Step(Func<int> step)
	{
		try {
			step();
		} catch (Exception ex) {
			BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401558339), ex);
		}
	}

	void OnDescriptionsModified(object sender, DescriptionsModifiedEventArgs e)
	{
		if (this.state != AddTelegramDescriptionsState.Loading && this.state != AddTelegramDescriptionsState.Refreshing)
			ThreadPool.QueueUserWorkItem(_ => this.Save());
	}

	/// <summary>Number of non-empty descriptions in all stores (the count is the same either way of deleteAllExtensions).</summary>
	public int QueryDescriptionCount(bool deleteAllExtensions)
	{
		return this.controller.GetZveiProvider().ToArray(false).Length
			+ this.controller.GetPocsagProvider().GetAddressCache().ToArray(false).Length
			+ this.controller.GetPocsagProvider().GetFunctionCache().ToArray(false).Length
			+ this.controller.GetTetraGssiProvider().ToArray(false).Length
			+ this.controller.GetTetraIssiProvider().ToArray(false).Length
			+ this.controller.GetDescriptionRegistry().ToArray(false).Length;
	}

	/// <summary>Reloads the descriptions from the database every timeoutSeconds.</summary>
	public void RefreshDescriptions(int timeoutSeconds)
	{
		this.ResetStateCache();
		if (timeoutSeconds > 0)
			this.refreshTimer = new Timer(_ => this.Load(true), null, timeoutSeconds * 1000, timeoutSeconds * 1000);
	}

	/// <summary>Stops the refresh.</summary>
	public void ResetStateCache()
	{
		this.refreshTimer?.Dispose();
		this.refreshTimer = null;
	}
}
