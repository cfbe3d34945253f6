using System.Windows.Forms;

namespace DorvoTor.Gui
{
    /// <summary>
    /// Represents the details for a PB in the GUI.
    /// </summary>
    public class DorvoTorVerticalProgressBar : ProgressBar
    {
        /// <summary>
        /// Gets the create parameters.
        /// </summary>
        /// <value>The create parameters.</value>
        protected override CreateParams CreateParams
        {
            get
            {
                // The bit is OR-ed onto the base styles so they are kept; the native control reads
                // them at handle creation.
                var parameters = base.CreateParams;
                parameters.Style |= 0x04;
                return parameters;
            }
        }
    }
}
