/*
 * Declares P/Invoke bindings to a native 32-bit library, and each call returns the native int
 * status. Most calls take a channel number, and many also take a module number. Buffers go in as a
 * byte array with an explicit length. Results come back through ref parameters or through a
 * SymbolSample array that the caller allocates.
 */
using System.Runtime.InteropServices;

internal static class BosMon32Native
{
    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_Init")]
    public static extern int Init();

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_Close")]
    public static extern int Close();

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_AddChannel")]
    public static extern int AddChannel(uint channel);

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_DelChannel")]
    public static extern int DelChannel(uint channel);

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_ActivateDemodModule")]
    public static extern int ActivateDemodModule(uint channel, uint module);

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_DeactivateDemodModule")]
    public static extern int DeactivateDemodModule(uint channel, uint module);

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_DemodBuf16Bit1Channel")]
    public static extern int DemodBuf16Bit1Channel(uint channel, byte[] buffer, uint length);

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_DemodBuf16Bit1of2Channels")]
    public static extern int DemodBuf16Bit1of2Channels(uint channel, byte[] buffer, uint length, uint channelIndex);

    /// <summary>
    /// The native side writes the count into the ref argument; the return value is only the status.
    /// </summary>
    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_GetSymbolsCount")]
    public static extern int GetSymbolsCount(uint channel, uint module, ref uint count);

    /// <summary>
    /// The caller allocates the array. [In][Out] passes its contents in and copies the elements
    /// written by the native side back out. The count argument describes how many elements the
    /// array holds.
    /// </summary>
    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_GetSymbols")]
    public static extern int GetSymbols(uint channel, uint module, [In] [Out] SymbolSample[] symbols, uint count);

    /// <summary>
    /// LPStr marshals the string as a null-terminated ANSI character string.
    /// </summary>
    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_SetDebug")]
    public static extern int SetDebug(uint channel, [MarshalAs(UnmanagedType.LPStr)] string debug);

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_GetLibVersion")]
    public static extern int GetLibVersion(ref Address24 version);

    /// <summary>
    /// The parameter value is returned through the ref argument, not through the int result.
    /// </summary>
    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_GetActiveDemodModuleParam")]
    public static extern int GetActiveDemodModuleParam(uint channel, uint module, uint parameter, ref uint value);

    [DllImport("BosMonLib32.dll", EntryPoint = "GALSALIX_SetActiveDemodModuleParam")]
    public static extern int SetActiveDemodModuleParam(uint channel, uint module, uint parameter, uint value);
}
