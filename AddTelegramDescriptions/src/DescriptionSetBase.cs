/*
 * Base for description sets: holds the owning controller and a TetraStatusStore that each instance
 * creates for itself. The modified flag, the modified-event subscriptions and clearing are all
 * passed on to that store. Subclasses provide the count and the read and write item ids.
 */
using System;
using BosMon.Exceptions;
using AddTelegramDescriptions;

abstract class DescriptionSetBase
{
  public readonly AddTelegramDescriptionsController Source;

  public readonly TetraStatusStore Store;

  public abstract int Count();

  public abstract int ReadItemId();

  public abstract int WriteItemId();

  public DescriptionSetBase(AddTelegramDescriptionsController anOwner)
  {
    // A null owner throws here, before the store is created.
    Source = anOwner ?? throw new BosMonArgumentNullException(ResourceStrings.GetString(401554791));

    Store = new TetraStatusStore();
  }

  public virtual bool IsModified()
  {
    return Store.Modified;
  }

  public virtual void ResetModified(bool aReset)
  {
    // Passing false leaves the store's modified flag as it is.
    if (aReset) {
      Store.Modified = false;
    }
  }

  public void AddModifiedHandler(EventHandler<DescriptionsModifiedEventArgs> anEventHandler)
  {
    Store.AddModifiedHandler(anEventHandler);
  }

  public void RemoveModifiedHandler(EventHandler<DescriptionsModifiedEventArgs> anEventHandler)
  {
    Store.RemoveModifiedHandler(anEventHandler);
  }

  public virtual void Clear()
  {
    Store.Clear();
  }
}
