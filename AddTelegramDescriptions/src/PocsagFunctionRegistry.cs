/*
 * Keeps four function descriptions keyed 0 to 3, one per letter address "a" to "d", all created by
 * the constructor. Letter addresses become keys by subtracting the code of 'a', and lookups and
 * removals reject keys above MaxTelegram.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

internal sealed class PocsagFunctionRegistry : DescriptionStore2<PocsagFunctionDescription>
{
    private AddTelegramDescriptionsController m_Controller;

    private static int MaxTelegram = 3;

    public PocsagFunctionRegistry(AddTelegramDescriptionsController m_Controller)
    {
        this.m_Controller = m_Controller;

        // The bound is inclusive, so MaxTelegram 3 seeds four entries; i = 2 gives address "c".
        for (int i = 0; i <= MaxTelegram; i++)
        {
            char smax = (char)('a' + i);
            string str = smax.ToString();
            AddOrUpdate(new PocsagFunctionDescription(str));
        }
    }

    public uint ParseAddress(string telegram)
    {
        uint result;
        try
        {
            // Only the first character counts; "c" gives 99 - 97 = 2.
            int num = telegram[0] - 97;
            result = (uint)num;
        }
        catch (Exception exception) when (exception is ArgumentException || exception is FormatException || exception is OverflowException)
        {
            throw new BosMonInternalException(ResourceStrings.GetString(401557196), exception);
        }

        return result;
    }

    public override PocsagFunctionDescription Get(uint key)
    {
        if (key > MaxTelegram)
        {
            throw new BosMonNotFoundException();
        }
        return this.GetItems()[key];
    }

    public override uint GetKey(PocsagFunctionDescription description)
    {
        return this.ParseAddress(description.Address);
    }

    public PocsagFunctionDescription GetByAddressText(string num)
    {
        return Get(ParseAddress(num));
    }

    public override PocsagFunctionDescription SetItem(uint key, PocsagFunctionDescription value)
    {
        if (value == null)
        {
            throw new BosMonArgumentNullException();
        }

        // An existing entry is updated in place through ReplaceBy, so the stored object keeps its
        // identity; an unknown key stores the passed object and hooks its change event.
        if (key <= MaxTelegram && this.GetItems().ContainsKey(key))
        {
            this.GetItems()[key].ReplaceBy(value);
        }
        else
        {
            this.GetItems().Add(key, value);
            value.ItemModified += OnItemModified;
        }

        return value;
    }

    public override void Remove(uint key)
    {
        if (key > MaxTelegram)
        {
            throw new BosMonNotFoundException();
        }

        // The entry is cleared rather than deleted, so the key stays present and later Get calls
        // still return it.
        this.GetItems()[key].Clear();
    }
}
