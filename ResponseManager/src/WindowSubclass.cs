/*
 * Subclasses a native window by replacing its window procedure with a managed callback. Each
 * message passes through the overridable WndProc, whose default forwards it to the procedure that
 * was installed before. Call Hook before Unhook; Unhook puts the saved procedure back and clears
 * the stored handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class WindowSubclass
{
	/// <summary>
	/// Index that makes SetWindowLong replace the window procedure slot.
	/// </summary>
	private const int GWL_WNDPROC = -4;

	private IntPtr handle;
	/// <summary>
	/// Held in a field so the delegate, and the native thunk given to SetWindowLong, stay alive
	/// with the instance; if it were collected while hooked, native calls would land in freed code.
	/// </summary>
	private WndProcDelegate wndProcDelegate;
	private IntPtr previousWndProc;


	[DllImport("User32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto, SetLastError = true)]
	private static extern IntPtr SetWindowLong(IntPtr hWnd, int index, WndProcDelegate newProc);

	[DllImport("User32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto, SetLastError = true)]
	private static extern IntPtr SetWindowLong(IntPtr hWnd, int index, IntPtr newProc);

	[DllImport("User32.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Auto, SetLastError = true)]
	private static extern IntPtr CallWindowProc(IntPtr previousProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);


	public WindowSubclass()
	{
		this.wndProcDelegate = new WndProcDelegate(this.WindowProcedure);
	}


	public void Hook(IntPtr handle)
	{
		this.handle = handle;
		// SetWindowLong returns the procedure it replaced, and CallPreviousWndProc later forwards
		// to it.
		this.previousWndProc = SetWindowLong(handle, GWL_WNDPROC, this.wndProcDelegate);
	}


	public void Unhook()
	{
		SetWindowLong(this.handle, GWL_WNDPROC, this.previousWndProc);
		this.handle = IntPtr.Zero;
		this.previousWndProc = IntPtr.Zero;
	}


	protected virtual void WndProc(ref Message m)
	{
		this.CallPreviousWndProc(ref m);
	}


	public void CallPreviousWndProc(ref Message m)
	{
		m.Result = CallWindowProc(this.previousWndProc, m.HWnd, m.Msg, m.WParam, m.LParam);
	}


	private IntPtr WindowProcedure(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
	{
		// Wraps the raw arguments in a Message so overrides can set Result, which becomes the
		// native return value.
		Message m = Message.Create(hWnd, msg, wParam, lParam);
		this.WndProc(ref m);
		return m.Result;
	}


	public IntPtr GetHandle()
	{
		return this.handle;
	}


	private delegate IntPtr WndProcDelegate(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
}
