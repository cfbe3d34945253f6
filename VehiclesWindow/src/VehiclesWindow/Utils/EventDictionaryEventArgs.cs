using System;

namespace VehiclesWindow.Utils
{
    /// <summary>
    /// Arguments of <see cref="EventDictionary{TKey, TValue}.EventDictionaryModifiedEvent"/>: they carry no detail
    /// (written from the dictionary's calls).
    /// </summary>
    public class EventDictionaryEventArgs : EventArgs
    {
    }
}
