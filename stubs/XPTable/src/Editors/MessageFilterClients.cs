// XPTable stand-in (see README, "XPTable"): the clients of the key and mouse message filters and the window messages
// they pass on; 030's copies of the two interfaces stand in its Interfaces.cs among plug-in interfaces (left out), and no
// copy holds the message enum. Written from the filters and the cell editor, their callers.
using System.Windows.Forms;

namespace XPTable.Editors
{
	/// <summary>Gets the mouse messages of the application while an editor is shown; true swallows the message.</summary>
	public interface IMouseMessageFilterClient
	{
		bool ProcessMouseMessage(Control target, WindowMessage msg, long wParam, long lParam);
	}

	/// <summary>Gets the key messages of the application while an editor is shown; true swallows the message.</summary>
	public interface IKeyMessageFilterClient
	{
		bool ProcessKeyMessage(Control target, WindowMessage msg, long wParam, long lParam);
	}

	/// <summary>The window messages the filters pass on (Win32 values).</summary>
	public enum WindowMessage
	{
		WM_KEYDOWN = 0x0100,
		WM_KEYUP = 0x0101,
		WM_SYSKEYDOWN = 0x0104,
		WM_SYSKEYUP = 0x0105,
		WM_NCLBUTTONDOWN = 0x00A1,
		WM_NCRBUTTONDOWN = 0x00A4,
		WM_NCMBUTTONDOWN = 0x00A7,
		WM_NCXBUTTONDOWN = 0x00AB,
		WM_LBUTTONDOWN = 0x0201,
		WM_RBUTTONDOWN = 0x0204,
		WM_MBUTTONDOWN = 0x0207,
		WM_XBUTTONDOWN = 0x020B,
	}
}
