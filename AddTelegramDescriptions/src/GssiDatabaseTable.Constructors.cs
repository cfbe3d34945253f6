/*
 * Both constructors bind the table to its owning controller, and the first also stores a database
 * configuration. Each throws BosMonArgumentNullException for a null owner, and the first also does
 * so for a null configuration.
 */
using BosMon.DBManagement;
using BosMon.Exceptions;

partial class GssiDatabaseTable
{
	/// <summary>
	/// Konstruiert die Tabelle mit der angegebenen
	/// Datenbankkonfiguration.
	/// </summary>
	public GssiDatabaseTable(AddTelegramDescriptionsController owner, IBosMonDBConfiguration dbConfig)
	{
		if (owner == null)
			throw new BosMonArgumentNullException();
		if (dbConfig == null)
			throw new BosMonArgumentNullException();

		this.Table = owner;
		this.SetConfiguration(dbConfig);
	}

	/// <summary>
	/// Leaves the configuration null until SetConfiguration is called, so ReloadAll, LoadAll and
	/// SaveChanges skip all database work.
	/// </summary>
	public GssiDatabaseTable(AddTelegramDescriptionsController owner)
	{
		this.Table = owner ?? throw new BosMonArgumentNullException();
	}
}
