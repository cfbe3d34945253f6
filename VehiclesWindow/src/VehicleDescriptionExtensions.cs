/*
 * Extension methods that read the TETRA ISSI descriptions of a vehicle view's vehicle. A null
 * anywhere along view, vehicle and Description gives null. GetDescriptionTexts projects the
 * address of each description, and GetPreferredAddress chooses one address by the final character
 * of its Opta string.
 */
using System.Linq;
using System.Windows.Forms;
using VehicleStatusManager.Models;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using TelegramStorage.Cache;

internal static class VehicleDescriptionExtensions
{
    public static System.Collections.Generic.IEnumerable<string> GetDescriptionTexts(this VehicleStatusView vehicleView)
    {
        var d = vehicleView?.GetVehicle()?.Description?.GetDescriptions<TetraIssiDescription>();
        return d?.Select(x => x.Address);
    }

    public static string GetPreferredAddress(this VehicleStatusView vehicleView)
    {
        var d = vehicleView?.GetVehicle()?.Description?.GetDescriptions<TetraIssiDescription>();
        if (d != null)
        {
            // char.MaxValue marks "none seen yet", so the first letter or digit found always wins
            // its first comparison.
            char minLetter = char.MaxValue, minDigit = char.MaxValue;
            string letterAddress = null, digitAddress = null;
            foreach (var did in d)
            {
                // Only 24-character Opta strings count. A trailing space returns that address at
                // once; otherwise the lowest letter is kept, and the lowest digit is kept
                // separately. Final characters 'C', '3', 'A' leave 'A' and '3'.
                if (did.Opta.Length == 24)
                {
                    if (did.Opta[23] == ' ')
                    {
                        return did.Address;
                    }

                    // The strict < keeps the earlier entry when two entries share a character.
                    if (did.Opta[23] >= 'A' && did.Opta[23] <= 'Z' && did.Opta[23] < minLetter)
                    {
                        letterAddress = did.Address;
                        minLetter = did.Opta[23];
                    }
                    else if (did.Opta[23] >= '0' && did.Opta[23] <= '9' && did.Opta[23] < minDigit)
                    {
                        digitAddress = did.Address;
                        minDigit = did.Opta[23];
                    }
                }
            }

            // A letter outranks a digit whatever the list order. If nothing qualifies, the first
            // description's address is used.
            if (letterAddress != null)
                return letterAddress;
            if (digitAddress != null)
                return digitAddress;
            // Returns null when the description list is empty.
            return d.Any() ? d[0].Address : null;
        }

        return null;
    }
}
