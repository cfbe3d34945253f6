/*
 * Lock-based observable dictionary of chat contexts keyed by long and also exposed as a read-only
 * dictionary.
 */
using BosMon.Collections;

internal sealed class ItemsById : LockedObservableDictionary<long, ChatContext>, System.Collections.Generic.IReadOnlyDictionary<long, ChatContext>
{
    System.Collections.Generic.IEnumerable<long> System.Collections.Generic.IReadOnlyDictionary<long, ChatContext>.Keys => Keys;
    System.Collections.Generic.IEnumerable<ChatContext> System.Collections.Generic.IReadOnlyDictionary<long, ChatContext>.Values => Values;

    public bool ContainsId(long chatId)
    {
        // Scans the values' own chat ids instead of the keys, at linear cost.
        foreach (var holder in Values)
        {
            if (holder.GetChatId() == chatId)
                return true;
        }

        return false;
    }
}
