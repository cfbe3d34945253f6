/*
 * Dialog that edits an SdsActionSettings object in place. On load it lists the sources of the
 * "TetraInput" processor and the non-DMO talk groups, preselecting the entries that match the
 * stored level and label. Confirming with the section checkbox ticked validates both selections
 * and writes the source id, formatted TSI and converted operation mode back into the settings;
 * with it unticked, only Enabled is cleared. The settings object is the one passed by the caller,
 * so it sees every change, and writes happen only on the path that ends in DialogResult.OK.
 */
using AddTelegramDescriptions;

using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;

using TelegramsEvents;
using TelegramsEvents.Actions;

using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;

using BosMon.Prefs;
using BosMon.Utils;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

internal sealed class TetraChannelForm : Form
{
    #region Konstruktory

    /// <summary>
    /// The processor is fetched once here and reused at Load. A null settings argument throws
    /// before any control is built. Initialize must run here so the Load handler is attached before
    /// the form is shown.
    /// </summary>
    public TetraChannelForm( SdsActionSettings actionSettings )
    {
        processor = BosMon.Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraInput");
        settings = actionSettings ?? throw new BosMonArgumentNullException(nameof(actionSettings));
    
        Initialize();
    }

    #endregion

    #region Metody obsługi zdarzeń

    /// <summary>
    /// Runs when the form is first shown. Both lists are filled from the stored settings before the
    /// checkbox reflects Enabled, so a disabled action still shows its last saved source and talk
    /// group.
    /// </summary>
    private void BridezaAlarmForm_Load(object sender, EventArgs e)
    {
        PopulateSources();
        PopulateTalkGroups();            
        sectionCheckBox1.Checked = settings.Enabled;
    }

    private void OkButton_Click( object sender, EventArgs e )
    {
        // Validation happens here first; if it throws, the DialogResult and Close lines below are
        // skipped, so this handler does not close the dialog.
        SetActionSettings();

        DialogResult = DialogResult.OK;
        Close();
    }

    private void CancelButton_Click( object sender, EventArgs e )
    {
        // Leaves the settings untouched; nothing is written on this path.
        DialogResult = DialogResult.Cancel;
        Close();
    }

    #endregion

    #region Metody prywatne

    private void PopulateSources()
    {
        using ( var comboBoxHelper = new ComboBoxBeginEndUpdateHelper(sourcesComboBox) )
        {
            // Stays null when no source id equals the stored level, so the combo keeps no
            // selection. If several sources share that id, the last one added wins.
            int? index = null;

            foreach ( var source in processor.Sources )
            {
                // Items.Add returns the new item's position, which is the index later given to
                // SelectedIndex.
                var id = sourcesComboBox.Items.Add(new SourceItem(source));

                if ( settings.GetLevel() == source.Id )
                {
                    index = id;
                }
            }

            if ( index != null )
            {
                sourcesComboBox.SelectedIndex = index.Value;
            }
        }
    }

    private void PopulateTalkGroups()
    {
        // DMO entries are dropped from these descriptions and the rest are sorted by
        // LongDescription, so combo positions do not follow the plugin's own order.
        var talkGroups = AddTelegramDescriptionsPlugin.GetTetraGssiDescriptions(false);

        using ( var comboBoxHelper = new ComboBoxBeginEndUpdateHelper(talkgroupsComboBox) )
        {
            int? index = null;

            foreach ( var talkGroup in talkGroups.Where(gssi => gssi.Mode != TetraGssiDescription.MODE.DMO). OrderBy(gssi => gssi.LongDescription) )
            {
                var id = talkgroupsComboBox.Items.Add(new GssiItem(talkGroup));

                // The stored label is written through TsiUtils.GetTsi, so the Address is formatted
                // the same way before it is compared.
                if ( TsiUtils.GetTsi(talkGroup.Address, "TSI") == settings.GetLabel() )
                {
                    index = id;
                }
            }

            // As with sources, a stored label that matches no listed talk group leaves the combo
            // unselected. SetActionSettings then rejects that state if the section is ticked.
            if ( index != null )
            {
                talkgroupsComboBox.SelectedIndex = index.Value;
            }
        }
    }

    /// <summary>
    /// Both checks run before any write, so a rejected confirmation leaves the settings exactly as
    /// they were.
    /// </summary>
    private void SetActionSettings()
    {
        if ( sectionCheckBox1.Checked )
        {
            if ( sourcesComboBox.SelectedIndex == -1 )
            {
                throw new BosMonException(  "Wybierz źródło tetry do obsługi uwierzytelniania." );
            }

            if ( talkgroupsComboBox.SelectedIndex == -1 )
            {                    
                throw new BosMonException( "Wybierz grupę rozmowy  do obsługi uwierzytelniania." ); 
            }

            settings.Enabled = true;
            // Level holds the source Id, the key ExecuteActionAsync uses to look up the source in
            // the processor's Sources.
            settings.SetLevel(( ( SourceItem )sourcesComboBox.SelectedItem ).Source.Id);
            // The label is the address formatted by TsiUtils.GetTsi with "TSI". PopulateTalkGroups
            // compares against this same form when the dialog is reopened.
            settings.SetLabel(TsiUtils.GetTsi( ( ( GssiItem )talkgroupsComboBox.SelectedItem ).Gssi.Address, "TSI" ));
            // The talk group's mode is converted here for the group switch that the action
            // provider later performs.
            settings.SetOperationMode(OperationModeConverter.ToOperationMode( ( ( GssiItem )talkgroupsComboBox.SelectedItem ).Gssi.Mode) ); 
        }
        else
        {
            // Only Enabled is cleared. Level, label and mode keep their previous values and are
            // preselected again on the next Load.
            settings.Enabled = false;
        }
    }

    /// <summary>
    /// Wraps a source so the combo shows its SourceDescription while SetActionSettings can still
    /// reach the source itself; a null source is rejected.
    /// </summary>
    private sealed class SourceItem
    {
        #region Konstruktory

        public SourceItem( ITetraSource source )
        {
            Source = source ?? throw new BosMonArgumentNullException(nameof(source));
        }

        #endregion

        #region Pola publiczne

        public readonly ITetraSource Source;

        #endregion

        #region Object

        public override string ToString()
        {
            return Source.SourceDescription;
        }

        #endregion
    }

    /// <summary>
    /// Wraps a talk group description so the combo shows a mode tag and its long description while
    /// SetActionSettings can still read its Address and Mode; a null description is rejected.
    /// </summary>
    private sealed class GssiItem
    {
        #region Konstruktory

        public GssiItem( TetraGssiDescription gssi )
        {
            Gssi = gssi ?? throw new BosMonArgumentNullException(nameof(gssi));
        }

        #endregion

        #region Pola publiczne

        public readonly TetraGssiDescription Gssi;

        #endregion

        #region Object

        public override string ToString()
        {
            // Example: a GROUP description with LongDescription "X" shows as "[Grupa] X". Every
            // other mode reaching the list gets "[Prywatna]", since DMO is filtered out earlier.
            var mode = Gssi.Mode == TetraGssiDescription.MODE.GROUP ? "[Grupa]" : "[Prywatna]";
            var desc = mode + " " + Gssi.LongDescription;

            return desc;
        }

        #endregion
    }

    /// <summary>
    /// Disposes components only when called from Dispose() and the container exists. The base Form
    /// is then always left to release its controls.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if ( disposing && ( components != null ) )
        {
            components.Dispose();
        }

        base.Dispose( disposing );
    }

    /// <summary>
    /// Builds and lays out the controls. Layout is suspended on the form and the section's panel
    /// while properties are set, then resumed at the end.
    /// </summary>
    private void Initialize()
    {
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.sectionCheckBox1 = new BosMon.Gui.BosMonSectionCheckBox();
        this.talkgroupLabel = new System.Windows.Forms.Label();
        this.talkgroupsComboBox = new System.Windows.Forms.ComboBox();
        this.sourcesLabel = new System.Windows.Forms.Label();
        this.sourcesComboBox = new System.Windows.Forms.ComboBox();
        this.sectionCheckBox1.ContentsPanel.SuspendLayout();
        this.sectionCheckBox1.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        // The control named okButton is captioned "Anuluj", carries DialogResult.Cancel and runs
        // CancelButton_Click. The control named cancelButton below is captioned "OK" and runs
        // OkButton_Click. The dialog's AcceptButton and CancelButton further down follow the
        // captions, not the field names.
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.okButton.Location = new System.Drawing.Point(416, 124);
        this.okButton.Margin = new System.Windows.Forms.Padding(4);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(100, 28);
        this.okButton.TabIndex = 18;
        this.okButton.Text = "Anuluj";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.CancelButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cancelButton.Location = new System.Drawing.Point(308, 124);
        this.cancelButton.Margin = new System.Windows.Forms.Padding(4);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(100, 28);
        this.cancelButton.TabIndex = 17;
        this.cancelButton.Text = "OK";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.OkButton_Click);
        // 
        // sectionCheckBox1
        // 
        this.sectionCheckBox1.BackColor = System.Drawing.SystemColors.Window;
        this.sectionCheckBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        // Starts unticked here; the Load handler then sets it from settings.Enabled.
        this.sectionCheckBox1.Checked = false;
        // 
        // sectionCheckBox1.ContentsPanel
        // 
        this.sectionCheckBox1.ContentsPanel.Controls.Add(this.talkgroupLabel);
        this.sectionCheckBox1.ContentsPanel.Controls.Add(this.talkgroupsComboBox);
        this.sectionCheckBox1.ContentsPanel.Controls.Add(this.sourcesLabel);
        this.sectionCheckBox1.ContentsPanel.Controls.Add(this.sourcesComboBox);
        this.sectionCheckBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionCheckBox1.ContentsPanel.Enabled = true;
        this.sectionCheckBox1.ContentsPanel.Location = new System.Drawing.Point(0, 34);
        this.sectionCheckBox1.ContentsPanel.Name = "ContentsPanel";
        this.sectionCheckBox1.ContentsPanel.Size = new System.Drawing.Size(511, 77);
        this.sectionCheckBox1.ContentsPanel.TabIndex = 3;
        this.sectionCheckBox1.ContentsPanel.Visible = true;
        this.sectionCheckBox1.Location = new System.Drawing.Point(3, 2);
        this.sectionCheckBox1.Margin = new System.Windows.Forms.Padding(5);
        this.sectionCheckBox1.Name = "sectionCheckBox1";
        this.sectionCheckBox1.Size = new System.Drawing.Size(513, 113);
        this.sectionCheckBox1.TabIndex = 20;
        this.sectionCheckBox1.Title = "Uwierzytelnianie";
        // 
        // talkgroupLabel
        // 
        this.talkgroupLabel.AutoSize = true;
        this.talkgroupLabel.Location = new System.Drawing.Point(2, 36);
        this.talkgroupLabel.Name = "talkgroupLabel";
        this.talkgroupLabel.Size = new System.Drawing.Size(126, 16);
        this.talkgroupLabel.TabIndex = 4;
        this.talkgroupLabel.Text = "Prefiks sterowania:";
        // 
        // talkgroupsComboBox
        // 
        this.talkgroupsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.talkgroupsComboBox.FormattingEnabled = true;
        this.talkgroupsComboBox.Location = new System.Drawing.Point(131, 33);
        this.talkgroupsComboBox.Name = "talkgroupsComboBox";
        this.talkgroupsComboBox.Size = new System.Drawing.Size(246, 24);
        this.talkgroupsComboBox.TabIndex = 3;
        // 
        // sourcesLabel
        // 
        this.sourcesLabel.AutoSize = true;
        this.sourcesLabel.Location = new System.Drawing.Point(85, 6);
        this.sourcesLabel.Name = "sourcesLabel";
        this.sourcesLabel.Size = new System.Drawing.Size(43, 16);
        this.sourcesLabel.TabIndex = 1;
        this.sourcesLabel.Text = "Źródło:";
        // 
        // sourcesComboBox
        // 
        this.sourcesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.sourcesComboBox.FormattingEnabled = true;
        this.sourcesComboBox.Location = new System.Drawing.Point(131, 3);
        this.sourcesComboBox.Name = "sourcesComboBox";
        this.sourcesComboBox.Size = new System.Drawing.Size(162, 24);
        this.sourcesComboBox.TabIndex = 0;
        // 
        // BridezaAlarmForm
        // 
        this.AcceptButton = this.cancelButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.okButton;
        this.ClientSize = new System.Drawing.Size(523, 159);
        this.Controls.Add(this.sectionCheckBox1);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "BridezaAlarmForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Tetra - uwierzytelnianie";
        // Without this subscription neither combo would be filled or preselected, and the checkbox
        // would not reflect Enabled.
        this.Load += new System.EventHandler( this.BridezaAlarmForm_Load );
        this.sectionCheckBox1.ContentsPanel.ResumeLayout(false);
        this.sectionCheckBox1.ContentsPanel.PerformLayout();
        this.sectionCheckBox1.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion

    #region Pola prywatne

    /// <summary>
    /// Fetched once in the constructor and read at Load, so sources added later appear only after
    /// the dialog is reopened.
    /// </summary>
    private readonly ITetraEventProcessor processor;
    /// <summary>
    /// The caller's settings object, edited in place by SetActionSettings.
    /// </summary>
    private readonly SdsActionSettings settings;

    private BosMon.Gui.BosMonSectionCheckBox sectionCheckBox1;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Label talkgroupLabel;
    private System.Windows.Forms.ComboBox talkgroupsComboBox;
    private System.Windows.Forms.Label sourcesLabel;
    private System.Windows.Forms.ComboBox sourcesComboBox;
    private System.ComponentModel.IContainer components = null;

    #endregion
}
