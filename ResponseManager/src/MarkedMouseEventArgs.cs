/*
 * Copies button, clicks and position from a GridMouseEventArgs and adds a handled flag that starts
 * false for callers to set.
 */
using System.Windows.Forms;

internal sealed class MarkedMouseEventArgs : GridMouseEventArgs
  {
  private bool handled;

  public MarkedMouseEventArgs(GridMouseEventArgs value)
    : base(value.GetButton(), value.GetClicks(), value.GetX(), value.GetY(), (MouseEventArgs) value)
  {
    this.SetHandled(false);
  }

  public bool IsHandled() => this.handled;

  public void SetHandled(bool value) => this.handled = value;
}
