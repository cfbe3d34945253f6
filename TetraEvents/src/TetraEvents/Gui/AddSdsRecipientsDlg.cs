/*
 * Modal dialog in which the user ticks entries in a vehicles tree, and Recipients then returns the
 * ticked items. The OK and Cancel buttons both just close the form, and each button's DialogResult
 * tells the caller which one was pressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TetraUI.Gui;

namespace TetraEvents.Gui;

public class AddSdsRecipientsDlg : Form
{
    private IContainer components;

    private VehiclesTreeView vehiclesTreeView;

    private Button okButton;

    private Button cancelButton;

    private Panel panel;

    /// <summary>
    /// This reads straight from the tree, so it still holds the ticked items after Cancel; callers
    /// must check the dialog result first.
    /// </summary>
    public IEnumerable<string> Recipients => vehiclesTreeView.CheckedItems;

    public AddSdsRecipientsDlg()
    {
        InitializeComponent();
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        Close();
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
        okButton = new System.Windows.Forms.Button();
        cancelButton = new System.Windows.Forms.Button();
        vehiclesTreeView = new TetraUI.Gui.VehiclesTreeView();
        panel = new System.Windows.Forms.Panel();
        panel.SuspendLayout();
        this.SuspendLayout();
        okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        okButton.Location = new System.Drawing.Point(354, 432);
        okButton.Name = StringLookup.dp(-1218286689);
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 1;
        okButton.Text = StringLookup.dp(-1218286709);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new System.EventHandler(OkButton_Click);
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(435, 432);
        cancelButton.Name = StringLookup.dp(-1218286718);
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 2;
        cancelButton.Text = StringLookup.dp(-1218286670);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += new System.EventHandler(CancelButton_Click);
        vehiclesTreeView.CheckBoxes = true;
        vehiclesTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
        vehiclesTreeView.Location = new System.Drawing.Point(0, 0);
        vehiclesTreeView.Name = StringLookup.dp(-1218286686);
        vehiclesTreeView.Size = new System.Drawing.Size(505, 422);
        vehiclesTreeView.StaticId = 0;
        vehiclesTreeView.TabIndex = 0;
        panel.BackColor = System.Drawing.SystemColors.Window;
        panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        panel.Controls.Add(vehiclesTreeView);
        panel.Location = new System.Drawing.Point(3, 3);
        panel.Name = StringLookup.dp(-1218286645);
        panel.Size = new System.Drawing.Size(507, 424);
        panel.TabIndex = 3;
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(516, 463);
        this.Controls.Add(panel);
        this.Controls.Add(cancelButton);
        this.Controls.Add(okButton);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = StringLookup.dp(-1218286650);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringLookup.dp(-1218286612);
        panel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
