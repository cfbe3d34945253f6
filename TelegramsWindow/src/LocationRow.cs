/*
 * Supplies the icon and display text for one location telegram row in a grid. Most columns come
 * from an optional vehicle description supplied by the base class, and the coordinates column
 * comes from the telegram itself. Each description-backed field returns an empty string when the
 * description or its value is missing.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using System.Drawing;
using System.Runtime.CompilerServices;

internal sealed class LocationRow : TelegramDescriptionBase<LocationTelegram, VehicleDescription>
{
    public LocationRow(MainFormConfiguration configuration, System.Windows.Forms.DataGridViewCellStyle cellStyle, LocationTelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
    }

    /// <summary>
    /// Loaded once for the type and shared by every LocationRow, so rows do not each load their own
    /// image.
    /// </summary>
    private static Image locationIcon = ResourceIcons.GetSdsLocationIcon();

    [SpecialName]
    public override Image GetPreviewImage()
    {
        return locationIcon;
    }

    [SpecialName]
    public override string GetTextField06()
    {
        // Null-conditional access yields null when no description is attached. That case and an
        // empty value both become string.Empty, so the cell never receives null.
        string text = Description?.GetDisplayLocation();
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }

    [SpecialName]
    public override string GetTextField17()
    {
        string text = Description?.GetDisplayLongDescription();
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }

    [SpecialName]
    public override string GetTextField18()
    {
        string text = Description?.GetDisplayShortDescription();
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }

    [SpecialName]
    public override string GetTextField23()
    {
        // Read straight from the telegram rather than the description, so this column is filled
        // even when no vehicle description is attached.
        return Telegram.Coordinates.ToString();
    }

    [SpecialName]
    public override string GetTextField04()
    {
        // Uses the same empty-string fallback as field 06, and fields 31 and 32 below repeat this
        // pattern for other description values.
        string text = Description?.Site;
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }

    [SpecialName]
    public override string GetTextField31()
    {
        string text = Description?.VehicleType;
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }

    [SpecialName]
    public override string GetTextField32()
    {
        string text = Description?.ExternalId;
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return string.Empty;
    }
}
