internal sealed partial class ZveiDescriptionStore : StoreBase
{
    public ZveiDescriptionStore(StoreContext context, BosMon.DBManagement.IBosMonDBConfiguration configuration) : base(context)
    {
        // These eight resource strings are passed to VerifyTableStructure as the table layout;
        // those at positions 0, 2, 4 and 6 are the same ids that ReadEntries reads as column
        // names. Both constructors build the same array.
        ahp = new string[]
        {
            ResourceStrings.eu(-1679272577),
            ResourceStrings.eu(-1679269899),
            ResourceStrings.eu(-1679272453),
            ResourceStrings.eu(-1679272633),
            ResourceStrings.eu(-1679265659),
            ResourceStrings.eu(-1679272633),
            ResourceStrings.eu(-1679272518),
            ResourceStrings.eu(-1679272633)
        };
        if (configuration == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        }
        ahq = configuration;
    }

    /// <summary>
    /// Without a configuration ahq stays null, so Load, Refresh and Save return 0 without opening a
    /// connection until SetConfiguration supplies one.
    /// </summary>
    public ZveiDescriptionStore(StoreContext context) : base(context)
    {
        ahp = new string[]
        {
            ResourceStrings.eu(-1679272577),
            ResourceStrings.eu(-1679269899),
            ResourceStrings.eu(-1679272453),
            ResourceStrings.eu(-1679272633),
            ResourceStrings.eu(-1679265659),
            ResourceStrings.eu(-1679272633),
            ResourceStrings.eu(-1679272518),
            ResourceStrings.eu(-1679272633)
        };
    }

    public BosMon.DBManagement.IBosMonDBConfiguration GetConfiguration()
    {
        return ahq;
    }

    public void SetConfiguration(BosMon.DBManagement.IBosMonDBConfiguration configuration)
    {
        // There is no null check here, so passing null returns Load, Refresh and Save to their
        // no-database behaviour.
        ahq = configuration;
    }

    /// <summary>
    /// Sets to null every snapshot slot whose Address equals the row just read, skipping slots that
    /// are already null; all duplicates of that address are cleared, and match must not be null.
    /// </summary>
    private void RemoveMatching(BosMon.Data.Descriptions.ZveiDescription[] descriptions, BosMon.Data.Descriptions.ZveiDescription match)
    {
        if (descriptions == null)
        {
            return;
        }
        for (int i = 0; i < descriptions.Length; i++)
        {
            if (descriptions[i] != null && descriptions[i].Address == match.Address)
            {
                descriptions[i] = null;
            }
        }
    }

    private void ReadEntries(BosMon.DBManagement.IBosMonDbConnection connection, bool merge)
    {
        BosMon.Data.Descriptions.ZveiDescription[] previous;
        System.Data.IDataReader reader;
        System.Data.IDbCommand command;
        string address;
        BosMon.Data.Descriptions.ZveiDescription description;
        string tableName = __nbfb267a88f2a6ebb2dfe1f03().abk().ki();
        string query = string.Concat(new string[]
        {
            ResourceStrings.eu(-1679271268),
            tableName,
            ResourceStrings.eu(-1679271327)
        });
        // In merge mode aed is paired with aec in the finally block, so the pair stays balanced
        // even when the query or a row throws.
        if (merge)
        {
            aed();
        }
        try
        {
            // Merge keeps the current entries and takes a snapshot of them for later pruning; a
            // full refresh clears the store first and needs no snapshot.
            if (merge)
            {
                previous = ToArray();
            }
            else
            {
                previous = null;
                ClearEntries();
            }
            using (command = connection.CreateCommand())
            {
                command.CommandText = query;
                command.CommandType = System.Data.CommandType.Text;
                using (reader = command.ExecuteReader())
                {
                    int addressOrdinal = reader.GetOrdinal(ResourceStrings.eu(-1679272577));
                    int textOrdinal = reader.GetOrdinal(ResourceStrings.eu(-1679272453));
                    int ordinal = reader.GetOrdinal(ResourceStrings.eu(-1679265659));
                    int ordinal2 = reader.GetOrdinal(ResourceStrings.eu(-1679272518));
                    while (reader.Read())
                    {
                        // Values are read with "as string", so DBNull or non-string column values
                        // become null instead of throwing.
                        address = (reader.GetValue(addressOrdinal) as string);
                        string text = reader.GetValue(textOrdinal) as string;
                        string location = reader.GetValue(ordinal) as string;
                        string longDescription = reader.GetValue(ordinal2) as string;
                        // Rows whose address fails IsAddressValid are skipped without any error.
                        if (BosMon.Data.Descriptions.ZveiDescription.IsAddressValid(address))
                        {
                            description = new BosMon.Data.Descriptions.ZveiDescription(address, text, location, longDescription);
                            __ne6570f734d5005239b0c670e(description);
                            if (previous != null)
                            {
                                RemoveMatching(previous, description);
                            }
                        }
                    }
                }
            }
            // Snapshot entries that are still non-null were not found in the table, so they are
            // removed. Example: the store holds A and B and the table holds only A; reading A
            // nulls its slot, so only B is removed here.
            if (previous != null)
            {
                BosMon.Data.Descriptions.ZveiDescription[] array = previous;
                for (int i = 0; i < array.Length; i++)
                {
                    BosMon.Data.Descriptions.ZveiDescription zveiDescription = array[i];
                    if (zveiDescription != null)
                    {
                        Remove(zveiDescription);
                    }
                }
            }
            // This is reached only when reading completes; WriteEntries ends with the same call
            // after committing.
            aej(false);
        }
        finally
        {
            if (merge)
            {
                aec();
            }
        }
    }

    private System.Data.IDbDataParameter[] CreateParameters(System.Data.IDbCommand command)
    {
        // One parameter set is created on dbCommand2 and shared by all three commands, so each
        // FillParameters call updates the values that every statement sees.
        System.Data.IDbDataParameter[] array = new System.Data.IDbDataParameter[4];
        array[0] = command.CreateParameter();
        array[0].ParameterName = ResourceStrings.eu(-1679271219);
        array[2] = command.CreateParameter();
        array[2].ParameterName = ResourceStrings.eu(-1679271124);
        array[1] = command.CreateParameter();
        array[1].ParameterName = ResourceStrings.eu(-1679271165);
        array[3] = command.CreateParameter();
        array[3].ParameterName = ResourceStrings.eu(-1679271108);
        return array;
    }

    private void FillParameters(System.Data.IDbDataParameter[] parameters, BosMon.Data.Descriptions.IDescription description)
    {
        // The slot index fixes the pairing of each parameter name with its value: 0 Address, 1
        // ShortDescription, 2 LongDescription, 3 Location.
        parameters[0].Value = description.Address;
        parameters[3].Value = description.Location;
        parameters[1].Value = description.ShortDescription;
        parameters[2].Value = description.LongDescription;
    }

    private void PrepareCommand(System.Data.IDbCommand command, string commandText, System.Data.IDbDataParameter[] parameters)
    {
        command.CommandText = commandText;
        // Parameters are cleared first so the command holds exactly the four shared objects, even
        // if it was prepared before.
        command.Parameters.Clear();
        System.Data.IDbDataParameter[] array = parameters;
        for (int i = 0; i < array.Length; i++)
        {
            System.Data.IDbDataParameter value = array[i];
            command.Parameters.Add(value);
        }
    }

    private void WriteEntries(BosMon.DBManagement.IBosMonDbConnection connection)
    {
        string tableName = __nbfb267a88f2a6ebb2dfe1f03().abk().ki();
        string firstQuery = string.Concat(new string[]
        {
            ResourceStrings.eu(-1679271045),
            tableName,
            ResourceStrings.eu(-1679271057)
        });
        string secondQuery = string.Concat(new string[]
        {
            ResourceStrings.eu(-1679270989),
            tableName,
            ResourceStrings.eu(-1679271755)
        });
        string thirdQuery = string.Concat(new string[]
        {
            ResourceStrings.eu(-1679271885),
            tableName,
            ResourceStrings.eu(-1679271620)
        });
        // All rows are written inside one transaction, and Commit runs only after every entry is
        // processed; an earlier exception disposes the transaction uncommitted and skips
        // aej(false).
        using (System.Data.IDbTransaction dbTransaction = connection.BeginTransaction())
        {
            using (System.Data.IDbCommand dbCommand = connection.CreateCommand())
            {
                using (System.Data.IDbCommand dbCommand2 = connection.CreateCommand())
                {
                    using (System.Data.IDbCommand dbCommand3 = connection.CreateCommand())
                    {
                        System.Data.IDbDataParameter[] array = CreateParameters(dbCommand2);
                        PrepareCommand(dbCommand, firstQuery, array);
                        PrepareCommand(dbCommand2, secondQuery, array);
                        PrepareCommand(dbCommand3, thirdQuery, array);
                        foreach (BosMon.Data.Descriptions.ZveiDescription description in ael())
                        {
                            FillParameters(array, description);
                            // The shared parameters were just refilled for this entry; the helper
                            // gets the three commands in reverse order together with whether the
                            // entry is empty.
                            DatabaseHelper.afm(dbCommand3, dbCommand2, dbCommand, description.IsEmpty());
                        }
                    }
                }
            }
            dbTransaction.Commit();
        }
        aej(false);
    }

    private void VerifyTable(BosMon.DBManagement.IBosMonDbConnection connection)
    {
        // AutoInit mode is passed with the layout from ahp, and this runs before every read.
        BosMon.DBManagement.DBManager.VerifyTableStructure(connection, __nbfb267a88f2a6ebb2dfe1f03().abk().ki(), ahp, BosMon.DBManagement.DBManager.VerifyTableMode.AutoInit);
    }

    public override int Load()
    {
        // Every path returns 0; failures surface as exceptions, not as return codes.
        if (ahq == null)
        {
            return 0;
        }
        try
        {
            using (BosMon.DBManagement.IBosMonDbConnection connection = DatabaseHelper.afj(ahq))
            {
                VerifyTable(connection);
                // Load merges into the current entries (merge true), while Refresh rebuilds from
                // scratch.
                ReadEntries(connection, true);
            }
        }
        catch (System.Exception)
        {
            // ahr records whether the last read succeeded; it is cleared before the exception
            // propagates, and Save checks it.
            ahr = false;
            throw;
        }
        ahr = true;
        return 0;
    }

    public override int Refresh()
    {
        if (ahq == null)
        {
            return 0;
        }
        try
        {
            using (BosMon.DBManagement.IBosMonDbConnection connection = DatabaseHelper.afj(ahq))
            {
                VerifyTable(connection);
                ReadEntries(connection, false);
            }
        }
        catch (System.Exception)
        {
            ahr = false;
            throw;
        }
        ahr = true;
        return 0;
    }

    public override int Save()
    {
        if (ahq == null)
        {
            return 0;
        }
        // Writing happens only when the last Load or Refresh succeeded and aei() is true, so after
        // a failed read nothing is written until a later read succeeds.
        if (ahr && aei())
        {
            using (BosMon.DBManagement.IBosMonDbConnection connection = DatabaseHelper.afj(ahq))
            {
                WriteEntries(connection);
            }
        }
        return 0;
    }
}
