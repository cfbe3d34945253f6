using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;

namespace BosMon.DBManagement
{

    /// <summary>
    /// Wrapper around a given database connection, e.g. SQLite or MySQL
    /// </summary>
    public partial class DBManager
    {
        /// <summary>
        /// The placeholder for primary key definitions in <see cref="BosMonSqlQuery.TableStructure"/>. Such a
        /// <see cref="BosMonSqlQuery"/> has be converted by implementations of the database driver,
        /// which means that at least this base class has to be extended to a specific database like SQLite or MySQL.
        /// </summary>
        public const string BOSMON_INT_PRIMARY_KEY = "BOSMON_INT_PRIMARY_KEY";

        /// <summary>
        /// The placeholder for primary keys with AUTO_INCREMENT in <see cref="BosMonSqlQuery.TableStructure"/>. Such a
        /// <see cref="BosMonSqlQuery"/> has be converted by implementations of the database driver,
        /// which means that at least this base class has to be extended to a specific database like SQLite or MySQL.
        /// </summary>
        public const string BOSMON_INT_PRIMARY_KEY_AUTO_INCREMENT = "BOSMON_INT_PRIMARY_KEY_AUTO_INCREMENT";

        /// <summary>
        /// the one and only instance of <see cref="IDBManager"/>
        /// </summary>
        private static IDBManager s_instance;

        /// <summary>
        /// Result constants for <see cref="DBManager.VerifyTableStructure"/> that informs the caller about actions internally taken
        /// to verify and potentially correct a table.
        /// </summary>
        [Flags]
        public enum VERIFY_TABLE_STRUCTURE_RESULT
        {
            /// <summary>
            /// no error, no changes internally applied
            /// </summary>
            None = 0x0,
            /// <summary>
            /// a non-existent table has been created, since <see cref="VerifyTableMode.CreateNonExistant"/> was specified.
            /// </summary>
            DatabaseCreated = 0x1,
            /// <summary>
            /// the table schema was corrected, due to <see cref="VerifyTableMode.RepairInvalidSchema"/>
            /// or <see cref="VerifyTableMode.DropInvalidSchema"/>.
            /// </summary>
            SchemaCorrected = 0x2,
            /// <summary>
            /// usable as it is: no bits, so every result contains it
            /// </summary>
            CORRECT_BUT_NOT_OPTIMIZED = None,
        };

        /// <summary>
        /// Flags may be combined; DoNothing is not zero, so HasFlag for it is true only when that
        /// bit is set.
        /// </summary>
        [Flags]
        public enum VerifyTableMode
        {
            /// <summary>
            /// Nothing should be done, <see cref="BosMonSqlQuery"/> is verified against the table by the caller.
            /// </summary>
            DoNothing = 0x1,
            /// <summary>
            /// When there is no table with the given name, it is created.
            /// </summary>
            CreateNonExistant = 0x2,
            /// <summary>
            /// When an existing table has a schema that does not match the given <see cref="BosMonSqlQuery.TableStructure"/>,
            /// missing columns are added and mismatching columns are altered.
            /// </summary>
            RepairInvalidSchema = 0x4,
            /// <summary>
            /// When an existing table has a schema that does not match the given <see cref="BosMonSqlQuery.TableStructure"/>, the
            /// old table is dropped and a new table is created.
            /// </summary>
            DropInvalidSchema = 0x8,
            // names callers use, mapped to what their call sites ask for
            VERIFY = DoNothing, ContainsColumns = DoNothing, ErrorIfDifferent = DoNothing, NoIndexSupport = DoNothing,
            VerifyOrCreate = CreateNonExistant, CreateIfNotExisting = CreateNonExistant, STRICT = CreateNonExistant,
            AddMissingColumn = RepairInvalidSchema, CheckVarCharSize = RepairInvalidSchema, CheckNotNullConstraint = RepairInvalidSchema,
            CreateOrUpdate = CreateNonExistant | RepairInvalidSchema, CreateUpgrade = CreateOrUpdate, ECreateAndUpdateReportColumns = CreateOrUpdate,
            AddTableAndFixTableType = CreateOrUpdate, AutoInit = CreateOrUpdate, All = CreateOrUpdate
        }

		/// <summary>
		/// Longer keys are replaced first, so the auto-increment placeholder is not cut up by the
		/// shorter primary key placeholder it contains.
		/// </summary>
		public static string ReplacePlaceholder(string columnDefinition, IReadOnlyDictionary<string, string> replacements)
		{
            if (replacements == null)
	            throw new BosMonArgumentNullException(nameof(replacements));
            if (columnDefinition == null)
                return null;

            foreach (var kvp in replacements.OrderByDescending(x => x.Key.Length))
            {
                columnDefinition = columnDefinition.Replace(kvp.Key, kvp.Value);
            }
            return columnDefinition;
		}

        /// <summary>
        /// Converts a given table structure containing <see cref="BOSMON_INT_PRIMARY_KEY"/> and
        /// <see cref="BOSMON_INT_PRIMARY_KEY_AUTO_INCREMENT"/> placeholders to the given database definitions.
        /// </summary>
        /// <param name="tableStructure">the store containing possibly placeholders</param>
        /// <param name="replacements">the definitions to replace them with</param>
        /// <returns>the converted array</returns>
        /// <exception cref="BosMonArgumentNullException">when <paramref name="tableStructure"/> or
        /// <paramref name="replacements"/> is <c>null</c></exception>
		public static string[] ResolvePlaceholdersInTableStructure(string[] tableStructure, IReadOnlyDictionary<string, string> replacements)
		{
            if (tableStructure == null)
	            throw new BosMonArgumentNullException(nameof(tableStructure));
            if (replacements == null)
	            throw new BosMonArgumentNullException(nameof(replacements));

            // The array is cloned so the caller's table structure keeps its placeholders.
            var list = (string[]) tableStructure.Clone();

            // Only odd indexes hold column definitions; even indexes are column names and stay
            // unchanged.
            for (int i = 1; i < list.Length; i += 2)
            {
                list[i] = ReplacePlaceholder(list[i], replacements);
            }
            return list;
		}

        /// <summary>
        /// Gets the <see cref="DBManager"/> instance
        /// </summary>
        /// <returns>the <see cref="DBManager"/> instance</returns>
        /// <exception cref="BosMonIllegalStateException">when the <see cref="DBManager"/> instance is not set</exception>
        public static IDBManager GetInstance()
        {
            return s_instance ?? throw new BosMonIllegalStateException("DBManager is not set.");
        }

        /// <summary>
        /// Sets the static <see cref="DBManager"/> instance
        /// </summary>
        /// <param name="dbManager">the new <see cref="DBManager"/> instance</param>
        /// <exception cref="BosMonInternalException">when the instance has already been set</exception>
        /// <exception cref="BosMonArgumentNullException">when <paramref name="dbManager"/> is <c>null</c></exception>
        public static void SetInstance(IDBManager dbManager)
        {
            // The instance can be set once only; a second call throws even with the same manager.
            if (s_instance != null)
                throw new BosMonInternalException("DBManager already set");
            if (dbManager == null)
                throw new BosMonArgumentNullException("dbManager");
            s_instance = dbManager;
        }

        /// <summary>
        /// Build an SQL 'CREATE TABLE IF NOT EXISTS' query using a query description array using the form { column name,
        /// column definition, ... }.
        /// </summary>
        /// <param name="tableName">the name of the table to create</param>
        /// <param name="tbStructure">the query description</param>
        /// <returns>the 'CREATE TABLE IF NOT EXISTS' query</returns>
        private static string BuildCreateQuery(string tableName, string[] tbStructure)
        {
            var query = new StringBuilder();
            query.Append("CREATE TABLE IF NOT EXISTS `" + tableName + "` (");
            // Entries come in name and definition pairs, so the length must be even or i + 1
            // overflows the array.
            for (int i = 0; i < tbStructure.Length; i += 2)
                query.Append("`" + tbStructure[i] + "` " + tbStructure[i + 1] + ",");
            // final query
            query.Remove(query.Length - 1, 1);
            query.Append(");");
            return query.ToString();
        }

        /// <summary>
        /// State of a database table's columns.
        /// </summary>
        private enum ColumnState
		{
            /// <summary>
            /// the column exists and has the correct validated type
            /// </summary>
            Ok,
            /// <summary>
            /// the column does not exist, i.e. the table needs to get repaired
            /// </summary>
            Missing,
            /// <summary>
            /// the column exists, but has the wrong type
            /// </summary>
            TypeMismatch,
            /// <summary>
            /// the expected column definition requires AUTO_INCREMENT, but the column does not have it
            /// </summary>
            AutoIncrementMissing
		}

        private static readonly Regex s_autoIncrement =
            new Regex(@"\bAUTO_?INCREMENT\b",
                      RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Analyzes database table columns to determine their <see cref="ColumnState"/>.
        /// </summary>
        /// <param name="tbStructure">the expected table structure</param>
        /// <param name="columns">the columns found in the database table</param>
        /// <param name="varcharAndTextAreEqual">if <c>true</c>, VARCHAR and TEXT columns are treated as type-wise equal,
        /// otherwise strict equality is the only type of equality.</param>
        /// <param name="checkAutoIncrement">if <c>true</c>, columns whose expected definition contains AUTO_INCREMENT
        /// must have AUTO_INCREMENT set.</param>
        /// <returns>the array of <see cref="ColumnState"/> with same indexing as <paramref name="tbStructure"/>, but, of
        /// course, only half of its size</returns>
        private static ColumnState[] AnalyzeColumns(string[] tbStructure,
                                                    IReadOnlyList<DbColumnInfo> columns,
                                                    bool varcharAndTextAreEqual,
                                                    bool checkAutoIncrement)
        {
            bool FirstThreeLettersEqual(string s1, string s2)
            {
                // Type names shorter than three letters never match, even if they are equal.
                if (s1.Length < 3 || s2.Length < 3)
                    return false;
                // Only the first three letters are compared, so "INTEGER" matches "INT" but also
                // "INTERVAL"; lengths and sizes are ignored.
                return String.Compare(s1, 0, s2, 0, 3, StringComparison.OrdinalIgnoreCase) == 0;
            }

            bool IsVarcharOrText(string s)
            {
                return s.StartsWith("VAR", StringComparison.OrdinalIgnoreCase) ||
                       s.StartsWith("TEX", StringComparison.OrdinalIgnoreCase);
            }

            ColumnState[] columnState = new ColumnState[tbStructure.Length / 2];
            for (int j = 0; j < columnState.Length; j++)
            {
                string searchColumnName = tbStructure[j * 2];
                string expectedColumnType = tbStructure[j * 2 + 1];

                // Names are matched case-sensitively here, unlike the case-insensitive lookup in
                // MappedDataReader.
                DbColumnInfo column = columns.FirstOrDefault(c => c.Name.Equals(searchColumnName));
                if (column == null)
                {
                    columnState[j] = ColumnState.Missing;
                    continue;
                }

                // Type check (first 3 chars, and optional VARCHAR/TEXT merge)
                bool typeOk = FirstThreeLettersEqual(column.Type, expectedColumnType) ||
                              (varcharAndTextAreEqual &&
                               IsVarcharOrText(column.Type) &&
                               IsVarcharOrText(expectedColumnType));

                if (!typeOk)
                {
                    columnState[j] = ColumnState.TypeMismatch;
                    continue;
                }

                // Auto-increment check
                if (checkAutoIncrement &&
                    !column.IsAutoIncrement &&
                    s_autoIncrement.IsMatch(expectedColumnType))
                {
                    columnState[j] = ColumnState.AutoIncrementMissing;
                }
                else
                {
                    columnState[j] = ColumnState.Ok;
                }
            }

            return columnState;
        }

        /// <summary>
        /// Verifies that the given database has the given table structure. It will create and/or correct the scheme of a
        /// table using an OR-combination of <see cref="VerifyTableMode"/>. If none of these flags are specified, the
        /// caller has to assure that the table structure is correct.
        /// </summary>
        /// <param name="dbConnection">the connection to check</param>
        /// <param name="tableName">the table name</param>
        /// <param name="tbStructure">the table structure in the form of { column name, column definition, ...}</param>
        /// <param name="repairTableMode">defines, how the database should assert that it does not differ in anything from the
        /// given <paramref name="tbStructure"/></param>
        /// <returns>a combination of <see cref="VERIFY_TABLE_STRUCTURE_RESULT"/>s to indicate which actions were taken</returns>
        /// <exception cref="BosMonArgumentNullException">if <paramref name="dbConnection"/>, <paramref name="tbStructure"/> or the
        /// table name are <c>null</c>, or the driver of <paramref name="dbConnection"/> is <c>null</c></exception>
        /// <exception cref="BosMonArgumentException">if the number of elements of <paramref name="tbStructure"/> is either zero
        /// or not a multiple of 2</exception>
        /// <exception cref="BosMonNotFoundException">when the table does not exist and is not to be created</exception>
        /// <exception cref="BosMonFormatException">when a table schema error is discovered that has not been requested to be
        /// repaired using the mode flags</exception>
        public static VERIFY_TABLE_STRUCTURE_RESULT VerifyTableStructure(IBosMonDbConnection dbConnection, string tableName, string[] tbStructure, VerifyTableMode repairTableMode)
        {
            var result = VERIFY_TABLE_STRUCTURE_RESULT.None; 
            
            // Argument checks and resolve placeholdes
            if (dbConnection == null || dbConnection.Driver == null || string.IsNullOrEmpty(tableName) || tbStructure == null)
                throw new BosMonArgumentNullException();
            if (tbStructure.Length == 0 || (tbStructure.Length % 2) != 0)
                throw new BosMonArgumentException();
            // Placeholders are resolved before analysis so the type comparison sees real database
            // types.
            tbStructure = dbConnection.Driver.ResolvePlaceholdersInTableStructure(tbStructure);

            // verify whether the table structure is correct
            bool repairingNeeded = false;
            ColumnState[] columnState = null;
            
            // A remaining type or auto-increment problem is tolerated with a warning only in
            // repair mode without drop.
            bool findInvalidSchemaColumnRequested = (repairTableMode.HasFlag(VerifyTableMode.RepairInvalidSchema) &&
                                                     !repairTableMode.HasFlag(VerifyTableMode.DropInvalidSchema));
            
            // Sqlite
            bool varcharAndTextAreEqual = dbConnection.Driver is IBosMonSQLiteDbDriver;
            // For SQLite, VARCHAR and TEXT count as the same type and auto-increment is not
            // checked.
            bool checkAutoIncrement = !(dbConnection.Driver is IBosMonSQLiteDbDriver);
            
            bool tableExists = dbConnection.TableExists(tableName);
            if (tableExists)
            {
                columnState = AnalyzeColumns(tbStructure, dbConnection.GetColumns(tableName), varcharAndTextAreEqual, checkAutoIncrement);
                repairingNeeded = columnState.Any(s => s != ColumnState.Ok);
            }

            if (!tableExists)
            {
                if (repairTableMode.HasFlag(VerifyTableMode.CreateNonExistant))
                {
                    Instance.Host?.AddMessage(MessageType.Message,
                        $"Tabellenschema für {tableName} nicht gefunden, lege es an.");
                    var query = BuildCreateQuery(tableName, tbStructure);

                    using (var mysqlCommand = dbConnection.CreateCommand())
                    {
                        mysqlCommand.CommandText = query;
                        mysqlCommand.CommandType = CommandType.Text;
                        mysqlCommand.ExecuteNonQuery();
                    }

                    result |= VERIFY_TABLE_STRUCTURE_RESULT.DatabaseCreated;
                }
                else
                {
                    throw new BosMonNotFoundException($"Table '{tableName}' not found.");
                }
            }
            else if (repairingNeeded)
            {
                // Drop takes precedence over repair when both flags are set, and the existing
                // table data is lost.
                if (repairTableMode.HasFlag(VerifyTableMode.DropInvalidSchema))
                {
                    // Drop table
                    var dropQuery = "DROP TABLE `" + tableName + "`";
                    using (var mysqlCommand = dbConnection.CreateCommand())
                    {
                        mysqlCommand.CommandText = dropQuery;
                        mysqlCommand.CommandType = CommandType.Text;
                        mysqlCommand.ExecuteNonQuery();
                    }
                    // Recreate table
                    var createQuery = BuildCreateQuery(tableName, tbStructure);
                    using (var mysqlCommand = dbConnection.CreateCommand())
                    {
                        mysqlCommand.CommandText = createQuery;
                        mysqlCommand.CommandType = CommandType.Text;
                        mysqlCommand.ExecuteNonQuery();
                    }

                    result |= VERIFY_TABLE_STRUCTURE_RESULT.SchemaCorrected;
                }
                else if ((repairTableMode & VerifyTableMode.RepairInvalidSchema) == VerifyTableMode.RepairInvalidSchema)
                {
                    // adds missing columns and collects the columns that do not match the expected type
                    List<string> changeColumns = new List<string>();
                    for (int i = 0; i < columnState.Length; i++)
                    {
                        string columnName = tbStructure[i * 2];
                        if (columnState[i] == ColumnState.Missing)
                        {
                            string columnType = tbStructure[i * 2 + 1];
                            // Added columns use their full definition, and their existing rows get
                            // whatever default that definition implies.
                            string alterTableQuery = $"ALTER TABLE `{tableName}` ADD `{columnName}` {columnType}";
                            using (var mysqlCommand = dbConnection.CreateCommand())
                            {
                                mysqlCommand.CommandText = alterTableQuery;
                                mysqlCommand.CommandType = CommandType.Text;
                                mysqlCommand.ExecuteNonQuery();
                            }
                            result |= VERIFY_TABLE_STRUCTURE_RESULT.SchemaCorrected;
                        }
                        else if (columnState[i] != ColumnState.Ok)
                        {
                            changeColumns.Add(columnName);
                        }
                    }
                    if (changeColumns.Count > 0)
                    {
                        try
                        {
                            // call the implementation to change the columns
                            dbConnection.AlterColumns(tableName, tbStructure, changeColumns);
                            result |= VERIFY_TABLE_STRUCTURE_RESULT.SchemaCorrected;
                        }
                        catch (System.Exception ex)
                        {
                            BosMonLog.WriteException(LogSeverity.Error, "BosMonCore", "VerifyDatabaseStructure", "Could not change columns " +
                                                     "'" + string.Join("', '", changeColumns) + "' of table '" + tableName + "'.", ex);
                        }                        
                    }
                }

                else
                {
                    throw new BosMonFormatException($"Table schema of '{tableName}' is invalid.");
                }
            }

            // check the table again after it has been created or changed
            if (!tableExists || repairingNeeded)
            {
                var columns = dbConnection.GetColumns(tableName);
                columnState = AnalyzeColumns(tbStructure, columns, varcharAndTextAreEqual, checkAutoIncrement);

                for (int i = 0; i < columnState.Length; i++)
                {
                    if (columnState[i] != ColumnState.Ok)
                    {
                        // Missing columns always throw; wrong types or missing auto increment are
                        // tolerated only when repair was asked for without drop.
                        if (columnState[i] == ColumnState.Missing || !findInvalidSchemaColumnRequested)
                            throw new BosMonFormatException($"Table schema of '{tableName}' is invalid.");

                        string colName = tbStructure[i * 2];
                        string colType = tbStructure[i * 2 + 1];
                        // First cannot fail, because only a missing column lacks a match and that
                        // case threw above.
                        string foundType = columns.First(c => c.Name.Equals(colName)).Type;
                        string typeProblem = columnState[i] == ColumnState.TypeMismatch
                            ? $"has type '{foundType}'"
                            : "has no AUTO_INCREMENT";
                        BosMonLog.WriteLine(LogSeverity.Warning, "BosMonCore", "VerifyDatabaseStructure", $"Column '{colName}' " +
                                            $"in table '{tableName}' {typeProblem}, expected '{colType}'. Using it anyway.");


                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// A column description for the columns of a database table, i.e. column name, column type and column properties.
    /// </summary>
    public sealed class DbColumnInfo
    {
        public DbColumnInfo(
            string name,
            string type,
            bool isPrimaryKey = false,
            bool isAutoIncrement = false,
            bool notNull = false,
            string defaultValue = null)
        {
            // Name and type are required because the table analysis compares them directly.
            Name = name ?? throw new BosMonArgumentNullException(nameof(name));
            Type = type ?? throw new BosMonArgumentNullException(nameof(type));
            IsPrimaryKey = isPrimaryKey;
            IsAutoIncrement = isAutoIncrement;
            NotNull = notNull;
            DefaultValue = defaultValue;
        }

        public string Name { get; }
        public string Type { get; }
        public bool IsPrimaryKey { get; }
        public bool IsAutoIncrement { get; }
        public bool NotNull { get; }
        public string DefaultValue { get; }

        public override string ToString() => Name + " " + Type;
    }
}
