/*
 * Carries the pane, event kind and arbitrary value for a cell event. All three are fixed at
 * construction and exposed only through getters, so handlers cannot change them.
 */
#pragma warning disable CS1591
using System;
using System.Windows.Forms;

internal sealed class CellEventArgs : System.EventArgs
{
    #region Fields

    private Pane table;
    private object value;
    private CellEventKind kind;

    #endregion

    #region Constructors / Finalizers

    public CellEventArgs( Pane table, CellEventKind kind, object value )
    {
        this.table = table;
        this.kind = kind;
        // The value may be any object, including null; nothing is checked.
        this.value = value;
    }

    #endregion

    #region Methods

    public Pane GetTable()
    {
        return this.table;
    }

    public CellEventKind GetKind()
    {
        return this.kind;
    }

    public object GetValue()
    {
        return this.value;
    }

    #endregion
}
#pragma warning restore CS1591
