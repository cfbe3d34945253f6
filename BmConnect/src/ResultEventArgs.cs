/*
 * Event arguments carrying one device descriptor as the result.
 */
#region Using Directives

using System;

#endregion

internal sealed class ResultEventArgs : EventArgs
{
    public readonly DeviceDescriptor Result;

    public ResultEventArgs(DeviceDescriptor result)
    {
        this.Result = result;
    }
}
