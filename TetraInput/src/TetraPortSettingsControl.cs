/*
 * A preferences page that lets the user pick the default TETRA port from the session's sources.
 * LoadSettings reads the stored limit id, finds the port with that id and fills the combo box.
 * SaveSettings writes the chosen port's id back to the same source store. Each combo item keeps
 * its port in Tag, which links loading and saving.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using TetraInput;
using TetraInput.Models;

internal sealed class TetraPortSettingsControl : UserControl, IPreferencesUserControl
{
    public HelpLink HelpLink => HelpLink.CreateFromIdentifier("BOSMON.PREFERENCES_TETRAINPUT", "Classes/GUI/TetraInputPreferencesPage.cs", "Tetra");

    private TetraInputSession session;
    private IContainer components;
    private BosMonSectionBox sectionBox;
    private ComboBox portComboBox;
    private Label portLabel;

    public TetraPortSettingsControl(TetraInputSession settings)
    {
        session = settings ?? throw new BosMonArgumentNullException("settings");

        InitializeComponent();
    }

    /// <summary>
    /// Adds one item per port and selects only the item whose port is the same object as
    /// selectedPort. If no port matches, this method selects nothing.
    /// </summary>
    private static void FillPortComboBox(IEnumerable<ITetraPort> tetraPorts, ITetraPort selectedPort, ComboBox comboBox)
    {
        int selectedIndex = -1;
        comboBox.Items.Clear();

        foreach (var port in tetraPorts)
        {
            var item = new ComboBoxItem(port.SourceDescription) { Tag = port };

            if (ReferenceEquals(port, selectedPort))
            {
                selectedIndex = comboBox.Items.Add(item);
            }
            else
            {
                comboBox.Items.Add(item);
            }
        }

        if (selectedIndex >= 0)
        {
            comboBox.SelectedIndex = selectedIndex;
        }
    }

    public void LoadSettings()
    {
        int? id = session.GetSourceStore().GetLimit();
        // If there is no stored id, or no source has that id, null is passed and nothing is
        // preselected.
        var selectedTetraPort = id.HasValue ? session.GetSources().Where(entry => entry.Id == id.Value).FirstOrDefault() : null;

        FillPortComboBox(session.GetSources(), selectedTetraPort, portComboBox);
    }

    public bool SaveSettings()
    {
        // Nothing is saved when no item is selected, and the method still returns true.
        if (portComboBox.SelectedItem != null)
        {
            session.GetSourceStore().SetLimit(((ITetraPort)((ComboBoxItem)portComboBox.SelectedItem).Tag).Id);
        }

        return true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.sectionBox = new BosMonSectionBox();
        this.portComboBox = new ComboBox();
        this.portLabel = new Label();
        this.sectionBox.ContentsPanel.SuspendLayout();
        this.sectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // sectionBox
        // 
        this.sectionBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        // 
        // sectionBox.ContentsPanel
        // 
        this.sectionBox.ContentsPanel.Controls.Add(this.portComboBox);
        this.sectionBox.ContentsPanel.Controls.Add(this.portLabel);
        this.sectionBox.ContentsPanel.Dock = DockStyle.Fill;
        this.sectionBox.ContentsPanel.Enabled = true;
        this.sectionBox.ContentsPanel.Location = new Point(0, 28);
        this.sectionBox.ContentsPanel.Name = "contentsPanel";
        this.sectionBox.ContentsPanel.Size = new Size(602, 62);
        this.sectionBox.ContentsPanel.TabIndex = 3;
        this.sectionBox.ContentsPanel.Visible = true;
        this.sectionBox.Location = new Point(3, 3);
        this.sectionBox.Name = "sectionBox";
        this.sectionBox.Size = new Size(602, 90);
        this.sectionBox.TabIndex = 3;
        this.sectionBox.Title = "TETRA";
        // 
        // portComboBox
        // 
        this.portComboBox.FormattingEnabled = true;
        this.portComboBox.Location = new Point(131, 13);
        this.portComboBox.Name = "portComboBox";
        this.portComboBox.Size = new Size(203, 21);
        this.portComboBox.TabIndex = 1;
        // 
        // portLabel
        // 
        this.portLabel.AutoSize = true;
        this.portLabel.Location = new Point(3, 16);
        this.portLabel.Name = "portLabel";
        this.portLabel.Size = new Size(122, 15);
        this.portLabel.TabIndex = 0;
        this.portLabel.Text = "Default TETRA port:";
        // 
        // TetraPortSettingsControl
        // 
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.sectionBox);
        this.Name = "TetraPortSettingsControl";
        this.Size = new Size(610, 455);
        this.sectionBox.ContentsPanel.ResumeLayout(false);
        this.sectionBox.ContentsPanel.PerformLayout();
        this.sectionBox.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    private sealed class TemplateHolder
    {
        public readonly SdsTemplate Template;

        public TemplateHolder(SdsTemplate template)
        {
            Template = template;
        }
    }
}
