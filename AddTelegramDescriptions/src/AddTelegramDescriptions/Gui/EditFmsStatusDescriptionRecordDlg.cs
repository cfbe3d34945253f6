using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
    /// <summary>
    /// Dialog to edit a FMS status description.
    /// </summary>
    public class EditFmsStatusDescriptionRecordDlg : EditDescriptionRecordDlg
    {
        private EditFmsStatusDescriptionControl m_editControl;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor for existing records.
        /// </summary>
        /// <param name="topic">Dialog topic.</param>
        /// <param name="item">FMS status description to edit.</param>
        /// <param name="isAddressReadonly">The address is read only.</param>
        public EditFmsStatusDescriptionRecordDlg( string topic, FmsStatusDescription item, bool isAddressReadonly )
                : base( topic )
        {
            // The designer layout must exist before the edit control is created, because
            // tableLayoutPanel1 comes from the base dialog and the control is placed into its
            // first cell.
            InitializeComponent();
            m_editControl = new EditFmsStatusDescriptionControl( item, isAddressReadonly );
            tableLayoutPanel1.Controls.Add( m_editControl, 0, 0 );
        }


        /// <summary>
        /// Create a new item for this dialog.
        /// </summary>
        protected override void CreateNewItem()
        {
            // Building the item is left to the edit control, which owns the entered values; Item
            // reads the result back from it.
            m_editControl.CreateNewItem();
        }


        /// <summary>
        /// Verify whether the item was modified.
        /// </summary>
        /// <returns>True, if the item was modified.</returns>
        protected override bool IsEntryModified()
        {
            return m_editControl.IsModified();
        }


        /// <summary>
        /// Get the modified FMS status description.
        /// </summary>
        public FmsStatusDescription Item { get { return m_editControl.Item; } }


        /// <summary>
        /// Dispose resources.
        /// </summary>
        /// <param name="disposing">True to dispose resources.</param>
        protected override void Dispose( bool disposing )
        {
            // components stays null here, because this InitializeComponent never creates a
            // container, so this branch is skipped.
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
            this.SuspendLayout();
            // 
            // formlayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.ClientSize = new System.Drawing.Size( 454, 132 );
            this.Name = "EditFmsStatusDescriptionRecordDlg";
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion
    }
}
