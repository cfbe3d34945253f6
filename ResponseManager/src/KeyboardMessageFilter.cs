/*
 * Application message filter that forwards the Win32 key-down, key-up, system-key-down and
 * system-key-up messages to a MainForm. With no target set, every message passes on. For the
 * listed codes it demands UI permission for all windows, then returns the form's answer from
 * ProcessKeyMessage; a true answer stops further dispatch of the message.
 */
using System.Security.Permissions;
using System.Windows.Forms;

internal sealed class KeyboardMessageFilter : IMessageFilter
  {
  private MainForm target;

  public KeyboardMessageFilter(MainForm refForm) => this.target = refForm;

  public MainForm GetFilterTarget() => this.target;

  public void SetFilterTarget(MainForm refForm) => this.target = refForm;

  public bool PreFilterMessage(ref Message m)
  {
    if (this.GetFilterTarget() == null)
      return false;
    switch (m.Msg)
    {
      case 256:
      case 257:
      case 260:
      case 261:
        new UIPermission(UIPermissionWindow.AllWindows).Demand();
        return this.GetFilterTarget().ProcessKeyMessage(Control.FromChildHandle(m.HWnd), (WindowMessage) m.Msg, m.WParam.ToInt64(), m.LParam.ToInt64());
      default:
        return false;
    }
  }
}
