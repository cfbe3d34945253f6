using System.Data;
using BosMon.Exceptions;
using System.Data.Common;
using BosMon;
using BosMon.DBManagement;

namespace AddTelegramDescriptions.Prefs
{
    /// <summary>
    /// Helper class for SQL database integration.
    /// </summary>
    static class SqlDbHelper
    {
        /// <summary>
        /// Returns an already opened connection. The caller owns it and must dispose it.
        /// </summary>
        public static IBosMonDbConnection Open(IBosMonDBConfiguration dbConfiguration)
        {
            if (dbConfiguration == null)
                throw new BosMonArgumentNullException();

            var connection = dbConfiguration.GetConnection();
            connection.Open();

            return connection;
        }

        /// <summary>
        /// Creates and executes a <see cref="IDbCommand"/> to delete one or more records from a database table.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <param name="dbTransaction">The database transaction.</param>
        /// <param name="qry">SQL DELETE statement.</param>
        public static void Delete(IBosMonDbConnection dbConnection, IDbTransaction dbTransaction, string qry)
        {
            using (IDbCommand cmd = dbConnection.CreateCommand())
            {
                cmd.Transaction = dbTransaction;
                SqlDbHelper.Delete(cmd, qry);
            }
        }

        /// <summary>
        /// Executes a <see cref="IDbCommand"/> to delete one or more records from a database table.
        /// </summary>
        /// <param name="dbCommand">The database command.</param>
        /// <param name="qry">SQL DELETE statement.</param>
        public static void Delete(IDbCommand dbCommand, string qry)
        {
            dbCommand.CommandText = qry;
            dbCommand.CommandType = CommandType.Text;
            dbCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Creates and executes a <see cref="IDbCommand"/> to insert or update one or more records for a database table.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <param name="dbTransaction">The database transaction.</param>
        /// <param name="insertQry">SQL INSERT statement.</param>
        /// <param name="updateQry">SQL UPDATE statement.</param>
        public static void InsertOrUpdate(IBosMonDbConnection dbConnection, IDbTransaction dbTransaction, string insertQry, string updateQry)
        {
            using (IDbCommand cmd = dbConnection.CreateCommand())
            {
                cmd.Transaction = dbTransaction;
                SqlDbHelper.InsertOrUpdate(cmd, insertQry, updateQry);
            }
        }

        /// <summary>
        /// Executes a <see cref="IDbCommand"/> to insert or update one or more records for a database table.
        /// </summary>
        /// <param name="dbCommand">The database command.</param>
        /// <param name="insertQry">SQL INSERT statement.</param>
        /// <param name="updateQry">SQL UPDATE statement.</param>
        public static void InsertOrUpdate(IDbCommand dbCommand, string insertQry, string updateQry)
        {
            // UPDATE runs first. INSERT runs only when no row was affected, so an existing address
            // is never inserted a second time.
            dbCommand.CommandText = updateQry;
            dbCommand.CommandType = CommandType.Text;

            if (dbCommand.ExecuteNonQuery() == 0)
            {
                dbCommand.CommandText = insertQry;
                dbCommand.CommandType = CommandType.Text;
                dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Executes a <see cref="IDbCommand"/> to insert, update or delete one or more records for a database table.
        /// </summary>
        /// <param name="insertCmd">SQL INSERT database command.</param>
        /// <param name="updateCmd">SQL UPDATE database command.</param>
        /// <param name="deleteCmd">SQL DELETE database command.</param>
        /// <param name="isEmpty">Set to <value>true</value> to DELETE the record. Set to <value>false</value> to UPDATE or INSERT the record.</param>
        public static void InsertOrUpdateOrDelete(IDbCommand insertCmd, IDbCommand updateCmd, IDbCommand deleteCmd, bool isEmpty)
        {
            // All three commands must already share the same parameters, with values set for the
            // current record.
            if (isEmpty)
            {
                deleteCmd.ExecuteNonQuery();
            }
            else
            {
                if (updateCmd.ExecuteNonQuery() == 0)
                {
                    insertCmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Closes the connection and disposes the <see cref="IBosMonDbConnection"/> object.
        /// </summary>
        /// <param name="dbConnection">The connection object that gets closed and disposed.</param>
        public static void Close(IBosMonDbConnection dbConnection)
        {
            // A null connection throws instead of being ignored.
            if (dbConnection == null)
            {
                throw new BosMonArgumentNullException();
            }

            dbConnection.Close();
            dbConnection.Dispose();
        }
    }
}
