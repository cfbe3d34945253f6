/*
 * Keeps GSSI descriptions in a database table whose name is read from the controller's settings on
 * every call. VerifyTable checks the table against the column list, creating it if needed.
 * EnsureStructure queries the rows, turns each into a description with ReadDescription and hands
 * them to LoadRows. SynchronizeTable gives the modified pairs to DbHelper.SyncRecords together
 * with callbacks that test for empty entries, track keys in containedKeys, create the command
 * parameters and fill them per row. containedKeys is the state those callbacks share across one
 * sync.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using BosMon.Utils;

internal sealed partial class GssiDatabaseTable : GssiDescriptionStore
{
	public readonly AddTelegramDescriptionsController Table;
	private IBosMonDBConfiguration configuration;
	private bool structureEnsured;
	/// <summary>
	/// VerifyTable receives the whole array, while EnsureStructure passes only the entries at even
	/// positions, through DbHelper.EvenIndexed, to the row query.
	/// </summary>
	private string[] columns = new string[]
	{
		ResourceStrings.GetString(401558618), ResourceStrings.GetString(401558564),
		ResourceStrings.GetString(401559287), ResourceStrings.GetString(401559269),
		ResourceStrings.GetString(401559185), ResourceStrings.GetString(401559269),
		ResourceStrings.GetString(401563765), ResourceStrings.GetString(401559174),
		ResourceStrings.GetString(401569349), ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559), ResourceStrings.GetString(401558626)
	};
	/// <summary>
	/// Keys recorded by the SyncRecords callbacks. Adding a key twice or removing a missing key
	/// leaves the set unchanged.
	/// </summary>
	private HashSet<uint> containedKeys = new HashSet<uint>();

	public IBosMonDBConfiguration GetConfiguration()
	{
		return this.configuration;
	}

	public void SetConfiguration(IBosMonDBConfiguration dbConfig)
	{
		this.configuration = dbConfig;
	}

	/// <summary>
	/// Prüft die Struktur der GSSI-Tabelle.
	/// </summary>
	private void VerifyTable(IBosMonDbConnection conn)
	{
		// The CreateNonExistant mode lets the check create the table when it is absent.
		DBManager.VerifyTableStructure(conn, this.Table.GetSettings().GetTetraGssiTableName(), this.columns, DBManager.VerifyTableMode.CreateNonExistant);
	}

	private void StoreGssi(IDbDataParameter[] parameters, KeyValuePair<uint, TetraGssiDescription> item)
	{
		// One timestamp per row is written to both the creation and the update parameters, so a
		// stored row gets equal values in both.
		var utc = DateTime.UtcNow;
		long ts_utc = Misc.ConvertToUnixTimestamp(utc.Ticks, true);

		// The slot indices must match the names set in GetGssiCommandParameters: 0 @tsi, 1 @mode,
		// 2 @tsCrt, 3 @tsUpd, 4 @short, 5 @long.
		parameters[0].Value = item.Value.Address;
		parameters[2].Value = ts_utc;
		parameters[3].Value = ts_utc;
		// The mode is stored as the integer value of the enum, which ReadDescription clamps when
		// reading it back.
		parameters[1].Value = (int)item.Value.Mode;
		parameters[4].Value = item.Value.ShortDescription;
		parameters[5].Value = item.Value.LongDescription;
	}

	/// <summary>
	/// Baut Parameter für die GSSI-Tabelle.
	/// </summary>
	private IDbDataParameter[] GetGssiCommandParameters(IDbCommand cmd)
	{
		// Six slots, filled in a different order from their indices. StoreGssi relies on this
		// exact index-to-name mapping.
		IDbDataParameter[] parameters = new IDbDataParameter[6];

		parameters[0] = cmd.CreateParameter();
		parameters[0].ParameterName = "@tsi";

		parameters[2] = cmd.CreateParameter();
		parameters[2].ParameterName = "@tsCrt";
		parameters[3] = cmd.CreateParameter();
		parameters[3].ParameterName = "@tsUpd";

		parameters[1] = cmd.CreateParameter();
		parameters[1].ParameterName = "@mode";
		parameters[4] = cmd.CreateParameter();
		parameters[4].ParameterName = "@short";
		parameters[5] = cmd.CreateParameter();
		parameters[5].ParameterName = "@long";

		return parameters;
	}

	/// <summary>
	/// Gleicht die Bedeutungen mit der Datenbank ab.
	/// </summary>
	public int SynchronizeTable(IBosMonDbConnection conn)
	{
		// Each command text is a resource prefix, then the table name from settings, then a
		// resource suffix.
		string cmdDeleteStr = ResourceStrings.GetString(401558845) + this.Table.GetSettings().GetTetraGssiTableName() + ResourceStrings.GetString(401558825);
		string cmdSelectStr = ResourceStrings.GetString(401559029) + this.Table.GetSettings().GetTetraGssiTableName() + ResourceStrings.GetString(401559364);
		string cmdCountStr = ResourceStrings.GetString(401559157) + this.Table.GetSettings().GetTetraGssiTableName() + ResourceStrings.GetString(401559539);

		// Pairs whose value IsEmpty are marked by the first predicate, and the key callbacks keep
		// containedKeys in step with the rows.
		DbHelper.SyncRecords<KeyValuePair<uint, TetraGssiDescription>>(conn, this.Table.GetSettings().GetTetraGssiTableName(), cmdCountStr, cmdSelectStr, cmdDeleteStr,
			this.ModifiedPairs(),
			e => e.Value.IsEmpty(),
			item => this.IsAlreadyIndented(item),
			(key, item) => this.EmplaceIndented(key, item),
			item => this.UnindentItem(item),
			cmd => this.GetGssiCommandParameters(cmd),
			(parameters, item) => this.StoreGssi(parameters, item));

		return 0;
	}

	/// <summary>
	/// Entfernt eine Adresse aus den Einträgen.
	/// </summary>
	private void UnindentGssi(uint address)
	{
		// Removes the entry through the base store's Remove, keyed by address.
		this.Remove(address);
	}

	static internal TetraGssiDescription ReadDescription(IDataReader rdr, ColumnMap colMap)
	{
		int modeInt;

		// Zero-pads the address to eight characters, so "1234" becomes "00001234". Longer strings
		// are left unchanged.
		string tsi = DataReaderFieldExtensions.GetStringField(rdr, ResourceStrings.GetString(401558618), colMap).PadLeft(8, '0');
		string longDesc = DataReaderFieldExtensions.GetStringField(rdr, ResourceStrings.GetString(401569349), colMap);
		string shortDesc = DataReaderFieldExtensions.GetStringField(rdr, ResourceStrings.GetString(401558559), colMap);
		int rawMode = DataReaderFieldExtensions.GetIntField(rdr, ResourceStrings.GetString(401563765), colMap);

		// Any stored mode outside 0..1 falls back to 1. For example, 5 and -1 both read as mode 1.
		if (rawMode < 0 || rawMode > 1)
			modeInt = 1;
		else
			modeInt = rawMode;

		return new TetraGssiDescription(tsi, (TetraGssiDescription.MODE)modeInt, longDesc, shortDesc);
	}

	private bool IsAlreadyIndented(KeyValuePair<uint, TetraGssiDescription> item)
	{
		// Returns true only when the key is not yet in containedKeys.
		return !this.containedKeys.Contains(item.Key);
	}

	private void EmplaceIndented(uint key, KeyValuePair<uint, TetraGssiDescription> item)
	{
		bool result = this.containedKeys.Add(item.Key);
	}

	private void UnindentItem(KeyValuePair<uint, TetraGssiDescription> item)
	{
		bool result = this.containedKeys.Remove(item.Key);
	}

	/// <summary>Reads the groups from the table (merge: in place).</summary>
	private void EnsureStructure(IBosMonDbConnection conn, bool merge)
	{
		// ReloadAll passes merge = true and LoadAll passes false. LoadRows receives the flag
		// unchanged.
		LoadRows(DbHelper.QueryRows(conn, this.Table.GetSettings().GetTetraGssiTableName(), DbHelper.EvenIndexed(this.columns), ReadDescription), merge);
	}
}
