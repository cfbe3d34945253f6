internal sealed partial class FmsDirectionStore : KeyedStore<BosMon.Data.Descriptions.FmsDirectionDescription>
{
    /// <summary>
    /// ajo is the exclusive upper bound that Get, ReplaceAt and Remove check; 2 matches the two
    /// slots, keys 0 and 1, that the instance constructor creates.
    /// </summary>
    static FmsDirectionStore()
    {
        ajo = 2L;
    }

    public FmsDirectionStore(FmsDirectionParent parent)
    {
        if (parent == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        }
        ajp = parent;
        // The store always starts with exactly two entries, keys 0 and 1, and each is built from
        // three resource strings.
        aek().Add(0u, new BosMon.Data.Descriptions.FmsDirectionDescription(ResourceStrings.eu(-1679263294), ResourceStrings.eu(-1679273698), ResourceStrings.eu(-1679273713)));
        aek().Add(1u, new BosMon.Data.Descriptions.FmsDirectionDescription(ResourceStrings.eu(-1679273239), ResourceStrings.eu(-1679273620), ResourceStrings.eu(-1679273635)));
        // Both entries share one OnModified handler; ReplaceAt, Remove and ClearEntries change
        // these same objects in place, so the subscriptions stay attached.
        aek()[0u].OnModified += new System.EventHandler<System.EventArgs>(__n2e3b376af3aa437a52e7ae3f);
        aek()[1u].OnModified += new System.EventHandler<System.EventArgs>(__n2e3b376af3aa437a52e7ae3f);
    }

    public override uint ParseKey(string key)
    {
        uint result;
        char c;
        try
        {
            // Only the first character is parsed, as one hexadecimal digit: "1F" gives 1 and "b"
            // gives 11. An empty string makes key[0] throw IndexOutOfRangeException, which reaches
            // the plain rethrow below.
            c = key[0];
            uint num = System.Convert.ToUInt32(c.ToString(), 16);
            result = num;
        }
        catch (System.Exception ex)
        {
            // ArgumentException, OverflowException and FormatException are wrapped in
            // BosMonFormatException with the original as inner exception; any other exception is
            // rethrown unchanged.
            if (ex is System.ArgumentException)
            {
                throw new BosMon.Exceptions.BosMonFormatException(ResourceStrings.eu(-1679273670), ex);
            }
            if (ex is System.OverflowException || ex is System.FormatException)
            {
                throw new BosMon.Exceptions.BosMonFormatException(ResourceStrings.eu(-1679273670), ex);
            }
            throw;
        }
        return result;
    }

    public override BosMon.Data.Descriptions.FmsDirectionDescription Get(uint key)
    {
        // Any key of 2 or more is rejected, such as 11 parsed from "b", even though ParseKey can
        // yield up to 15.
        if ((long)key >= ajo)
        {
            throw new BosMon.Exceptions.BosMonArgumentException();
        }
        return aek()[key];
    }

    public void ReplaceAt(uint key, BosMon.Data.Descriptions.FmsDirectionDescription description)
    {
        if ((long)key >= ajo)
        {
            throw new BosMon.Exceptions.BosMonArgumentException();
        }
        aek()[key].ReplaceBy(description);
    }

    public override void Replace(BosMon.Data.Descriptions.FmsDirectionDescription description)
    {
        if (description == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        }
        // The key is derived from the description itself, so ReplaceAt then applies the same bound
        // check and copies the values into the existing entry.
        ReplaceAt(ParseKey(description), description);
    }

    public override void Append(BosMon.Data.Descriptions.FmsDirectionDescription description)
    {
        __ne6570f734d5005239b0c670e(description);
    }

    public override void Remove(uint key)
    {
        if ((long)key >= ajo)
        {
            throw new BosMon.Exceptions.BosMonArgumentException();
        }
        // Clear empties the entry but keeps its key, so Get still returns an object for 0 and 1
        // afterwards.
        aek()[key].Clear();
    }

    public override void ClearEntries()
    {
        aek()[0u].Clear();
        aek()[1u].Clear();
    }
}
