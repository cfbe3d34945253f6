/*
 * Contract for a numbered, named map window that opens a location and exposes its window state.
 */
using BosMon.Data.Location;
using System.Windows.Forms;


namespace MiscWindows
{
    public interface IMapForm
    {
        int Id { get; }
        string Name { get; }

        void OpenLocation(ILocation location, bool bringToFront);

        FormWindowState WindowState { get; set; }
    }
}
