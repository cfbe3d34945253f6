using System.ComponentModel;
using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
    /// <summary>
    /// Dialog to edit a POCSAG function description.
    /// </summary>
    public class EditPocsagFunctionDescriptionDlg : EditDescriptionRecordDlg
    {
        private EditPocsagFunctionDescriptionControl m_editControl;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor for new records.
        /// </summary>
        /// <param name="topic">Dialog topic.</param>
        public EditPocsagFunctionDescriptionDlg( string topic )
                : base( topic )
        {
            InitializeComponent();
            // A null item with an editable address makes the control start from empty fields for a
            // new record.
            m_editControl = new EditPocsagFunctionDescriptionControl( null, false );
            tableLayoutPanel1.Controls.Add( m_editControl, 0, 0 );
        }


        /// <summary>
        /// Constructor for existing records.
        /// </summary>
        /// <param name="topic">Dialog topic.</param>
        /// <param name="item">POCSAG function description to edit.</param>
        /// <param name="addressReadOnly">The address is read only.</param>
        public EditPocsagFunctionDescriptionDlg( string topic, PocsagFunctionDescription item, bool addressReadOnly )
                : base( topic )
        {
            // InitializeComponent runs first so components exists before the edit control is added
            // to the base dialog's layout panel.
            InitializeComponent();
            m_editControl = new EditPocsagFunctionDescriptionControl( item, addressReadOnly );
            tableLayoutPanel1.Controls.Add( m_editControl, 0, 0 );
        }


        /// <summary>
        /// Create a new item for this dialog.
        /// </summary>
        protected override void CreateNewItem()
        {
            // The base dialog calls this before reading Item, so the item reflects the current
            // field values.
            m_editControl.CreateNewItem();
        }


        /// <summary>
        /// Verify whether the entry is modified.
        /// </summary>
        /// <returns>True, if the entry was modified.</returns>
        protected override bool IsEntryModified()
        {
            return m_editControl.IsModified();
        }


        /// <summary>
        /// Get the modified POCSAG function description.
        /// </summary>
        public PocsagFunctionDescription Item { get { return m_editControl.Item; } }


        /// <summary>
        /// Dispose all resources.
        /// </summary>
        /// <param name="disposing">True to dispose resources.</param>
        protected override void Dispose( bool disposing )
        {
            // components is created in InitializeComponent, so it is disposed here before the base
            // dialog releases its own resources.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Initialization of the window layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
