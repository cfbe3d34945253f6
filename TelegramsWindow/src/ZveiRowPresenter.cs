using System.Drawing;

using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;

/// <summary>
/// Telegram row for ZVEI telegrams
/// </summary>
internal class ZveiRowPresenter : TelegramDescriptionBase<ITelegram, ZveiDescription>
{
    public ZveiRowPresenter(MainFormConfiguration configuration, System.Windows.Forms.DataGridViewCellStyle cellStyle, ITelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
    }

    #region Static fields

    /// <summary>
    /// Shared by every ZVEI row, so no row may dispose or alter it.
    /// </summary>
    private static readonly Image imageTelegram = ResourceIcons.GetZveiIcon();

    #endregion

    #region Image override
    /// <summary>
    /// Returns an image for a ZVEI telegram.
    /// </summary>
    public override Image GetPreviewImage()
    {
        return imageTelegram;
    }
    #endregion

    #region Zvei description
    /// <summary>
    /// Returns the long description, or the base text if there is none.
    /// </summary>
    public override string GetTextField23()
    {
        string s = Description?.GetDisplayLongDescription();
        // A missing or empty long description is replaced by GetFallbackText.
        return (s != null && s.Length > 0) ? s : base.GetTextField23();
    }
    #endregion
}
