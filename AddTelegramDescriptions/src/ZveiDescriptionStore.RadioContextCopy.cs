/*
 * Loads and saves ZVEI descriptions from a database table whose name comes from the radio
 * context's filter mode. Refresh clears the store and reloads it, while Append reloads inside an
 * update block, and both first verify the table's columns. After either load, the modified flag is
 * reset and isLoaded records whether loading succeeded. Save writes only after a successful load
 * with pending changes, passing every item to remove, update and add commands within one
 * transaction. Without a database configuration, all three operations do nothing and return 0.
 */
using System;
using System.Data;

using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using BosMon.Exceptions;

internal sealed class ZveiDescriptionStore : DescriptionStoreBase
{
#region s_ctor
  /// <summary>
  /// Initializes a new instance of the <see cref="ZveiDescriptionStore" /> class that uses the given database configuration.
  /// </summary>
  /// <param name="context">The radio context.</param>
  /// <param name="config">The database configuration for <i>ZvEI</i>.</param>
  public ZveiDescriptionStore( RadioContext context, IBosMonDBConfiguration config ) : base( context )
  {
    if( config == null )
    {
      throw new BosMonArgumentNullException();
    }
    this.config = config;
  }
  
  /// <summary>
  /// Initializes a new instance of the <see cref="ZveiDescriptionStore" /> class without database configuration.
  /// </summary>
  /// <param name="context">The radio context.</param>
  public ZveiDescriptionStore( RadioContext context ) : base( context )
  {
  }
#endregion
#region property
  /// <summary>
  /// Returns the database configuration of this instance.
  /// </summary>
  public IBosMonDBConfiguration GetConfiguration()
  {
    return config;
  }
  
  /// <summary>
  /// Sets the database configuration of this instance.
  /// </summary>
  public void SetConfiguration( IBosMonDBConfiguration config )
  {
    // Passing null turns Append, Refresh and Save into no-ops, the same as the constructor without
    // a configuration.
    this.config = config;
  }
#endregion
  
  private void RemoveFromArray( BosMon.Data.Descriptions.ZveiDescription[] array, BosMon.Data.Descriptions.ZveiDescription descriptionToRemove )
  {
    if( array == null )
    {
      return;
    }
    
    // Every slot with an equal Address is nulled, not just the first, and the array keeps its
    // length.
    for( int i = 0; i < array.Length; i++ )
    {
      if(( array[ i ] != null ) &&
        ( array[ i ].Address == descriptionToRemove.Address ))
      {
        array[ i ] = null;
      }
    }
  }
  
  private void LoadDescriptions( BosMon.DBManagement.IBosMonDbConnection connection, bool append )
  {
    // In append mode this holds a snapshot of the current items. Each row read strikes its
    // address, and the items left over are removed afterwards, so entries with no row in the table
    // do not survive an append.
    BosMon.Data.Descriptions.ZveiDescription[] toRemove;
    string tableName = GetContext().FilterMode.GetTableName();
    string query = ResourceStrings.GetString( 448670292 ) + tableName + ResourceStrings.GetString( 448670377 );
    
    if( append )
    {
      // BeginUpdate pairs with EndUpdate in the finally block, so the update block is closed even
      // when loading throws.
      BeginUpdate();
    }
    
    try
    {
      if( append )
      {
        toRemove = ToArray();
      }
      else
      {
        toRemove = null;
        // Refresh discards all current items before reading, so nothing needs removing afterwards.
        ClearAll();
      }
      
      using( IDbCommand command = connection.CreateCommand() )
      {
        command.CommandText = query;
        command.CommandType = CommandType.Text;
        using( IDataReader reader = command.ExecuteReader() )
        {
          // The column ordinals are looked up once by name before the row loop.
          int capcodeOrdinal = reader.GetOrdinal( ResourceStrings.GetString( 448669111 ) );
          int firstFieldOrdinal = reader.GetOrdinal( ResourceStrings.GetString( 448668979 ) );
          int secondFieldOrdinal = reader.GetOrdinal( ResourceStrings.GetString( 448659533 ) );
          int thirdFieldOrdinal = reader.GetOrdinal( ResourceStrings.GetString( 448669042 ) );
          while( reader.Read() )
          {
            // The as cast yields null for DBNull or non-string values instead of throwing.
            string capcode = reader.GetValue( capcodeOrdinal ) as string;
            string firstField = reader.GetValue( firstFieldOrdinal ) as string;
            string secondField = reader.GetValue( secondFieldOrdinal ) as string;
            string thirdField = reader.GetValue( thirdFieldOrdinal ) as string;
            
            if( ZveiDescription.IsAddressValid( capcode ))
            {
              BosMon.Data.Descriptions.ZveiDescription description = new BosMon.Data.Descriptions.ZveiDescription( capcode, firstField, secondField, thirdField );
              Add( description );
              
              if( toRemove != null )
              {
                RemoveFromArray( toRemove, description );
              }
            }
          }
        }
      }
      if( toRemove != null )
      {
        foreach( BosMon.Data.Descriptions.ZveiDescription zveiDesc in toRemove )
        {
          if( zveiDesc != null )
          {
            Remove( ( IDescription ) zveiDesc );
          }
        }
      }
      // The flag is reset after loading, so Save skips writing until later edits set it again.
      DescriptionsModified = false;
    }
    finally
    {
      if( append )
      {
        EndUpdate();
      }
    }
  }
  
  private IDbDataParameter[] GetDataParameters( IDbCommand command )
  {
    // These parameters are created from the update command, but SaveDescriptions shares the same
    // four objects among all three commands.
    IDbDataParameter[] parameterArray =
      { command.CreateParameter(),    // 0
        command.CreateParameter(),    // 1
        command.CreateParameter(),    // 2
        command.CreateParameter() };  // 3
    parameterArray[ 0 ].ParameterName = ResourceStrings.GetString( 448670213 );
    parameterArray[ 1 ].ParameterName = ResourceStrings.GetString( 448670667 );
    parameterArray[ 2 ].ParameterName = ResourceStrings.GetString( 448670692 );
    parameterArray[ 3 ].ParameterName = ResourceStrings.GetString( 448670708 );
    
    return parameterArray;
  }
  
  private void SetParameters( IDbDataParameter[] parameterArray, IDescription description )
  {
    // The indices follow the names set in GetDataParameters: 0 is the address, 1 the short text, 2
    // the long text and 3 the location.
    parameterArray[ 0 ].Value = description.Address;
    parameterArray[ 3 ].Value = description.Location;
    parameterArray[ 1 ].Value = description.ShortDescription;
    parameterArray[ 2 ].Value = description.LongDescription;
  }
  
  private void PrepareCommandWithParameters( IDbCommand command, BosMon.DBManagement.IBosMonDbConnection connection, IDbTransaction transaction, string commandText, IDbDataParameter[] parameterArray )
  {
    command.CommandText = commandText;
    command.Connection = ( IDbConnection ) connection.InnerConnection;
    command.Transaction = transaction;

    // The collection is cleared first so the command holds exactly the four shared parameters.
    command.Parameters.Clear();
    foreach( IDbDataParameter parameter in parameterArray )
    {
      command.Parameters.Add( parameter );
    }
  }
  
  private void SaveDescriptions( BosMon.DBManagement.IBosMonDbConnection connection )
  {
    string tableName = GetContext().FilterMode.GetTableName();
    string addCommandText = ResourceStrings.GetString( 448670643 ) + tableName + ResourceStrings.GetString( 448670631 );
    string updateCommandText = ResourceStrings.GetString( 448670587 ) + tableName + ResourceStrings.GetString( 448669821 );
    string removeCommandText = ResourceStrings.GetString( 448669947 ) + tableName + ResourceStrings.GetString( 448670196 );
    
    using( IDbTransaction transaction = connection.BeginTransaction() )
    {
      using( IDbCommand addCommand = connection.CreateCommand() )
      using( IDbCommand updateCommand = connection.CreateCommand() )
      using( IDbCommand removeCommand = connection.CreateCommand() )
      {
        // Because the three commands share one parameter set, SetParameters fills the values once
        // per item for whichever command runs.
        IDbDataParameter[] parameterArray = GetDataParameters( updateCommand );
        
        PrepareCommandWithParameters( addCommand, connection, transaction, addCommandText, parameterArray );
        PrepareCommandWithParameters( updateCommand, connection, transaction, updateCommandText, parameterArray );
        PrepareCommandWithParameters( removeCommand, connection, transaction, removeCommandText, parameterArray );

        foreach( ZveiDescription description in Items )
        {
          SetParameters( parameterArray, description );
          // The item's IsEmpty result is passed along with the three commands, and DatabaseHelper
          // decides which of them run.
          DatabaseHelper.ExecuteSaveCommands( removeCommand, updateCommand, addCommand, description.IsEmpty() );
        }
      }
      
      // The commit happens only after every item is written. If an exception occurs first, the
      // transaction is disposed by the using block without being committed.
      transaction.Commit();
    }
    // The flag is reset only once the commit has succeeded.
    DescriptionsModified = false;
  }
  
  private void VerifyTable( BosMon.DBManagement.IBosMonDbConnection connection )
  {
    string tableName = GetContext().FilterMode.GetTableName();
    // requestColumn lists the expected columns for this check. Its entries 0, 2, 4 and 6 use the
    // same resource keys as the columns read in LoadDescriptions.
    DBManager.VerifyTableStructure( connection, tableName, requestColumn, default( DBManager.VerifyTableMode ));
  }
  
#region s_private_parts
  /// <summary>
  /// Table columns for the ZVEI database table.
  /// </summary>
  private string[] requestColumn = new string[]
  {
    ResourceStrings.GetString( 448669111 ),
    ResourceStrings.GetString( 448671549 ),
    ResourceStrings.GetString( 448668979 ),
    ResourceStrings.GetString( 448669071 ),
    ResourceStrings.GetString( 448659533 ),
    ResourceStrings.GetString( 448669071 ),
    ResourceStrings.GetString( 448669042 ),
    ResourceStrings.GetString( 448669071 )
  };
  /// <summary>
  /// Represents the database configuration.
  /// </summary>
  private IBosMonDBConfiguration config;
  /// <summary>
  /// Indicates whether the descriptions were loaded successfully.
  /// </summary>
  private bool isLoaded;
#endregion
  
  public override int Append()
  {
    // Without a configuration nothing is loaded and isLoaded stays as it was.
    if( config == null )
    {
      return 0;
    }

    try
    {
      using( BosMon.DBManagement.IBosMonDbConnection connection = DatabaseHelper.CreateConnection( config ) )
      {
        VerifyTable( connection );
        LoadDescriptions( connection, true );
      }
    }
    catch( Exception )
    {
      // A failed load blocks Save until a later load succeeds, and the exception is rethrown.
      isLoaded = false;
      throw;
    }
    isLoaded = true;
    return 0;
  }
  
  public override int Refresh()
  {
    if( config == null )
    {
      return 0;
    }
    
    try
    {
      using( BosMon.DBManagement.IBosMonDbConnection connection = DatabaseHelper.CreateConnection( config ) )
      {
        VerifyTable( connection );
        // Passing false selects the clearing path in LoadDescriptions, so the store mirrors the
        // table after the load.
        LoadDescriptions( connection, false );
      }
    }
    catch( Exception )
    {
      isLoaded = false;
      throw;
    }

    isLoaded = true;

    return 0;
  }
  
  public override int Save()
  {
    if( config == null )
    {
      return 0;
    }
    
    // Both conditions are required: nothing is written before a successful load, and nothing is
    // written when there are no changes.
    if( isLoaded &&
      DescriptionsModified )
    {
      using( BosMon.DBManagement.IBosMonDbConnection connection = DatabaseHelper.CreateConnection( config ) )
      {
        SaveDescriptions( connection );
      }
    }
    return 0;
  }
}
