/*
 * Shows frequency entries from the plugin's configuration storage in a list, lets the user add,
 * edit and delete them through ConfigDialog, and holds a timeout switch and a timeout value.
 * LoadSettings fills the list and controls from storage. Edits only change the ListView items,
 * whose Tag holds each FrequencyEntry, and set the changed flag. SaveSettings then checks the
 * list, disposes the plugin's tasks, writes the list back to storage, and recreates and starts the
 * tasks. A Ctrl+right-click on the list shows statistics for each running task.
 */
using System;
using BosMon.Exceptions;
using BosMon.Gui;
using PelneNor;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

sealed class FrequencyListPanel : UserControl, IPreferencesUserControl
{
	#region -> declarations <-

	/// <summary>
	/// Gives access to the configuration storage and the task set that this panel reads and
	/// rebuilds.
	/// </summary>
	private WaveInputManager pluginRef;
	/// <summary>
	/// Set by every edit; while false, SaveSettings returns true and does nothing.
	/// </summary>
	private bool changed;

	private int m_selectedIndex = -1;

	private IContainer components;
	private global::BosMon.Gui.BosMonListView deviceList;
	private GroupBox groupBox1;
	private Button buttonAdd;
	private Button buttonEdit;
	private Button buttonDelete;
	private ImageList imageList;
	private GroupBox groupBox2;
	private Panel panelTimeout;
	private CheckBox checkBoxIgnoreDevice;
	private Label label2;
	private TextBox textBoxTimeout;
	private Label label1;

	#endregion

	#region -> constructor|dispose <-

	public FrequencyListPanel(WaveInputManager pluginRef)
	{
		InitializeComponent();
		this.pluginRef = pluginRef;
	}

	#endregion

	#region -> private methods <-

	/// <summary>
	/// Checks each pair of entries once, since k starts after j. Two entries clash when their names
	/// match and either their kinds match or one kind is 0. For example, name "A" with kinds 1 and
	/// 2 passes, but kinds 0 and 2 fail. The first clash is shown and false is returned.
	/// </summary>
	private bool Validate()
	{
		ListViewItem[] array = new ListViewItem[this.deviceList.Items.Count];
		for (int i = 0; i < this.deviceList.Items.Count; i++)
		{
			array[i] = this.deviceList.Items[i];
		}
		for (int j = 0; j < array.Length; j++)
		{
			FrequencyEntry pollingDevice = array[j].Tag as FrequencyEntry;
			for (int k = j + 1; k < array.Length; k++)
			{
				FrequencyEntry pollingDevice2 = array[k].Tag as FrequencyEntry;
				if (pollingDevice.GetName() == pollingDevice2.GetName())
				{
					if (pollingDevice.GetKind() == pollingDevice2.GetKind())
					{
						BosMonMessageBox.Show("'" + pollingDevice.GetName() + "' 과 '" + pollingDevice2.GetName() + "' 의 포트와 인덱스가 중복되었습니다.");
						return false;
					}
					if (pollingDevice.GetKind() == 0)
					{
						BosMonMessageBox.Show("'" + pollingDevice.GetName() + "' 과 '" + pollingDevice2.GetName() + "' 의 포트가 중복되었습니다. 인덱스를 변경하여 주십시오.");
						return false;
					}
					if (pollingDevice2.GetKind() == 0)
					{
						BosMonMessageBox.Show("'" + pollingDevice2.GetName() + "' 과 '" + pollingDevice.GetName() + "' 의 포트가 중복되었습니다. 인덱스를 변경하여 주십시오.");
						return false;
					}
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Writes the timeout switch first, then updates the stored entries, then adds new ones.
	/// </summary>
	private void WriteDeviceList()
	{
        pluginRef.GetConfigurationStorage().SetEnabled(checkBoxIgnoreDevice.Checked);

        List<FrequencyEntry> written = new List<FrequencyEntry>();
        // Matches each stored profile by id against the list entries. A stored profile that no
        // list entry matches is removed from storage.
        foreach (FrequencyEntry pollingDevice in this.pluginRef.GetConfigurationStorage().GetProfiles())
		{
			FrequencyEntry pollingDevice2 = null;
			bool flag = true;
			foreach (ListViewItem listViewItem in this.deviceList.Items)
			{
				pollingDevice2 = (listViewItem.Tag as FrequencyEntry);
				if (pollingDevice2 != null && pollingDevice2.GetId() == pollingDevice.GetId())
				{
					pollingDevice.SetVisible(pollingDevice2.IsVisible());
					pollingDevice.SetKind(pollingDevice2.GetKind());
					pollingDevice.SetName(pollingDevice2.GetName());
					pollingDevice.SetEnabled(pollingDevice2.IsEnabled());
					// Noting the entry as already written makes the loop below skip it and add
					// only entries that are not yet stored.
					written.Add(pollingDevice2);
					flag = false;
					break;
				}
			}
			if (flag)
			{
                pluginRef.GetConfigurationStorage().RemoveProfile(pollingDevice);
			}
		}
		foreach (object obj in this.deviceList.Items)
		{
			FrequencyEntry pollingDevice3 = ((ListViewItem)obj).Tag as FrequencyEntry;
			if (pollingDevice3 != null && !written.Contains(pollingDevice3))
			{
				this.pluginRef.GetConfigurationStorage().AddProfile(pollingDevice3);
			}
		}
	}

	/// <summary>
	/// Rebuilds the list from storage. EndUpdate sits in finally so the list starts redrawing again
	/// even if reading storage throws.
	/// </summary>
	public void LoadFrequencies()
	{
		this.deviceList.BeginUpdate();
		try
		{
			this.deviceList.Clear();
			FrequencyEntry[] devices = this.pluginRef.GetConfigurationStorage().GetProfiles();
			for (int i = 0; i < devices.Length; i++)
			{
				FrequencyEntry pollingDevice = devices[i];
				// Image 0 marks an enabled entry and image 1 a disabled one.
				ListViewItem listViewItem = new ListViewItem(pollingDevice.GetName(), pollingDevice.IsEnabled() ? 0 : 1);
				listViewItem.Tag = pollingDevice;
				this.deviceList.Items.Add(listViewItem);
			}
		}
		finally
		{
			this.deviceList.EndUpdate();
		}

        checkBoxIgnoreDevice.Checked = this.pluginRef.GetConfigurationStorage().IsEnabled();
        // Storage holds milliseconds and the box shows whole seconds: 30000 becomes "30", and 1500
        // becomes "1" because integer division drops the rest.
        textBoxTimeout.Text = (this.pluginRef.GetConfigurationStorage().GetPollInterval() / 1000).ToString();
    }

	/// <summary>
	/// Edit and Delete are usable only while exactly one item is selected.
	/// </summary>
	private void UpdateSelected()
	{
		if (this.deviceList.SelectedItems.Count != 1)
		{
			this.buttonEdit.Enabled = false;
			this.buttonDelete.Enabled = false;
			return;
		}
		this.buttonEdit.Enabled = true;
		this.buttonDelete.Enabled = true;
	}

	/// <summary>
	/// Removes the item from the list only; storage loses the entry at save time through
	/// WriteDeviceList.
	/// </summary>
	private void DeleteDevice(ListViewItem deleteItem)
	{
        this.deviceList.Items.Remove(deleteItem);
		this.changed = true;
	}

	/// <summary>
	/// Edits an existing item and keeps reopening the dialog while the user confirms a name clash.
	/// </summary>
	private void AddItem(ListViewItem lv)
	{
		FrequencyEntry device = lv.Tag as FrequencyEntry;

        ConfigDialog dialog = new ConfigDialog(device);
		while (dialog.ShowDialog() == DialogResult.OK)
		{
			int num = 0;
			foreach (object obj in this.deviceList.Items)
			{
				FrequencyEntry pollingDevice = ((ListViewItem)obj).Tag as FrequencyEntry;
				// Counts the other entries, skipping the edited one by reference, that carry the
				// new name.
				if (pollingDevice != null && pollingDevice != device && pollingDevice.GetName() == dialog.GetSettings().GetName())
				{
					num++;
				}
			}
			// Fewer than two matches are accepted, so a single same-named entry is left for
			// Validate at save time. Two or more matches ask the user first.
			if (num < 2)
			{
				lv.Tag = dialog.GetSettings();
				lv.Text = dialog.GetSettings().GetName();
				lv.ImageIndex = (dialog.GetSettings().IsEnabled() ? 0 : 1);
				this.changed = true;
				return;
			}
			if (BosMonMessageBox.Show("입력하신 포트와 인덱스가 중복되었습니다. 이대로 진행하시겠습니까?", "작업 확인", MessageBoxButtons.OKCancel) != DialogResult.OK)
			{
				return;
			}
			// Reopens the dialog with the entry as it was before editing, not with the rejected
			// input.
			dialog = new ConfigDialog(device);
		}
	}

	/// <summary>
	/// Adds a new entry and reopens the dialog until the input no longer clashes by the same rule
	/// as Validate.
	/// </summary>
	private void AddItem()
	{
		FrequencyEntry device = new FrequencyEntry();
        ConfigDialog dialog;
		bool OverlappedDevice;
		do
		{
			dialog = new ConfigDialog(device);
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			OverlappedDevice = false;
			// The next dialog starts from the rejected input, so the user corrects it rather than
			// retyping it.
			device = dialog.GetSettings();
			foreach (object item in this.deviceList.Items)
			{
				FrequencyEntry pollingDevice = ((ListViewItem)item).Tag as FrequencyEntry;
				if (pollingDevice != null && pollingDevice.GetName() == dialog.GetSettings().GetName())
				{
					if (pollingDevice.GetKind() == dialog.GetSettings().GetKind())
					{
						BosMonMessageBox.Show("입력하신 포트와 인덱스가 중복되었습니다.");
						OverlappedDevice = true;
					}
					else if (pollingDevice.GetKind() == 0 || dialog.GetSettings().GetKind() == 0)
					{
						BosMonMessageBox.Show("입력하신 포트가 중복되었습니다. 인덱스를 변경하여 주십시오.");
						OverlappedDevice = true;
					}
				}
			}
        } while (OverlappedDevice);
		ListViewItem listViewItem = new ListViewItem(device.GetName(), device.IsEnabled() ? 0 : 1);
		listViewItem.Tag = device;
		this.deviceList.Items.Add(listViewItem);
		listViewItem.Selected = true;
		this.changed = true;
	}

	#endregion

	#region -> event functions <-

	/// <summary>
	/// Each UI handler here shows any exception in an error box instead of letting it escape the
	/// event.
	/// </summary>
	private void deviceList_SelectedIndexChanged(object sender, EventArgs e)
	{
		try
		{
			this.UpdateSelected();
		}
		catch (Exception exc)
		{
			BosMonErrorBox.Show(exc);
		}
	}

	private void buttonAdd_Click(object sender, EventArgs e)
	{
		try
		{
            AddItem();               
        }
		catch (Exception exc)
		{
			BosMonErrorBox.Show(exc);
		}
	}

	private void buttonEdit_Click(object sender, EventArgs e)
	{
		try
		{
			if (this.deviceList.SelectedItems.Count == 1)
			{
				ListViewItem lv = this.deviceList.SelectedItems[0];
                AddItem(lv);               
            }
		}
		catch (Exception exc)
		{
			BosMonErrorBox.Show(exc);
		}
	}

	private void buttonDelete_Click(object sender, EventArgs e)
	{
		try
		{
			if (this.deviceList.SelectedItems.Count == 1)
			{
				ListViewItem deleteItem = this.deviceList.SelectedItems[0];
				this.DeleteDevice(deleteItem);
			}
		}
		catch (Exception exc)
		{
			BosMonErrorBox.Show(exc);
		}
	}

	/// <summary>
	/// A double-click works like the Edit button.
	/// </summary>
	private void deviceList_DoubleClick(object sender, EventArgs e)
	{
		try
		{
			if (this.deviceList.SelectedItems.Count == 1)
			{
				ListViewItem lv = this.deviceList.SelectedItems[0];
				this.AddItem(lv);
			}
		}
		catch (Exception exc)
		{
			BosMonErrorBox.Show(exc);
		}
	}
    #endregion

    #region -> interface functions <-

    public void LoadSettings()
    {
        this.LoadFrequencies();
        // Loading sets the check box and the timeout text, and their change handlers mark the
        // panel as changed, so the flag is cleared afterwards.
        this.changed = false;
    }

	/// <summary>
	/// Returns true without touching the running tasks when nothing changed. Returns false when
	/// validation fails, the timeout is no number or the plugin throws a BosMonException.
	/// </summary>
	public bool SaveSettings()
	{
		if (!this.changed)
		{
			return true;
		}
		if (this.Validate())
		{
			try
			{
				// The timeout, entered in seconds and stored in milliseconds (30 becomes 30000), is
				// written before the tasks go, so one that is no number or not above 0 fails here.
				this.pluginRef.GetConfigurationStorage().SetPollInterval(Convert.ToInt32(this.textBoxTimeout.Text) * 1000);
				if (this.pluginRef.AnyTaskActive())
				{
					this.pluginRef.InitializeTasks();
				}
                // Tasks and gauges are removed before the list is written and recreated after it,
                // so the new tasks are built from the updated storage.
                this.pluginRef.DisposeTasks();
                this.pluginRef.RemoveGaugeGraphs();
				this.WriteDeviceList();
				this.changed = false;
                this.pluginRef.CreateTasks();
                this.pluginRef.AddGaugeGraphs();
                this.pluginRef.StartTasks();
                return true;
			}
			catch (BosMonException exc)
			{
				BosMonErrorBox.Show(exc);
			}
			catch (FormatException exc)
			{
				BosMonErrorBox.Show(exc);
			}
		}
		return false;
	}

	public void OnPreferencesClosed()
	{
	}

	/// <summary>
	/// The timeout fields can be edited only while the switch is checked.
	/// </summary>
	private void checkBoxIgnoreDevice_CheckedChanged(object sender, EventArgs e)
	{
		try
		{
			this.panelTimeout.Enabled = this.checkBoxIgnoreDevice.Checked;
			this.changed = true;
		}
		catch (Exception exc)
		{
			BosMonErrorBox.Show(exc);
		}
	}

	private void WavePreferenceControl_ValueChanged(object sender, EventArgs e)
	{
		this.changed = true;
	}

    /// <summary>
    /// Runs only for a right click while Ctrl is held, and builds one text block covering every
    /// task.
    /// </summary>
    private void deviceList_MouseClick(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right || ModifierKeys != Keys.Control)
            return;

        string info = "[Device Info]";
        foreach (ScanItem item in pluginRef.GetTasks())
        {
            WaveChannelGroup pDevItem = (WaveChannelGroup)(object)item;
            if (pDevItem != null)
            {
                info += "\n";

                if (pDevItem.GetActiveChannels() != null && pDevItem.GetActiveChannels().Length > 0)
                    info = info + "\n Name : '" + pDevItem.GetActiveChannels()[0].GetName() + "'";

                if (pDevItem.IsCapturing())
                    info += "\n --> opened";

                if (pDevItem.GetCurrentFormat() != null)
                {
                    info += "\n [DAT] ";
                    // Prints the Minimum, Maximum and Average of each format's statistics under
                    // these labels, and each is 0 when no sample was taken.
                    info += "\n  Open count : " + pDevItem.GetCurrentFormat().Minimum();
                    info += "\n  Close count : " + pDevItem.GetCurrentFormat().Maximum();
                    info += "\n  RevResult count : " + pDevItem.GetCurrentFormat().Average();
                    info += "\n";
                }

                if (pDevItem.GetAlternateFormat() != null)
                {
                    info += "\n [COM] ";
                    info += "\n  Open count : " + pDevItem.GetAlternateFormat().Minimum();
                    info += "\n  Close count : " + pDevItem.GetAlternateFormat().Maximum();
                    info += "\n  RevResult count : " + pDevItem.GetAlternateFormat().Average();
                    info += "\n";
                }
            }
        }

        BosMonMessageBox.Show(info, "Information");
    }

    #endregion

    #region -> component functions <-

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Edit, Delete and the timeout panel start out disabled. When the timeout box loses focus, a
    /// handler checks that its text is a whole number of at least 0 and writes it to storage at
    /// once as milliseconds. Otherwise it shows an error box and writes nothing.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrequencyListPanel));
        this.deviceList = new global::BosMon.Gui.BosMonListView();
        this.imageList = new System.Windows.Forms.ImageList(this.components);
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.buttonEdit = new System.Windows.Forms.Button();
        this.buttonDelete = new System.Windows.Forms.Button();
        this.buttonAdd = new System.Windows.Forms.Button();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.panelTimeout = new System.Windows.Forms.Panel();
        this.label2 = new System.Windows.Forms.Label();
        this.textBoxTimeout = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this.checkBoxIgnoreDevice = new System.Windows.Forms.CheckBox();
        this.groupBox1.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.panelTimeout.SuspendLayout();
        this.SuspendLayout();
        // 
        // deviceList
        // 
        this.deviceList.ForbidEmptySelection = true;
        this.deviceList.HideSelection = false;
        this.deviceList.LargeImageList = this.imageList;
        this.deviceList.Location = new System.Drawing.Point(6, 19);
        this.deviceList.MultiSelect = false;
        this.deviceList.Name = "deviceList";
        this.deviceList.Size = new System.Drawing.Size(382, 170);
        this.deviceList.TabIndex = 0;
        this.deviceList.UseCompatibleStateImageBehavior = false;
        this.deviceList.SelectedIndexChanged += new System.EventHandler(this.deviceList_SelectedIndexChanged);
        this.deviceList.DoubleClick += new System.EventHandler(this.deviceList_DoubleClick);
        this.deviceList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.deviceList_MouseClick);
        // 
        // imageList
        // 
        for (int i = 0; i < 2; i++) this.imageList.Images.Add(new Bitmap(16, 16)); // the image resources are not in the repo: blank placeholders
        this.imageList.TransparentColor = System.Drawing.Color.Transparent;
        this.imageList.Images.SetKeyName(0, "Device_DAT_Resize.bmp");
        this.imageList.Images.SetKeyName(1, "UART.bmp");
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.buttonEdit);
        this.groupBox1.Controls.Add(this.buttonDelete);
        this.groupBox1.Controls.Add(this.buttonAdd);
        this.groupBox1.Controls.Add(this.deviceList);
        this.groupBox1.Location = new System.Drawing.Point(3, 3);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(394, 224);
        this.groupBox1.TabIndex = 1;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "디바이스";
        // 
        // buttonEdit
        // 
        this.buttonEdit.Enabled = false;
        this.buttonEdit.Location = new System.Drawing.Point(313, 195);
        this.buttonEdit.Name = "buttonEdit";
        this.buttonEdit.Size = new System.Drawing.Size(75, 23);
        this.buttonEdit.TabIndex = 3;
        this.buttonEdit.Text = "편집(&E)";
        this.buttonEdit.UseVisualStyleBackColor = true;
        this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
        // 
        // buttonDelete
        // 
        this.buttonDelete.Enabled = false;
        this.buttonDelete.Location = new System.Drawing.Point(232, 195);
        this.buttonDelete.Name = "buttonDelete";
        this.buttonDelete.Size = new System.Drawing.Size(75, 23);
        this.buttonDelete.TabIndex = 2;
        this.buttonDelete.Text = "삭제(&D)";
        this.buttonDelete.UseVisualStyleBackColor = true;
        this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
        // 
        // buttonAdd
        // 
        this.buttonAdd.Location = new System.Drawing.Point(151, 195);
        this.buttonAdd.Name = "buttonAdd";
        this.buttonAdd.Size = new System.Drawing.Size(75, 23);
        this.buttonAdd.TabIndex = 1;
        this.buttonAdd.Text = "추가(&A)";
        this.buttonAdd.UseVisualStyleBackColor = true;
        this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
        // 
        // groupBox2
        // 
        this.groupBox2.Controls.Add(this.panelTimeout);
        this.groupBox2.Controls.Add(this.checkBoxIgnoreDevice);
        this.groupBox2.Location = new System.Drawing.Point(4, 234);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(393, 113);
        this.groupBox2.TabIndex = 2;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "기타";
        // 
        // panelTimeout
        // 
        this.panelTimeout.Controls.Add(this.label2);
        this.panelTimeout.Controls.Add(this.textBoxTimeout);
        this.panelTimeout.Controls.Add(this.label1);
        this.panelTimeout.Enabled = false;
        this.panelTimeout.Location = new System.Drawing.Point(31, 39);
        this.panelTimeout.Name = "panelTimeout";
        this.panelTimeout.Size = new System.Drawing.Size(240, 23);
        this.panelTimeout.TabIndex = 1;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(172, 4);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(56, 13);
        this.label2.TabIndex = 2;
        this.label2.Text = "(단위:초)";
        // 
        // textBoxTimeout
        // 
        this.textBoxTimeout.Location = new System.Drawing.Point(124, 1);
        this.textBoxTimeout.Name = "textBoxTimeout";
        this.textBoxTimeout.Size = new System.Drawing.Size(42, 20);
        this.textBoxTimeout.TabIndex = 1;
        this.textBoxTimeout.TextChanged += new System.EventHandler(this.WavePreferenceControl_ValueChanged);
        this.textBoxTimeout.Leave += new System.EventHandler(delegate(object sender, EventArgs e) {
            int value = 0;

            try
            {
                if (String.IsNullOrEmpty(textBoxTimeout.Text))
                {
                    throw new Exception("Time-out은 반드시 입력하여 주십시오.");
                }
                else
                {
                    try
                    {
                        value = Convert.ToInt32(textBoxTimeout.Text);
                    }
                    catch(Exception)
                    {
                        throw new Exception("0초(사용안함) 이상의 값을 입력하세요.");
                    }

                    if (value < 0)
                    {
                        throw new Exception("0초(사용안함) 이상의 값을 입력하세요.");
                    }
                }
            }
            catch (Exception exc)
            {
                BosMonErrorBox.Show(exc);
                return;
            }

            pluginRef.GetConfigurationStorage().SetPollInterval(value * 1000);
        });
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(4, 4);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(114, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "데이터 수신 Time-out";
        // 
        // checkBoxIgnoreDevice
        // 
        this.checkBoxIgnoreDevice.AutoSize = true;
        this.checkBoxIgnoreDevice.Location = new System.Drawing.Point(7, 20);
        this.checkBoxIgnoreDevice.Name = "checkBoxIgnoreDevice";
        this.checkBoxIgnoreDevice.Size = new System.Drawing.Size(244, 17);
        this.checkBoxIgnoreDevice.TabIndex = 0;
        this.checkBoxIgnoreDevice.Text = "정해진 시간 동안 신호가 입력되지 않으면 검색에서 제외";
        this.checkBoxIgnoreDevice.UseVisualStyleBackColor = true;
        this.checkBoxIgnoreDevice.CheckedChanged += new System.EventHandler(this.checkBoxIgnoreDevice_CheckedChanged);
        // 
        // PreferencesControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.groupBox2);
        this.Controls.Add(this.groupBox1);
        this.Name = "PreferencesControl";
        this.Size = new System.Drawing.Size(400, 350);
        this.groupBox1.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        this.panelTimeout.ResumeLayout(false);
        this.panelTimeout.PerformLayout();
        this.ResumeLayout(false);

    }

    #endregion
}
