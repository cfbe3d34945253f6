/*
 * Event data for a cancellable combobox-open event on a port cell, created with Cancel false. It
 * carries the source CellItem, a Point location and a label that starts as the cell's
 * SelectedText; handlers can read or replace each through the get and set methods.
 */
using System.Windows.Forms;
using System.Drawing;

sealed class TelegramSerialPortComboboxOpenEventArgs : System.ComponentModel.CancelEventArgs
{
    private Point location;
    private CellItem source;
    private string label = string.Empty;

    public TelegramSerialPortComboboxOpenEventArgs(CellItem aSource, Point aLocation)
        : base(false)
    {
        SetSource(aSource);
        SetLocation(aLocation);
        SetLabel(aSource.SelectedText);
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string label)
    {
        this.label = label;
    }

    public Point GetLocation()
    {
        return this.location;
    }

    public void SetLocation(Point location)
    {
        this.location = location;
    }

    public CellItem GetSource()
    {
        return this.source;
    }

    public void SetSource(CellItem source)
    {
        this.source = source;
    }
}
