/*
 * Supplies the icon and display text for one SDS status telegram row. Vehicle columns are read
 * from the nested vehicle description and status columns from the nested status description. The
 * numeric status is turned into text once, in the constructor, and is reused as the fallback
 * whenever no status description text exists.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal sealed class SdsStatusRow : TelegramDescriptionBase<SdsStatusTelegram, VehicleWithStatusDescription>
{
    private static Image sdsIcon = ResourceIcons.GetSdsLocationIcon();
    /// <summary>
    /// Decimal text of the telegram's ushort status code, fixed for the row's lifetime; for
    /// example, status 3 gives "3".
    /// </summary>
    private readonly string statusText = default;

    public SdsStatusRow(MainFormConfiguration configuration, DataGridViewCellStyle cellStyle, SdsStatusTelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
        ushort status = telegram.Status;
        string text = status.ToString();
        statusText = text;
    }

    [SpecialName]
    public override Image GetPreviewImage()
    {
        return sdsIcon;
    }

    [SpecialName]
    public override string GetTextField03()
    {
        return Telegram.To;
    }

    [SpecialName]
    public override string GetTextField17()
    {
        string description = Description?.StatusDescription?.GetDisplayLongDescription();
        // Only null triggers the fallback here, so an empty description shows as an empty cell
        // rather than as the status number.
        if (description != null)
        {
            return description;
        }

        return statusText;
    }

    [SpecialName]
    public override string GetTextField18()
    {
        string description = Description?.StatusDescription?.GetDisplayShortDescription();
        if (description != null)
        {
            return description;
        }

        return statusText;
    }

    [SpecialName]
    public override string GetTextField23()
    {
        string description = Description?.StatusDescription?.GetDisplayLongDescription();
        // Unlike fields 17 and 18, an empty description also falls back here, and the fallback
        // puts a resource string in front of the status number instead of returning it bare.
        if (!string.IsNullOrEmpty(description))
        {
            return description;
        }

        return ResourceStrings.GetString(-2076575060) + statusText;
    }

    [SpecialName]
    public override string GetTextField04()
    {
        // Needs both the outer description and its VehicleDescription to be present; a null at
        // either level yields an empty string.
        string text = Description?.VehicleDescription?.Site;
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }

    [SpecialName]
    public override string GetTextField31()
    {
        string text = Description?.VehicleDescription?.VehicleType;
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }

    [SpecialName]
    public override string GetTextField32()
    {
        string text = Description?.VehicleDescription?.ExternalId;
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }
}
