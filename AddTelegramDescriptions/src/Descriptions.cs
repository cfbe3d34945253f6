/*
 * Keeps five stores of radio-message descriptions, each keyed by a numeric address parsed from its
 * description's address text, and each a DescriptionCache specialisation. The direction,
 * POCSAG-function and BOS stores fill fixed slots up front and change them in place with ReplaceBy
 * or Clear, so the stored objects and their ModifiedHook subscriptions stay the same. The LKZ and
 * OKZ stores create entries lazily under the inherited rwlock and raise the collection event only
 * after releasing it. Creating a new OKZ entry also asks the owner's LKZ store for the entry of
 * the address's high byte.
 */
using AddTelegramDescriptions;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;

/// <summary>
/// Holds exactly two fixed entries, destination under key 0 and source under key 1, filled with
/// default texts from the resources.
/// </summary>
internal sealed class FmsDirectionStore : DescriptionCache<FmsDirectionDescription>
{
    private const uint DIR_DEST = 0;
    private const uint DIR_SOURCE = 1;

    private static readonly int EntryCount = 2;

    private readonly DescriptionSet directionOwner;

    public FmsDirectionStore(DescriptionSet parent)
    {
        if (parent == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.directionOwner = parent;

        // Both slots are filled here and hooked to ModifiedHook, so later calls never add keys and
        // only replace or clear these two objects.
        this.descriptions.Add(DIR_DEST, new FmsDirectionDescription(
                                             ResourceStrings.Get("DESCRIPTIONS_DIRECTIONS_DEFAULT_DESTINATION_TITLE"),
                                             ResourceStrings.Get("DESCRIPTIONS_DIRECTIONS_DEFAULT_DESTINATION_DESC"),
                                             ResourceStrings.Get("DESCRIPTIONS_DIRECTIONS_DEFAULT_DESTINATION_DESC_LONG")
                                             ));
        this.descriptions.Add(DIR_SOURCE, new FmsDirectionDescription(
                                             ResourceStrings.Get("DESCRIPTIONS_DIRECTIONS_DEFAULT_SOURCE_TITLE"),
                                             ResourceStrings.Get("DESCRIPTIONS_DIRECTIONS_DEFAULT_SOURCE_DESC"),
                                             ResourceStrings.Get("DESCRIPTIONS_DIRECTIONS_DEFAULT_SOURCE_DESC_LONG")
                                             ));
        this.descriptions[DIR_DEST].OnModified += ModifiedHook;
        this.descriptions[DIR_SOURCE].OnModified += ModifiedHook;
        return;
    }

    /// <summary>
    /// Only the first character is read, as one hex digit, so "1" gives 1 and "1F" also gives 1.
    /// "A" gives 10, which Get and SetEntry then reject because it is not below 2.
    /// </summary>
    public override UInt32 ParseAddress(string address)
    {
        try
        {
            char single = address[0];
            string str = single.ToString();
            return Convert.ToUInt32(str, 16);
        }
        catch (Exception exception)
        {
            // Parse failures from Convert are turned into a BosMonFormatException that carries the
            // original exception. Any other exception passes through unchanged.
            if (exception is ArgumentException ||
                exception is OverflowException ||
                exception is FormatException)
            {
                throw new BosMonFormatException(ResourceStrings.Get("EXCEPTION_BM_DESCRIPTIONS_BAD_ADDRESS_STRING"), exception);
            }

            throw;
        }
    }

    public override FmsDirectionDescription Get(UInt32 address)
    {
        // Valid keys are 0 and 1 only, so any other address is an argument error rather than a
        // missing entry.
        if (address >= EntryCount)
        {
            throw new BosMonArgumentException();
        }

        return this.descriptions[address];
    }

    public void SetEntry(UInt32 address, FmsDirectionDescription description)
    {
        if (address >= EntryCount)
        {
            throw new BosMonArgumentException();
        }

        // The stored object takes on the new content, so it keeps its place and its handler
        // subscription, and the passed object is not stored.
        this.descriptions[address].ReplaceBy(description);
    }

    public override void Set(FmsDirectionDescription description)
    {
        if (description == null)
        {
            throw new BosMonArgumentNullException();
        }

        SetEntry(ParseAddress(description.Address), description);
    }

    public override void Add2(FmsDirectionDescription description)
    {
        this.AddAndSignal(description);
        return;
    }

    /// <summary>
    /// Removing only empties the slot. The key stays, and Get still returns the cleared object
    /// afterwards.
    /// </summary>
    public override void Remove(UInt32 address)
    {
        if (address >= EntryCount)
        {
            throw new BosMonArgumentException();
        }

        this.descriptions[address].Clear();
        return;
    }

    public override void ClearAll()
    {
        this.descriptions[DIR_DEST].Clear();
        this.descriptions[DIR_SOURCE].Clear();
        return;
    }
}

/// <summary>
/// Holds four function descriptions named "a" to "d". Outside addresses run from 1 to 4, and the
/// store keeps them one lower, under keys 0 to 3.
/// </summary>
internal sealed class PocsagFunctionStore : DescriptionCache<PocsagFunctionDescription>
{
    private static readonly int MaxIndex = 3;

    private readonly CacheHost pocsagOwner;

    public PocsagFunctionStore(CacheHost parent)
    {
        this.pocsagOwner = parent;

        // 97 is the character code of 'a', so the loop creates "a", "b", "c" and "d".
        const int BASIS = 97;
        for (int i = 0; i <= MaxIndex; i++)
        {
            char function = (char)(BASIS + i);
            string str_func = function.ToString();
            AddAndSignal(new PocsagFunctionDescription(str_func));
        }
        return;
    }

    public override UInt32 ParseAddress(string address)
    {
        try
        {
            const int BASIS = 97;

            // Maps a letter to a 1-based address: "a" gives 97 - 97 + 1 = 1, and "d" gives 4.
            return (UInt32)(address[0] - BASIS + 1);
        }
        catch (Exception exception)
        {
            if (exception is ArgumentException ||
                exception is FormatException ||
                exception is OverflowException)
            {
                throw new BosMonInternalException(ResourceStrings.Get("EXCEPTION_BM_DESCRIPTIONS_BAD_ADDRESS_STRING"), exception);
            }

            throw;
        }
    }

    public override PocsagFunctionDescription Get(UInt32 address)
    {
        // Converts the 1-based address to a key. Address 0 wraps to UInt32.MaxValue, fails the
        // range check and ends in BosMonNotFoundException.
        address--;

        if (address <= MaxIndex)
        {
            return this.descriptions[address];
        }

        throw new BosMonNotFoundException();
    }

    public void SetEntry(UInt32 address, PocsagFunctionDescription description)
    {
        if (description == null)
        {
            throw new BosMonArgumentNullException();
        }
        // After the decrement, an existing in-range key is updated in place. Any other key,
        // including one outside 0 to 3, is added as a new entry and hooked to ModifiedHook.
        address--;

        if (address <= MaxIndex)
        {
            if (this.descriptions.ContainsKey(address))
            {
                this.descriptions[address].ReplaceBy(description);
                return;
            }
        }

        this.descriptions.Add(address, description);
        description.OnModified += ModifiedHook;
        return;
    }

    public override void Set(PocsagFunctionDescription description)
    {
        this.SetEntry(ParseAddress(description.Address), description);
        return;
    }

    public override void Add3(PocsagFunctionDescription description)
    {
        this.AddAndSignal(description);
        return;
    }

    public override void Remove(UInt32 address)
    {
        // Uses the same 1-based mapping as Get. The entry is cleared in place, not removed.
        address--;

        if (address <= MaxIndex)
        {
            this.descriptions[address].Clear();
            return;
        }

        throw new BosMonNotFoundException();
    }
}

/// <summary>
/// Creates LKZ entries on demand. Only the low four bits of an address up to 0xFF select the key,
/// so at most 16 entries exist.
/// </summary>
internal sealed class FmsLkzStore : DescriptionCache<FmsLkzDescription>
{
    private readonly DescriptionSet fmsLkzOwner;

    public FmsLkzStore(DescriptionSet parent)
    {
        if (parent == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.fmsLkzOwner = parent;
        return;
    }

    public override UInt32 ParseAddress(string address)
    {
        try
        {
            // Parses the whole string as hex, so "3A" gives 0x3A, which Get and SetEntry then
            // reduce to 0xA.
            return Convert.ToUInt32(address, 16);
        }
        catch (Exception exception)
        {
            if (exception is ArgumentException ||
                exception is FormatException ||
                exception is OverflowException)
            {
                throw new BosMonInternalException(ResourceStrings.Get("EXCEPTION_BM_DESCRIPTIONS_BAD_ADDRESS_STRING"), exception);
            }

            throw;
        }
    }

    public override FmsLkzDescription Get(UInt32 address)
    {
        if (address > 0xFF)
        {
            throw new BosMonArgumentException();
        }

        // Keeps only the low nibble, for example 0x3A becomes 0xA, so addresses that differ only
        // in the high nibble share one entry.
        address = (address & 0x0F);

        this.rwlock.EnterReadLock();
        try
        {
            FmsLkzDescription desc;
            if (this.descriptions.TryGetValue(address, out desc)) {
                return desc;
            }
        }
        finally
        {
            this.rwlock.ExitReadLock();
        }
        // The read lock is released before SetEntry takes the write lock. If another thread
        // inserted the key in between, SetEntry sees it and, with a null description, leaves it
        // alone. The second read then returns whichever entry is stored.
        SetEntry(address, null);
        this.rwlock.EnterReadLock();
        try
        {
            return this.descriptions[address];
        }
        finally
        {
            this.rwlock.ExitReadLock();
        }
    }

    public void SetEntry(UInt32 address, FmsLkzDescription description)
    {
        if (address > 0xFF)
        {
            throw new BosMonArgumentException();
        }

        // Masking again makes this step idempotent, so keys that Get has already masked pass
        // through unchanged.
        address = address & 0x0F;


        bool locked = false;
        this.rwlock.EnterWriteLock();
        locked = true;
        try
        {
            if (!this.descriptions.ContainsKey(address))
            {
                if (description == null)
                {
                    // When no description is given, a default one is built from the key by
                    // AddressCodec.CreateFormattedAddress with the argument 1.
                    description = new FmsLkzDescription(AddressCodec.CreateFormattedAddress(address, 1));
                }

                this.descriptions.Add(address, description);
                description.OnModified += ModifiedHook;

                // The write lock is released before the collection event is raised, so handlers
                // run without holding it. The locked flag tells the finally block not to release
                // it a second time.
                this.rwlock.ExitWriteLock();
                locked = false;

                // A new but empty description, such as the default one made for Get, is added
                // without any Add notification.
                if (!description.IsEmpty())
                {
                    OnDescriptionCollectionModified(description, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
                }
            }
            else if (description != null)
            {
                // The existing object is read under the lock and updated after the lock is
                // released. A null description for an existing key changes nothing.
                FmsLkzDescription existing = this.descriptions[address];
                this.rwlock.ExitWriteLock();
                locked = false;

                existing.ReplaceBy(description);
            }
        }
        finally
        {
            if (locked)
            {
                this.rwlock.ExitWriteLock();
            }
        }
        return;
    }

    public override void Set(FmsLkzDescription description)
    {
        if (description == null)
        {
            throw new BosMonArgumentNullException();
        }

        SetEntry(ParseAddress(description.Address), description);
        return;
    }

    public override void Add4(FmsLkzDescription description)
    {
        this.AddAndSignal(description);
        return;
    }
}

/// <summary>
/// Creates OKZ entries on demand for 16-bit addresses, keyed by the full address without masking.
/// </summary>
internal sealed class FmsOkzStore : DescriptionCache<FmsOkzDescription>
{
    private readonly DescriptionSet fmsOkzOwner;

    public FmsOkzStore(DescriptionSet parent)
    {
        if (parent == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.fmsOkzOwner = parent;
        return;
    }

    public override UInt32 ParseAddress(string address)
    {
        try
        {
            return Convert.ToUInt32(address, 16);
        }
        catch (Exception exception)
        {
            if (exception is ArgumentException ||
                exception is FormatException ||
                exception is OverflowException)
            {
                throw new BosMonInternalException(ResourceStrings.Get("EXCEPTION_BM_DESCRIPTIONS_BAD_ADDRESS_STRING"), exception);
            }

            throw;
        }
    }

    /// <summary>
    /// Uses the same pattern as the LKZ Get: a read-locked lookup, creation through SetEntry when
    /// the entry is missing, then a second read-locked lookup.
    /// </summary>
    public override FmsOkzDescription Get(UInt32 address)
    {
        if (address > 0xFFFF)
        {
            throw new BosMonArgumentException();
        }

        this.rwlock.EnterReadLock();
        try
        {
            FmsOkzDescription desc;
            if (this.descriptions.TryGetValue(address, out desc))
            {
                return desc;
            }
        }
        finally
        {
            this.rwlock.ExitReadLock();
        }
        SetEntry(address, null);

        this.rwlock.EnterReadLock();
        try
        {
            return this.descriptions[address];
        }
        finally
        {
            this.rwlock.ExitReadLock();
        }
    }

    public void SetEntry(UInt32 address, FmsOkzDescription description)
    {
        if (address > 0xFFFF)
        {
            throw new BosMonArgumentException();
        }

        bool locked = false;
        try
        {
            this.rwlock.EnterWriteLock();
            locked = true;

            if (!this.descriptions.ContainsKey(address))
            {
                if (description == null)
                {
                    // The default description is formatted from the full address with the argument
                    // 4 to CreateFormattedAddress.
                    description = new FmsOkzDescription(AddressCodec.CreateFormattedAddress(address, 4));
                }

                // Looks up the owner's LKZ entry for the high byte while still holding this
                // store's write lock. For example, 0x1234 asks for 0x12, which the LKZ store
                // reduces to 0x2 and creates if it is missing.
                var lkz = this.fmsOkzOwner.GetLkz().Get(address >> 8);

                this.descriptions.Add(address, description);
                description.OnModified += ModifiedHook;

                // Here too the lock is released before the Add event, and only descriptions that
                // are not empty raise that event.
                this.rwlock.ExitWriteLock();
                locked = false;

                if (!description.IsEmpty())
                {
                    OnDescriptionCollectionModified(description, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
                }
            }
            else if (description != null)
            {
                // An existing entry is updated with ReplaceBy outside the lock. A null description
                // leaves it unchanged.
                FmsOkzDescription existing = this.descriptions[address];
                this.rwlock.ExitWriteLock();
                locked = false;

                existing.ReplaceBy(description);
            }
        }
        finally
        {
            if (locked)
            {
                this.rwlock.ExitWriteLock();
            }
        }
    }

    public override void Set(FmsOkzDescription description)
    {
        if (description == null)
        {
            throw new BosMonArgumentNullException();
        }

        SetEntry(ParseAddress(description.Address), description);
        return;
    }

    /// <summary>
    /// Sets the entry by its numeric address, skipping the parsing of description.Address.
    /// </summary>
    public void Assign(UInt32 address, FmsOkzDescription description)
    {
        this.SetEntry(address, description);
        return;
    }

    public override void Add5(FmsOkzDescription description)
    {
        this.AddAndSignal(description);
        return;
    }
}

/// <summary>
/// Holds fixed BOS entries under keys 1 to 15, named by their hex digit. Key 0 is never created.
/// </summary>
internal sealed class FmsBosStore : DescriptionCache<FmsBosDescription>
{
    private static readonly int Capacity = 16;

    private readonly DescriptionSet fmsBosOwner;

    public FmsBosStore(DescriptionSet parent)
    {
        if (parent == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.fmsBosOwner = parent;

        // The loop stops below Capacity, so it fills keys 1 to 15: "1" to "9" from character code
        // i + 48, and "A" to "F" from i - 10 + 65 (10 gives 'A', 15 gives 'F').
        for (UInt32 i = 1; i < Capacity; i++)
        {
            if (i <= 9)
            {
                this.descriptions.Add(i, new FmsBosDescription(((char)(i + 48)).ToString()));
            }
            else
            {
                this.descriptions.Add(i, new FmsBosDescription(((char)(i - 10 + 65)).ToString()));
            }
            this.descriptions[i].OnModified += ModifiedHook;
        }
        return;
    }

    public override UInt32 ParseAddress(string address)
    {
        // Null or empty text is rejected before the first character is read.
        if (String.IsNullOrEmpty(address))
        {
            throw new BosMonArgumentNullException();
        }

        try
        {
            // One hex digit is read: "C" gives 12, and "0" gives 0, which SetEntry rejects.
            char single = address[0];
            string str = single.ToString();
            return Convert.ToUInt32(str, 16);
        }
        catch (Exception exception)
        {
            if (exception is ArgumentException ||
                exception is OverflowException ||
                exception is FormatException)
            {
                throw new BosMonFormatException(ResourceStrings.Get("EXCEPTION_BM_DESCRIPTIONS_BAD_ADDRESS_STRING"), exception);
            }

            throw;
        }
    }

    public override FmsBosDescription Get(UInt32 address)
    {
        // Entries that are out of range or empty are both reported as null. The address > 0 test
        // runs first, so key 0, which does not exist, is never looked up.
        if (address > 0 && address < Capacity && !this.descriptions[address].IsEmpty())
        {
            return this.descriptions[address];
        }
        return null;
    }

    public void SetEntry(UInt32 address, FmsBosDescription description)
    {
        // Only keys 1 to 15 exist, so 0 and anything from 16 up are argument errors.
        if (address >= Capacity || address < 1)
        {
            throw new BosMonArgumentException();
        }

        if (description == null)
        {
            // The default address is the number as one hex digit, so 12 gives "C".
            description = new FmsBosDescription(address.ToString("X"));
        }

        // A default description built from a null argument also replaces the stored content in
        // place, keeping the stored object and its subscription.
        this.descriptions[address].ReplaceBy(description);
        return;
    }

    public override void Set(FmsBosDescription description)
    {
        if (description == null)
        {
            throw new BosMonArgumentNullException();
        }

        SetEntry(ParseAddress(description.Address), description);
        return;
    }

    public override void Add6(FmsBosDescription description)
    {
        this.AddAndSignal(description);
        return;
    }

    public override void Remove(UInt32 address)
    {
        // Out-of-range addresses are ignored without an error. In-range entries are emptied, after
        // which Get returns null for them.
        if (address > 0 && address < Capacity)
        {
            this.descriptions[address].Clear();
        }
        return;
    }
}
