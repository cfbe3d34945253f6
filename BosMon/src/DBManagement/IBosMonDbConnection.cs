using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace BosMon.DBManagement
{
/// <summary>
/// Extends IDbConnection with schema helpers and an asynchronous open; the caller owns and disposes
/// the connection.
/// </summary>
public interface IBosMonDbConnection : IDbConnection, IDisposable
    {
        bool TableExists(string tableName);

        /// <summary>
        /// Returns all table columns with their metadata/descriptors
        /// </summary>
        IReadOnlyList<DbColumnInfo> GetColumns(string tableName);

        /// <param name="tableName">Table to modify</param>
        /// <param name="tableStructure"><see cref="IBosMonDBDriver.ResolvePlaceholdersInTableStructure"/></param>
        /// <param name="columnNames">List of column names as specified in table structures, without column definition parts</param>
        void AlterColumns(string tableName, string[] tableStructure, IReadOnlyCollection<string> columnNames);

        /// <summary>
        /// Takes the transaction so the id can be read within the same transaction that did the
        /// insert.
        /// </summary>
        int GetLastInsertedId(IDbTransaction transaction);

        Task OpenAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The wrapped provider connection, for APIs that need DbConnection.
        /// </summary>
        DbConnection InnerConnection { get; }

        IBosMonDBDriver Driver { get; }
    }
}
