using System;
using System.Data;
using System.Threading;
using BosMon.Data.Location;
using BosMon.DBManagement;
using BosMon.Utils;
using VehicleLocationManager;
using VehicleLocationManager.Models;

/// <summary>
/// The store's database side: the positions table (columns from <see cref="Fields"/>: address, type,
/// timestamp, flags, latitude, longitude), loading at start, and the worker that writes each modified
/// position and runs the stale-position cleaner every poll interval while resetting is enabled.
/// </summary>
internal sealed partial class QueuedPositionSource
{
	private const string TableName = "VehiclePositions";
	/// <summary>True once the table exists; without it, positions are kept in memory only.</summary>
	private bool _tableReady;

	public IBosMonDBConfiguration GetMemoryDatabase() => _dbcfg;

	/// <summary>Creates the table where it is missing; a failure is reported and leaves the store in memory.</summary>
	public void CreateTables()
	{
		try
		{
			using (IBosMonDbConnection connection = Open())
			{
				DBManager.VerifyTableStructure(connection, TableName, Fields, DBManager.VerifyTableMode.CreateNonExistant | DBManager.VerifyTableMode.RepairInvalidSchema);
			}
			_tableReady = true;
		}
		catch (Exception ex)
		{
			Report(nameof(CreateTables), ex);
		}
	}

	public override void Start()
	{
		if (_isRunning) return;
		base.Start();
		Load();
		_isRunning = true;
		_workerThread = new Thread(Work) { IsBackground = true, Name = nameof(QueuedPositionSource) };
		_workerThread.Start();
	}

	public override void Stop()
	{
		if (_isRunning)
		{
			_isRunning = false;
			_autoEvent.Set();
			_workerThread.Join();
		}
		base.Stop();
	}

	/// <summary>A replaced store leaves the host's source list.</summary>
	protected override void Dispose2(bool disposing)
	{
		base.Dispose2(disposing);
		BosMon.Instance.Host.GetMonitoredSources().Sources.Remove(_monitoredSource);
	}

	protected override void OnPositionModified(object sender, EventArgs e)
	{
		_queue.Enqueue(new PositionItem((Position)sender));
		_autoEvent.Set();
		base.OnPositionModified(sender, e);
	}

	private void Work()
	{
		StalePositionCleaner cleaner = new StalePositionCleaner((PositionProcessor)_controller.GetPositionProcessor(), _settings);
		DateTime nextClean = DateTime.UtcNow;
		while (_isRunning)
		{
			_autoEvent.WaitOne(TimeSpan.FromSeconds(Math.Max(1, _settings.GetPollInterval())));
			StoreQueued();
			if (_isRunning && _settings.GetAlertsEnabled() && DateTime.UtcNow >= nextClean)
			{
				nextClean = DateTime.UtcNow.AddSeconds(_settings.GetPollInterval());
				try { cleaner.RemoveStalePositions(); }
				catch (Exception ex) { Report(nameof(Work), ex); }
			}
		}
		StoreQueued();
	}

	/// <summary>Database errors go to the host's messages; the positions stay in memory.</summary>
	private static void Report(string method, Exception ex)
	{
		BosMon.Instance.Host.AddMessage(MessageType.Error, nameof(QueuedPositionSource) + "." + method + ": " + ex.Message);
	}

	private IBosMonDbConnection Open()
	{
		IBosMonDbConnection connection = _dbcfg.GetConnection();
		connection.Open();
		return connection;
	}

	/// <summary>Reads the stored positions into the map (no modification events), with the storage events around it.</summary>
	private void Load()
	{
		if (!_tableReady) return;
		SetState(StorageState.Loading);
		RaiseStorageEvent(this, new StorageEventArgs(StorageEventArgs.STORAGE_EVENT.Loading));
		try
		{
			using (IBosMonDbConnection connection = Open())
			using (IDbCommand command = connection.CreateCommand())
			{
				command.CommandText = "SELECT `" + Fields[0] + "`, `" + Fields[2] + "`, `" + Fields[4] + "`, `" + Fields[6] + "`, `" + Fields[8] + "`, `" + Fields[10] + "` FROM `" + TableName + "`";
				using (IDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						long timestamp = Convert.ToInt64(reader.GetValue(2));
						UpdatePosition(Convert.ToString(reader.GetValue(0)), Convert.ToInt32(reader.GetValue(1)), timestamp, Convert.ToUInt32(reader.GetValue(3)),
							new GeoCoordinates(Convert.ToDouble(reader.GetValue(4)), Convert.ToDouble(reader.GetValue(5))), out _);
						UpdateLatestTimestamp(timestamp);
					}
				}
			}
		}
		catch (Exception ex)
		{
			Report(nameof(Load), ex);
		}
		RaiseStorageEvent(this, new StorageEventArgs(StorageEventArgs.STORAGE_EVENT.LoadingFinished));
		SetState(StorageState.Running);
	}

	/// <summary>Writes each queued position: its row is replaced.</summary>
	private void StoreQueued()
	{
		if (_queue.IsEmpty) return;
		SetState(StorageState.Storing);
		RaiseStorageEvent(this, new StorageEventArgs(StorageEventArgs.STORAGE_EVENT.Store));
		try
		{
			using (IBosMonDbConnection connection = _tableReady ? Open() : null)
			{
				while (_queue.TryDequeue(out PositionItem item))
				{
					if (connection == null) continue;
					Position p = item.Location;
					using (IDbCommand command = connection.CreateCommand())
					{
						command.CommandText = "DELETE FROM `" + TableName + "` WHERE `" + Fields[0] + "`=@p0; INSERT INTO `" + TableName + "` (`" + Fields[0] + "`, `" + Fields[2] + "`, `" + Fields[4] + "`, `" + Fields[6] + "`, `" + Fields[8] + "`, `" + Fields[10] + "`) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
						command.AddParameter("@p0", p.Address).AddParameter("@p1", p.Type).AddParameter("@p2", p.Timestamp).AddParameter("@p3", (long)p.Flags)
							.AddParameter("@p4", p.Coordinates.Latitude).AddParameter("@p5", p.Coordinates.Longitude);
						command.ExecuteNonQuery();
					}
				}
			}
		}
		catch (Exception ex)
		{
			Report(nameof(StoreQueued), ex);
		}
		SetState(StorageState.Running);
	}
}
