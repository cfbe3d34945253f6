/*
 * Keeps TetraStatusDescription records keyed by their address, parsed as a decimal uint limited to
 * 0 to 65535. Get returns the stored record or creates a default one for that key. SetItem either
 * adds a new record, subscribes to its changes and raises an Add notification, or copies the new
 * content into the existing record. The write lock is released before notifying or replacing.
 */
using System;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;
using AddTelegramDescriptions;

sealed class TetraStatusStore : DescriptionStore2<TetraStatusDescription>
{
  /// <summary>
  /// Convert.ToUInt32 parses decimal text. Format, argument and overflow errors, for example "-1"
  /// or "abc", are wrapped in BosMonInternalException, and any other exception is rethrown
  /// unchanged.
  /// </summary>
  public uint ParseAddress(string aString)
  {
    try
    {
      return Convert.ToUInt32(aString);
    }
    catch (Exception anError)
    {
      if ((anError is ArgumentException) || (anError is FormatException) || (anError is OverflowException))
      {
        throw new BosMonInternalException(ResourceStrings.GetString(401557196), anError);
      }
      throw;
    }
  }

  public override uint GetKey(TetraStatusDescription aDescription)
  {
    return ParseAddress(aDescription.Address);
  }

  public override TetraStatusDescription Get(uint aKey)
  {
    // Keys that parse fine can still be rejected here: "70000" is a valid uint but throws.
    if (aKey > 65535) {
      throw new BosMonArgumentException();
    }
    // Disposing the read lock releases it before AddIfMissing takes the write lock.
    using (Guard.AcquireReadLock()) {
      if (GetItems().TryGetValue(aKey, out TetraStatusDescription description))
      {
        return description;
      }
    }
    // Checks again and adds under the write lock, so a concurrently stored entry is kept.
    return AddIfMissing(aKey, new TetraStatusDescription(aKey.ToString()));
  }

  public TetraStatusDescription GetByAddressText(string aString)
  {
    return Get(ParseAddress(aString));
  }

  public override TetraStatusDescription SetItem(uint aKey, TetraStatusDescription aDescription)
  {
    if (aKey > 65535) {
      throw new BosMonArgumentException();
    }
    if (aDescription == null) {
      throw new BosMonArgumentNullException();
    }
    // locked records whether the catch block still owns the write lock, because the lock is
    // released partway through the try.
    bool locked = false;
    Guard.EnterWrite();
    locked = true;
    try {
      if (!GetItems().ContainsKey(aKey)) {
        GetItems().Add(aKey, aDescription);
        // Only newly added records are subscribed, so an existing record keeps its single
        // subscription.
        aDescription.ItemModified += OnItemModified;
        // The lock is released before NotifyModified, so handlers run without holding the write
        // lock.
        Guard.ExitWrite();
        locked = false;
        NotifyModified(aDescription, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
      }
      else {
        Guard.ExitWrite();
        locked = false;
        // The stored instance is updated in place and stays in the store; the method still returns
        // the argument, not the stored object.
        GetItems()[aKey].ReplaceBy(aDescription);
      }
    }
    catch (Exception) {
      if (locked) {
        Guard.ExitWrite();
      }
      throw;
    }
    return aDescription;
  }
}
