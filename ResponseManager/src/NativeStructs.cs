/*
 * Plain field layouts: a window message record with handle, flags, parameters, time and point, and
 * edge coordinates plus an extra integer.
 */
using System;

internal struct NativeMessageInfo
{
	public IntPtr Handle;
	public uint Flags;
	public IntPtr WParam;
	public IntPtr LParam;
	public uint Timestamp;
	public PointInt Position;
}


internal struct NativeBounds
{
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;
	public int Extra;
}
