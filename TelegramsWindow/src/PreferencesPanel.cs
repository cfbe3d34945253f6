using System;
using System.Windows.Forms;

using BosMon.Exceptions;
using BosMon.Gui;

internal sealed partial class PreferencesPanel : UserControl, IPreferencesUserControl
{
    #region Private fields
    
    private readonly HelpLink _helpLink = HelpLink.CreateFromIdentifier(ResourceStrings.GetString(-2076578957), ResourceStrings.GetString(-2076578934), ResourceStrings.GetString(-2076578928));

    private readonly TelegramsPlugin _extension;

    private bool _loading;
	#endregion

	#region Property helpLink
	/// <summary>
	/// Returns a reference to a help link.
	/// </summary>
	public HelpLink HelpLink => _helpLink;
	#endregion

	#region Constructors
	/// <summary>
	/// Creates an instance of the class.
	/// </summary>
	public PreferencesPanel(TelegramsPlugin extension)
    {
        if (extension == null)
        {
            throw new BosMonArgumentNullException();
        }

        InitializeComponent();
        
        _extension = extension;
    }
	#endregion

	#region Private functions
	/// <summary>
	/// Initialize items of a CheckedListBox
	/// </summary>
	private void InitializeListBoxItems(CheckedListBox listBox, ChannelFlags columns)
    {
        // Indices 0, 1 and 2 must follow the order of the three items added to both list boxes in
        // InitializeComponent. Reordering those items swaps the flags silently.
        listBox.SetItemChecked(0, (columns & ChannelFlags.TypeIcon) == ChannelFlags.TypeIcon);
        listBox.SetItemChecked(1, (columns & ChannelFlags.Type) == ChannelFlags.Type);
        listBox.SetItemChecked(2, (columns & ChannelFlags.Net) == ChannelFlags.Net);
    }

	/// <summary>
	/// Gets the columns which are marked as shown
	/// </summary>
	private ChannelFlags GetListBoxItems(CheckedListBox listBox)
	{
		ChannelFlags result = ChannelFlags.None;

		if (listBox.GetItemChecked(0))
			result |= ChannelFlags.TypeIcon;

		if (listBox.GetItemChecked(1))
			result |= ChannelFlags.Type;

		if (listBox.GetItemChecked(2))
			result |= ChannelFlags.Net;

		return result;
	}

    /// <summary>
    /// Gets the columns which are marked as shown
    /// </summary>
    private ChannelFlags GetListBoxItems(ComboBox cmb)
    {
        // Index 1 and 2 select a single column. Index 0, -1 (nothing selected) and any other index
        // give None.
        switch (cmb.SelectedIndex)
        {
            case 1:
                return ChannelFlags.TypeIcon;
            case 2:
                return ChannelFlags.Type;
            default:
                return ChannelFlags.None;
        }
    }

	/// <summary>
	/// Reads the new value of the control, ensues that conditions
	/// are met and raises exceptions when required.
	/// </summary>
	private int ReadTelegramLimit()
    {
        int newValue = 0;
        bool bValueSet = false;

        // Empty text, non-numeric text, values beyond Int32 and values of zero or less all leave
        // bValueSet false. For example "0", "-5", "abc" and "2147483648" are all rejected.
        if (!string.IsNullOrEmpty(telegramLimitTextBox.Text))
        {
            try
            {
                int tmp;

                tmp = Convert.ToInt32(telegramLimitTextBox.Text);

                if (tmp > 0)
                {
                    newValue = tmp;
                    bValueSet = true;
                }
            }
            catch (FormatException)
            { }
            catch (OverflowException)
            { }
        }

        // The box is focused and its text selected before throwing, so the user lands on the bad
        // value.
        if (bValueSet == false)
        {
            BosMonMessageBox.Show(ResourceStrings.GetString(-2076578908));
            telegramLimitTextBox.Focus();
            telegramLimitTextBox.SelectAll();
            throw new BosMonFormatException();
        }

        return newValue;
    }
	#endregion

	#region Eventhandler
	/// <summary>
	/// This only validates and shows the message. The parsed value is discarded and the exception
	/// swallowed; only SaveSettings stores the limit.
	/// </summary>
	private void telegramLimitTextBox_Leave(object sender, EventArgs e)
    {
        try
        {
            ReadTelegramLimit();
        }
        catch (BosMonFormatException)
        { }
    }
	#endregion

	#region Implementation of IPreferencesUserControl
	/// <summary>
	/// Initializes the control with new data.
	/// </summary>
	public void LoadSettings()
    {
        telegramLimitTextBox.Text = _extension.GetConfigStorage().GetInterval().ToString();

        InitializeListBoxItems(pocsagListBox, _extension.GetConfigStorage().GetPrimaryMode());
        InitializeListBoxItems(tetraListBox, _extension.GetConfigStorage().GetSecondaryMode());
    }
    
    /// <summary>
    /// Saves the current settings, saves them in the extension storage.
    /// </summary>
    /// <returns>False if the changes are invalid and shall
    /// prevent the settings from being saved</returns>
    public bool SaveSettings()
    {
        // This runs first, so an invalid limit throws before anything is stored and no setting is
        // saved partially. Failure is signalled by the exception, not by returning false.
        int telegramLimit = ReadTelegramLimit();

        _extension.GetConfigStorage().SetInterval(telegramLimit);

        _extension.GetConfigStorage().SetPrimaryMode(GetListBoxItems(pocsagListBox));
        _extension.GetConfigStorage().SetSecondaryMode(GetListBoxItems(tetraListBox));

        return true;
    }
    #endregion

	public void ApplyDefaults()
    { }
}
