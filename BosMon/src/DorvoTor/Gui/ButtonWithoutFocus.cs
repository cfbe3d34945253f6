using System.Windows.Forms;

namespace DorvoTor.Gui
{
    /// <summary>
    /// A button style without a focus box.
    /// </summary>
    public class ButtonWithoutFocus : Button
    {
        /// <summary>
        /// Suppresses the focus rectangle; the button can still receive focus.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get { return false; }
        }
    }
}
