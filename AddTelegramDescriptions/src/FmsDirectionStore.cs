/*
 * Holds FMS direction descriptions at keys 0 and 1, both created in the constructor with the
 * OnModified handler attached. SetDirection, Add3, Remove and ClearDefaults change those same two
 * objects through ReplaceBy or Clear instead of storing new ones, so the handler stays attached.
 * Keys at or above the static limit ajd are rejected.
 */
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;

internal sealed partial class FmsDirectionStore : CacheBase<FmsDirectionDescription> {
    public FmsDirectionStore(DescriptionSource source) {
        if (source == null) {
            throw new BosMonArgumentNullException();
        }
        aje = source;
        kw().Add(0u, new FmsDirectionDescription(
            StringLookup.eu(-1543429249), StringLookup.eu(-1543435357),
            StringLookup.eu(-1543435342)));
        kw()
            .Add(1u, new FmsDirectionDescription(
            StringLookup.eu(-1543436204), StringLookup.eu(-1543435311),
            StringLookup.eu(-1543435296)));
        kw()[0u].OnModified
            += new EventHandler<EventArgs>(__na8face51185ca46d7cb38a3a);
        kw()[1u]
            .OnModified += new EventHandler<EventArgs>(
            __na8face51185ca46d7cb38a3a);
    }
    static FmsDirectionStore() {
        // With a limit of 2, Get, SetDirection and Remove reject every key except 0 and 1, the two
        // entries the constructor creates.
        ajd = 2L;
    }
    public override uint ParseKey(string key) {
        try {
            // Only the first character is read, as a hex digit: "1xyz" yields 1, and "A" yields
            // 10, which the later key checks reject. An empty string throws
            // IndexOutOfRangeException, which is not in the caught list and is rethrown unchanged.
            char digit = key[0];
            return Convert.ToUInt32(digit.ToString(), 16);
        }
        catch (Exception ex) {
            if (ex is ArgumentException || ex is OverflowException || ex is FormatException) {
                throw new BosMonFormatException(
                    StringLookup.eu(-1543435385), ex);
            }
            throw;
        }
    }
    public override FmsDirectionDescription Get(uint key) {
        if (key >= ajd) {
            throw new BosMonArgumentException();
        }
        return kw()[key];
    }
    public void SetDirection(uint key, FmsDirectionDescription description) {
        if (key >= ajd) {
            throw new BosMonArgumentException();
        }
        // The new description is copied into the stored object rather than replacing it, which
        // keeps the handler subscribed in the constructor.
        kw()[key].ReplaceBy(description);
    }
    public override void Add3(FmsDirectionDescription description) {
        if (description == null) {
            throw new BosMonArgumentNullException();
        }
        SetDirection(ParseKey(description), description);
    }
    public override void RemoveDirection(FmsDirectionDescription description) {
        __n55d9aceedaf9a222507f8179(description);
    }
    public override void Remove(uint key) {
        if (key >= ajd) {
            throw new BosMonArgumentException();
        }
        kw()[key].Clear();
    }
    public override void ClearDefaults() {
        kw()[0u].Clear();
        kw()[1u].Clear();
    }
}
