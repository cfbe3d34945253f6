/*
 * Holds the settings for one MySQL database connection and wraps a MySqlConnector connection for
 * the rest of the program. DatabaseConfiguration keeps host, port, database, user, password, a
 * display name and two timeouts in memory. When it has a storage object, every setter also writes
 * its value through to that storage, and Load and Save move the whole set in and out. The password
 * is stored only in encrypted form. MySqlDbConnection forwards the standard DbConnection members
 * to an inner MySqlConnection, gives each command it creates the configured command timeout, and
 * adds helpers for table existence, column metadata, adding columns and reading the last inserted
 * id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using BosMon.Collections;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;
using MySqlConnector;

/// <summary>
/// One MySQL connection setup whose values live in fields; with no storage attached, the setters
/// change only these fields.
/// </summary>
internal sealed class DatabaseConfiguration : IBosMonDBConfiguration, IBosMonConfigurationTemplate
{
    private int _id;
    private IBosMonConfigurationStorage _storage;
    private string _name = string.Empty;
    private string _host = string.Empty;
    private int _port = 3306;
    private string _database = string.Empty;
    private string _user = string.Empty;
    private string _password = string.Empty;
    /// <summary>
    /// Connect timeout default, written as 2500; Load and the integer template fall back to the
    /// same number.
    /// </summary>
    private int _timeout = 25_00;
    private int _command_timeout = 60_000;
    private MySqlDatabaseDriver _driver;

    /// <summary>
    /// Builds an unstored configuration: the id is given and every other field keeps its field
    /// default until setters or SetStorage are used.
    /// </summary>
    public DatabaseConfiguration(int id, MySqlDatabaseDriver driver)
    {
        _id = id;
        _driver = driver ?? throw new BosMonArgumentNullException();
    }

    /// <summary>
    /// Builds a configuration from existing storage; Load runs at once, so the object is fully
    /// populated when the constructor returns.
    /// </summary>
    public DatabaseConfiguration(MySqlDatabaseDriver driver, IBosMonConfigurationStorage storage)
    {
        _driver = driver ?? throw new BosMonArgumentNullException();
        _storage = storage;
        Load();
    }

    #region IBosMonDbConfiguration interface

    public int Id
    {
        get { return _id; }
    }

    public IBosMonDBDriver Driver
    {
        get { return _driver; }
    }

    /// <summary>
    /// Database name (required)
    /// </summary>
    public string GetDatabase()
    {
        return _database;
    }

    public void SetDatabase(string value)
    {
        _database = value;
        if (_storage != null)
            _storage.Write("DatabaseName", value);
    }

    /// <summary>
    /// IP address of the database server
    /// </summary>
    public string GetHost()
    {
        return _host;
    }

    public void SetHost(string value)
    {
        _host = value;
        if (_storage != null)
            _storage.Write("Host", value);
    }

    /// <summary>
    /// Host port for DB server connecton
    /// </summary>
    public int GetPort()
    {
        return _port;
    }

    public void SetPort(int value)
    {
        _port = value;
        if (_storage != null)
            _storage.Write("Port", value);
    }

    /// <summary>
    /// password
    /// </summary>
    public string GetPassword()
    {
        return _password;
    }

    /// <summary>
    /// Memory keeps the plain text, while storage receives only the output of EncryptPassword,
    /// which Load later reverses with DecryptPassword.
    /// </summary>
    public void SetPassword(string value)
    {
        _password = value;
        if (_storage != null)
            _storage.Write("Password", EncryptPassword(value));
    }

    /// <summary>
    /// user name
    /// </summary>
    public string GetUser()
    {
        return _user;
    }

    public void SetUser(string value)
    {
        _user = value;
        if (_storage != null)
            _storage.Write("User", value);
    }

    public string Name
    {
        get { return _name; }
    }

    public void SetName(string value)
    {
        _name = value;
        if (_storage != null)
            _storage.Write("Name", value);
    }

    public int GetConnectTimeout()
    {
        return _timeout;
    }

    public void SetConnectTimeout(int value)
    {
        _timeout = value;
        if (_storage != null)
            _storage.Write("Timeout", value);
    }

    public int GetCommandTimeout()
    {
        return _command_timeout;
    }

    public void SetCommandTimeout(int value)
    {
        _command_timeout = value;
        if (_storage != null)
            _storage.Write("CommandTimeout", value);
    }

    /// <summary>
    /// Raises the event with this object as the changed item; the event starts with an empty
    /// handler, so it is never null here.
    /// </summary>
    public void RaiseItemModified()
    {
        // Alert callers that we changed
        ItemModifiedEvent(this, new ItemModifiedEventArgs<IBosMonDBConfiguration>(this));
    }

    /// <summary>
    /// Encrypt a string
    /// </summary>
    private string EncryptPassword(string instr)
    {
        // An empty password is returned unchanged, so storage holds an empty string rather than
        // ciphertext, and DecryptPassword maps it back the same way.
        if (instr.Length == 0)
            return instr;

        var objNewDes = new TripleDESCryptoServiceProvider();
        var objasciiEncoding = new UTF8Encoding();

        byte[] desKey;
        using (var md5 = new MD5CryptoServiceProvider())
            desKey = md5.ComputeHash(objasciiEncoding.GetBytes("<PASSWORD_ENCRYPTION_KEY>"));

        objNewDes.Key = desKey;
        objNewDes.Mode = CipherMode.ECB;
        objNewDes.Padding = PaddingMode.PKCS7;

        // Encrypt without salt
        byte[] bytes = objasciiEncoding.GetBytes(instr);
        byte[] encmessage;
        try
        {
            encmessage = objNewDes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
        }
        finally
        {
            // Clear sits in finally so the key is released from the provider even if the transform
            // throws.
            objNewDes.Clear();
        }
        return Convert.ToBase64String(encmessage);
    }

    /// <summary>
    /// Decrypt a string
    /// </summary>
    private string DecryptPassword(string instr)
    {
        if (instr.Length == 0)
            return instr;

        var objNewDes = new TripleDESCryptoServiceProvider();
        var objasciiEncoding = new UTF8Encoding();

        byte[] desKey;
        using (var md5 = new MD5CryptoServiceProvider())
            desKey = md5.ComputeHash(objasciiEncoding.GetBytes("<PASSWORD_ENCRYPTION_KEY>"));

        objNewDes.Key = desKey;
        objNewDes.Mode = CipherMode.ECB;
        objNewDes.Padding = PaddingMode.PKCS7;

        // convert encrypted string to bytes
        byte[] bytes = Convert.FromBase64String(instr);
        byte[] decrypted;
        try
        {
            decrypted = objNewDes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length);
        }
        finally
        {
            objNewDes.Clear();
        }

        return objasciiEncoding.GetString(decrypted);
    }

    /// <summary>
    /// Create a connection object using this configuration
    /// </summary>
    public IBosMonDbConnection GetConnection()
    {
        // The driver builds the connection, passing this configuration along.
        return _driver.GetConnection(this);
    }

    public string Description
    {
        get { return "MySQL Configuration: " + _host; }
    }

    public IBosMonConfigurationStorage GetStorage()
    {
        return _storage;
    }

    /// <summary>
    /// Attaching non-null storage immediately saves every current value into it, so an object built
    /// with the id-only constructor can be persisted this way.
    /// </summary>
    public void SetStorage(IBosMonConfigurationStorage storage)
    {
        _storage = storage;

        if (storage != null)
            Save();
    }

    /// <summary>
    /// Edit the configuration
    /// </summary>
    /// <remarks>No other object are expected to exist at this time</remarks>
    public bool Edit()
    {
        var EditDialog = new ConnectionSettingsDialog(this);
        DialogResult res = EditDialog.ShowDialog();

        if (res == DialogResult.OK)
        {
            SetName(EditDialog.GetSettings().Name);
            SetHost(EditDialog.GetSettings().GetHost());
            SetPort(EditDialog.GetSettings().GetPort());
            SetDatabase(EditDialog.GetSettings().GetDatabase());
            SetUser(EditDialog.GetSettings().GetUser());
            SetPassword(EditDialog.GetSettings().GetPassword());
            RaiseItemModified();
            return true;
        }

        return (res == DialogResult.Ignore);
    }

    public event ItemModifiedEventHandler<IBosMonDBConfiguration> ItemModifiedEvent
        = (object sender, ItemModifiedEventArgs<IBosMonDBConfiguration> e) => { };

    #endregion



    #region Storage and Retrieval
    /// <summary>
    /// Read config item from database
    /// </summary>
    private void Load()
    {
        if (_storage == null)
            return;

        _storage.ApplyTemplate(this);

        _id = _storage.ReadInteger("ID");
        _name = _storage.ReadString("Name");
        _host = _storage.ReadString("Host");
        _port = _storage.ReadInteger("Port");
        _user = _storage.ReadString("User");

        // Read password
        try
        {
            // A password that cannot be decrypted is logged and replaced by an empty string, so
            // loading the rest of the settings continues.
            _password = DecryptPassword(_storage.ReadString("Password"));
        }
        catch (Exception e)
        {
            // We will ignore this error and simply log
            BosMonLog.WriteLine(LogSeverity.Error, "Mysql.DBConfiguration.Load", "Password", "Could not ready password: " + e.Message);
            _password = string.Empty;
        }

        _database = _storage.ReadString("DatabaseName");
        _timeout = _storage.ReadInteger("Timeout");
        _command_timeout = _storage.ReadInteger("CommandTimeout");

        // Sanity check
        if (_port <= 0)
            SetPort(3306);

        if (_timeout <= 0)
            SetConnectTimeout(2500);

        // Only a negative command timeout is reset; zero passes through unchanged.
        if (_command_timeout < 0)
            SetCommandTimeout(60_000);

        // The fallback name is set on the field directly, so it is not written to storage.
        if (string.IsNullOrEmpty(_name))
            _name = "Mysql Database";
    }

    /// <summary>
    /// Save backend database configuration
    /// </summary>
    private void Save()
    {
        if (_storage == null)
            return;

        _storage.Write("ID", _id);
        _storage.Write("Name", _name);
        _storage.Write("Host", _host);
        _storage.Write("Port", _port);
        _storage.Write("Password", EncryptPassword(_password));
        _storage.Write("User", _user);
        _storage.Write("DatabaseName", _database);
        _storage.Write("Timeout", _timeout);
        _storage.Write("CommandTimeout", _command_timeout);
    }
    #endregion

    public override string ToString()
    {
        return "MySQL " + _name + ": " + _database;
    }

    public TKeyVal<bool>[] BoolVariables => null;

    /// <summary>
    /// A new array is built on every read, so the ID default from Misc.CreateUID is a fresh value
    /// each time.
    /// </summary>
    public TKeyVal<int>[] IntVariables => new TKeyVal<int>[]
    {
        new TKeyVal<int>("ID", Misc.CreateUID()),
        new TKeyVal<int>("Timeout",2_500),
        new TKeyVal<int>("CommandTimeout",60_000),
        new TKeyVal<int>("Port",3306)
    };

    public TKeyVal<long>[] LongVariables => null;

    public TKeyVal<string>[] StringVariables => new TKeyVal<string>[]
    {
        new TKeyVal<string>("Name",string.Empty),
        new TKeyVal<string>("Host",string.Empty),
        new TKeyVal<string>("DatabaseName",string.Empty),
        new TKeyVal<string>("User",string.Empty),
        new TKeyVal<string>("Password",string.Empty)
    };

    public TKeyVal<bool>[] Sections => null;
}

/// <summary>
/// MySQL database connection
/// </summary>
/// <seealso cref="IBosMonDbConnection" />
internal sealed class MySqlDbConnection : DbConnection, IBosMonDbConnection
{
    private MySqlConnection _connection;
    private DatabaseConfiguration _config;

    /// <summary>
    /// Create a new connection
    /// </summary>
    /// <exception cref="BosMonArgumentNullException"><paramref name="config" /> is <see langword="null" />.</exception>
    public MySqlDbConnection(DatabaseConfiguration config)
    {
        _config = config ?? throw new BosMonArgumentNullException(nameof(config));
        _connection = new MySqlConnection();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="connectionString">Connection string</param>
    public MySqlDbConnection(string connectionString, DatabaseConfiguration config)
    {
        _config = config ?? throw new BosMonArgumentNullException(nameof(config));
        _connection = new MySqlConnection(connectionString);
    }

    #region Database Interface

    public DbConnection InnerConnection => _connection;

    public IBosMonDBDriver Driver => _config.Driver;

    public override string ConnectionString
    {
        get
        {
            return _connection.ConnectionString;
        }
        set
        {
            _connection.ConnectionString = value;
        }
    }

    public override int ConnectionTimeout
    {
        get
        {
            return _connection.ConnectionTimeout;
        }
    }

    public override string Database
    {
        get
        {
            return _connection.Database;
        }
    }

    public override string DataSource
    {
        get
        {
            return _connection.DataSource;
        }
    }

    public override string ServerVersion
    {
        get
        {
            return _connection.ServerVersion;
        }
    }

    public override ConnectionState State
    {
        get
        {
            return _connection.State;
        }
    }

    public override void ChangeDatabase(string databaseName)
    {
        _connection.ChangeDatabase(databaseName);
    }

    public override void Close()
    {
        _connection.Close();
    }

    /// <summary>
    /// DbConnection.CreateCommand goes through here, so commands created that way carry the
    /// configured command timeout.
    /// </summary>
    protected override DbCommand CreateDbCommand()
    {
        MySqlCommand command = _connection.CreateCommand();
        command.CommandTimeout = _config.GetCommandTimeout();
        return command;
    }

    public override void Open()
    {
        _connection.Open();
    }

    /// <summary>
    /// Builds its command straight from the inner connection, so the configured command timeout is
    /// not applied here. The caller's transaction is attached, and the scalar is converted to int,
    /// which throws if the id exceeds Int32 range.
    /// </summary>
    public int GetLastInsertedId(IDbTransaction transaction)
    {
        using (IDbCommand dbCommand = _connection.CreateCommand())
        {
            dbCommand.CommandText = MySqlDatabaseDriver.GetLastInsertedIdQuery;
            dbCommand.Transaction = transaction;

            // Fetch back ID
            return Convert.ToInt32(dbCommand.ExecuteScalar());
        }
    }

    /// <summary>
    /// The scalar is treated as a count: any nonzero value means the table exists.
    /// </summary>
    public bool TableExists(string tableName)
    {
        using (IDbCommand cmd = CreateCommand())
        {
            cmd.CommandText = MySqlDatabaseDriver.GetTableExistsQuery;
            cmd.AddParameter(DbParameterNames.TableName, tableName);

            return Convert.ToInt64(cmd.ExecuteScalar()) != 0L;
        }
    }

    /// <summary>
    /// Maps each metadata row to a DbColumnInfo. The primary key flag is true when the key field
    /// contains the primary-key marker, ignoring case. Auto-increment needs an exact
    /// case-insensitive match. The next flag is true when the nullable field is not the positive
    /// marker, and the default becomes null when it is not a string, for example DBNull.
    /// </summary>
    public IReadOnlyList<DbColumnInfo> GetColumns(string tableName)
    {
        if (tableName == null)
            throw new BosMonArgumentNullException(nameof(tableName));

        var res = new List<DbColumnInfo>();
        using (IDbCommand cmd = CreateCommand())
        {
            cmd.CommandText = MySqlDatabaseDriver.GetTableColumnInfoQuery;
            cmd.AddParameter(DbParameterNames.TableName, tableName);

            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    res.Add(new DbColumnInfo(
                        Convert.ToString(reader[MySqlDatabaseDriver.DBColumnNameField]),
                        Convert.ToString(reader[MySqlDatabaseDriver.DBColumnTypeField]),
                        (Convert.ToString(reader[MySqlDatabaseDriver.DBColumnKeyField]).IndexOf(MySqlDatabaseDriver.DBKeyFlagPrimaryKey,
                        StringComparison.OrdinalIgnoreCase) >= 0),
                        string.Equals(Convert.ToString(reader[MySqlDatabaseDriver.DBColumnExtraField]), MySqlDatabaseDriver.DBExtraFlagAutoIncrement,
                        StringComparison.OrdinalIgnoreCase),
                        !string.Equals(Convert.ToString(reader[MySqlDatabaseDriver.DBColumnNullableField]), MySqlDatabaseDriver.DBBooleanPositive,
                        StringComparison.OrdinalIgnoreCase),
                        reader[MySqlDatabaseDriver.DBColumnDefaultField] as string));
                }
            }
        }

        return res;
    }

    /// <summary>
    /// An empty column list returns before any query is run. Otherwise the ALTER text is built from
    /// the resolved base structure, the requested columns and the table's current columns, which
    /// GetColumns fetches in a separate query first, and it is then run as one command.
    /// </summary>
    public void AlterColumns(string tableName, string[] baseStructure, IReadOnlyCollection<string> columnsToAdd)
    {
        if (tableName == null || baseStructure == null || columnsToAdd == null)
            throw new BosMonArgumentNullException();

        if (columnsToAdd.Count == 0)
            return;

        string alter = SqlClauseBuilder.BuildUpdateStatement(
            tableName,
            Driver.ResolvePlaceholdersInTableStructure(baseStructure),
            columnsToAdd,
            GetColumns(tableName));

        using (IDbCommand command = CreateCommand())
        {
            command.CommandText = alter;
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Unspecified uses the parameterless overload, so the inner connection picks its default
    /// isolation level; any other level is passed through.
    /// </summary>
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
        return (isolationLevel == IsolationLevel.Unspecified)
            ? _connection.BeginTransaction()
            : _connection.BeginTransaction(isolationLevel);
    }
    #endregion
}
