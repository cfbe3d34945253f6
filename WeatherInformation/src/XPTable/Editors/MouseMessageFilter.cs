/*
 * Message filter that hands a fixed set of window messages to a replaceable client before the
 * application dispatches them.
 */
using System.Security.Permissions;
using System.Windows.Forms;

namespace XPTable.Editors;

public sealed class MouseMessageFilter : IMessageFilter
{
	private IMouseMessageFilterClient target;

	public MouseMessageFilter(IMouseMessageFilterClient target)
	{
		this.target = target;
	}

	public IMouseMessageFilterClient GetTarget()
	{
		return this.target;
	}

	public void SetTarget(IMouseMessageFilterClient target)
	{
		this.target = target;
	}

	public bool PreFilterMessage(ref Message message)
	{
		if (this.GetTarget() == null) {
			return false;
		}
		// Only these two inclusive message-number ranges are forwarded, after demanding UI
		// permission for all windows. The target's return value decides the outcome, and true
		// stops dispatch. Control.FromChildHandle gives null when no control owns the handle.
		if ((message.Msg >= 512 && message.Msg <= 525) || (message.Msg >= 160 && message.Msg <= 172)) {
			UIPermission permission = new UIPermission(UIPermissionWindow.AllWindows);
			permission.Demand();
			Control control = Control.FromChildHandle(message.HWnd);
			return this.GetTarget().ProcessMouseMessage(control, (WindowMessage)message.Msg, message.WParam.ToInt64(), message.LParam.ToInt64());
		}
		return false;
	}
}
