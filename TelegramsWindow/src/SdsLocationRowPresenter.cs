using System.Drawing;

using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;

/// <summary>
/// Telegram row for location data SDS telegrams
/// </summary>
internal sealed class SdsLocationRowPresenter : TelegramDescriptionBase<SdsLocationTelegram, TetraIssiDescription>
{
    public SdsLocationRowPresenter(MainFormConfiguration configuration, System.Windows.Forms.DataGridViewCellStyle cellStyle, SdsLocationTelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
    }

    #region static fields

    /// <summary>
    /// Shared by every SDS location row, so no row may dispose or alter it.
    /// </summary>
    private static Image imageTelegram = ResourceIcons.GetSdsLocationIcon();

    #endregion

    #region Image override
    /// <summary>
    /// Returns an image for a TETRA SDS telegram.
    /// </summary>
    public override Image GetPreviewImage()
    {
        return imageTelegram;
    }
	#endregion

	#region SDS destination
	/// <summary>
	/// Returns the TETRA SDS destination address.
	/// </summary>
	public override string GetTextField03()
    {
        return ((SdsTelegram)Telegram).To;
    }
    #endregion

    #region Parsed destination
    /// <summary>
    /// Returns the location string.
    /// </summary>
    public override string GetTextField06()
    {
        string s = Description?.GetDisplayLocation();
        // A missing description or location gives an empty string, so the cell never receives
        // null.
        return (s != null) ? s : string.Empty;
    }
    #endregion

	#region Telegram description
	/// <summary>
	/// Returns the TETRA long description.
	/// </summary>
	public override string GetTextField17()
    {
        string s = Description?.GetDisplayLongDescription();
        return (s != null) ? s : string.Empty;
    }
    #endregion

    #region Telegram short description
	/// <summary>
	/// Returns the TETRA short description.
	/// </summary>
	public override string GetTextField18()
    {
        string s = Description?.GetDisplayShortDescription();
        return (s != null) ? s : string.Empty;
    }
    #endregion

    #region Parsed message
    /// <summary>
    /// Returns the coordinates of the TETRA SDS message.
    /// </summary>
    public override string GetTextField23()
    {
        return Telegram.Coordinates.ToString();
    }
    #endregion

    #region SDS description
    /// <summary>
    /// Returns the site of the vehicle.
    /// </summary>
    public override string GetTextField04()
    {
        // The cast throws if description is set but is not this parent-carrying type. A null
        // description passes the cast, and the null-conditionals yield null. A missing parent or
        // an empty site gives an empty string.
        string siteDescription = ((DescriptionWithLocationAndParent<TetraIssiDescription, VehicleDescription>)Description)?.Parent?.Site;
        return (siteDescription != null && siteDescription.Length > 0) ? siteDescription : string.Empty;
    }
    #endregion

    #region SDS short description
    /// <summary>
    /// Returns the vehicle type.
    /// </summary>
    public override string GetTextField31()
    {
        // Same cast rule as the site column. A missing parent or an empty vehicle type gives an
        // empty string.
        string vehicleType = ((DescriptionWithLocationAndParent<TetraIssiDescription, VehicleDescription>)Description)?.Parent?.VehicleType;
        return (vehicleType != null && vehicleType.Length > 0) ? vehicleType : string.Empty;
    }
    #endregion

    #region SDS vehicle id
    /// <summary>
    /// Returns the external vehicle id.
    /// </summary>
    public override string GetTextField32()
    {
        // Same cast rule as the site column. A missing parent or an empty external id gives an
        // empty string.
        string externalId = ((DescriptionWithLocationAndParent<TetraIssiDescription, VehicleDescription>)Description)?.Parent?.ExternalId;
        return (externalId != null && externalId.Length > 0) ? externalId : string.Empty;
    }
	#endregion
}
