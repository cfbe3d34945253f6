using System;

using System.Runtime.InteropServices;
using MmResult = WaveErrorCode;

#nullable disable
#pragma warning disable 3001, 3002, 3003, 8981

internal sealed partial class WaveInInterop
{
  [DllImport("winmm.dll", EntryPoint = "mmioStringToFOURCC")]
  public static extern int MmioStringToFOURCC([MarshalAs(UnmanagedType.LPStr)] string p0, int p1);

  [DllImport("winmm.dll", EntryPoint = "waveInGetNumDevs")]
  public static extern int WaveInGetNumDevs();

  /// <summary>
  /// p2 is the byte size of p1, and WaveInCapabilities must match the wide layout CharSet.Auto selects.
  /// </summary>
  [DllImport("winmm.dll", EntryPoint = "waveInGetDevCaps", CharSet = CharSet.Auto)]
  public static extern MmResult WaveInGetDevCaps(int p0, out WaveInCapabilities p1, int p2);

  /// <summary>
  /// A header must be prepared on the same handle before being queued.
  /// </summary>
  [DllImport("winmm.dll", EntryPoint = "waveInAddBuffer")]
  public static extern MmResult WaveInAddBuffer(nint p0, WaveHeader p1, int p2);

  [DllImport("winmm.dll", EntryPoint = "waveInClose")]
  public static extern MmResult WaveInClose(nint p0);

  /// <summary>
  /// Keep the delegate referenced until close, or the collector may free it while Windows still
  /// calls it.
  /// </summary>
  [DllImport("winmm.dll", EntryPoint = "waveInOpen")]
  public static extern MmResult WaveInOpen(out nint p0, int p1, BaseHeader p2, WaveInInterop.WaveInCallback p3, int p4, int p5);

  [DllImport("winmm.dll", EntryPoint = "waveInOpen")]
  public static extern MmResult WaveInOpen(out nint p0, int p1, BaseHeader p2, nint p3, int p4, int p5);

  [DllImport("winmm.dll", EntryPoint = "waveInPrepareHeader")]
  public static extern MmResult WaveInPrepareHeader(nint p0, WaveHeader p1, int p2);

  [DllImport("winmm.dll", EntryPoint = "waveInUnprepareHeader")]
  public static extern MmResult WaveInUnprepareHeader(nint p0, WaveHeader p1, int p2);

  /// <summary>
  /// Reset returns all queued buffers as done; do it before unpreparing and closing.
  /// </summary>
  [DllImport("winmm.dll", EntryPoint = "waveInReset")]
  public static extern MmResult WaveInReset(nint p0);

  [DllImport("winmm.dll", EntryPoint = "waveInStart")]
  public static extern MmResult WaveInStart(nint p0);

  [DllImport("winmm.dll", EntryPoint = "waveInStop")]
  public static extern MmResult WaveInStop(nint p0);

  public delegate void WaveInCallback(nint p0, WaveNative.WaveMessage p1, int p2, WaveHeader p3, int p4);
}
