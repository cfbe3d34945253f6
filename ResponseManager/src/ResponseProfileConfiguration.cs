/*
 * Holds response profiles in a locked observable dictionary keyed by profile id and mirrors them
 * into configuration sections named "response_profile_" plus an index, alongside a "count" entry.
 * ReadConfiguration loads each indexed section into an Account, and rewrites the sections without
 * gaps if any is missing or fails. Add, Remove and Clear change both the dictionary and storage.
 * PrepareConfiguration subscribes to dictionary changes, re-raising each held profile's modified
 * event from this object and turning dictionary changes into OnModified list events. Every profile
 * is cast to Account, so any other IResponseProfile type fails the cast.
 */
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using ResponseManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ResponseProfileConfiguration : BosMonConfiguration, IResponseProfiles, IEnumerable<IResponseProfile>, IEnumerable, INotifyListChanged<IResponseProfile>, IObservableItem<IResponseProfile>
  {
  private LockedObservableDictionary<int, IResponseProfile> profiles = new LockedObservableDictionary<int, IResponseProfile>();

  public ResponseProfileConfiguration(IBosMonConfigurationStorage storage)
    : base(storage)
  {
  }

  public event NotifyListChangedEventHandler<IResponseProfile> OnModified;

  public event ItemModifiedEventHandler<IResponseProfile> ObservableItemModifiedEvent;

  /// <summary>
  /// Looks up by profile id, not by position: this[5] returns the profile whose Id is 5, not the
  /// sixth one.
  /// </summary>
  public IResponseProfile this[int index] => this.profiles[index];

  public int Count => this.profiles.Count;

  protected override void PrepareConfiguration()
  {
        base.PrepareConfiguration();
        // Runs for every dictionary change. It first detaches the forwarding handler from outgoing
        // profiles and attaches it to incoming ones, so only profiles still held are forwarded. It
        // then raises OnModified.
        this.profiles.CollectionChanged += (NotifyCollectionChangedEventHandler<KeyValuePair<int, IResponseProfile>>) ((sender, e) =>
      {
        if (e.Action == NotifyCollectionChangedAction.Replace || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
        {
          if (e.OldItems != null)
          {
            foreach (KeyValuePair<int, IResponseProfile> oldItem in e.OldItems)
              oldItem.Value.ObservableItemModifiedEvent -= new ItemModifiedEventHandler<IResponseProfile>(this.OnProfileModified);
          }
        }
        if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
        {
          if (e.NewItems != null)
          {
            foreach (KeyValuePair<int, IResponseProfile> newItem in e.NewItems)
              newItem.Value.ObservableItemModifiedEvent += new ItemModifiedEventHandler<IResponseProfile>(this.OnProfileModified);
          }
        }
        // Remove, Add and Replace report only the first old or new pair's value; Reset reports
        // every removed value as an array.
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
          NotifyListChangedEventHandler<IResponseProfile> handler = this.OnModified;
          if (handler == null)
            return;
          NotifyListChangedAction action = NotifyListChangedAction.Remove;
          KeyValuePair<int, IResponseProfile> keyValuePair = e.OldItems[0];
          handler((object) this, new NotifyListChangedEventArgs<IResponseProfile>(action, keyValuePair.Value));
        }
        else if (e.Action == NotifyCollectionChangedAction.Add)
        {
          NotifyListChangedEventHandler<IResponseProfile> handler = this.OnModified;
          if (handler == null)
            return;
          NotifyListChangedAction action = NotifyListChangedAction.Add;
          KeyValuePair<int, IResponseProfile> keyValuePair = e.NewItems[0];
          handler((object) this, new NotifyListChangedEventArgs<IResponseProfile>(action, keyValuePair.Value));
        }
        else if (e.Action == NotifyCollectionChangedAction.Reset)
        {
          NotifyListChangedEventHandler<IResponseProfile> handler = this.OnModified;
          if (handler == null)
            return;
          NotifyListChangedAction action = NotifyListChangedAction.Reset;
          IResponseProfile[] removed = ((IEnumerable<KeyValuePair<int, IResponseProfile>>) e.OldItems).Select<KeyValuePair<int, IResponseProfile>, IResponseProfile>(pair => pair.Value).ToArray<IResponseProfile>();
          handler((object) this, new NotifyListChangedEventArgs<IResponseProfile>(action, (IList<IResponseProfile>) removed));
        }
        else
        {
          if (e.Action != NotifyCollectionChangedAction.Replace)
            return;
          NotifyListChangedEventHandler<IResponseProfile> handler = this.OnModified;
          if (handler == null)
            return;
          NotifyListChangedAction action = NotifyListChangedAction.Replace;
          KeyValuePair<int, IResponseProfile> keyValuePair1 = e.OldItems[0];
          KeyValuePair<int, IResponseProfile> keyValuePair2 = e.NewItems[0];
          handler((object) this, new NotifyListChangedEventArgs<IResponseProfile>(action, keyValuePair1.Value, keyValuePair2.Value));
        }
      });
  }

  /// <summary>
  /// Re-raises a profile's change with this configuration as the sender and passes the original
  /// event arguments on unchanged.
  /// </summary>
  private void OnProfileModified(object sender, ItemModifiedEventArgs<IResponseProfile> e)
  {
    ItemModifiedEventHandler<IResponseProfile> handler = this.ObservableItemModifiedEvent;
    if (handler == null)
      return;
    handler((object) this, e);
  }

  /// <summary>
  /// Renumbers storage: it removes every profile's section, adds fresh ones in dictionary value
  /// order as response_profile_0, _1 and so on, then writes the new count. Example: profiles left
  /// in sections 0 and 2 end up in 0 and 1 with count 2. Saving stays suspended during the rewrite
  /// and resumes in finally even if a step throws.
  /// </summary>
  private void PersistChanges()
  {
    Storage.SuspendSave();
    try
    {
      Account[] array = this.profiles.Values.Cast<Account>().ToArray<Account>();
      for (int index = 0; index < array.Length; ++index)
      {
        this.RemoveSection(array[index].Storage);
        // Each account drops its old section reference before it receives a new one.
        array[index].Storage = (IBosMonConfigurationStorage) null;
      }
      int num = 0;
      Account[] accounts = array;
      for (int index = 0; index < accounts.Length; ++index)
      {
        accounts[index].Storage = this.AddSection("response_profile_" + num.ToString());
        ++num;
      }
      this.Write("count", num);
    }
    finally
    {
      Storage.ResumeSave();
    }
  }

  /// <summary>
  /// Removes each profile's section, empties the dictionary and sets count to 0, so a later Add
  /// starts again at section 0.
  /// </summary>
  public void Clear()
  {
    foreach (Account account in this.profiles.Values)
      this.RemoveSection(account.Storage);
    this.profiles.Clear();
    this.Write("count", 0);
  }

  public override void ReadConfiguration()
  {
    base.ReadConfiguration();
    // Tries sections 0 to count-1. A missing section, or one whose Account constructor or
    // dictionary insert throws, is skipped and sets flag, and only a throwing section is logged.
    int num = this.ReadInteger("count");
    bool flag = false;
    for (int index = 0; index < num; ++index)
    {
      string str = "response_profile_" + index.ToString();
      if (this.SectionExists(str))
      {
        try
        {
          Account account = new Account(this.GetSection("response_profile_" + index.ToString()));
          this.profiles.Add(account.Id, (IResponseProfile) account);
        }
        catch (Exception ex)
        {
          flag = true;
          BosMonLog.WriteException(LogSeverity.Error, ((object) this).GetType().ToString(), "Ошибка при чтении профиля ответов, пропускаем его", ex);
        }
      }
      else
        flag = true;
    }
    // Any skipped section triggers a renumbering, so the stored count and section names match what
    // was actually loaded.
    if (!flag)
      return;
        this.PersistChanges();
  }

  /// <summary>
  /// The new section index is Count - 1 after insertion, so with two profiles held the third goes
  /// to response_profile_2. This relies on sections being numbered without gaps, which
  /// ReadConfiguration and Remove keep by renumbering.
  /// </summary>
  public void Add(IResponseProfile profile)
  {
    Account account = (Account) profile;
    this.profiles.Add(account.Id, (IResponseProfile) account);
    account.Storage = this.AddSection("response_profile_" + (this.profiles.Count - 1).ToString());
    this.Write("count", this.profiles.Count);
  }

  /// <summary>
  /// An unknown id throws BosMonArgumentException before storage is touched. Otherwise the
  /// profile's section is dropped and the rest are renumbered.
  /// </summary>
  public void Remove(IResponseProfile profile)
  {
    Account account = (Account) profile;
    if (!this.profiles.Remove(account.Id))
      throw new BosMonArgumentException("Профиль ответов не найден");
    this.RemoveSection(account.Storage);
    account.Storage = (IBosMonConfigurationStorage) null;
    this.PersistChanges();
  }

  public bool TryGetResponseProfile(int id, out IResponseProfile profile)
  {
    IResponseProfile outProfile;
    if (this.profiles.TryGetValue(id, out outProfile))
    {
      profile = outProfile;
      return true;
    }
    profile = (IResponseProfile) null;
    return false;
  }

  /// <summary>
  /// The generic enumerator yields profiles. The non-generic one enumerates the dictionary itself
  /// rather than its values.
  /// </summary>
  public IEnumerator<IResponseProfile> GetEnumerator() => (IEnumerator<IResponseProfile>) this.profiles.Values.GetEnumerator();

  IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.profiles.GetEnumerator();

  /// <summary>
  /// Adds count, defaulting to 0, to the base class's integer variables.
  /// </summary>
  public override TKeyVal<int>[] IntVariables => base.Merge(base.IntVariables, new TKeyVal<int>[1]
  {
        new TKeyVal<int>("count", 0)
  });

  /// <summary>
  /// Declares one section flag per stored count, each false. For example, count 3 gives
  /// response_profile_0 through response_profile_2.
  /// </summary>
  public override TKeyVal<bool>[] Sections => CreateSectionFlags(this.ReadInteger("count", 0)).ToArray<TKeyVal<bool>>();

  internal static IEnumerable<TKeyVal<bool>> CreateSectionFlags(int count)
  {
    for (int i = 0; i < count; ++i)
      yield return new TKeyVal<bool>("response_profile_" + i.ToString(), false);
  }
}
