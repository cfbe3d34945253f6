using System.Data;
using System.Linq;
using System.Collections.Generic;
using BosMon.Exceptions;

namespace BosMon.DBManagement
{
    /// <summary>
    /// An object factory class to build a <see cref="BosMonSqlQuery"/>.
    /// </summary>
    public class BosMonSqlQueryBuilder
    {
        /// <summary>
        /// the list of <see cref="DbCommandParameter"/> for the query
        /// </summary>
        private readonly List<DbCommandParameter> m_parameters = new List<DbCommandParameter>();
        /// <summary>
        /// the name of the table
        /// </summary>
        private string m_tableName;
        /// <summary>
        /// the name of the column where a certain string is to be searched in
        /// </summary>
        private string m_whereColumn;

        /// <summary>
        /// Sets the name of the table in the <see cref="BosMonSqlQuery"/> to be built. Required.
        /// </summary>
        /// <param name="tableName">the name of the table</param>
        /// <returns>this object, to chain calls</returns>
        public BosMonSqlQueryBuilder SetTable(string tableName)
        {
            // A later call replaces the table name set before, so the last call wins.
            m_tableName = tableName ?? throw new BosMonArgumentNullException(nameof(tableName));
            return this;
        }

        /// <summary>
        /// Sets the name of a column in the <see cref="BosMonSqlQuery"/> to be built. Required.
        /// </summary>
        /// <param name="columnName">the name of the column</param>
        /// <param name="dbType">the data type of the column</param>
        /// <param name="parameterName">the name of the parameter in the query that will have the value for this colum in the query</param>
        /// <param name="columnDefinition">optional column-specific settings for certain database systems (e.g.
        /// AUTO_INCREMENT in MySQL)</param>
        /// <returns>this object, to chain calls</returns>
        public BosMonSqlQueryBuilder AddColumn(string columnName, DbType dbType, string parameterName, string columnDefinition)
        {
            // Duplicates are not rejected here; they are detected only when Build is called.
            m_parameters.Add(new DbCommandParameter(columnName, dbType, parameterName, columnDefinition));
            return this;
        }

        /// <summary>
        /// Sets a column in the <see cref="BosMonSqlQuery"/> to be search for a certain string.
        /// </summary>
        /// <param name="columnName">the name of the column</param>
        /// <returns>this object, to chain calls</returns>
        public BosMonSqlQueryBuilder SetWhere(string columnName)
        {
            m_whereColumn = columnName ?? throw new BosMonArgumentNullException(nameof(columnName));
            return this;
        }

        /// <summary>
        /// Creates the <see cref="BosMonSqlQuery"/> with the current settings.
        /// </summary>
        /// <returns>the created <see cref="BosMonSqlQuery"/></returns>
        /// <exception cref="BosMonIllegalStateException">When <see cref="SetTable"/> was not called, no column had been added,
        /// a column has been defined twice (even if the casing of the column names differs) or a column
        /// name given to <see cref="SetWhere"/> is not one of the added columns</exception>
        public BosMonSqlQuery Build()
        {
            if (m_tableName == null)
                throw new BosMonIllegalStateException("Table name not set for SQL query.");
            if (m_parameters.Count == 0)
                throw new BosMonIllegalStateException($"No columns defined for table '{m_tableName}'.");
            // Column names are compared case-insensitively here, so "Id" and "id" count as the
            // same column and make the build fail.
            IGrouping<string, DbCommandParameter> duplicate = m_parameters.GroupBy(p => p.ColumnName, System.StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).FirstOrDefault();
            if (duplicate != null)
                throw new BosMonIllegalStateException($"Column '{duplicate.Key}' is defined more than once for table '{m_tableName}'.");
            // The where column check is case-sensitive, unlike the duplicate check above, so "ID"
            // does not match a column added as "id".
            if (m_whereColumn != null && m_parameters.All(p => p.ColumnName != m_whereColumn))
                throw new BosMonIllegalStateException($"Where column '{m_whereColumn}' is not defined for table '{m_tableName}'.");
            // The builder's own parameter list is handed to the query, so adding columns after
            // Build may also change that built query.
            return new BosMonSqlQuery(m_tableName, m_parameters, m_whereColumn);
        }
    }
}
