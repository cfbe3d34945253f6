/*
 * Declares the same bindings as the 32-bit class, against the 64-bit library; entry points and
 * signatures match one for one and only the DLL name differs. A change to a signature here needs
 * the identical change in the 32-bit class, or the two will disagree on how arguments are
 * marshalled. As there, each call returns the native int status, and outputs come back through ref
 * parameters or the caller-allocated SymbolSample array.
 */
using System.Runtime.InteropServices;

internal static class BosMon64Native
{
    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_Init")]
    public static extern int Init();

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_Close")]
    public static extern int Close();

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_AddChannel")]
    public static extern int AddChannel(uint channel);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_DelChannel")]
    public static extern int DelChannel(uint channel);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_ActivateDemodModule")]
    public static extern int ActivateDemodModule(uint channel, uint module);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_DeactivateDemodModule")]
    public static extern int DeactivateDemodModule(uint channel, uint module);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_DemodBuf16Bit1Channel")]
    public static extern int DemodBuf16Bit1Channel(uint channel, byte[] buffer, uint length);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_DemodBuf16Bit1of2Channels")]
    public static extern int DemodBuf16Bit1of2Channels(uint channel, byte[] buffer, uint length, uint channelIndex);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_GetSymbolsCount")]
    public static extern int GetSymbolsCount(uint channel, uint module, ref uint count);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_GetSymbols")]
    public static extern int GetSymbols(uint channel, uint module, [In] [Out] SymbolSample[] symbols, uint count);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_SetDebug")]
    public static extern int SetDebug(uint channel, [MarshalAs(UnmanagedType.LPStr)] string debug);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_GetLibVersion")]
    public static extern int GetLibVersion(ref Address24 version);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_GetActiveDemodModuleParam")]
    public static extern int GetActiveDemodModuleParam(uint channel, uint module, uint parameter, ref uint value);

    [DllImport("BosMonLib64.dll", EntryPoint = "GALSALIX_SetActiveDemodModuleParam")]
    public static extern int SetActiveDemodModuleParam(uint channel, uint module, uint parameter, uint value);
}
