/*
 * A button that never takes focus, because it clears the Selectable style.
 */
using System.Windows.Forms;

internal sealed class NonSelectableButton : System.Windows.Forms.Button
{
    public NonSelectableButton() //no focus for buttons
        : base()
    {
        this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
    }
}
