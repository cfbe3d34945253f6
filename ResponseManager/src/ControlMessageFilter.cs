/*
 * Application message filter that offers mouse messages to a replaceable handler before normal
 * dispatch. With no handler set, every message passes on unchanged. For mouse messages it demands
 * all-windows UI permission, finds the target control from the window handle, and returns the
 * handler's result, where true stops the message.
 */
using System.Security.Permissions;
using System.Windows.Forms;

internal sealed class ControlMessageFilter : IMessageFilter
{
	private IControlMessageHandler handler;

	public ControlMessageFilter(IControlMessageHandler handler)
	{
		this.handler = handler;
	}


	public IControlMessageHandler GetHandler()
	{
		return handler;
	}


	public void SetHandler(IControlMessageHandler handler)
	{
		this.handler = handler;
	}


	public bool PreFilterMessage(ref Message m)
	{
		if (this.GetHandler() == null)
		{
			return false;
		}

		// client area mouse messages and non-client area mouse messages
		if ((m.Msg >= 0x200 && m.Msg <= 0x20D) || (m.Msg >= 0xA0 && m.Msg <= 0xAC))
		{
			UIPermission permission = new UIPermission(UIPermissionWindow.AllWindows);
			permission.Demand();

			// FromChildHandle also searches parent windows, so a child window without its own
			// Control maps to the nearest owning control; it may still yield null.
			Control control = Control.FromChildHandle(m.HWnd);

			return this.GetHandler().HandleWindowMessage(control, (MessageType)m.Msg, m.WParam.ToInt64(), m.LParam.ToInt64());
		}

		return false;
	}
}
