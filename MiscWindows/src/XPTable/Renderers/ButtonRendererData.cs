/*
 * Stores a push-button drawing state and an arrow point, each set and read through paired
 * accessors. The point starts as (-1, -1).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace XPTable.Renderers;

public sealed class ButtonRendererData
{
    private PushButtonState buttonState;

    private int arrowX = -1;

    private int arrowY = -1;

    public ButtonRendererData()
    {
        buttonState = PushButtonState.Normal;
        arrowX = -1;
        arrowY = -1;
    }

    public PushButtonState GetState()
    {
        return buttonState;
    }

    public void SetState(PushButtonState state)
    {
        // A value that is not a PushButtonState member, such as an arbitrary cast integer, throws
        // InvalidEnumArgumentException instead of being stored.
        if (!Enum.IsDefined(typeof(PushButtonState), state))
        {
            throw new InvalidEnumArgumentException(StringResources.Resolve(835317055), (int)state, typeof(PushButtonState));
        }
        buttonState = state;
    }

    public Point GetLocation()
    {
        // A new Point is built on each call, so changing it leaves the stored coordinates
        // unchanged.
        return new Point(arrowX, arrowY);
    }

    public void SetLocation(Point location)
    {
        arrowX = location.X;
        arrowY = location.Y;
    }
}
