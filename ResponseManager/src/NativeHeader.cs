/*
 * Sequentially laid out class for unmanaged calls. Its constructor demands unmanaged-code
 * permission, then sets Size to its own marshalled size, Flags to 0, Handle to null and MaxItems
 * to 100.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential)]
internal sealed class NativeHeader
{
	public int Size;

	public int Flags;

	public IntPtr Handle;

	public int MaxItems;

	public NativeHeader()
	{
		SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
		permission.Demand();
		this.Size = Marshal.SizeOf(typeof(NativeHeader));
		this.Flags = 0;
		this.Handle = IntPtr.Zero;
		this.MaxItems = 100;
	}
}
