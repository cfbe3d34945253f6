using System.Data;
using BosMon.Exceptions;

namespace BosMon.DBManagement
{
    /// <summary>
    /// class that represents a SQL command parameter, i.e. the column name, the parameter name and the type
    /// </summary>
    public class DbCommandParameter
    {
        /// <summary>
        /// the type of the parameter
        /// </summary>
        public readonly DbType DbType;
        /// <summary>
        /// the name of the targeted coloum in the DB
        /// </summary>
        public readonly string ColumnName;
        /// <summary>
        /// the additional definition of the column (e.g. AUTO_INCREMENT)
        /// </summary>
        public readonly string ColumnDefinition;
        /// <summary>
        /// the name of the parameter
        /// </summary>
        public readonly string ParameterName;
        /// <summary>
        /// Creates a new <see cref="DbCommandParameter"/>.
        /// </summary>
        /// <param name="columnName">the name of the column in the DB</param>
        /// <param name="type">the type of the parameter</param>
        /// <param name="parameterName">the name of the parameter</param>
        /// <param name="columnDefinition">the additional definition of the column (e.g. AUTO_INCREMENT)</param>
        public DbCommandParameter(string columnName, DbType type, string parameterName, string columnDefinition = null)
        {
            // Column and parameter names are required, while the column definition may stay null
            // when no extra settings are needed.
            ColumnName = columnName ?? throw new BosMonArgumentNullException(nameof(columnName));
            DbType = type;
            ParameterName = parameterName ?? throw new BosMonArgumentNullException(nameof(parameterName));
            ColumnDefinition = columnDefinition;
        }
    }
}
