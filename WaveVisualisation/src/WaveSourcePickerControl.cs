/*
 * Shows the wave sources reported by the owner's wave processor as a list, and lets the user mark
 * each one as selected in the owner's settings. Picking an item shows a checkbox that reflects
 * whether that source's Id is among the selected ids. Ticking or clearing the checkbox writes to
 * the settings at once and sets restartRequired. LoadSettings rebuilds the list. SaveSettings can
 * drop selected ids that no longer match any source, then rebuilds the owner's status items when
 * something changed and the owner is started.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Gui;

internal sealed class WaveSourcePickerControl : UserControl, IPreferencesUserControl {

	/// <summary>
	/// A null owner is rejected before any controls are built; the list stays empty until
	/// LoadSettings runs.
	/// </summary>
	public WaveSourcePickerControl(WaveVisualisationController owner) {
		if (owner == null)
			throw new BosMonArgumentNullException();

		this.InitializeComponent();
		this.owner = owner;
	}

	/// <summary>
	/// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
	/// </summary>
	/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
	protected override void Dispose(bool disposing) {
		// components owns imageList1, so disposing it also frees the image list.
		if (disposing) {
			if (components != null) {
				components.Dispose();
			}
		}

		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaveSourcePickerControl));
		this.wavesGroupBox = new System.Windows.Forms.GroupBox();
		this.waveSourcesListView = new System.Windows.Forms.ListView();
		this.imageList1 = new System.Windows.Forms.ImageList(this.components);
		this.wavePropGroupBox = new System.Windows.Forms.GroupBox();
		this.enableWaveWindowCheckBox = new System.Windows.Forms.CheckBox();
		this.label1 = new System.Windows.Forms.Label();
		this.wavesGroupBox.SuspendLayout();
		this.wavePropGroupBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// wavesGroupBox
		// 
		this.wavesGroupBox.Controls.Add(this.waveSourcesListView);
		this.wavesGroupBox.Location = new System.Drawing.Point(3, 3);
		this.wavesGroupBox.Name = "wavesGroupBox";
		this.wavesGroupBox.Size = new System.Drawing.Size(393, 221);
		this.wavesGroupBox.TabIndex = 1;
		this.wavesGroupBox.TabStop = false;
		this.wavesGroupBox.Text = "Wave sources";
		// 
		// waveSourcesListView
		// 
		this.waveSourcesListView.HideSelection = false;
		this.waveSourcesListView.LargeImageList = this.imageList1;
		this.waveSourcesListView.Location = new System.Drawing.Point(6, 19);
		this.waveSourcesListView.MultiSelect = false;
		this.waveSourcesListView.Name = "waveSourcesListView";
		this.waveSourcesListView.Size = new System.Drawing.Size(381, 196);
		this.waveSourcesListView.TabIndex = 0;
		this.waveSourcesListView.UseCompatibleStateImageBehavior = false;
		this.waveSourcesListView.SelectedIndexChanged += new System.EventHandler(this.WaveSourcesListView_SelectedIndexChanged);
		// 
		// imageList1
		// 
		this.imageList1.Images.Add(new Bitmap(16, 16)); // the image resource is not in the repo: a blank placeholder
		this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
		this.imageList1.Images.SetKeyName(0, "wave.ico");
		// 
		// wavePropGroupBox
		// 
		this.wavePropGroupBox.Controls.Add(this.enableWaveWindowCheckBox);
		this.wavePropGroupBox.Location = new System.Drawing.Point(3, 230);
		this.wavePropGroupBox.Name = "wavePropGroupBox";
		this.wavePropGroupBox.Size = new System.Drawing.Size(392, 117);
		this.wavePropGroupBox.TabIndex = 2;
		this.wavePropGroupBox.TabStop = false;
		this.wavePropGroupBox.Text = "Wave source control";
		this.wavePropGroupBox.Visible = false;
		// 
		// enableWaveWindowCheckBox
		// 
		this.enableWaveWindowCheckBox.AutoSize = true;
		this.enableWaveWindowCheckBox.Location = new System.Drawing.Point(7, 20);
		this.enableWaveWindowCheckBox.Name = "enableWaveWindowCheckBox";
		this.enableWaveWindowCheckBox.Size = new System.Drawing.Size(104, 17);
		this.enableWaveWindowCheckBox.TabIndex = 0;
		this.enableWaveWindowCheckBox.Text = "Show wave data";
		this.enableWaveWindowCheckBox.UseVisualStyleBackColor = true;
		this.enableWaveWindowCheckBox.CheckedChanged += new System.EventHandler(this.EnableWaveWindowCheckBox_CheckedChanged);
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(115, 235);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(144, 13);
		this.label1.TabIndex = 3;
		this.label1.Text = "Changes are saved instantly";
		// 
		// WaveSourcePickerControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.wavePropGroupBox);
		this.Controls.Add(this.wavesGroupBox);
		this.Controls.Add(this.label1);
		this.Name = "i";
		this.Size = new System.Drawing.Size(400, 350);
		this.wavesGroupBox.ResumeLayout(false);
		this.wavePropGroupBox.ResumeLayout(false);
		this.wavePropGroupBox.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Collects every selected id that matches no current source Id. For example, selected ids {2,
	/// 5} and source Ids {2, 3} give toDelete = {5}. Only a Yes answer deselects them; No or Cancel
	/// leave the settings as they are. If WaveSources is null, nothing is checked or removed.
	/// </summary>
	private void CheckTemplateToAvailableSources() {
		List<int> toDelete = new List<int>();
		bool found;

		if (this.owner.GetWaveProcessor().WaveSources == null)
			return;

		foreach (int srcId in this.owner.GetSettings().GetSelectedIds()) {
			found = false;
			foreach (IWaveSource waveData in this.owner.GetWaveProcessor().WaveSources)
				if (waveData.Id == srcId) {
					found = true;
					break;
				}

			if (!found)
				toDelete.Add(srcId);
		}
		if (toDelete.Count > 0) {
			if (BosMonMessageBox.Show("WaveVisualisation had some sources enabled which are no longer found. Should these be removed from the configuration?", "WaveVisualisation notice", MessageBoxButtons.YesNoCancel) == DialogResult.Yes) {
				foreach (int toDel in toDelete)
					this.owner.GetSettings().DeselectId(toDel);

				// Marks the change so that SaveSettings rebuilds the owner's status items.
				this.restartRequired = true;
			}
		}
	}

	private void UpdateWaveList() {
		this.waveSourcesListView.BeginUpdate();

		try {
			// Clear removes every item and column, so repeated loads do not duplicate entries.
			this.waveSourcesListView.Clear();

			if (this.owner.GetWaveProcessor().WaveSources != null)
				foreach (IWaveSource source in this.owner.GetWaveProcessor().WaveSources) {
					// Image index 0 is the only image in imageList1. The Tag keeps the source so
					// the selection handler can read it back.
					ListViewItem lvi = new ListViewItem(source.Description, 0);
					lvi.Tag = source;
					this.waveSourcesListView.Items.Add(lvi);
				}
		} catch (Exception ex) {
			BosMonErrorBox.Show(ex);
		} finally {
			// EndUpdate sits in finally so the list redraws even after an error has been shown.
			this.waveSourcesListView.EndUpdate();
		}
	}

	private void EnableWaveWindowCheckBox_CheckedChanged(object sender, EventArgs e) {
		try {
			// enabledWaveData is null while no source is selected, and also while the selection
			// handler sets Checked. Those programmatic changes therefore leave the settings alone.
			if (this.enabledWaveData != null) {
				this.restartRequired = true;
				if (this.enableWaveWindowCheckBox.Checked)
					this.owner.GetSettings().SelectId(this.enabledWaveData.Id);
				else
					this.owner.GetSettings().DeselectId(this.enabledWaveData.Id);
			}
		} catch (Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}

	private void WaveSourcesListView_SelectedIndexChanged(object sender, EventArgs e) {
		try {
			IWaveSource waveData;

			// Cleared first so that the Checked assignments below hit the null guard in the
			// checkbox handler and do not select or deselect anything.
			this.enabledWaveData = null;
			if (this.waveSourcesListView.SelectedItems.Count == 1) {
				waveData = this.waveSourcesListView.SelectedItems[0].Tag as IWaveSource;
				if (waveData == null) {
					this.enabledWaveData = null;
					this.wavePropGroupBox.Visible = false;
					return;
				}

				this.wavePropGroupBox.Visible = true;
				this.enableWaveWindowCheckBox.Checked = false;
				// Linear search of the selected ids; the checkbox stays cleared when the Id is not
				// found.
				foreach (int srcId in this.owner.GetSettings().GetSelectedIds())
					if (waveData.Id == srcId) {
						this.enableWaveWindowCheckBox.Checked = true;
						break;
					}

				// Assigned only after Checked is final; from here on, user toggles apply to this
				// source.
				this.enabledWaveData = waveData;
			} else {
				this.enabledWaveData = null;
				this.wavePropGroupBox.Visible = false;
			}
		} catch (Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}

	#region IPreferencesUserControl Members

	public void LoadSettings() {
		this.UpdateWaveList();
	}

	public Boolean SaveSettings() {
		this.CheckTemplateToAvailableSources();

		// Status items are rebuilt only when a change was made and the owner reports it is
		// started.
		if (this.restartRequired && this.owner.IsStarted()) {
			this.owner.ClearStatusItems();
			this.owner.CreateStatusItems();
		}

		// Always reports success, even when the user declines to remove missing sources.
		return true;
	}

	public void ResetSettings() {
		// do nothing
	}

	#endregion

	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.GroupBox wavesGroupBox;
	private System.Windows.Forms.ListView waveSourcesListView;
	private System.Windows.Forms.GroupBox wavePropGroupBox;
	private System.Windows.Forms.CheckBox enableWaveWindowCheckBox;
	private System.Windows.Forms.ImageList imageList1;
	private System.Windows.Forms.Label label1;
	private WaveVisualisationController owner;
	/// <summary>
	/// The source whose checkbox is shown, or null when none is selected.
	/// </summary>
	private IWaveSource enabledWaveData;
	/// <summary>
	/// Set by any checkbox toggle or by a confirmed removal; this class never clears it.
	/// </summary>
	private bool restartRequired;
}
