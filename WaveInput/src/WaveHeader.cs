using System;

using System.Runtime.InteropServices;

#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

/// <summary>
/// Field order and sizes must match the Windows WAVEHDR record exactly.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal sealed class WaveHeader
{
  public nint DataPointer;
  public int BufferLength;
  public int BytesRecorded;
  public nint UserData;
  public WaveHeaderFlags Flags;
  public int LoopCount;
  public nint NextHeader;
  public int Reserved;
}
