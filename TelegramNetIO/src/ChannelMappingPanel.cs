/*
 * A settings page that lists the plugin's notification templates in two columns: the label and the
 * joined source descriptions. The user adds, edits and removes templates through SourceFilterForm
 * dialogs, and a checkbox turns the whole feature on or off. Each template object is kept in its
 * list item's Tag, so the list is the working copy until saving. LoadSettings fills the list from
 * the plugin's config store and clears the change flag, and add, edit and remove set that flag
 * again. SaveSettings writes the enabled flag, writes the templates back only if the flag is set,
 * and then rebuilds the plugin's channel pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Data;
using BosMon.Gui;

/// <summary>
/// Контрол настройки списка шаблонов уведомлений
/// </summary>
internal sealed class ChannelMappingPanel : UserControl, IPreferencesUserControl {

	#region Конструктор
	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="Plugin"></param>
	public ChannelMappingPanel(TelegramBridge Plugin) {
		if (Plugin == null) {
			throw new BosMonArgumentNullException();
		}
		this.Plugin = Plugin;
		InitializeComponent();
	}
	#endregion

	/// <summary>
	/// Загрузка сохраненных настроек
	/// </summary>
	public void LoadSettings() {
		grpPriorZones.Checked = Plugin.GetConfigStore().GetEnabled();
		LoadLists();
		if (listZonesObject.Items.Count > 0) {
			// Selecting the first row also raises the selection handler, which sets the Edit and
			// Remove buttons.
			listZonesObject.Items[0].Selected = true;
		}
		// Reset after loading so that SaveLists writes the templates only if add, edit or remove
		// has run since then.
		LoadingSettings = false;
	}

	/// <summary>
	/// Сохранение настроек
	/// </summary>
	/// <returns>true, если все прошло нормально, false - если оказались некорректные даные</returns>
	public bool SaveSettings() {
		// The flag is stored first because the restart below reads it back through GetEnabled().
		Plugin.GetConfigStore().SetEnabled(grpPriorZones.Checked);
		SaveLists();
		// Processing stops and the channels are released before the pages are rebuilt from the
		// saved templates. Processing restarts only when the feature is enabled, and the method
		// always reports success.
		Plugin.DisableProcessing();
		Plugin.ReleaseChannels();
		Plugin.CreateChannelPages();
		if (Plugin.GetConfigStore().GetEnabled()) {
			Plugin.EnableProcessing();
		}
		return true;
	}

	/// <summary>
	/// Реакция на изменение настроек
	/// </summary>
	public void OnPreferencesChanged() {
	}

	/// <summary>
	/// Добавляет шаблон в список
	/// </summary>
	private ListViewItem AddRecord_Object(NotificationTemplate addr) {
		// Ids with no matching source in the event processor are skipped. Each found description
		// is appended after a separator, and Substring(2) then trims the first two characters of
		// the joined text. If no ids match, the second column stays empty. The new item is
		// appended at the end of the list.
		string label = addr.GetLabel();
		string addrs = string.Empty;
		foreach (int code in addr.GetIdList()) {
			ITelegramSource source;
			if (TelegramBridge.GetEventProcessor().Sources.TryGetValue(code, out source)) {
				addrs = addrs + StringTable.wa(757343292) + source.SourceDescription;
			}
		}
		if (addrs.Length > 0) {
			addrs = addrs.Substring(2);
		}
		ListViewItem item = new ListViewItem(label);
		item.SubItems.Add(addrs);
		item.Tag = addr;
		listZonesObject.Items.Add(item);
		return item;
	}

	/// <summary>
	/// Загружает список
	/// </summary>
	private void LoadLists() {
		// When GetSections returns null the list is left as it is, not cleared.
		if (Plugin.GetConfigStore().GetSections() != null) {
			listZonesObject.BeginUpdate();
			listZonesObject.Items.Clear();
			try {
				NotificationTemplate[] templates = Plugin.GetConfigStore().GetSections();
				for (int i = 0; i < templates.Length; i++) {
					NotificationTemplate addr = templates[i];
					AddRecord_Object(addr);
				}
				// Columns are sized to their headers once all rows are in. EndUpdate sits in
				// finally so the list redraws even if adding a row throws.
				listZonesObject.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
			} finally {
				listZonesObject.EndUpdate();
			}
		}
	}

	/// <summary>
	/// Сохраняет список, если он был изменен
	/// </summary>
	private void SaveLists() {
		// Only when the change flag is set are the templates copied from the Tags, in display
		// order, into a new array and stored. Otherwise the stored sections stay untouched.
		if (LoadingSettings) {
			int i = 0;
			NotificationTemplate[] addr = new NotificationTemplate[listZonesObject.Items.Count];
			foreach (ListViewItem item in listZonesObject.Items) {
				addr[i++] = (NotificationTemplate)item.Tag;
			}
			Plugin.GetConfigStore().SetSections(addr);
		}
	}

	/// <summary>
	/// Проверяет, находится ли в списке шаблон с такой меткой
	/// </summary>
	private bool IsContainsObject(string label) {
		foreach (ListViewItem lvi in listZonesObject.Items) {
			if (((NotificationTemplate)lvi.Tag).GetLabel() == label) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Показывает диалог добавления шаблона
	/// </summary>
	private void AddSiteDialog_Object() {
		NotificationTemplate addr = null;
		// The first dialog opens with a null template. After a duplicate label the warning is
		// shown and the dialog reopens holding the rejected entry. This repeats until the label is
		// unique or the user cancels, and cancelling leaves the list unchanged.
		while (true) {
			SourceFilterForm addrControl = new SourceFilterForm(Plugin, addr);
			if (addrControl.ShowDialog() == DialogResult.Cancel) {
				return;
			}
			addr = addrControl.GetResultFilter();
			if (IsContainsObject(addr.GetLabel()) == false) {
				break;
			}
			BosMonMessageBox.Show(StringTable.wa(757343269));
		}
		ListViewItem item = AddRecord_Object(addr);
		item.Selected = true;
		LoadingSettings = true;
	}

	/// <summary>
	/// Переходит к изменению шаблона из списка
	/// </summary>
	private void EditListSelectedRecord() {
		if (listZonesObject.SelectedItems.Count == 1) {
			ListViewItem item = listZonesObject.SelectedItems[0];
			EditSiteDialog(item);
		}
	}

	/// <summary>
	/// Редактирует шаблон
	/// </summary>
	private void EditSiteDialog(ListViewItem item) {
		if (item == null) {
			throw new BosMonArgumentNullException();
		}
		NotificationTemplate addr = (NotificationTemplate)item.Tag;
		NotificationTemplate current = addr;
		NotificationTemplate newitem;
		// An edit may keep its own label, because the original label is checked first; any other
		// label must be unused. Any result but OK closes without changes, and a rejected entry is
		// shown again in the next dialog.
		while (true) {
			SourceFilterForm addrControl = new SourceFilterForm(Plugin, current);
			if (addrControl.ShowDialog() != DialogResult.OK) {
				return;
			}
			newitem = addrControl.GetResultFilter();
			if (newitem.GetLabel() == addr.GetLabel() || IsContainsObject(newitem.GetLabel()) == false) {
				break;
			}
			BosMonMessageBox.Show(StringTable.wa(757343269));
			current = newitem;
		}
		// The old row is removed and a new one is appended, so an edited template moves to the end
		// of the list.
		RemoveAtRecord_Object(item);
		item = AddRecord_Object(newitem);
		item.Selected = true;
		LoadingSettings = true;
	}

	/// <summary>
	/// Удаляет выбранный шаблон
	/// </summary>
	private void RemoveSelectedRecord() {
		if (listZonesObject.SelectedItems.Count == 1) {
			// Only Yes removes the row; No and Cancel both leave it.
			if (BosMonMessageBox.Show(StringTable.wa(757343450), StringTable.wa(757343382), MessageBoxButtons.YesNoCancel) == DialogResult.Yes) {
				int index = listZonesObject.SelectedIndices[0];
				ListViewItem item = listZonesObject.SelectedItems[0];
				RemoveAtRecord_Object(item);
				// The row that moved into the removed index is selected, or the new last row if
				// the last one was removed. Example: with 3 rows, removing index 2 leaves 2 rows,
				// so index 1 is selected. Removing the only row selects nothing.
				if (listZonesObject.Items.Count > index) {
					listZonesObject.Items[index].Selected = true;
				} else {
					if (listZonesObject.Items.Count > 0) {
						listZonesObject.Items[index - 1].Selected = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Удаляет элемент из списка
	/// </summary>
	private void RemoveAtRecord_Object(ListViewItem item) {
		if (item == null) {
			throw new BosMonArgumentNullException();
		}
		listZonesObject.Items.Remove(item);
		LoadingSettings = true;
	}

	/// <summary>
	/// Обновляет состояние кнопок
	/// </summary>
	private void UpdateMenu() {
		// Edit and Remove act on a single row, so both are enabled only when exactly one row is
		// selected.
		buttonObjectRemove.Enabled = (buttonObjectEdit.Enabled = (listZonesObject.SelectedItems.Count == 1));
	}

	/// <summary>
	/// Действия на выбор значения
	/// </summary>
	private void listZonesObject_SelectedIndexChanged(object sender, EventArgs e) {
		try {
			UpdateMenu();
		} catch (Exception ex) {
			// An exception is shown in the error box, and choosing Abort there exits the
			// application. The button and double-click handlers below follow the same pattern.
			DialogResult res = BosMonErrorBox.Show(ex);
			if (res == DialogResult.Abort) {
				Application.Exit();
			}
		}
	}

	/// <summary>
	/// Add button click
	/// </summary>
	private void addItem_Click(object sender, EventArgs e) {
		try {
			AddSiteDialog_Object();
		} catch (Exception ex) {
			DialogResult res = BosMonErrorBox.Show(ex);
			if (res == DialogResult.Abort) {
				Application.Exit();
			}
		}
	}

	/// <summary>
	/// Remove button click
	/// </summary>
	private void removeItem_Click(object sender, EventArgs e) {
		try {
			RemoveSelectedRecord();
		} catch (Exception ex) {
			DialogResult res = BosMonErrorBox.Show(ex);
			if (res == DialogResult.Abort) {
				Application.Exit();
			}
		}
	}

	/// <summary>
	/// Edit button click
	/// </summary>
	private void editItem_Click(object sender, EventArgs e) {
		try {
			EditListSelectedRecord();
		} catch (Exception ex) {
			DialogResult res = BosMonErrorBox.Show(ex);
			if (res == DialogResult.Abort) {
				Application.Exit();
			}
		}
	}

	/// <summary>
	/// On list item double click
	/// </summary>
	private void ListPriorityNumberObject_DoubleClick(object sender, EventArgs e) {
		try {
			EditListSelectedRecord();
		} catch (Exception ex) {
			DialogResult res = BosMonErrorBox.Show(ex);
			if (res == DialogResult.Abort) {
				Application.Exit();
			}
		}
	}

	/// <summary>
	/// On value changed
	/// </summary>
	private void grpPriorZones_CheckedChanged(object sender, EventArgs e) {
		try {
			ListZonesObjectGrp.Enabled = grpPriorZones.Checked;
		} catch (Exception ex) {
			// Unlike the other handlers, an error here is only shown and offers no way to exit.
			BosMonErrorBox.Show(ex);
		}
	}

	/// <summary>
	/// Освобождение ресурсов
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing) {
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Designer generated code
	/// <summary>
	/// The list group and the Edit and Remove buttons start disabled. The checkbox and the
	/// selection handler enable them later.
	/// </summary>
	private void InitializeComponent() {
		ListZonesObjectGrp = new GroupBox();
		buttonObjectEdit = new Button();
		buttonObjectRemove = new Button();
		buttonObjectAdd = new Button();
		listZonesObject = new BosMonListView();
		columnHeader2 = new ColumnHeader();
		columnHeader3 = new ColumnHeader();
		grpPriorZones = new CheckBox();
		label1 = new Label();
		ListZonesObjectGrp.SuspendLayout();
		SuspendLayout();

		ListZonesObjectGrp.Controls.Add(buttonObjectEdit);
		ListZonesObjectGrp.Controls.Add(buttonObjectRemove);
		ListZonesObjectGrp.Controls.Add(buttonObjectAdd);
		ListZonesObjectGrp.Controls.Add(listZonesObject);
		ListZonesObjectGrp.Enabled = false;
		ListZonesObjectGrp.Location = new Point(3, 11);
		ListZonesObjectGrp.Name = StringTable.wa(757343370);
		ListZonesObjectGrp.Size = new Size(394, 270);
		ListZonesObjectGrp.TabIndex = 0;
		ListZonesObjectGrp.TabStop = false;

		buttonObjectEdit.Enabled = false;
		buttonObjectEdit.Location = new Point(174, 237);
		buttonObjectEdit.Name = StringTable.wa(757343585);
		buttonObjectEdit.Size = new Size(75, 23);
		buttonObjectEdit.TabIndex = 3;
		buttonObjectEdit.Text = StringTable.wa(757343573);
		buttonObjectEdit.UseVisualStyleBackColor = true;
		buttonObjectEdit.Click += editItem_Click;

		buttonObjectRemove.Enabled = false;
		buttonObjectRemove.Location = new Point(93, 237);
		buttonObjectRemove.Name = StringTable.wa(757343560);
		buttonObjectRemove.Size = new Size(75, 23);
		buttonObjectRemove.TabIndex = 2;
		buttonObjectRemove.Text = StringTable.wa(757347799);
		buttonObjectRemove.UseVisualStyleBackColor = true;
		buttonObjectRemove.Click += removeItem_Click;

		buttonObjectAdd.Location = new Point(12, 237);
		buttonObjectAdd.Name = StringTable.wa(757343549);
		buttonObjectAdd.Size = new Size(75, 23);
		buttonObjectAdd.TabIndex = 1;
		buttonObjectAdd.Text = StringTable.wa(757346111);
		buttonObjectAdd.UseVisualStyleBackColor = true;
		buttonObjectAdd.Click += addItem_Click;

		listZonesObject.Columns.AddRange(new ColumnHeader[] { columnHeader2, columnHeader3 });
		listZonesObject.ForbidEmptySelection = true;
		listZonesObject.Location = new Point(6, 19);
		listZonesObject.Name = StringTable.wa(757343505);
		listZonesObject.Size = new Size(382, 212);
		listZonesObject.TabIndex = 0;
		listZonesObject.UseCompatibleStateImageBehavior = false;
		listZonesObject.View = View.Details;
		listZonesObject.SelectedIndexChanged += listZonesObject_SelectedIndexChanged;
		listZonesObject.DoubleClick += ListPriorityNumberObject_DoubleClick;

		columnHeader2.Text = StringTable.wa(757345995);
		columnHeader3.Text = StringTable.wa(757343493);
		grpPriorZones.AutoSize = true;
		grpPriorZones.Location = new Point(15, 9);
		grpPriorZones.Name = StringTable.wa(757343730);
		grpPriorZones.Size = new Size(200, 17);
		grpPriorZones.TabIndex = 1;
		grpPriorZones.Text = StringTable.wa(757343727);
		grpPriorZones.UseVisualStyleBackColor = true;
		grpPriorZones.CheckedChanged += grpPriorZones_CheckedChanged;

		label1.AutoSize = true;
		label1.Location = new Point(25, 298);
		label1.Name = StringTable.wa(757347715);
		label1.Size = new Size(335, 13);
		label1.TabIndex = 2;
		label1.Text = StringTable.wa(757343671);

		AutoScaleDimensions = new SizeF(6F, 13F);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(label1);
		Controls.Add(grpPriorZones);
		Controls.Add(ListZonesObjectGrp);
		Name = StringTable.wa(757342847);
		Size = new Size(400, 350);
		ListZonesObjectGrp.ResumeLayout(false);
		ResumeLayout(false);
		PerformLayout();
	}
	#endregion

	private CheckBox grpPriorZones;
	private Label label1;
	#region  Рабочие переменные программы
	private TelegramBridge Plugin;
	/// <summary>
	/// Change flag: false after LoadSettings, set to true by add, edit and remove, and read by
	/// SaveLists to decide whether to write.
	/// </summary>
	private bool LoadingSettings = false;
	private IContainer components;
	private GroupBox ListZonesObjectGrp;
	private Button buttonObjectEdit;
	private Button buttonObjectRemove;
	private Button buttonObjectAdd;
	private BosMonListView listZonesObject;
	private ColumnHeader columnHeader2;
	private ColumnHeader columnHeader3;
	#endregion
}
