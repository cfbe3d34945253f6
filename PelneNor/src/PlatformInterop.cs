/*
 * Forwards each call to one of two native binding classes, chosen on every call by
 * Environment.Is64BitProcess: BosMon32Native in a 32-bit process and BosMon64Native otherwise.
 * Each method passes its arguments through unchanged and returns the native int result as is. The
 * class keeps no state of its own. The wrapper names differ from the native functions they call,
 * so go by the call each method makes.
 */
using System;
using System.Runtime.CompilerServices;

internal static class PlatformInterop {
  /// <summary>
  /// Calls Init with no arguments.
  /// </summary>
  public static int GetCurrentProcessId() {
    if (!Environment.Is64BitProcess) return BosMon32Native.Init();

    return BosMon64Native.Init();
  }

  /// <summary>
  /// Calls Close with no arguments.
  /// </summary>
  public static int GetCurrentThreadId() {
    if (!Environment.Is64BitProcess) return BosMon32Native.Close();

    return BosMon64Native.Close();
  }

  /// <summary>
  /// Passes the channel number to AddChannel.
  /// </summary>
  public static int CloseHandle(uint channel) {
    if (!Environment.Is64BitProcess) return BosMon32Native.AddChannel(channel);

    return BosMon64Native.AddChannel(channel);
  }

  /// <summary>
  /// Passes the channel number to DelChannel.
  /// </summary>
  public static int ReleaseMemory(uint channel) {
    if (!Environment.Is64BitProcess) return BosMon32Native.DelChannel(channel);

    return BosMon64Native.DelChannel(channel);
  }

  /// <summary>
  /// Calls ActivateDemodModule for the given channel and module.
  /// </summary>
  public static int GetProcessInfo(uint channel, uint module) {
    if (!Environment.Is64BitProcess) return BosMon32Native.ActivateDemodModule(channel, module);

    return BosMon64Native.ActivateDemodModule(channel, module);
  }

  /// <summary>
  /// Calls DeactivateDemodModule for the given channel and module.
  /// </summary>
  public static int GetThreadInfo(uint channel, uint module) {
    if (!Environment.Is64BitProcess) return BosMon32Native.DeactivateDemodModule(channel, module);

    return BosMon64Native.DeactivateDemodModule(channel, module);
  }

  /// <summary>
  /// Hands buffer and length to DemodBuf16Bit1Channel as given; length is not compared with
  /// buffer.Length here.
  /// </summary>
  public static int ReadMemory(uint channel, byte[] buffer, uint length) {
    if (!Environment.Is64BitProcess) return BosMon32Native.DemodBuf16Bit1Channel(channel, buffer, length);

    return BosMon64Native.DemodBuf16Bit1Channel(channel, buffer, length);
  }

  /// <summary>
  /// Same as ReadMemory, with channelIndex also passed to DemodBuf16Bit1of2Channels.
  /// </summary>
  public static int WriteMemory(uint channel, byte[] buffer, uint length, uint channelIndex) {
    if (!Environment.Is64BitProcess) return BosMon32Native.DemodBuf16Bit1of2Channels(channel, buffer, length, channelIndex);

    return BosMon64Native.DemodBuf16Bit1of2Channels(channel, buffer, length, channelIndex);
  }

  /// <summary>
  /// Because count is passed by ref, the native GetSymbolsCount can write a value back into the
  /// caller's variable.
  /// </summary>
  public static int ChangeProtection(uint channel, uint module, ref uint count) {
    if (!Environment.Is64BitProcess) return BosMon32Native.GetSymbolsCount(channel, module, ref count);

    return BosMon64Native.GetSymbolsCount(channel, module, ref count);
  }

  /// <summary>
  /// Passes the caller's symbols array together with count to GetSymbols.
  /// </summary>
  public static int QueryMemory(uint channel, uint module, SymbolSample[] symbols, uint count) {
    if (!Environment.Is64BitProcess) return BosMon32Native.GetSymbols(channel, module, symbols, count);

    return BosMon64Native.GetSymbols(channel, module, symbols, count);
  }

  public static int GetModuleHandle(uint channel, string path) {
    if (!Environment.Is64BitProcess) return BosMon32Native.SetDebug(channel, path);

    return BosMon64Native.SetDebug(channel, path);
  }

  /// <summary>
  /// Because version is passed by ref, GetLibVersion can fill in the caller's Address24.
  /// </summary>
  public static int QueryThreadContext(ref Address24 version) {
    if (!Environment.Is64BitProcess) return BosMon32Native.GetLibVersion(ref version);

    return BosMon64Native.GetLibVersion(ref version);
  }

  /// <summary>
  /// Because value is passed by ref, it can carry the parameter value back from
  /// GetActiveDemodModuleParam.
  /// </summary>
  public static int ProtectMemory(uint channel, uint module, uint param, ref uint value) {
    if (!Environment.Is64BitProcess) return BosMon32Native.GetActiveDemodModuleParam(channel, module, param, ref value);

    return BosMon64Native.GetActiveDemodModuleParam(channel, module, param, ref value);
  }

  public static int AllocateMemory(uint channel, uint module, uint param, uint value) {
    if (!Environment.Is64BitProcess) return BosMon32Native.SetActiveDemodModuleParam(channel, module, param, value);

    return BosMon64Native.SetActiveDemodModuleParam(channel, module, param, value);
  }
}
