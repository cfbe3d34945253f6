/*
 * Keeps a status store in step with two database tables: one holds statuses keyed by a numeric id,
 * the other holds texts that each point to a parent status. Reading goes through
 * DbHelper.QueryRows, with ReadStatusEntry and ReadDescription turning rows into objects. Writing
 * goes through DbHelper.ExecuteBatch, using paired Create and Set parameter methods whose slot
 * orders must match. Table names come from the controller's settings on every call. Each database
 * method opens its own connection from the configuration and does nothing while that configuration
 * is null. Statuses must be loaded before texts, because each text is attached to its
 * already-loaded parent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using BosMon.DBManagement;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

/// <summary>
/// The base class supplies the keyed status store (GetItems, SetItem, Clear, Remove, Modified) and
/// the two caches statusCache and statusDescriptionCache from which texts are fetched.
/// </summary>
internal sealed class DescriptionTableSyncer : StatusDescriptionCacheBase
{
    /// <summary>
    /// Controller whose settings are asked for both table names on each call, so a changed setting
    /// applies on the next load or save.
    /// </summary>
    public readonly AddTelegramDescriptionsController DataSource;
    private IBosMonDBConfiguration configuration;
    private bool loaded;

    /// <summary>
    /// Column names for the status table, used by VerifyTables and, through DbHelper.EvenIndexed,
    /// by the query in LoadStatuses.
    /// </summary>
    public readonly string[] StatusColumns = { ResourceStrings.GetString(401558388),
                                      ResourceStrings.GetString(401559174),
                                          ResourceStrings.GetString(401565559),
                                              ResourceStrings.GetString(401558399),
                                                  ResourceStrings.GetString(401558761),
                                                      ResourceStrings.GetString(401559174),
                                                          ResourceStrings.GetString(401569349),
                                                              ResourceStrings.GetString(401558626),
                                                                  ResourceStrings.GetString(401558559),
                                                                      ResourceStrings.GetString(401558626),
                                                                          ResourceStrings.GetString(401558291),
                                                                              ResourceStrings.GetString(401558279)

    };

    /// <summary>
    /// Column names for the text table, used the same way by VerifyTables and LoadStatusTexts.
    /// </summary>
    private string[] descriptionColumns = { ResourceStrings.GetString(401558321), 
                                      ResourceStrings.GetString(401559174), 
                                          ResourceStrings.GetString(401565559), 
                                              ResourceStrings.GetString(401558399), 
                                                  ResourceStrings.GetString(401558330), 
                                                      ResourceStrings.GetString(401558315) 
                                };

    /// <summary>
    /// Both arguments are required; the configuration is stored through SetConfiguration.
    /// </summary>
    public DescriptionTableSyncer(AddTelegramDescriptionsController controller, IBosMonDBConfiguration databaseConfiguration)    
    {
        if (controller == null)
        {
            throw new BosMonArgumentNullException();
        }

        if (databaseConfiguration == null)
        {
            throw new BosMonArgumentNullException();
        }

        DataSource = controller;
        SetConfiguration(databaseConfiguration);
    }

    /// <summary>
    /// Leaves the configuration null, so LoadFromDatabase, Reload and Save return 0 without
    /// touching a database until SetConfiguration is called.
    /// </summary>
    public DescriptionTableSyncer(AddTelegramDescriptionsController controller)
    {
        if (controller == null)
        {
            throw new BosMonArgumentNullException();
        }

        DataSource = controller;
    }

    public IBosMonDBConfiguration GetConfiguration()
    {
        return configuration;
    }

    /// <summary>
    /// Accepts null, which again turns all database work off.
    /// </summary>
    public void SetConfiguration(IBosMonDBConfiguration databaseConfiguration)
    {
        configuration = databaseConfiguration;
    }


    /// <summary>
    /// Runs before any read or write so both tables are checked against their column lists in
    /// AddMissingColumn mode; the status table comes first.
    /// </summary>
    private void VerifyTables(IBosMonDbConnection connection)
    {
        DBManager.VerifyTableStructure(connection, DataSource.GetSettings().GetStatusTableName(), StatusColumns, DBManager.VerifyTableMode.AddMissingColumn);
        DBManager.VerifyTableStructure(connection, DataSource.GetSettings().GetStatusDescriptionTableName(), descriptionColumns, DBManager.VerifyTableMode.AddMissingColumn);
    }

    /// <summary>
    /// Checks the tables, writes pending status changes, then runs LoadStatuses on the same connection, which
    /// is disposed even if a step throws.
    /// </summary>
    public override int LoadFromDatabase()
    {
        try
        {
            if (GetConfiguration() != null)
            {
                IBosMonDbConnection connection = null;

                try
                {
                    connection = DbHelper.OpenConnection(GetConfiguration());
                    VerifyTables(connection);
                    // Pending status changes are written first, so the merge that follows reads
                    // them back from the table rather than replacing them with older rows; texts
                    // are not loaded on this path, only in Reload.
                    WriteStatusDescriptions(connection);
                    LoadStatuses(connection, true);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Dispose();
                    }
                }
                loaded = true;
            }
        }
        finally
        {
            loaded = false;
        }
    
        // Returns 0 whether or not anything was loaded; failures show up only as exceptions.
        return 0;
    }

    /// <summary>
    /// Unlike LoadFromDatabase, this drops unsaved statuses (merge false clears the store), also
    /// loads the texts, and ends with Modified false.
    /// </summary>
    public override int Reload()
    {
        if (GetConfiguration() != null)
        {
            using (IBosMonDbConnection connection = DbHelper.OpenConnection(GetConfiguration()))
            {
                VerifyTables(connection);
                // Must stay after LoadStatuses, because ReadDescription looks up each text's
                // parent in GetItems().
                LoadStatuses(connection, false);
                LoadStatusTexts(connection, false);
                Modified = false;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns null and attaches nothing when the parent id is not a loaded status or the type is
    /// neither 1 nor 2. Example: type 2, parent 7 and address A, where status 7 is RTU_SUB, fetches
    /// the statusDescriptionCache entry built from A and RTU_SUB and adds it to status 7.
    /// </summary>
    private IDescriptionWithParent ReadDescription(IDataReader reader, ColumnMap columns)
    {
        StatusDescription status;

        int type = DataReaderFieldExtensions.GetIntField(reader, ResourceStrings.GetString(401558321), columns);
        string address = DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401565559), columns);
        int parentId = DataReaderFieldExtensions.GetIntField(reader, ResourceStrings.GetString(401558330), columns);
        if (GetItems().TryGetValue((uint)parentId, out status))
        {
            // Type 1 matches DescriptionSource.Sds and goes to statusCache; type 2 matches
            // DescriptionSource.Fms and goes to statusDescriptionCache.
            if (type == 1)
            {
                StatusDescriptionProxy description = statusCache.Get(statusCache.ComputeKey(address, status.Direction));
                status.AddDescription(description, true);
                return description;
            }
            if (type == 2)
            {
                StatusProxy description = statusDescriptionCache.Get(statusDescriptionCache.BuildKey(address, status.Direction));
                status.AddDescription(description, true);
                return description;
            }
        }

        return null;
    }

    /// <summary>
    /// Turns one status-table row into a StatusEntry keyed by its id column.
    /// </summary>
    private StatusEntry ReadStatusEntry(IDataReader reader, ColumnMap columns)
    {
        string[] colors;
        Color foreColor = Color.Empty;
        Color backColor = Color.Empty;

        #region port values from database

        int id = DataReaderFieldExtensions.GetIntField(reader, ResourceStrings.GetString(401558388), columns);
        string address = DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401565559), columns);
        // A stored 0 means RTU_MASTER and any other value means RTU_SUB; SetStatusParameters
        // writes this back as 0 or 1.
        StatusDescription.DIRECTION direction = DataReaderFieldExtensions.GetIntField(reader, ResourceStrings.GetString(401558761), columns) == 0 ? StatusDescription.DIRECTION.RTU_MASTER : StatusDescription.DIRECTION.RTU_SUB;
        string shortDescription = DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401569349), columns);
        string longDescription = DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401558559), columns);
        // A null colour column leaves colors null, so both colours stay Color.Empty.
        colors = DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401558291), columns)?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        // Colours apply only when exactly two non-empty parts remain and a part is 7 characters
        // long, as in #RRGGBB. "#FF0000,,#0000FF" gives a red foreground and blue background. A
        // lone "#FF0000", or "red,blue", leaves both colours empty.
        if (colors != null && colors.Length == 2)
        {
            if (colors[0].Length == 7)
            {
                foreColor = ColorTranslator.FromHtml(colors[0]);
            }

            if (colors[1].Length == 7)
            {
                backColor = ColorTranslator.FromHtml(colors[1]);
            }
        }
        #endregion


        return new StatusEntry((uint)id, new StatusDescription(address, direction, shortDescription, longDescription, foreColor, backColor, null));
    }

    /// <summary>
    /// Three parameters in the slot order both SetDescriptionParameters overloads fill: source
    /// type, address and parent key.
    /// </summary>
    private IDbDataParameter[] CreateDescriptionParameters(IDbCommand command)
    {
        IDbDataParameter[] p = new IDbDataParameter[3];
        p[0] = command.CreateParameter();
        p[0].ParameterName = ResourceStrings.GetString(401558493);
        p[1] = command.CreateParameter();
        p[1].ParameterName = ResourceStrings.GetString(401558478);
        p[2] = command.CreateParameter();
        p[2].ParameterName = ResourceStrings.GetString(401558524);
        return p;
    }

    /// <summary>
    /// Fills the slots for a statusCache text; source value 1 matches type 1 in ReadDescription. A
    /// text with no parent gets a database null as its parent key.
    /// </summary>
    private void SetDescriptionParameters(IDbDataParameter[] parameters, KeyValuePair<uint, StatusDescriptionProxy> entry)
    {
        parameters[1].Value = entry.Value.Address;
        parameters[0].Value = DescriptionSource.Sds;
        // With no parent, slot 2 is set to a database null.
        if (entry.Value.Parent != null)
        {
            parameters[2].Value = GetKey(entry.Value.Parent);
        }
        else
        {
            parameters[2].Value = DBNull.Value;
        }
    }

    /// <summary>
    /// Same layout for statusDescriptionCache texts, with source value 2; the overload is chosen by
    /// the pair type that WriteDescriptions passes.
    /// </summary>
    private void SetDescriptionParameters(IDbDataParameter[] parameters, KeyValuePair<uint, StatusProxy> entry)
    {
        parameters[1].Value = entry.Value.Address;
        parameters[0].Value = DescriptionSource.Fms;
        if (entry.Value.Parent != null)
        {
            parameters[2].Value = GetKey(entry.Value.Parent);
        }
        else
        {
            parameters[2].Value = DBNull.Value;
        }
    }

    /// <summary>
    /// Six parameters in the order SetStatusParameters fills them: id, address, direction, short
    /// text, long text and colours.
    /// </summary>
    private IDbDataParameter[] CreateStatusParameters(IDbCommand command)
    {
        IDbDataParameter[] p = new IDbDataParameter[6];
        p[0] = command.CreateParameter();
        p[0].ParameterName = ResourceStrings.GetString(401558508);
        p[1] = command.CreateParameter();
        p[1].ParameterName = ResourceStrings.GetString(401558478);
        p[2] = command.CreateParameter();
        p[2].ParameterName = ResourceStrings.GetString(401558422);
        p[3] = command.CreateParameter();
        p[3].ParameterName = ResourceStrings.GetString(401558789);
        p[4] = command.CreateParameter();
        p[4].ParameterName = ResourceStrings.GetString(401558892);
        p[5] = command.CreateParameter();
        p[5].ParameterName = ResourceStrings.GetString(401558401);
        return p;
    }

    private void SetStatusParameters(IDbDataParameter[] parameters, KeyValuePair<uint, StatusDescription> entry)
    {
        parameters[0].Value = entry.Key;
        parameters[1].Value = entry.Value.Address;
        parameters[2].Value = entry.Value.Direction != StatusDescription.DIRECTION.RTU_MASTER ? 1 : 0;
        parameters[3].Value = entry.Value.ShortDescription;
        parameters[4].Value = entry.Value.LongDescription;
        // Both colours go into one column as two ColorToHex strings joined by a resource
        // separator; ReadStatusEntry splits that column on commas.
        parameters[5].Value = ColorToHex(entry.Value.ForeColor) + ResourceStrings.GetString(401563007) + ColorToHex(entry.Value.BackColor);
    }

    /// <summary>
    /// Builds three command texts around the status table name and passes them to ExecuteBatch in
    /// the order 3, 2, 1. ExecuteBatch also gets the modified status pairs, an IsEmpty predicate
    /// and the status parameter methods.
    /// </summary>
    public int WriteStatusDescriptions(IBosMonDbConnection connection)
    {
        string commandText1 = ResourceStrings.GetString(401558845) + DataSource.GetSettings().GetStatusTableName() + ResourceStrings.GetString(401558452);
        string commandText2 = ResourceStrings.GetString(401559029) + DataSource.GetSettings().GetStatusTableName() + ResourceStrings.GetString(401552501);
        string commandText3 = ResourceStrings.GetString(401559157) + DataSource.GetSettings().GetStatusTableName() + ResourceStrings.GetString(401552637);

        DbHelper.ExecuteBatch<KeyValuePair<uint, StatusDescription>>(
            connection,
            DataSource.GetSettings().GetStatusTableName(),
            commandText3,
            commandText2,
            commandText1,
            ModifiedPairs(),
            kv => kv.Value.IsEmpty(),
            CreateStatusParameters,
            SetStatusParameters);
        return 0;
    }

    /// <summary>
    /// Runs the same three command texts twice: first for statusCache entries (source 1), then for
    /// statusDescriptionCache entries (source 2).
    /// </summary>
    public int WriteDescriptions(IBosMonDbConnection connection)
    {
        string dt = DataSource.GetSettings().GetStatusDescriptionTableName();
        string commandText1 = ResourceStrings.GetString(401558845) + dt + ResourceStrings.GetString(401552665);
        string commandText2 = ResourceStrings.GetString(401559029) + dt + ResourceStrings.GetString(401552861);
        string commandText3 = ResourceStrings.GetString(401559157) + dt + ResourceStrings.GetString(401552776);

        DbHelper.ExecuteBatch<KeyValuePair<uint, StatusDescriptionProxy>>(
            connection,
            DataSource.GetSettings().GetStatusTableName(),
            commandText3,
            commandText2,
            commandText1,
            statusCache.ModifiedPairs(),
            kv => kv.Value.IsEmpty(),
            CreateDescriptionParameters,
            SetDescriptionParameters);

        DbHelper.ExecuteBatch<KeyValuePair<uint, StatusProxy>>(
            connection,
            DataSource.GetSettings().GetStatusTableName(),
            commandText3,
            commandText2,
            commandText1,
            statusDescriptionCache.ModifiedPairs(),
            kv => kv.Value.IsEmpty(),
            CreateDescriptionParameters,
            SetDescriptionParameters);

        return 0;
    }

    /// <summary>
    /// Does nothing unless the store is modified and a configuration is set. Statuses are written
    /// before texts on one connection. Modified is cleared only after both writes finish, so a
    /// write that throws leaves it true.
    /// </summary>
    public override int Save()
    {
        if (Modified && GetConfiguration() != null)
        {
            using (IBosMonDbConnection connection = DbHelper.OpenConnection(GetConfiguration()))
            {
                WriteStatusDescriptions(connection);
                WriteDescriptions(connection);
            }
            Modified = false;
        }

        return 0;
    }

    /// <summary>
    /// Color.Empty yields only the resource prefix. Any other colour yields the prefix followed by
    /// R, G and B, each formatted with the same resource format string.
    /// </summary>
    internal static string ColorToHex(Color color)
    {
        if (color.IsEmpty)
        {
            return ResourceStrings.GetString(401553017);
        }

        return ResourceStrings.GetString(401553017) + color.R.ToString(ResourceStrings.GetString(401552993)) + color.G.ToString(ResourceStrings.GetString(401552993)) + color.B.ToString(ResourceStrings.GetString(401552993));
    }

    private void RemoveEntry(uint key)
    {
        Remove(key);
    }

    /// <summary>
    /// Type codes written as the source value by SetDescriptionParameters and matched as 1 and 2 in
    /// ReadDescription.
    /// </summary>
    private enum DescriptionSource : int
    {
        Sds = 1,
        Fms = 2,
    }

    /// <summary>Reads the statuses (merge: in place).</summary>
    private void LoadStatuses(IBosMonDbConnection connection, bool merge)
    {
        // With merge false the store is emptied first; either way each row is passed to SetItem
        // under its id.
        if (!merge)
            Clear();
        foreach (StatusEntry entry in DbHelper.QueryRows(connection, DataSource.GetSettings().GetStatusTableName(), DbHelper.EvenIndexed(StatusColumns), ReadStatusEntry))
            SetItem(entry.Key, entry.Description);
        // Cleared so the freshly read state does not count as pending changes for Save.
        Modified = false;
    }

    /// <summary>Reads the status texts; ReadDescription hangs each under its status as it is read.</summary>
    private void LoadStatusTexts(IBosMonDbConnection connection, bool merge)
    {
        // Count walks every row so ReadDescription attaches each text to its status; the number
        // itself is discarded.
        System.Linq.Enumerable.Count(DbHelper.QueryRows(connection, DataSource.GetSettings().GetStatusDescriptionTableName(), DbHelper.EvenIndexed(descriptionColumns), ReadDescription));
    }
}
