using BosMon.Prefs;

using ResponseManager;

/// <summary>
/// A stored response profile. Each setter writes its value through to settings and then raises
/// ObservableItemModifiedEvent, so listeners always see the value already stored.
/// </summary>
internal sealed class Account : BosMonConfiguration, IResponseProfile, BosMon.Collections.IObservableItem<IResponseProfile>
{
    private int[] responsesIds = null;
    private ResponseStatusCollection iResponseStatuses = null;
    private string sName = null;
    private int accTagId;
    private int profileId;

    public event BosMon.Collections.ItemModifiedEventHandler<IResponseProfile> ObservableItemModifiedEvent;

    public Account()
    {
        // A new profile gets an id at once. ReadConfiguration replaces it with the stored "ID" and
        // only creates another when that stored value is 0, the declared default.
        profileId = BosMon.Utils.Misc.CreateUID();
    }

    public Account(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    public int Id
    {
        get { return (profileId); }
    }

    public int GetTagId()
    {
        return (accTagId);
    }

    public BosMon.UserManagement.AccountTag Tag
    {
        get
        {
            // TagID defaults to -1 and SetTag(null) stores -1, so any negative id means no tag,
            // and AccessManager is not queried.
            if (accTagId < 0)
                return (null);
            else
                return (BosMon.UserManagement.AccessManager.GetInstance().AccountTags.Get(accTagId));
        }
    }

    public void SetTag(BosMon.UserManagement.AccountTag t)
    {
        accTagId = (t == null) ? -1 : t.Id;
        WriteIfNotNull("TagID", accTagId);
        RaiseItemModified();
    }

    /// <summary>
    /// Get/Set the name
    /// </summary>
    public string Name
    {
        get { return (sName); }
        set
        {
            sName = value;
            WriteIfNotNull("Name", value);
            RaiseItemModified();
        }
    }
    public int[] ResponseStatusIds
    {
        get
        {
            return (responsesIds);
        }
        set
        {
            // We set the var
            responsesIds = value;
            // the statuses are built again from the new ids on their next access
            iResponseStatuses = null;
            // The ids are kept as one string, which ReadConfiguration splits on ',' back into an
            // int array.
            WriteIfNotNull("ResponseStatusIDs", BosMon.Utils.ArrayEx.Concat(",", responsesIds, true));

            // And we raise the changed event
            RaiseItemModified();
        }
    }

    public IResponseStatuses ResponseStatuses
    {
        get
        {
            // Built on first access. ReadConfiguration resets the cache to null so the next access
            // rebuilds it from the loaded ids. If the plugin instance is null, the cache stays
            // null and so does the result.
            if (iResponseStatuses == null)
                PopulateResponseStatuses();

            return (iResponseStatuses);
        }
    }

    /// <summary>
    /// This will signal that a Profile has been changed.
    /// </summary>
    protected void RaiseItemModified()
    {
        // Raise the event
        var handler = ObservableItemModifiedEvent;
        // Copying the delegate to a local first means a handler removed between the check and the
        // call cannot cause a null invocation.
        if (handler == null) return;

        handler(this, new BosMon.Collections.ItemModifiedEventArgs<IResponseProfile>(this));
    }

    /// <summary>
    /// Read the configuration from the configuration manager
    /// </summary>
    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        // All fields are loaded and the cache is cleared before the event is raised, so listeners
        // see the complete loaded state.
        profileId = base.ReadInteger("ID");
        sName = base.ReadString("Name");
        responsesIds = BosMon.Utils.ArrayEx.ExplodeInt(',', base.ReadString("ResponseStatusIDs"));
        accTagId = base.ReadInteger("TagID");

        // A profile stored without an id reads the default 0 and receives a fresh id here.
        if (profileId == 0)
            profileId = BosMon.Utils.Misc.CreateUID();
        iResponseStatuses = null;
        RaiseItemModified();
    }

    /// <summary>
    /// Write the configuration to the configuration manager
    /// </summary>
    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        base.Write("ID", profileId);
        base.Write("Name", sName);
        base.Write("TagID", accTagId);
        base.Write("ResponseStatusIDs", BosMon.Utils.ArrayEx.Concat(",", responsesIds, true));
    }

    /// <summary>
    /// Converts a profile to a string
    /// </summary>
    /// <returns>This responses profile represented as a string.</returns>
    public override string ToString()
    {
        // For example, name "Answer" with two statuses gives "Answer (2) - " followed by their
        // descriptions joined with ",".
        return (Name + " (" + ResponseStatuses.Count + ") - " + BosMon.Utils.ArrayEx.Concat(",", GetResponseNames(), true));
    }

    private System.Collections.Generic.IEnumerable<string> GetResponseNames()
    {
        foreach (var rsp in ResponseStatuses)
        {
            yield return rsp.Description;
        }
    }
    /// <summary>
    /// This is an internal function that populates a list (iResponseStatuses) with the ResponseStatuses that are assigned as a reponse in this profile. It is
    /// called automatically when the response statuses associated with a profile are accessed for the first time.
    /// </summary>
    private void PopulateResponseStatuses()
    {
        // If we can't get an instance of our manager, something is horribly wrong, so bail!
        if (ResponseManagementPlugin.GetInstance() == null)
            return;

        // An existing collection is reused and its contents replaced. With null ids it stays
        // empty.
        if ((iResponseStatuses) == null)
            iResponseStatuses = new ResponseStatusCollection(0);                                              // if the var is null, create a new one

        if (ResponseStatusIds != null)                                                                     // Only add a response if the array isn't null
            iResponseStatuses.ReplaceAll(ResponseManagementPlugin.GetInstance().Statuses.Get(ResponseStatusIds));  // Set the list...
    }

    public override BosMon.Prefs.TKeyVal<int>[] IntVariables
    {
        get
        {
            // Defaults for absent keys: ID 0 triggers a fresh id, and TagID -1 means no tag.
            return (Merge(base.IntVariables,
                new BosMon.Prefs.TKeyVal<int>[] {
                new BosMon.Prefs.TKeyVal<int>("ID", 0),
                new BosMon.Prefs.TKeyVal<int>("TagID", -1)
                }));
        }
    }

    public override BosMon.Prefs.TKeyVal<string>[] StringVariables
    {
        get
        {
            // A profile with nothing stored is named "Answer" and has no linked statuses.
            return (Merge(base.StringVariables,
                new BosMon.Prefs.TKeyVal<string>[] {
                    new BosMon.Prefs.TKeyVal<string> ("Name", "Answer"),
                    new BosMon.Prefs.TKeyVal<string> ("ResponseStatusIDs", ""),
                }));
        }
    }
}
