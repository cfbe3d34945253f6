/*
 * Presents a ZVEI/DTMF telegram as a grid row: the constructor inspects the telegram once and
 * caches a flag and a code text, and the overrides only return those cached values for the icon
 * and two text columns. Telegrams that are not a ZveiDtmfTelegram keep the defaults, which give
 * the plain icon and empty text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Data.Telegrams;

/// <summary>
/// Telegram row for ZVEI and DTMF telegrams
/// </summary>
internal sealed class DtmfRowPresenter : ZveiRowPresenter
{
    #region Fields

    private bool telegram_fixed;

    private string zveiCode = string.Empty;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates an instance of the class
    /// </summary>
    public DtmfRowPresenter(MainFormConfiguration parent, DataGridViewCellStyle cellStyle, ITelegram laTelegram) : base(parent, cellStyle, laTelegram)
    {
        ZveiDtmfTelegram zveiDtmfTelegram = laTelegram as ZveiDtmfTelegram;

        if (zveiDtmfTelegram != null)
        {
            // Tests bit value 2 of Flags: Flags 3 gives 3 & 2 = 2, so true; Flags 1 gives 0, so
            // false.
            this.telegram_fixed = (((Telegram)zveiDtmfTelegram).Flags & 2u) == 2u;

            string tone = zveiDtmfTelegram.DtmfTone;

            // Tones are compared with string equality in order; the first match sets the code and
            // an unmatched tone leaves the empty default.
            if (tone == ResourceStrings.GetString(-2076574061))
            {
                this.zveiCode = ResourceStrings.GetString(-2076576893);
            }
            else if (tone == ResourceStrings.GetString(-2076576925))
            {
                this.zveiCode = ResourceStrings.GetString(-2076576880);
            }
            else if (tone == ResourceStrings.GetString(-2076576917))
            {
                this.zveiCode = ResourceStrings.GetString(-2076576863);
            }
            else if (tone == ResourceStrings.GetString(-2076576909))
            {
                this.zveiCode = ResourceStrings.GetString(-2076576836);
            }
            else if (tone == ResourceStrings.GetString(-2076576901))
            {
                this.zveiCode = ResourceStrings.GetString(-2076576819);
            }
        }
    }
	#endregion

	#region Static fields

	/// <summary>
	/// Static, so each icon is loaded once and shared by all rows of this type.
	/// </summary>
	private static readonly Image imageFixed = ResourceIcons.GetZveiDtmfFlaggedIcon();

    private static readonly Image imageTelegram = ResourceIcons.GetZveiIcon();

    #endregion

    #region Zvei code
    /// <summary>
    /// Returns the zvei code text.
    /// </summary>
    public override string GetTextField30()
    {
        return this.zveiCode;
    }
    #endregion

    #region Image
    /// <summary>
    /// Returns an image for the particular telegram.
    /// </summary>
    public override Image GetPreviewImage()
    {
        return (this.telegram_fixed) ? imageFixed : imageTelegram;
    }
    #endregion

    #region Zvei description
    /// <summary>
    /// Returns the zvei code text.
    /// </summary>
    public override string GetTextField23()
    {
        // Returns the same cached code as GetTextField30, replacing the base long-description
        // lookup.
        return this.zveiCode;
    }
    #endregion
}
