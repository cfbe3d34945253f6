using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Data.Location;

namespace TelegramInformation.Location.SearchProvider
{
    /// <summary>
    /// A source of addresses that the plug-in controller asks for the address parts found in a telegram.
    /// </summary>
    internal interface ILocationSearchProvider : ISearchProvider
    {
        bool EditSettingsAvaiable { get; }

        DialogResult EditSettings();

        Task<BosMon.Data.Location.Location> SearchAddressAsync(GeoCoordinates coordinates, string a, string b, string c, string d, string e, string f, string g);

        Task<BosMon.Data.Location.Location> SearchAddressAsync(GeoCoordinates coordinates, string a, string b, string c, string d, string e, string f, string g, string h);
    }
}
