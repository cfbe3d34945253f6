/*
 * Installed as an application message filter, this hands keyboard messages to a replaceable client
 * before they are dispatched. The client's return value decides whether the message is consumed.
 */
using System.Security.Permissions;
using System.Windows.Forms;

namespace XPTable.Editors;

/// <summary>
/// Message filter that forwards keyboard messages to a key processor
/// </summary>
public sealed class KeyMessageFilter : IMessageFilter
{
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const int WM_SYSKEYUP = 0x0105;

    private IKeyMessageFilterClient keyProcessor;

    public KeyMessageFilter(IKeyMessageFilterClient keyProcessor)
    {
        this.keyProcessor = keyProcessor;
    }

    public IKeyMessageFilterClient GetKeyProcessor()
    {
        return this.keyProcessor;
    }

    public void SetKeyProcessor(IKeyMessageFilterClient value)
    {
        this.keyProcessor = value;
    }

    #region IMessageFilter Members

    /// <summary>
    /// Filters out a message before it is dispatched.
    /// </summary>
    public bool PreFilterMessage(ref System.Windows.Forms.Message m)
    {
        // With no client, every message passes through unchanged.
        if (GetKeyProcessor() == null) return false;

        // Only key down and key up messages, plain or system, reach the client.
        if (m.Msg != WM_KEYDOWN &&
            m.Msg != WM_SYSKEYDOWN &&
            m.Msg != WM_KEYUP &&
            m.Msg != WM_SYSKEYUP) return false;

        // Throws a security exception if the callers lack window permission.
        new UIPermission(UIPermissionWindow.AllWindows).Demand();

        // The handle is resolved to its owning control, which can be null.
        Control control = Control.FromChildHandle(m.HWnd);
        return GetKeyProcessor().ProcessKeyMessage(control, (WindowMessage)m.Msg, m.WParam.ToInt64(), m.LParam.ToInt64());
    }
    #endregion
}
