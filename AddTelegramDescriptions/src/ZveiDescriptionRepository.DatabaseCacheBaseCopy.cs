using System;
using System.Data;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;
using BosMon.DBManagement;


/// <summary>
/// This class implements the data source of ZVEI description objects on an SQL server.
/// </summary>
internal sealed class ZveiDescriptionRepository : DatabaseCacheBase
{
	/// <summary>
	/// Constuctor.
	/// </summary>
	/// <param name="dDescriptionManager">This is the parent cache host.</param>
	public ZveiDescriptionRepository( CacheHost dDescriptionManager ) : base( dDescriptionManager )
	{
		// The even entries reuse the resource strings read as column names in LoadFromSQLDatabase.
		// The whole list is passed to DBManager.VerifyTableStructure in CreateTablesInSQLDatabase,
		// so both constructors must build the same list.
		aeh = new string[]
			{
			ResourceStrings.fm( 550237890 ),
			ResourceStrings.fm( 550239304 ),
			ResourceStrings.fm( 550237766 ),
			ResourceStrings.fm( 550237946 ),
			ResourceStrings.fm( 550228792 ),
			ResourceStrings.fm( 550237946 ),
			ResourceStrings.fm( 550237703 ),
			ResourceStrings.fm( 550237946 )
			};
	}
	/// <summary>
	/// Constuctor.
	/// </summary>
	/// <param name="dDescriptionManager">This is the parent cache host.</param>
	/// <param name="dDatabaseConfiguration">This is the database configuration to be accessed.</param>
	public ZveiDescriptionRepository( CacheHost dDescriptionManager, IBosMonDBConfiguration dDatabaseConfiguration ) : base( dDescriptionManager )
	{
		aeh = new string[]
			{
			ResourceStrings.fm( 550237890 ),
			ResourceStrings.fm( 550239304 ),
			ResourceStrings.fm( 550237766 ),
			ResourceStrings.fm( 550237946 ),
			ResourceStrings.fm( 550228792 ),
			ResourceStrings.fm( 550237946 ),
			ResourceStrings.fm( 550237703 ),
			ResourceStrings.fm( 550237946 )
			};
		if( dDatabaseConfiguration == null )
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		aei = dDatabaseConfiguration;
	}

	/// <summary>
	/// The database configuration to be accessed.
	/// </summary>
	/// <returns>The database configuration to be accessed.</returns>
	public IBosMonDBConfiguration GetConfiguration()
	{
		return( aei );
	}
	/// <summary>
	/// The database configuration to be accessed.
	/// </summary>
	/// <param name="dDatabaseConfiguration">The database configuration to be accessed.</param>
	public void SetConfiguration( IBosMonDBConfiguration dDatabaseConfiguration )
	{
		// Null is accepted here. With aei null, ImportFromDatabase, LoadFromDatabase and
		// SaveToDatabase return zero without opening a connection, which is also the state the
		// one-argument constructor leaves.
		aei = dDatabaseConfiguration;
	}

	/// <summary>
	/// Removes all elements from an array of ZVEI descriptions if the address matches a given description.
	/// </summary>
	/// <param name="dElementArray">The array to be manipulated.</param>
	/// <param name="dElementInList">The description to use to identify the element to be deleted..</param>
	private void ObsoleteDescriptionDataElements( ZveiDescription[] dElementArray,
	                                              ZveiDescription dElementInList )
	{
		if( dElementArray == null )
			return;
		// Every matching entry is cleared, not only the first. The nulls let the removal loop in
		// LoadFromSQLDatabase skip them. dElementInList must not be null.
		for( int nIndex = 0; nIndex < dElementArray.Length; ++nIndex )
			if( ( dElementArray[nIndex] != null ) &&
			    ( dElementArray[nIndex].Address == dElementInList.Address ) )
				dElementArray[nIndex] = null;
	}

	/// <summary>
	/// Loads the descriptions from the given SQL server database connection.
	/// </summary>
	/// <param name="dSQLDatabaseConnection">The SQL server database connection to be used.</param>
	/// <param name="dObsoleteMissingElements">Shall the elements, which are in this object, but not in the SQL server be removed?</param>
	private void LoadFromSQLDatabase( IBosMonDbConnection dSQLDatabaseConnection, bool dObsoleteMissingElements )
	{
		ZveiDescription[] pObsoleteDataElements;
		IDataReader pDataReader;
		IDbCommand pSQLCommand;
		string sTableName;
		string sSQLStatementTemplate;
		string sAddress;
		string sShortDescription;
		string sLongDescription;
		string sLocation;
		ZveiDescription pDescriptionElement;

		// Create the SQL command text
		sTableName = __n72c30461d9c10495a8a1fd95().adi().wc();
		sSQLStatementTemplate = string.Concat( ResourceStrings.fm( 550238497 ), sTableName, ResourceStrings.fm( 550238684 ) );

		// agf here and age in the outer finally are paired only for the obsoleting load, and age
		// runs even when reading throws.
		if( dObsoleteMissingElements )
			agf();
		try
		{
			// Store all elements which are currently in this object to obsolete the ones which
			// are not reloaded from the SQL data source.
			if( dObsoleteMissingElements )
				pObsoleteDataElements = ToArray();
			else
			{
				// Merging load: no snapshot is taken, so nothing is removed after reading, and
				// __n65db358af7e7928927b22b01 is called instead.
				pObsoleteDataElements = null;
				__n65db358af7e7928927b22b01();
			}
			
			// Create the command object
			pSQLCommand = dSQLDatabaseConnection.CreateCommand();
			try
			{
				// Setup the command
				pSQLCommand.CommandText = sSQLStatementTemplate;
				pSQLCommand.CommandType = CommandType.Text;

				// Execute the statement
				pDataReader = pSQLCommand.ExecuteReader();
				try
				{
					// Collect the columns with the data elements
					int OrdinalAddress              = pDataReader.GetOrdinal( ResourceStrings.fm( 550237890 ) );
					int OrdinalShortDescription = pDataReader.GetOrdinal( ResourceStrings.fm( 550237766 ) );
					int OrdinalLongDescription         = pDataReader.GetOrdinal( ResourceStrings.fm( 550228792 ) );
					int OrdinalLocation             = pDataReader.GetOrdinal( ResourceStrings.fm( 550237703 ) );

					// Read all lines by executing new data reads
					while( pDataReader.Read() )
					{
						// Get a new description element from the SQL server
						sAddress              = pDataReader.GetValue( OrdinalAddress ) as string;
						// "as string" turns DBNull or a non-string value into null, so the
						// description fields may be null; only the address is validated.
						sShortDescription = pDataReader.GetValue( OrdinalShortDescription ) as string;
						sLongDescription         = pDataReader.GetValue( OrdinalLongDescription ) as string;
						sLocation             = pDataReader.GetValue( OrdinalLocation ) as string;
						
						// Check if address is valid
						if( ZveiDescription.IsAddressValid( sAddress ) == false )
							// Check next line
							continue;
						
						// Create a new object
						pDescriptionElement = new ZveiDescription( sAddress,
						                                           sShortDescription,
						                                           sLongDescription,
						                                           sLocation );
						
						// Add it to our database
						__n7c55b7134dfec5ac0739946c( pDescriptionElement );

						// Elements that are in the list do not have to be obsoleted
						if( pObsoleteDataElements != null )
							ObsoleteDescriptionDataElements( pObsoleteDataElements, pDescriptionElement );
					}
				}
				finally
				{
					if( pDataReader != null )
						pDataReader.Dispose();
				}
			}
			finally
			{
				if( pSQLCommand != null )
					pSQLCommand.Dispose();
			}
			
			// Obsolete non persistent elements
			if( pObsoleteDataElements != null )
				foreach( ZveiDescription p in pObsoleteDataElements )
					if( p != null )
						Remove( p );
			
			// Clear modified flag
			agl( false );
		}
		finally
		{
			if( dObsoleteMissingElements )
				age();
		}
	}

	/// <summary>
	/// Prepares the database connection to store the ZVEI description database.
	/// </summary>
	/// <param name="dDataConnection">The database connection to be used.</param>
	/// <returns>An array of data parameters, which have been created for the given connection.</returns>
	private IDbDataParameter[] CreateSQLParameters( IDbCommand dDataConnection )
	{
		// One parameter set is shared by all three commands, so one ApplyParameters call fills
		// them all for each element. Index 0 is the address, 1 the short, 2 the long description
		// and 3 the location, matching ApplyParameters.
		IDbDataParameter[] pDataParameters = new IDbDataParameter[]{ dDataConnection.CreateParameter(),
		                                                             dDataConnection.CreateParameter(),
		                                                             dDataConnection.CreateParameter(),
		                                                             dDataConnection.CreateParameter() };
		pDataParameters[0].ParameterName = ResourceStrings.fm( 550238576 );
		pDataParameters[2].ParameterName = ResourceStrings.fm( 550238353 );
		pDataParameters[1].ParameterName = ResourceStrings.fm( 550238398 );
		pDataParameters[3].ParameterName = ResourceStrings.fm( 550238337 );
		return( pDataParameters );
	}

	/// <summary>
	/// This method applies the value of a given ZVEI description element to the given SQL command parameters.
	/// </summary>
	/// <param name="dDataParameters">The parameters to be used.</param>
	/// <param name="dDescription">The description element to use to set the parameters.</param>
	private void ApplyParameters( IDbDataParameter[] dDataParameters, IDescription dDescription )
	{
		dDataParameters[0].Value = dDescription.Address;
		dDataParameters[3].Value = dDescription.Location;
		dDataParameters[1].Value = dDescription.ShortDescription;
		dDataParameters[2].Value = dDescription.LongDescription;
	}

	/// <summary>
	/// This method setup a command statement in the given database command.
	/// </summary>
	/// <param name="dDataConnection">The database command to be set up.</param>
	/// <param name="dSQLStatement">The SQL statement to be used.</param>
	/// <param name="dDataParameters">The SQL parameters to be used.</param>
	private void CreateSQLStatement( IDbCommand dDataConnection, string dSQLStatement, IDbDataParameter[] dDataParameters )
	{
		dDataConnection.CommandText = dSQLStatement;
		dDataConnection.Parameters.Clear();
		foreach( IDbDataParameter p in dDataParameters )
			dDataConnection.Parameters.Add( p );
	}

	/// <summary>
	/// Stores the descriptions to the given SQL server database connection.
	/// </summary>
	/// <param name="dSQLDatabaseConnection">The SQL server database connection to be used.</param>
	private void StoreToSQLDatabase( IBosMonDbConnection dSQLDatabaseConnection )
	{
		IDbCommand pSQLDBInsertCommand;
		IDbCommand pSQLDBUpdateCommand;
		IDbCommand pSQLDBDeleteCommand;
		IDbDataParameter[] pSQLUpdateParameters;
		string sTableName;
		string sSQLStatementDelete;
		string sSQLStatementUpdate;
		string sSQLStatementInsert;
		IDbTransaction pSQLDBTransaction;

		// Create the SQL command text
		sTableName = __n72c30461d9c10495a8a1fd95().adi().wc();
		sSQLStatementInsert = string.Concat( ResourceStrings.fm( 550238406 ), sTableName, ResourceStrings.fm( 550238418 ) );
		sSQLStatementUpdate = string.Concat( ResourceStrings.fm( 550238222 ), sTableName, ResourceStrings.fm( 550238984 ) );
		sSQLStatementDelete = string.Concat( ResourceStrings.fm( 550239118 ), sTableName, ResourceStrings.fm( 550238849 ) );

		// Create the transaction object
		pSQLDBTransaction = dSQLDatabaseConnection.BeginTransaction();
		// Commit is reached only when every element was written. On an exception the transaction
		// is disposed without commit and the agl(false) call below is skipped.
		try
		{
			// Create the update and insert commands
			pSQLDBDeleteCommand = dSQLDatabaseConnection.CreateCommand();
			try
			{
				pSQLDBInsertCommand = dSQLDatabaseConnection.CreateCommand();
				try
				{
					pSQLDBUpdateCommand = dSQLDatabaseConnection.CreateCommand();
					try
					{
						// Prepare our database connection
						pSQLUpdateParameters = CreateSQLParameters( pSQLDBInsertCommand );
						CreateSQLStatement( pSQLDBDeleteCommand, sSQLStatementDelete, pSQLUpdateParameters );
						CreateSQLStatement( pSQLDBInsertCommand, sSQLStatementInsert, pSQLUpdateParameters );
						CreateSQLStatement( pSQLDBUpdateCommand, sSQLStatementUpdate, pSQLUpdateParameters );


						// Process each data element
						foreach( ZveiDescription p in agn() )
						{
							// Apply parameters
							ApplyParameters( pSQLUpdateParameters, p );

							// Issue the SQL command
							DatabaseHelper.ly( pSQLDBUpdateCommand, pSQLDBInsertCommand, pSQLDBDeleteCommand, p.IsEmpty() );
						}
					}
					finally
					{
						if( pSQLDBUpdateCommand != null )
							pSQLDBUpdateCommand.Dispose();
					}
				}
				finally
				{
					if( pSQLDBInsertCommand != null )
						pSQLDBInsertCommand.Dispose();
				}
			}
			finally
			{
				if( pSQLDBDeleteCommand != null )
					pSQLDBDeleteCommand.Dispose();
			}

			// Commit the transaction
			pSQLDBTransaction.Commit();
		}
		finally
		{
			if( pSQLDBTransaction != null )
				pSQLDBTransaction.Dispose();
		}

		// Clear modified flag
		agl( false );
	}

	/// <summary>
	/// Creates all tables in the database, if they do not exist.
	/// </summary>
	/// <param name="dSQLDatabaseConnection">The database connection to be used.</param>
	private void CreateTablesInSQLDatabase( IBosMonDbConnection dSQLDatabaseConnection )
	{
		String sTableName = __n72c30461d9c10495a8a1fd95().adi().wc();

		DBManager.VerifyTableStructure( dSQLDatabaseConnection, sTableName, aeh, default( DBManager.VerifyTableMode ) );
	}

	/// <summary>
	/// Verifies the tables and loads the descriptions from the database, removing all elements
	/// which are not in the database.
	/// </summary>
	/// <returns>Always zero.</returns>
	public override int ImportFromDatabase()
	{
		// Without a configuration nothing is loaded and aej keeps its previous value.
		if( aei == null )
			return( 0 );
		
		// Create the tables, load from SQL server and remove missing elements
		// Create a new database connection
		try
		{
			using( IBosMonDbConnection oConnection = DatabaseHelper.lv( aei ) )
			{
				CreateTablesInSQLDatabase( oConnection );
				// true: entries that the table no longer returns are removed from memory.
				LoadFromSQLDatabase( oConnection, true );
			}
		}
		catch( Exception )
		{
			// Mark as unavailable
			aej = false;
			// With aej false, SaveToDatabase skips writing until a later load succeeds.
			throw;
		}
		
		// Mark as loaded
		aej = true;
		return( 0 );
	}
	/// <summary>
	/// Verifies the tables and loads the descriptions from the database, merging them with the
	/// elements already in this object.
	/// </summary>
	/// <returns>Always zero.</returns>
	public override int LoadFromDatabase()
	{
		if( aei == null )
			return( 0 );
		
		// Create the tables, load from SQL server and keep the current elements
		// Create a new database connection
		try
		{
			using( IBosMonDbConnection oConnection = DatabaseHelper.lv( aei ) )
			{
				CreateTablesInSQLDatabase( oConnection );
				// false: entries already in memory are kept, and the rows read are added over
				// them.
				LoadFromSQLDatabase( oConnection, false );
			}
		}
		catch( Exception )
		{
			// Mark as unavailable
			aej = false;
			throw;
		}
		
		// Mark as loaded
		aej = true;
		return( 0 );
	}
	/// <summary>
	/// Stores the descriptions to the database, if they have been loaded and modified.
	/// </summary>
	/// <returns>Always zero.</returns>
	public override int SaveToDatabase()
	{
		// No Configuration, nothing to do
		if( aei == null )
			return( 0 );
		// Writes only after a successful load (aej) and when agk reports changes, so a failed load
		// never leads to overwriting the table.
		if( aej && agk() )
		{
			// Create a new database connection
			using( IBosMonDbConnection oConnection = DatabaseHelper.lv( aei ) )
			{
				StoreToSQLDatabase( oConnection );
			}
		}
		
		// Completed
		return( 0 );
	}
}
