using System.Runtime.InteropServices;

/// <summary>
/// A wave format with the extra bytes that follow the fixed fields (up to 100).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal sealed class ExtendedHeader : BaseHeader
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
    private byte[] extraData = new byte[100];
}
