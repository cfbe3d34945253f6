/*
 * Caches FMS OKZ descriptions under a 16-bit key parsed from hex text, and Get creates an entry
 * the first time a key is asked for. Reads run between kt().ajo() and ajq(). SetDescription, the
 * writer that Get, Add2 and Replace all use, runs between ajn() and ajp(). It raises the Add
 * notification only after ajp() has been called.
 */
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;

internal sealed partial class FmsOkzDescriptionStore : CacheBase<FmsOkzDescription> {
    public FmsOkzDescriptionStore(DescriptionSource source) {
        if (source == null) {
            throw new BosMonArgumentNullException();
        }
        aij = source;
    }
    public override uint ParseKey(string key) {
        try {
            // The whole string is read as hex, so "1A2F" gives 6703. Larger values such as "10000"
            // parse, but Get and SetDescription then reject them.
            return Convert.ToUInt32(key, 16);
        }
        catch (Exception ex) {
            if (ex is ArgumentException || ex is FormatException || ex is OverflowException) {
                throw new BosMonInternalException(StringLookup.eu(-1543435385), ex);
            }
            throw;
        }
    }
    public override FmsOkzDescription Get(uint key) {
        if (key > 65535u) {
            throw new BosMonArgumentException();
        }
        kt().ajo();
        try {
            FmsOkzDescription cached;
            if (kw().TryGetValue(key, out cached)) {
                return cached;
            }
        }
        finally {
            kt().ajq();
        }
        // On a miss a default entry is created. If the key is already present by the time
        // SetDescription runs, the null description leaves it untouched, and the second read
        // returns whatever is stored.
        SetDescription(key, null);
        kt().ajo();
        try {
            return kw()[key];
        }
        finally {
            kt().ajq();
        }
    }
    public void SetDescription(uint key, FmsOkzDescription description) {
        if (key > 65535u) {
            throw new BosMonArgumentException();
        }
        // Each ajn() is matched by exactly one ajp(). Both branches call it and clear the flag,
        // and the catch calls it only when the exception came before that point.
        bool locked = false;
        kt().ajn();
        locked = true;
        try {
            if (kw().ContainsKey(key) == false) {
                if (description == null) {
                    description = new FmsOkzDescription(bx.ze(key, 4));
                }
                // Passes the upper eight bits of the key to Get on an object taken from the
                // source, so 0x1A2F gives 0x1A. The result is not kept.
                aij.__nbd9403d024185efd966edf11().Get(key >> 8);
                kw().Add(key, description);
                description.OnModified += new EventHandler<EventArgs>(
                    __na8face51185ca46d7cb38a3a);
                kt().ajp();
                locked = false;
                if (description.IsEmpty() == false) {
                    __n0d0a247f906b4a0333524b70(description, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(
                        AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add));
                }
            }
            else {
                FmsOkzDescription existing = kw()[key];
                kt().ajp();
                locked = false;
                if (description != null) {
                    existing.ReplaceBy(description);
                }
            }
        }
        catch (Exception) {
            if (locked) {
                kt().ajp();
            }
            throw;
        }
    }
    public override void Add2(FmsOkzDescription description) {
        if (description == null) {
            throw new BosMonArgumentNullException();
        }
        SetDescription(ParseKey(description), description);
    }
    public void Replace(uint key, FmsOkzDescription description) {
        SetDescription(key, description);
    }
    public override void RemoveDescription(FmsOkzDescription description) {
        __n55d9aceedaf9a222507f8179(description);
    }
}
