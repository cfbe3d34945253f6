/*
 * Keeps one response account per top-level user account, sorts them into groups and raises
 * ResponseReceived when a watched account changes. Events are chained in three layers: the
 * constructor hooks the group collection, GroupsChanged hooks each group's OnModified, and
 * GroupAccountsChanged hooks each account's ObservableItemModifiedEvent, which ends in
 * AccountStateChanged. GetResponseAccount goes through AddAccount, which reuses an entry from
 * accounts by user account Id or creates one and places it in the default group. Removals from the
 * AccessManager account list are mirrored by AccountsChanged, and Dispose drops the two top-level
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.UserManagement;

internal sealed class ResponseProcessor : ResponseManager.IResponseEventProcessor, BosMon.Data.Processors.IEventProcessor, IDisposable
{
    /// <summary>
    /// Public, static and writable, so assigning it changes Name for every processor at once.
    /// </summary>
    public static string processorName = "dn_b_ioke\'zkor+|#";

    private bool disposed;

    /// <summary>
    /// Group id 0; it receives every account that AddAccount creates.
    /// </summary>
    private ResponseManager.IResponseGroup defaultGroup = new ResponseAccountGroup(0, StringTable.bhu(1770925654));

    private readonly ResponseManager.IResponseAccountConnectorCollection connectorAccounts = new ResponseAccountConnectorCollection();

    private readonly ResponseManager.IResponseGroupCollection groups = new ResponseGroupStore();

    /// <summary>
    /// Holds at most one ResponseAccount per top-level user account Id, because AddAccount checks
    /// it before creating one.
    /// </summary>
    private readonly ResponseAccountList accounts = new ResponseAccountList();

    public event EventHandler<ResponseManager.ResponseEventArgs> ResponseReceived;

    public ResponseProcessor()
    {
        // This subscription must come before the Add below, so that GroupsChanged also hooks the
        // default group; otherwise accounts later put into it would never be watched.
        this.Groups.CollectionChanged += new NotifyCollectionChangedEventHandler<KeyValuePair<int, ResponseManager.IResponseGroup>>(this.GroupsChanged);
        // Subscribes to the process-wide AccessManager instance; this stays in place until Dispose
        // removes it.
        AccessManager.GetInstance().Accounts.OnModified += new NotifyListChangedEventHandler<IAccountSettings>(this.AccountsChanged);
        this.Groups.Add(this.defaultGroup);
    }

    public ResponseManager.IResponseAccountConnectorCollection Connectors
    {
        get
        {
            return this.connectorAccounts;
        }
    }

    public ResponseManager.IResponseGroupCollection Groups
    {
        get
        {
            return this.groups;
        }
    }

    /// <summary>
    /// Acts only on OldItems: each user account that left the list has its response accounts
    /// removed from every group, matched by reference.
    /// </summary>
    private void AccountsChanged(object sender, NotifyListChangedEventArgs<IAccountSettings> e)
    {
        if (e.OldItems != null)
        {
            foreach (IAccountSettings parentAccount2 in e.OldItems)
            {
                // Copied into a local that the lambda below captures.
                IAccountSettings parentAccount = parentAccount2;
                foreach (ResponseAccountGroup responseGroup in this.Groups)
                {
                    responseGroup.RemoveAll((ResponseManager.IResponseAccount a) => a.UserAccount == parentAccount);
                }
            }
        }
    }

    public string Name
    {
        get
        {
            return ResponseProcessor.processorName;
        }
    }

    public ResponseManager.IResponseGroup DefaultGroup
    {
        get
        {
            return this.defaultGroup;
        }
    }

    /// <summary>
    /// Replace runs both branches, so the old group loses its handlers and the new one gains them.
    /// Accounts already in a group are hooked at the moment the group is added, not only the ones
    /// added later.
    /// </summary>
    private void GroupsChanged(object sender, NotifyCollectionChangedEventArgs<KeyValuePair<int, ResponseManager.IResponseGroup>> e)
    {
        if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace || e.Action == NotifyCollectionChangedAction.Reset)
        {
            foreach (KeyValuePair<int, ResponseManager.IResponseGroup> keyValuePair in e.OldItems)
            {
                keyValuePair.Value.OnModified -= new NotifyListChangedEventHandler<ResponseManager.IResponseAccount>(this.GroupAccountsChanged);
                foreach (ResponseManager.IResponseAccount responseAccount in keyValuePair.Value)
                {
                    responseAccount.ObservableItemModifiedEvent -= new ItemModifiedEventHandler<ResponseManager.IResponseAccount>(this.AccountStateChanged);
                }
            }
        }
        if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
        {
            foreach (KeyValuePair<int, ResponseManager.IResponseGroup> keyValuePair2 in e.NewItems)
            {
                keyValuePair2.Value.OnModified += new NotifyListChangedEventHandler<ResponseManager.IResponseAccount>(this.GroupAccountsChanged);
                foreach (ResponseManager.IResponseAccount responseAccount2 in keyValuePair2.Value)
                {
                    responseAccount2.ObservableItemModifiedEvent += new ItemModifiedEventHandler<ResponseManager.IResponseAccount>(this.AccountStateChanged);
                }
            }
        }
    }

    /// <summary>
    /// An account whose user account now has a Parent is removed from all groups and raises no
    /// event; any other change is forwarded with the response's UtcTimestamp, the account and its
    /// response.
    /// </summary>
    private void AccountStateChanged(object a, ItemModifiedEventArgs<ResponseManager.IResponseAccount> e)
    {
        if (e.Item.UserAccount.Parent != null)
        {
            foreach (ResponseAccountGroup responseGroup in this.Groups)
            {
                responseGroup.RemoveAll((ResponseManager.IResponseAccount account) => account == e.Item);
            }
            return;
        }
        // Raised only when a subscriber exists.
        if (this.ResponseReceived != null)
        {
            this.ResponseReceived(this, new ResponseManager.ResponseEventArgs(e.Item.Response.UtcTimestamp, e.Item, e.Item.Response));
        }
    }

    /// <summary>
    /// Keeps the per-account subscriptions in step with the membership of each group.
    /// </summary>
    private void GroupAccountsChanged(object a, NotifyListChangedEventArgs<ResponseManager.IResponseAccount> e)
    {
        // Reset detaches only, while Update attaches only, so an item reported by Reset ends up
        // unwatched unless a later Add, Update or Replace lists it again.
        if (e.Action == NotifyListChangedAction.Remove || e.Action == NotifyListChangedAction.Replace || e.Action == NotifyListChangedAction.Reset)
        {
            foreach (ResponseManager.IResponseAccount responseAccount in e.OldItems)
            {
                responseAccount.ObservableItemModifiedEvent -= new ItemModifiedEventHandler<ResponseManager.IResponseAccount>(this.AccountStateChanged);
            }
        }
        if (e.Action == NotifyListChangedAction.Add || e.Action == NotifyListChangedAction.Update || e.Action == NotifyListChangedAction.Replace)
        {
            foreach (ResponseManager.IResponseAccount responseAccount2 in e.NewItems)
            {
                responseAccount2.ObservableItemModifiedEvent += new ItemModifiedEventHandler<ResponseManager.IResponseAccount>(this.AccountStateChanged);
            }
        }
    }

    /// <summary>
    /// Example: a child account whose Parent has Id 7 is resolved to that parent. If accounts
    /// already holds an entry with Id 7, that entry is returned; otherwise a new ResponseAccount
    /// for the parent is stored. Only one level of Parent is followed.
    /// </summary>
    private ResponseManager.ResponseAccount AddAccount(IAccountSettings parentAccount)
    {
        IAccountSettings parent = parentAccount.Parent;
        if (parent != null)
        {
            parentAccount = parent;
        }
        ResponseManager.ResponseAccount result;
        if (this.accounts.TryGetAccount(parentAccount.Id, out result))
        {
            return result;
        }
        ResponseManager.ResponseAccount responseAccount = new ResponseManager.ResponseAccount(parentAccount);
        this.accounts.Add(responseAccount);
        // New accounts go into the default group, whose OnModified is handled by
        // GroupAccountsChanged.
        this.defaultGroup.Add(responseAccount);
        return responseAccount;
    }

    /// <summary>
    /// Despite the name, it creates and registers the account when none exists for the resolved Id.
    /// </summary>
    public ResponseManager.IResponseAccount GetResponseAccount(IAccountSettings parentAccount)
    {
        return this.AddAccount(parentAccount);
    }

    /// <summary>
    /// The disposed flag makes repeated calls do nothing. Any exception during unsubscription is
    /// swallowed, so the flag is still set.
    /// </summary>
    public void Dispose()
    {
        if (!this.disposed)
        {
            try
            {
                this.Groups.CollectionChanged -= new NotifyCollectionChangedEventHandler<KeyValuePair<int, ResponseManager.IResponseGroup>>(this.GroupsChanged);
                AccessManager.GetInstance().Accounts.OnModified -= new NotifyListChangedEventHandler<IAccountSettings>(this.AccountsChanged);
            }
            catch
            {
            }
            this.disposed = true;
            GC.SuppressFinalize(this);
        }
    }
}

/// <summary>
/// The lookups scan the list linearly and return the first match in list order.
/// </summary>
internal sealed class ResponseAccountList : LockedObservableList<ResponseManager.IResponseAccount>
{
    public bool HasUserName(string userName)
    {
        foreach (ResponseManager.IResponseAccount responseAccount in this)
        {
            if (responseAccount.UserAccount.UserName == userName)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasAccountId(int id)
    {
        foreach (ResponseManager.IResponseAccount responseAccount in this)
        {
            if (responseAccount.UserAccount.Id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An entry matches only if both the user name is equal and the entry is a T. An entry with the
    /// same name but another type is skipped and the search goes on. On failure, item is
    /// default(T).
    /// </summary>
    public bool TryGetAccount<T>(string userName, out T item) where T : ResponseManager.IResponseAccount
    {
        item = default(T);
        foreach (ResponseManager.IResponseAccount responseAccount in this)
        {
            if (responseAccount.UserAccount.UserName == userName && responseAccount is T)
            {
                item = (T)responseAccount;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same rule as the name lookup, but it compares UserAccount.Id; AddAccount calls it with T =
    /// ResponseAccount.
    /// </summary>
    public bool TryGetAccount<T>(int id, out T item) where T : ResponseManager.IResponseAccount
    {
        item = default(T);
        foreach (ResponseManager.IResponseAccount responseAccount in this)
        {
            if (responseAccount.UserAccount.Id == id && responseAccount is T)
            {
                item = (T)responseAccount;
                return true;
            }
        }
        return false;
    }
}
