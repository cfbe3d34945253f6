/*
 * Builds the display texts of one vehicle status telegram. The constructor splits the telegram
 * address once into organization, country, location and vehicle parts, formats the status as
 * hexadecimal and picks a direction text, storing all of them in readonly fields. Each text getter
 * then asks Description for the matching long or short description and falls back to the stored
 * part through OrFallback. GetTextField07 and 08 repeat the vehicle texts, and GetTextField23
 * returns either the raw message or a status line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data.Descriptions;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;

/// <summary>
/// This class provides the display texts of a vehicle status telegram.
/// Descriptions are preferred; missing descriptions fall back to the parts of the address.
/// </summary>
internal sealed class VehicleStatusCell : TelegramDescriptionBase<FmsTelegram, VehicleWithStatusDescription>, IBosMonSerializable
{
    /// <summary>
    /// Loaded once for the type; every cell returns this same image instance from GetPreviewImage.
    /// </summary>
    private static readonly Image SpareIcon = ResourceIcons.GetSpareIcon();

    private readonly string statusText;
    private readonly string organizationText;
    private readonly string countryText;
    private readonly string locationText;
    private readonly string vehicleText;
    private readonly string directionText;

    /// <summary>
    /// Creates a new instance of <see cref="VehicleStatusCell"/>
    /// </summary>
    /// <param name="configuration">the configuration</param>
    /// <param name="style">the cell style</param>
    /// <param name="telegram">the telegram</param>
    public VehicleStatusCell(MainFormConfiguration configuration, DataGridViewCellStyle style, FmsTelegram telegram)
        : base(telegram, configuration, style)
    {
        // Address needs at least eight characters, or the indexers and Substring calls throw;
        // "12345678" gives organization "1", country "2", location "34" and vehicle "5678".
        organizationText = Telegram.Address[0].ToString();
        countryText = Telegram.Address[1].ToString();
        locationText = Telegram.Address.Substring(2, 2);
        vehicleText = Telegram.Address.Substring(4, 4);
        // Base-16 text in lowercase, so status 10 becomes "a" and 15 becomes "f".
        statusText = Convert.ToString(telegram.Status, 16);
        // The default enum value, the one equal to zero, selects the first resource string; any
        // other direction selects the second.
        directionText = telegram.GetDirection() == default(FmsTelegram.Direction)
            ? ResourceStrings.GetString(-2076575068)
            : ResourceStrings.GetString(-2076575076);
    }

    /// <summary>
    /// This method returns the given text, or the fallback if the text is empty.
    /// </summary>
    private static string OrFallback(string text, string fallback)
    {
        // Null and empty both count as missing, so an empty description never hides the address
        // part.
        return !string.IsNullOrEmpty(text) ? text : fallback;
    }

    public override Image GetPreviewImage()
    {
        return SpareIcon;
    }

    public override string GetTextField06()
    {
        // With a null fallback, a missing or empty location comes back as null, not as an empty
        // string.
        return OrFallback(Description?.VehicleDescription?.GetDisplayLocation(), null);
    }

    public override string GetTextField09()
    {
        // Fields come in pairs with the same fallback: the odd number of each pair (09, 11, 13,
        // 15, 17, 19) gets the long description and the even one the short description.
        return OrFallback(Description?.FmsBosDescription?.GetDisplayLongDescription(), organizationText);
    }

    public override string GetTextField10()
    {
        return OrFallback(Description?.FmsBosDescription?.GetDisplayShortDescription(), organizationText);
    }

    public override string GetTextField13()
    {
        return OrFallback(Description?.FmsLkzDescription?.GetDisplayLongDescription(), countryText);
    }

    public override string GetTextField14()
    {
        return OrFallback(Description?.FmsLkzDescription?.GetDisplayShortDescription(), countryText);
    }

    public override string GetTextField11()
    {
        return OrFallback(Description?.FmsOkzDescription?.GetDisplayLongDescription(), locationText);
    }

    public override string GetTextField12()
    {
        return OrFallback(Description?.FmsOkzDescription?.GetDisplayShortDescription(), locationText);
    }

    public override string GetTextField15()
    {
        return OrFallback(Description?.VehicleDescription?.GetDisplayLongDescription(), vehicleText);
    }

    public override string GetTextField16()
    {
        return OrFallback(Description?.VehicleDescription?.GetDisplayShortDescription(), vehicleText);
    }

    public override string GetTextField17()
    {
        return OrFallback(Description?.StatusDescription?.GetDisplayLongDescription(), statusText);
    }

    public override string GetTextField18()
    {
        return OrFallback(Description?.StatusDescription?.GetDisplayShortDescription(), statusText);
    }

    public override string GetTextField19()
    {
        return OrFallback(Description?.FmsDirectionDescription?.GetDisplayLongDescription(), directionText);
    }

    public override string GetTextField20()
    {
        return OrFallback(Description?.FmsDirectionDescription?.GetDisplayShortDescription(), directionText);
    }

    /// <summary>
    /// Repeats the vehicle texts, so fields 07/08 show the same value as 15/16.
    /// </summary>
    public override string GetTextField07()
    {
        return GetTextField15();
    }

    public override string GetTextField08()
    {
        return GetTextField16();
    }

    public override string GetTextField23()
    {
        // When the flag bit with value 2 is set, Message is returned unchanged and no description
        // is looked up.
        if ((Telegram.Flags & 2u) > 0u)
            return Telegram.Message;

        // Without a status description, the text is the resource prefix followed by the hex
        // status, for example prefix plus "a" for status 10.
        return OrFallback(Description?.StatusDescription?.GetDisplayLongDescription(),
            string.Concat(ResourceStrings.GetString(-2076575060), statusText));
    }
}
