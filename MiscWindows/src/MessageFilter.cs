/*
 * Intercepts keyboard messages in the application message loop and hands them to the current
 * IHitTester. Its return value decides whether the message is swallowed. With no target set, every
 * message passes through.
 */
using System.Security.Permissions;
using System.Windows.Forms;

internal sealed class MessageFilter : IMessageFilter
{
	private IHitTester table;

	public MessageFilter(IHitTester table)
	{
		this.table = table;
	}

	public IHitTester GetTable()
	{
		return table;
	}

	public void SetTable(IHitTester value)
	{
		table = value;
	}

	public bool PreFilterMessage(ref Message m)
	{
		if (GetTable() == null)
		{
			return false;
		}
		// Only WM_KEYDOWN (256), WM_KEYUP (257), WM_SYSKEYDOWN (260) and WM_SYSKEYUP (261) are
		// forwarded.
		if (m.Msg != 256 && m.Msg != 260 && m.Msg != 257 && m.Msg != 261)
		{
			return false;
		}
		// Demand throws a SecurityException when the call stack lacks permission for all windows,
		// so the message is then never forwarded.
		new UIPermission(UIPermissionWindow.AllWindows).Demand();
		// Control.FromChildHandle returns null when no control owns the handle, and that null is
		// passed on as is.
		Control control = Control.FromChildHandle(m.HWnd);
		IHitTester target = GetTable();
		int msg = m.Msg;
		long wParam = m.WParam.ToInt64();
		long lParam = m.LParam.ToInt64();
		return target.__ndae4aba17f84c32ca3b087d9(control, (WindowMessageId)msg, wParam, lParam);
	}
}
