using System;

/// <summary>
/// Value struct holding a window handle, message id, two parameters, a time and a point.
/// </summary>
internal struct NativeMessage
{
    public IntPtr Handle;
    public uint Message;
    public IntPtr WParam;
    public IntPtr LParam;
    public uint Time;
    public NativePoint Point;
}
