using System.Drawing;

using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;

/// <summary>
/// Telegram row for POCSAG pager telegrams
/// </summary>
internal sealed class PocsagRowPresenter : TelegramDescriptionBase<PocsagTelegram, PocsagDescription>
{
    public PocsagRowPresenter(MainFormConfiguration configuration, System.Windows.Forms.DataGridViewCellStyle cellStyle, PocsagTelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
    }

    #region Static fields

    /// <summary>
    /// Loaded once and shared by every POCSAG row, so a row must not dispose or alter it.
    /// </summary>
    private static readonly Image _imageTelegram = ResourceIcons.GetPocsagIcon();

    #endregion

    #region Image override
    /// <summary>
    /// Returns an image for a POCSAG telegram.
    /// </summary>
    public override Image GetPreviewImage()
    {
        return _imageTelegram;
    }
    #endregion

    #region Pocsag message
    /// <summary>
    /// Returns the pocsag message.
    /// </summary>
    public override string GetTextField23()
    {
        return Telegram.Message;
    }
	#endregion

	#region Pocsag description
	/// <summary>
	/// Returns the long description of the pocsag function, or the function itself.
	/// </summary>
	public override string GetTextField22()
    {
        string s = Description?.FunctionDescription?.GetDisplayLongDescription();
        // A missing description, a missing function description, or an empty long text all fall
        // back to the function value as text.
        return (s != null && s.Length > 0) ? s : Telegram.Func.ToString();
    }
	#endregion

	#region Pocsag short description
	/// <summary>
	/// Returns the short description of the pocsag function, or the function itself.
	/// </summary>
	public override string GetTextField21()
    {
        string s = Description?.FunctionDescription?.GetDisplayShortDescription();
        return ((s != null) && (s.Length > 0)) ? s : Telegram.Func.ToString();
    }
    #endregion
}
