/*
 * Exception carrying a WaveErrorCode and a detail string, with its message formatted from a
 * text-resource template where the code fills placeholder 0 and the detail fills placeholder 1.
 */
using System;

internal sealed class WaveInputException : Exception
{
    private WaveErrorCode errorCode;

    private string detail;

    public WaveInputException(WaveErrorCode errorCode, string detail) : base(FormatMessage(errorCode, detail))
    {
        this.errorCode = errorCode;
        this.detail = detail;
    }

    private static string FormatMessage(WaveErrorCode errorCode, string detail)
    {
        string format = TextResources.GetText(1754065845);
        return string.Format(format, errorCode, detail);
    }

    /// <summary>
    /// Throws only for a nonzero code; zero returns without effect.
    /// </summary>
    public static void ThrowIfUnset(WaveErrorCode errorCode, string detail)
    {
        if (errorCode != 0)
        {
            throw new WaveInputException(errorCode, detail);
        }
    }

    public WaveErrorCode GetProcessor()
    {
        var exception = this;
        return exception.errorCode;
    }
}
