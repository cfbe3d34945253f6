using System;

/// <summary>
/// Ereignisklasse für geänderte Filter.
/// </summary>
sealed partial class FilterChangedEventArgs : EventArgs
{
    /// <summary>Änderung zur Zeit des Aufrufs des Ereignisses</summary>
    public readonly FilterChange Change;

    /// <summary>
    /// Konstruktor der Klasse Ereignis für geänderte Filter.
    /// </summary>
    /// <param name="change">Änderung</param>
    public FilterChangedEventArgs(FilterChange change)
    {
        // The change is fixed at creation so every handler sees the same value.
        Change = change;
    }
}
