using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using BosMon;

/// <summary>
/// Contains information for the current ComboBox state
/// </summary>
internal sealed class ComboBoxDisplayState
{
    /// <summary>
    /// Contains the state of the ComboBox as it is being drawn
    /// </summary>
    private ComboBoxState _cbState;

    /// <summary>
    /// The x position the mouse cursor is mapped to
    /// </summary>
    private int mousePositionX;

    /// <summary>
    /// The y position the mouse cursor is mapped to
    /// </summary>
    private int mousePositionY;

    /// <summary>
    /// Creates a new ComboBoxDisplayState object
    /// </summary>
    public ComboBoxDisplayState()
    {
        // Holds the combo box drawing state and the last mouse point given to SetHotSpot.
        this._cbState = ComboBoxState.Normal;
        // The hot spot reads (-1,-1) until SetHotSpot is first called.
        this.mousePositionX = -1;
        this.mousePositionY = -1;
    }

    /// <summary>
    /// Gets the state of the ComboBox.
    /// </summary>
    /// <returns>The state.</returns>
    public ComboBoxState GetState()
    {
        return _cbState;
    }

    /// <summary>
    /// Sets the state of the ComboBox
    /// </summary>
    /// <param name="state">The state.</param>
    public void SetState(ComboBoxState state)
    {
        // In case of invalid enum value
        if (!Enum.IsDefined(typeof(ComboBoxState), state))
        {
            // Out-of-range casts are rejected, so GetState only ever returns a defined member.
            throw new InvalidEnumArgumentException("state", (int) state, typeof(ComboBoxState));
        }

        // Set the state
        _cbState = state;
    }

    /// <summary>
    /// Gets the mouse position.
    /// </summary>
    /// <returns>The mouse position.</returns>
    public Point GetHotSpot()
    {
        return new Point(mousePositionX, mousePositionY);
    }

    /// <summary>
    /// Sets the position of the mouse by setting the X and Y co-ords to the given values
    /// </summary>
    /// <param name="pt">The location of the mouse</param>
    public void SetHotSpot(Point pt)
    {
        this.mousePositionX = pt.X;
        this.mousePositionY = pt.Y;
    }
}
