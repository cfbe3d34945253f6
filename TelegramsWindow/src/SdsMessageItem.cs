/*
 * Supplies the text fields and preview icon for an SDS message telegram paired with a TETRA ISSI
 * description. Text comes from the telegram (recipient and message) or from the description and
 * its parent vehicle, with empty strings when those are null.
 */
using System.Drawing;

using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;

internal sealed class SdsMessageItem : TelegramDescriptionBase<SdsMessageTelegram, TetraIssiDescription>
{
    public SdsMessageItem(MainFormConfiguration configuration, System.Windows.Forms.DataGridViewCellStyle cellStyle, SdsMessageTelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
    }

    /// <summary>
    /// Loaded once per type; every item returns the same Image instance.
    /// </summary>
    private static Image previewImage = ResourceIcons.GetSdsLocationIcon();

    public override Image GetPreviewImage() => previewImage;

    public override string GetTextField03()
        => ((SdsTelegram)Telegram)
               .To;

    public override string GetTextField06()
        => Description?.GetDisplayLocation() ?? string.Empty;

    public override string GetTextField17()
        => Description?.GetDisplayLongDescription()
           ?? string.Empty;

    public override string GetTextField18()
        => Description?.GetDisplayShortDescription()
           ?? string.Empty;

    public override string GetTextField23()
        => Telegram
               .Message;

    /// <summary>
    /// Empty when the description, its parent or the site is null, and also when the site is empty.
    /// </summary>
    public override string GetTextField04() => ((DescriptionWithLocationAndParent<TetraIssiDescription, VehicleDescription>) Description)
            ?.Parent
           ?.Site is string str
        && str.Length > 0
            ? str
            : string.Empty;

    public override string GetTextField31() => ((DescriptionWithLocationAndParent<TetraIssiDescription, VehicleDescription>) Description)
            ?.Parent
           ?.VehicleType is string str
        && str.Length > 0
            ? str
            : string.Empty;

    public override string GetTextField32() => ((DescriptionWithLocationAndParent<TetraIssiDescription, VehicleDescription>) Description)
            ?.Parent
           ?.ExternalId is string str
        && str.Length > 0
            ? str
            : string.Empty;
}
