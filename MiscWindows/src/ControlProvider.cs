/*
 * Base class for builders that create a control for a Cell2, with an optional auxiliary control
 * that defaults to none.
 */
using System.Windows.Forms;
using BosMon;
using XPTable.Models;

internal abstract class ControlProvider
{
    public abstract Control CreateControl(Cell2 vehicle);

    public virtual Control CreateAuxiliaryControl(Cell2 vehicle, Control a)
    { return null; }
}
