using System;
using System.ComponentModel;
using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
    /// <summary>
    /// Control to edit a POCSAG number description.
    /// </summary>
    public class EditPocsagNumberDescriptionControl : EditDescriptionRecordsControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor for existing POCSAG address descriptions.
        /// </summary>
        /// <param name="item">POCSAG address description to edit.</param>
        /// <param name="addressReadOnly">The address is read only.</param>
        public EditPocsagNumberDescriptionControl( PocsagAddressDescription item, bool addressReadOnly )
                : base( item, addressReadOnly )
        {
            // POCSAG addresses hold at most 8 characters; CompleteAddress pads shorter input to
            // this same width.
            numberTBox.MaxLength = 8;
            helpProvider.SetHelpString( numberTBox, EditDescriptionRecordsHelpTexts.PocsagNumberDescriptionControlNumberTBox );
            // POCSAG numbers also carry a location text, which CreateNewItem passes into the new
            // description.
            m_useLocation = true;
        }


        /// <summary>
        /// Create a new item for this control.
        /// </summary>
        public override void CreateNewItem()
        {
            // The base call runs first; the new item then replaces m_item with the values from the
            // text boxes.
            base.CreateNewItem();

            // A string stored in the Tag takes precedence over the visible text, which may be a
            // formatted form of the address.
            string number = numberTBox.Tag as string;

            if( number == null )
            {
                number = numberTBox.Text;
            }

            m_item = new PocsagAddressDescription( number, locationTBox.Text, shortDescrTBox.Text, longDescrTBox.Text );
        }


        /// <summary>
        /// Complete the given POCSAG address.
        /// </summary>
        /// <param name="s">POCSAG address to complete.</param>
        /// <returns>Corrected address.</returns>
        protected override string CompleteAddress( string s )
        {
            // Null or empty input is returned unchanged, so validation decides how to treat it.
            if( string.IsNullOrEmpty( s ) )
                return s;

            // Input that is already 8 characters or longer is left as is; nothing here truncates
            // it.
            if( s.Length >= 8 )
                return s;

            // add partial wildcards
            if( CharClassifier.IsDecimalDigit( s[s.Length - 1] ) )
                s += "*";

            // Left padding with zeros gives a fixed width, e.g. "1234" becomes "00001234".
            s = s.PadLeft( 8, '0' );

            return s;
        }


        /// <summary>
        /// Verify whether the given POCSAG address is valid.
        /// </summary>
        /// <param name="address">Address to verify.</param>
        /// <returns>True, if the address is valid.</returns>
        protected override bool IsAddressValid( string address )
        {
            return PocsagAddressDescription.IsAddressValid( address );
        }


        /// <summary>
        /// Get the formatted POCSAG address.
        /// </summary>
        /// <param name="s">POCSAG address to format.</param>
        /// <returns>Formatted address.</returns>
        protected override string GetFormattedAddress( string s )
        {
            return PocsagAddressDescription.GetFormattedAddress( s );
        }


        /// <summary>
        /// Verify whether the character is valid for a POCSAG address.
        /// </summary>
        /// <param name="keyChar">Character to verify.</param>
        /// <returns>True, if the character is valid.</returns>
        protected override bool IsAddressKeyAllowed( char keyChar )
        {
            if( CharClassifier.IsHexDigit( keyChar ) )
                return true;

            // Control characters such as backspace must pass, or editing inside the box would be
            // blocked.
            if( Char.IsControl( keyChar ) )
                return true;

            // wildcard
            if( keyChar == '*' )
                return true;

            return false;
        }


        /// <summary>
        /// Get the edited POCSAG address description.
        /// </summary>
        public PocsagAddressDescription Item { get { return (PocsagAddressDescription) m_item; } }


        /// <summary>
        /// Dispose all resources.
        /// </summary>
        /// <param name="disposing">True to dispose resources.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Component initialization.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
