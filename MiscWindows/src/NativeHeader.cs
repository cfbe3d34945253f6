/*
 * Header laid out sequentially for marshalling; constructing it demands unmanaged-code permission,
 * records its own marshalled size and starts with Capacity 100.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential)]
internal sealed class NativeHeader
{
    public int StructSize;
    public int Flags;
    public IntPtr Handle;
    public int Capacity;

    public NativeHeader()
    {
        var sp = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
        sp.Demand();
        // The size comes from the marshalled layout: two ints, a pointer and an int, so 16 bytes
        // in a 32-bit process and 24 with alignment in a 64-bit one.
        StructSize = Marshal.SizeOf(typeof(NativeHeader));
        Flags = 0;
        Handle = IntPtr.Zero;
        Capacity = 100;
    }
}
