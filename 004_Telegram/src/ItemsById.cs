using BosMon.Collections;

internal sealed class ItemsById : LockedObservableDictionary<long, ChatContext>
{
    /// <summary>
    /// Linear scan over all held contexts; returns false when the dictionary is empty.
    /// </summary>
    public bool ContainsId(long chatId)
    {
        foreach (var holder in Values)
        {
            if (holder.GetChatId() == chatId)
                return true;
        }

        return false;
    }
}
