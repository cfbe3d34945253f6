using System;
using System.ComponentModel;
using System.Windows.Forms;

using AddTelegramDescriptions.Gui;
using BosMon.Data.Descriptions;

/// <summary>User control for editing/creating a GSSI description.</summary>
/// <seealso cref="EditDescriptionControl" />
/// <seealso cref="IEditDescriptionControl{TetraGssiDescription}" />
internal sealed partial class TetraGssiEditControl : EditDescriptionControl, IEditDescriptionControl<TetraGssiDescription>
{
    /// <summary> A flag indicating whether the address is read-only or not.</summary>
    public readonly bool IsReadOnly;


    /// <summary>Initializes a new instance of <see cref="TetraGssiEditControl" />.</summary>
    /// <param name="descToEdit">(<i>Optional, default <c>null</c></i>) The GSSI description to edit.</param>
    /// <param name="addressIsReadOnly">
    /// (<i>Optional, default <c>false</c></i>) A boolean that indicates whether the edited address is read-only or
    /// editable.
    /// </param>
    public TetraGssiEditControl(TetraGssiDescription descToEdit = null, bool addressIsReadOnly = false)
    {
        InitializeComponent();
        IsReadOnly = addressIsReadOnly;
        // Set after InitializeComponent, but the fields are filled only in the Load handler.
        Item = descToEdit;
    }

    TetraGssiDescription IEditDescriptionControl<TetraGssiDescription>.Item
	{
		get
		{
			// Cast throws if Item was set to a description of another type.
			return (TetraGssiDescription) Item;
		}
	}

	/// <inheritdoc/>
	public override void SaveIntoNewItem()
	{
        // Any selection other than the communication group index, including none (-1), saves as
        // conversation group.
        Item = new TetraGssiDescription(
            addressBox.Text,
            comboBoxGroupMode.SelectedIndex == (int) TetraGssiDescription.MODE.COMMUNICATION_GROUP ? TetraGssiDescription.MODE.COMMUNICATION_GROUP : TetraGssiDescription.MODE.CONVERSATION_GROUP,
            shortDescriptionBox.Text,
            longDescriptionBox.Text);
    }

    private void TextBoxGssiAddress_TextChanged(object sender, EventArgs e)
    {
        SetModified();
    }

    private void TetraGssiDescriptionControl_Load(object sender, EventArgs e)
    {
        // Read-only is applied on Load rather than in the constructor, since the flag is assigned
        // after InitializeComponent.
        addressBox.ReadOnly = IsReadOnly;

        var itemAsDescription = Item as TetraGssiDescription;
        if (itemAsDescription != null)
        {
            addressBox.Text = itemAsDescription.Address;
            // Tag keeps the address as loaded, so it can still be compared after the text is
            // edited.
            addressBox.Tag = itemAsDescription.Address;
            comboBoxGroupMode.SelectedIndex = (int) itemAsDescription.Mode == (int) TetraGssiDescription.MODE.COMMUNICATION_GROUP ? 0 : 1;
            shortDescriptionBox.Text = itemAsDescription.ShortDescription;
            longDescriptionBox.Text = itemAsDescription.LongDescription;
        } else
        {
            // New descriptions default to the second entry, conversation group.
            comboBoxGroupMode.SelectedIndex = 1;
        }
    }

    private void ShowHelpPictureBox1_Click(object sender, EventArgs e)
    {
		// Tooltip stays visible for 15 seconds.
		ToolTip.Show(HelpProvider.GetHelpString(addressBox), addressBox, 15000);
    }

    private void TextBoxShortDescription_TextChanged(object sender, EventArgs e)
    {
        SetModified();
    }

    private void ComboBoxGroupMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        SetModified();
    }

    private void TextBoxAddress_FormatAddress(object sender, EventArgs e)
    {
		// Pads to eight digits on leaving the box, e.g. "1234" becomes "00001234"; longer text is
		// left as it is.
		addressBox.Text = addressBox.Text.PadLeft(8, '0');
    }
}
