using static BosMon.BosMonClasses;
using System;
using System.Diagnostics;
using System.Windows.Forms;

/// <summary>
/// Represents a calling options (Fireboard) form.
/// </summary>
/// <seealso cref="System.Windows.Forms.Form" />
internal sealed partial class SettingsForm : Form
{
    /// <summary>
    /// The fireboard settings.
    /// </summary>
    private AlarmActionSettings2 fireboardToken;

    /// <summary>
    /// Initializes a new instance of the <see cref="SettingsForm"/> class.
    /// </summary>
    /// <param name="host">The host.</param>
    /// <param name="serialisableSource">The settings.</param>
    public SettingsForm(PluginHost host, AlarmActionSettings2 serialisableSource)
    {
        this.InitializeComponent();
        this.fireboardToken = serialisableSource;
        // Cancel is the default result, so closing the dialog any way other than OK leaves the
        // settings untouched.
        this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Updates the GUI.
    /// </summary>
    private void UpdateGUI()
    {
        // This copies every stored value into the controls. The checkbox assignment triggers
        // CheckedChanged, which sets the group boxes' enabled state.
        this.cbEnable.Checked = this.fireboardToken.Enabled;
        this.tbApiKey.Text = this.fireboardToken.GetApiKey();
        this.tbRegEx.Text = this.fireboardToken.GetCallNumber();
        this.tbAgencyID.Text = this.fireboardToken.GetAgencyId();
        this.tbID.Text = this.fireboardToken.GetEntityKey();
        this.tbCallerCode.Text = this.fireboardToken.GetCallerCode();
    }

    /// <summary>
    /// Validates the user input.
    /// </summary>
    private void ValidateUserInput()
    {
        // Only the API key is required. All call-data fields may stay empty.
        if (String.IsNullOrEmpty(this.tbApiKey.Text))
        {
            throw new Exception("Fireboard API Key is required");
        }
    }

    /// <summary>
    /// Updates the serialisable source.
    /// </summary>
    private void UpdateSerialisableSource()
    {
        // Settings are written only after validation has passed, so a rejected input never
        // partially changes the stored object.
        this.fireboardToken.Enabled = this.cbEnable.Checked;
        this.fireboardToken.SetApiKey(this.tbApiKey.Text);
        this.fireboardToken.SetCallNumber(this.tbRegEx.Text);
        this.fireboardToken.SetAgencyId(this.tbAgencyID.Text);
        this.fireboardToken.SetEntityKey(this.tbID.Text);
        this.fireboardToken.SetCallerCode(this.tbCallerCode.Text);
    }

    /// <summary>
    /// Handles the Click event of the btnCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Handles the Click event of the btnOK control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void btnOK_Click(object sender, EventArgs e)
    {
        // The check throws, so OK stops here while the key is empty and the dialog stays open
        // without a result.
        try
        {
            this.ValidateUserInput();
        }
        catch (Exception ex)
        {
            BosMon.Gui.BosMonMessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        this.UpdateSerialisableSource();
        // The result is set before Close, so the caller sees OK only after the settings have been
        // written.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    /// <summary>
    /// Handles the CheckedChanged event of the cbEnable.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void cbEnable_CheckedChanged(object sender, EventArgs e)
    {
        // Both groups follow the checkbox, so disabled settings cannot be edited but keep their
        // values.
        this.gbOptions.Enabled = this.cbEnable.Checked;
        this.gbCallData.Enabled = this.cbEnable.Checked;
    }

    /// <summary>
    /// Handles the Load event of the SettingsForm control.
    /// </summary>
    private void SettingsForm_Load(object sender, EventArgs e)
    {
        // Without a user license the dialog offers the reseller page, then closes.
        if (!Host.GetRegistrationData().HasUserLicense)
        {
            try
            {
                if (BosMon.Gui.BosMonMessageBox.Show("Licentievan Oproepgegevens is niet gevonden.\nVraag uw licentie aan bij uw BosMon dealer", "Oproepgegevens licentie", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    Process.Start("http://www.bosmon.info/resellers");
                }
            }
            finally
            {
                this.Close(); // also when the page can't be opened
            }
        }
        // The controls are filled on Load rather than in the constructor, after the designer has
        // created them.
        this.UpdateGUI();
    }
}
