using System.Windows.Forms;
using BosMon.Data.Location;

namespace TelegramInformation.Gui
{
    /// <summary>
    /// Shows a telegram's location extension (address, premise and coordinates), read-only.
    /// </summary>
    public class LocationControl : UserControl
    {
        private readonly TextBox m_text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private ILocation m_location;

        public LocationControl()
        {
            Controls.Add(m_text);
        }

        public LocationControl(ILocation location) : this()
        {
            LocationInformation = location;
        }

        public ILocation LocationInformation
        {
            get { return m_location; }
            set
            {
                m_location = value;
                m_text.Text = value == null ? string.Empty : string.Join("\r\n",
                    "Street: " + value.StreetName + " " + value.HouseNumber,
                    "Locality: " + value.PostalCode + " " + value.LocalityName + " " + value.SubLocalityName,
                    "Country: " + value.Country,
                    "Premise: " + value.PremiseName + " " + value.PremiseId,
                    "Coordinates: " + (value.Coordinates.IsEmpty() ? string.Empty : value.Coordinates.ToString()));
            }
        }
    }
}
