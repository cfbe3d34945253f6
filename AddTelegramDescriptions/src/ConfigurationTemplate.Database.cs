/// <summary>
/// The descriptions database of the plug-in: the host database chosen on the config page, the
/// table of each description kind in it, and the POCSAG wildcard option (keys and table names as
/// in the plug-in's older settings class, AddTelegramDescriptions.Prefs.PluginConfiguration).
/// </summary>
internal sealed partial class ConfigurationTemplate
{
	private const string KeyDatabaseId = "databaseId";
	private const string KeyPocsagAddWildcard = "pocsagAddWildcard";

	/// <summary>Id of the host database that holds the descriptions; 0 or an unknown id means none.</summary>
	public int DatabaseId
	{
		get => store.ReadInteger(KeyDatabaseId, 0);
		set => store.Write(KeyDatabaseId, value);
	}

	/// <summary>Whether an unknown POCSAG address gets one entry for all its functions (true) or one per function.</summary>
	public bool PocsagAddEmptyWildcardRecords
	{
		get => store.ReadBoolean(KeyPocsagAddWildcard, true);
		set => store.Write(KeyPocsagAddWildcard, value);
	}

	public string GetFmsBosTableName() => "FmsBosRecords";
	public string GetFmsLkzTableName() => "FmsLkzRecords";
	public string GetFmsOkzTableName() => "FmsOkzRecords";
	public string GetFmsDirectionTableName() => "FmsDirectionRecords";
	public string GetFmsStatusTableName() => "FmsStatusRecords";
	public string GetFmsExtendedStatusTableName() => "FmsExtendedStatusRecords";
	public string GetTablenamePocsagAddressBook() => "PocsagRecords";
	public string GetTablenamePocsagFunctionBook() => "PocsagFunctionRecords";
	public string GetZveiTableName() => "ZveiRecords";
	/// <summary>Vehicles.</summary>
	public string GetVehicleTableName() => "VehicleRecords";
	/// <summary>FMS addresses of the vehicles.</summary>
	public string GetFmsFzgTableName() => "FmsFzgRecords";
	/// <summary>TETRA ISSIs of the vehicles.</summary>
	public string GetTetraIssiTableName() => "TetraIssiRecords";
	/// <summary>Status descriptions.</summary>
	public string GetStatusTableName() => "StatusRecords";
	/// <summary>Status texts per vehicle kind.</summary>
	public string GetStatusDescriptionTableName() => "StatusDescriptionRecords";
	/// <summary>TETRA groups (GSSI).</summary>
	public string GetTetraGssiTableName() => "TetraGssiRecords";
}
