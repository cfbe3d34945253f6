/*
 * Adds two read-only flags to the base serialization info, copied from constructor arguments with
 * other names.
 */
using System.Collections.Generic;
using BosMon.Utils;

internal sealed class TelegramSerializationOptions : BosMon.Data.Telegrams.TelegramSerializationAdditionalInfo
{
    public readonly bool IsCompactFormat;
    public readonly bool IsSignedFormat;

    public TelegramSerializationOptions(bool xmlSaveRawData, bool noEncodedAdrSrc, bool isTranslation, IList<int> regions)
        : base(xmlSaveRawData, regions)
    {
        // IsCompactFormat comes from noEncodedAdrSrc, and IsSignedFormat from isTranslation.
        IsCompactFormat = noEncodedAdrSrc;
        IsSignedFormat = isTranslation;
    }
}
