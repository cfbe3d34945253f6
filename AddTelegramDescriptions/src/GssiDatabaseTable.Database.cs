using BosMon.DBManagement;

partial class GssiDatabaseTable
{
	/// <summary>
	/// Prüft die Tabellenstruktur, gleicht die Einträge mit der Datenbank ab
	/// und stellt die Struktur sicher (wenn es eine Datenbank gibt).
	/// </summary>
	public override int ReloadAll()
	{
		try
		{
			// Without a configuration nothing is checked or synchronised and the method just
			// returns 0.
			if (this.GetConfiguration() != null)
			{
				using (IBosMonDbConnection conn = DbHelper.OpenConnection(this.GetConfiguration()))
				{
					this.VerifyTable(conn);
					this.SynchronizeTable(conn);
					this.EnsureStructure(conn, true);
				}

				this.structureEnsured = true;
			}
		}
		finally
		{
			// The finally clears the flag on every exit, so it stays set only between the
			// assignment above and this block.
			this.structureEnsured = false;
		}

		return 0;
	}

	/// <summary>
	/// Prüft die Tabellenstruktur und stellt sie ohne Abgleich sicher.
	/// </summary>
	public override int LoadAll()
	{
		if (this.GetConfiguration() != null)
		{
			using (IBosMonDbConnection conn = DbHelper.OpenConnection(this.GetConfiguration()))
			{
				this.VerifyTable(conn);
				// Unlike ReloadAll this checks structure without synchronising entries.
				this.EnsureStructure(conn, false);
			}
		}

		return 0;
	}

	/// <summary>
	/// Speichert die Einträge in die Datenbank (wenn es eine gibt).
	/// </summary>
	public override int SaveChanges()
	{
		// Writing happens only when something changed; Modified is reset only after a successful
		// sync, so a failure keeps it for the next try.
		if (this.Modified && this.GetConfiguration() != null)
		{
			using (IBosMonDbConnection conn = DbHelper.OpenConnection(this.GetConfiguration()))
				this.SynchronizeTable(conn);

			this.Modified = false;
		}

		return 0;
	}
}
