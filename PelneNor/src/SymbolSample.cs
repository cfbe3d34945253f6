/*
 * Three unsigned 32-bit fields in declaration order, filled by the native GetSymbols call.
 */
using System;

internal struct SymbolSample
{
    public UInt32 Frequency;
    public UInt32 Duration;
    public UInt32 Amplitude;
}
