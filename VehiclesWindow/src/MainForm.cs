/*
 * Shows a window of vehicle status groups (tile grids run by VehicleStatusController) and
 * resizable panels (run by PanelSizeBinder). Each of these is backed by an entry in
 * Configuration.GetEntries(). On Load the window applies its settings and builds one control per
 * entry. Menus add, edit or remove items, and each add, remove or reorder updates the entry list,
 * _VehicleComponents and flowLayoutPanel1 together, so that the entry order follows the order of
 * the panel's children. A 300 ms timer raises RequestUpdate, and it runs only while at least one
 * outside handler is subscribed.
 */
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Gui;
using BosMon.Prefs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TetraInput;
using TetraInput.Models;
using TetraUI;
using TetraUI.Gui;

internal sealed class MainForm : BosMonMdiForm {
	/// <summary>
	/// Holds the visual representation of the controlled vehicles
	/// </summary>
	private List<ControlHolder> _VehicleComponents;

	/// <summary>
	/// The form hosting this window
	/// </summary>
	private readonly Form _Parent;

	/// <summary>
	/// The configuration for this window
	/// </summary>
	public readonly MdiFormSettings Configuration;

	/// <summary>
	/// The controller managing the windows
	/// </summary>
	private readonly WindowController _WindowController;

	/// <summary>
	/// Handed to every VehicleStatusController this window creates, both at load and when a group
	/// is added.
	/// </summary>
	private readonly IVehicleStatusEventProcessor _VehicleStatusEventProcessor;

	/// <summary>
	/// Raised by the update timer; always holds one empty handler.
	/// </summary>
	private event EventHandler RequestUpdate = (sender, e) => { };

	/// <summary>
	/// The item the device context menu was opened for
	/// </summary>
	private SlidingTogglePanel _ctxMenuTag;

	private IContainer components;
	private MenuStrip menuStrip;
	private ToolStripMenuItem mnuWindow;
	private ToolStripMenuItem mnuPreferences;
	private ImageList imageList;
	private FlowLayoutPanel flowLayoutPanel1;
	private Timer tmrUpdate;
	private ToolStripMenuItem mnuExit;
	private ContextMenuStrip ctxmenuWindow;
	private ToolStripMenuItem mnuNewDevicast;
	private ToolStripMenuItem mnuNewVehicle;
	private ContextMenuStrip ctxmenuController;
	private ToolStripMenuItem mnuRemoveDeviceItem;
	private ToolStripMenuItem mnuHistory;
	private ToolStripMenuItem mnuDetails;
	private ToolStripMenuItem mnuControllerPreferences;
	private ToolStripSeparator tmsepContextMenu2;
	private ToolStripMenuItem mnuRemoveControllerItem;
	private ContextMenuStrip ctxmenuDevice;
	private ToolStripSeparator tmsepContextMenu3;
	private ToolStripMenuItem mnuSendSds;
	private ToolStripSeparator tmsepContextMenu1;
	private ToolStripMenuItem mnuReplyPhones;

	/// <summary>
	/// Creates a new instance of this class
	/// </summary>
	/// <param name="configuration">The configuration for this window</param>
	/// <param name="windowController">The controller managing the windows</param>
	/// <param name="parent">The parent form</param>
	/// <param name="processor">The vehicle status event processor</param>
	public MainForm(MdiFormSettings configuration, WindowController windowController, Form parent, IVehicleStatusEventProcessor processor) : base(configuration) {
		// Fields are assigned before InitializeComponent. No control exists until that call, so
		// the constructor must not touch any control.
		this._VehicleComponents = new List<ControlHolder>();
		this._Parent = parent;
		this.Configuration = configuration;
		this._WindowController = windowController;
		this._VehicleStatusEventProcessor = processor;
		this.InitializeComponent();
	}

	/// <summary>
	/// Gets the controller managing the windows
	/// </summary>
	public WindowController GetServices() {
		return this._WindowController;
	}

	/// <summary>
	/// Gets the parent Form of this component
	/// </summary>
	public Form GetHostForm() {
		return this._Parent;
	}

	/// <summary>
	/// Show Preferences for MdiChildWindow
	/// </summary>
	public void EditSettings() {
		WindowPreferencesDialog dlgSettings = new WindowPreferencesDialog(this.Configuration);
		if (dlgSettings.ShowDialog() == DialogResult.OK) {
			this.SetWindowTitle();
			this.SetBackColor();
			this.SetFlowDirection();
			this.RequestUpdateComponents();
			this.SetLayout();
			this.UpdateLocation();
		}
	}

	/// <summary>
	/// Registers a handler that is called on every timer tick and starts the timer
	/// with the first one.
	/// </summary>
	public void SubscribeFormDeleting(EventHandler handler) {
		lock (this.RequestUpdate) {
			this.RequestUpdate += handler;
			// The invocation list also counts the built-in empty handler, so a length of 2 means
			// this is the first outside handler. For example, subscribing A gives 2 and starts the
			// timer, while subscribing B next gives 3 and changes nothing.
			if (this.RequestUpdate.GetInvocationList().Length == 2) {
				if (this.InvokeRequired) {
					// The timer is started on the UI thread through Invoke, and the return skips
					// the direct Start below.
					this.Invoke(new Action(this.tmrUpdate.Start));
					return;
				}

				this.tmrUpdate.Start();
			}
		}
	}

	/// <summary>
	/// Unregisters a handler and stops the timer when none is left.
	/// </summary>
	public void UnsubscribeFormDeleting(EventHandler handler) {
		lock (this.RequestUpdate) {
			this.RequestUpdate -= handler;
			// A length of 1 means only the built-in empty handler is left, so the timer stops when
			// the last outside handler leaves.
			if (this.RequestUpdate.GetInvocationList().Length == 1) {
				if (this.InvokeRequired) {
					this.Invoke(new Action(this.tmrUpdate.Stop));
					return;
				}

				this.tmrUpdate.Stop();
			}
		}
	}

	/// <summary>
	/// Add one resizable panel
	/// </summary>
	private void AddRemoteControl() {
		// The new entry and its panel are both appended at the end, which keeps the entry index
		// equal to the panel's child index.
		var settings = new VersionedSettings();
		var panel = new ResizableBorderPanel();
		var binder = new PanelSizeBinder(settings, this.Configuration, panel, this.ctxmenuController);
		// Panels added here are not borderless, so flowLayoutPanel1_MouseMove lets them be
		// dragged. Panels loaded in AddRemoveComponents are set borderless and cannot be dragged.
		panel.SetBorderless(false);
		this.Configuration.GetEntries().Add(settings);
		this._VehicleComponents.Add(binder);
		this.flowLayoutPanel1.Controls.Add(panel);
		this.flowLayoutPanel1.Refresh();
		binder.UpdateText();
	}

	/// <summary>
	/// Add a vehicle status group after editing its settings
	/// </summary>
	private void AddRemoteControlFromList() {
		// The settings reach the configuration only when the dialog returns OK; on cancel they are
		// dropped.
		var settings = new AlertSettings();
		var settingsDlg = new FilterAccessPreferencesDialog(settings);

		if (settingsDlg.ShowDialog() == DialogResult.OK) {
			this.Configuration.GetEntries().Add(settings);
			var tilePanel = new TileGridPanel();
			var controller = new VehicleStatusController(this._VehicleStatusEventProcessor, this, tilePanel, this.Configuration, settings);
			// The Tag lets the context menu handlers get from ContextMenuStrip.SourceControl back
			// to the controller.
			tilePanel.Tag = controller;
			tilePanel.ContextMenuStrip = this.ctxmenuDevice;
			tilePanel.AddToggleListener(new EventHandler(this.TileGridPanel_Toggle));
			this._VehicleComponents.Add(controller);
			this.flowLayoutPanel1.Controls.Add(tilePanel);
			this.flowLayoutPanel1.Refresh();
		}
	}

	/// <summary>
	/// Remove a vehicle status group
	/// </summary>
	private void RemoveRemoteControlItem(VehicleStatusController controller, bool requestConfirmation) {
		// Any answer other than Yes returns before anything is changed.
		if (requestConfirmation && BosMonMessageBox.Show(Localization.MSG_QUERY_REMOVECONTROLLER, Localization.MSGBOX_CAPTION_ASKQUESTION, MessageBoxButtons.YesNo) != DialogResult.Yes) {
			return;
		}

		// The cast holds for controllers built in this class, since each one is built with a
		// TileGridPanel.
		var c = (TileGridPanel) controller.GetControl();
		c.RemoveToggleListener(new EventHandler(this.TileGridPanel_Toggle));
		// The group is removed from the configuration, the component list and the panel, in that
		// order. Removing it from the panel raises ControlRemoved, which unhooks the drag
		// listener.
		this.Configuration.GetEntries().Remove((VersionedSettings) controller.GetModel());
		this._VehicleComponents.Remove(controller);
		this.flowLayoutPanel1.Controls.Remove(controller.GetControl());
		this.flowLayoutPanel1.Refresh();
	}

	/// <summary>
	/// Remove a resizable panel from the display
	/// </summary>
	private void RemoveVehicleItem(PanelSizeBinder binder, bool requestConfirmation) {
		if (requestConfirmation && BosMonMessageBox.Show(Localization.MSG_QUERY_REMOVEDEVICE, Localization.MSGBOX_CAPTION_ASKQUESTION, MessageBoxButtons.YesNo) != DialogResult.Yes) {
			return;
		}

		this.Configuration.GetEntries().Remove(binder.GetSizeListener());
		this._VehicleComponents.Remove(binder);
		this.flowLayoutPanel1.Controls.Remove(binder.GetControl());
		this.flowLayoutPanel1.Refresh();
	}

	/// <summary>
	/// Sets the flow direction
	/// </summary>
	private void SetFlowDirection() {
		this.flowLayoutPanel1.FlowDirection = this.Configuration.GetFlowDirection();
	}

	/// <summary>
	/// Sets the specified window title
	/// </summary>
	private void SetWindowTitle() {
		this.WindowTitle = this.Configuration.WindowTitle;
	}

	/// <summary>
	/// Sets the background color
	/// </summary>
	private void SetBackColor() {
		this.flowLayoutPanel1.BackColor = this.Configuration.GetBackColor();
	}

	/// <summary>
	/// Sets the window title and the background color
	/// </summary>
	private void ResetConfiguration() {
		this.WindowTitle = this.Configuration.WindowTitle;
		this.flowLayoutPanel1.BackColor = this.Configuration.GetBackColor();
	}

	/// <summary>
	/// Adds all components
	/// </summary>
	private void AddRemoveComponents() {
		// Builds controls in entry order. AlertSettings entries become tile grid groups and get
		// their layout applied, null entries are skipped, and any other VersionedSettings becomes
		// a borderless resizable panel. A null entry passes the AlertSettings test as null and is
		// only skipped at the second check.
		foreach (VersionedSettings l_Device in this.Configuration.GetEntries()) {
			var c_Vehicle = l_Device as AlertSettings;
			if (c_Vehicle != null) {
				var tilePanel = new TileGridPanel();
				var controller = new VehicleStatusController(this._VehicleStatusEventProcessor, this, tilePanel, this.Configuration, c_Vehicle);
				tilePanel.Tag = controller;
				tilePanel.ContextMenuStrip = this.ctxmenuDevice;
				tilePanel.AddToggleListener(new EventHandler(this.TileGridPanel_Toggle));
				this._VehicleComponents.Add(controller);
				this.flowLayoutPanel1.Controls.Add(tilePanel);
				this.flowLayoutPanel1.Refresh();
				this.RequestUpdateComponent(controller);
				continue;
			}

			if (l_Device == null) {
				continue;
			}

			var l_Panel = new ResizableBorderPanel();
			var l_Binder = new PanelSizeBinder(l_Device, this.Configuration, l_Panel, this.ctxmenuController);
			this._VehicleComponents.Add(l_Binder);
			this.flowLayoutPanel1.Controls.Add(l_Panel);
			this.flowLayoutPanel1.Refresh();
			l_Panel.SetBorderless(true);
		}
	}

	/// <summary>
	/// Removes the vehicle status group whose panel was toggled
	/// </summary>
	private void TileGridPanel_Toggle(object sender, EventArgs e) {
		// Finds the controller by comparing each one's control with the sender. Only the first
		// match is removed, and only after confirmation.
		var l_Panel = sender as TileGridPanel;

		foreach (var l_Component in this._VehicleComponents) {
			var l_Controller = l_Component as VehicleStatusController;

			if (l_Controller == null || l_Controller.GetControl() != l_Panel) {
				continue;
			}

			this.RemoveRemoteControlItem(l_Controller, true);
			return;
		}
	}

	/// <summary>
	/// Applies the layout to all vehicle status groups
	/// </summary>
	private void RequestUpdateComponents() {
		// Resizable panel binders are skipped; only VehicleStatusController entries get their
		// layout applied.
		foreach (var l_Component in this._VehicleComponents) {
			var l_Controller = l_Component as VehicleStatusController;

			if (l_Controller == null) {
				continue;
			}

			this.RequestUpdateComponent(l_Controller);
		}
	}

	/// <summary>
	/// Set the layout style
	/// </summary>
	private void SetLayout() {
		// In maximized mode the panel is undocked and given the configured size, so UpdateLocation
		// can center it. Otherwise the panel fills the client area.
		if (this.Configuration.GetStartMaximized()) {
			this.flowLayoutPanel1.Dock = DockStyle.None;
			this.flowLayoutPanel1.Size = this.Configuration.GetWindowSize();
		} else {
			this.flowLayoutPanel1.Dock = DockStyle.Fill;
		}
	}

	/// <summary>
	/// Synchronizes the vehicles of the specified group
	/// </summary>
	/// <param name="component">The group to synchronize</param>
	private void SyncComponent(VehicleStatusController component) {
		component.SyncVehicles();
	}

	/// <summary>
	/// Applies the layout to the specified group
	/// </summary>
	/// <param name="component">The group which needs updating</param>
	private void RequestUpdateComponent(VehicleStatusController component) {
		component.ApplyLayout();
	}

	private void MainForm_Load(object sender, EventArgs e) {
		// The flow direction is set before the components are added, and the layout only after
		// they are all in place.
		this.ResetConfiguration();
		this.SetFlowDirection();
		this.AddRemoveComponents();
		this.SetLayout();
	}

	/// <summary>
	/// Updates the screen position
	/// </summary>
	private void UpdateLocation() {
		// Centers the panel and clamps negative offsets to 0. For example, a client area of
		// 800x600 with a 642x499 panel gives x = 400 - 321 = 79 and y = 300 - 249 = 51, while a
		// client width of 500 gives 250 - 321 = -71, which becomes 0.
		if (this.HorizontalScroll.Visible || this.VerticalScroll.Visible ||
		    this.flowLayoutPanel1.Height < this.ClientSize.Height ||
		    this.flowLayoutPanel1.Width < this.ClientSize.Width) {
			var x = this.ClientSize.Width / 2 - this.flowLayoutPanel1.Width / 2;
			var y = this.ClientSize.Height / 2 - this.flowLayoutPanel1.Height / 2;

			this.flowLayoutPanel1.Location = new Point(x < 0 ? 0 : x, y < 0 ? 0 : y);
		} else {
			this.flowLayoutPanel1.Location = new Point(0, 0);
		}
	}

	private void RequestUpdateTimerElapsed(object sender, EventArgs e) {
		// RequestUpdate always holds the empty handler, so it is never null when invoked here.
		this.RequestUpdate(sender, e);
	}

	private void mnuPreferences_Click(object sender, EventArgs e) {
		this.EditSettings();
	}

	private void mnuNewVehicle_Click(object sender, EventArgs e) {
		this.AddRemoteControl();
	}

	/// <summary>
	/// Add a new vehicle status group
	/// </summary>
	private void mnuNewDevicast_Click(object sender, EventArgs e) {
		this.AddRemoteControlFromList();
	}

	private void mnuExit_Click(object sender, EventArgs e) {
		this.Close();
	}

	private void mnuControllerPreferences_Click(object sender, EventArgs e) {
		// Goes from the menu item to its owning ContextMenuStrip and then to the control the menu
		// was opened on. Any mismatch in that chain returns silently.
		if (!(sender is ToolStripDropDownItem l_MenuItem) ||
		    !(l_MenuItem.Owner is ContextMenuStrip l_OwnerCtx) ||
		    !(l_OwnerCtx.SourceControl is TileGridPanel l_Ctl)) {
			return;
		}

		var l_Tag = l_Ctl.Tag as VehicleStatusController;

		if (l_Tag != null && new FilterAccessPreferencesDialog(l_Tag.GetModel()).ShowDialog() == DialogResult.OK) {
			// After OK the layout is applied first and the vehicles are synced next.
			this.RequestUpdateComponent(l_Tag);
			this.SyncComponent(l_Tag);
		}
	}

	private void mnuRemoveControllerItem_Click(object sender, EventArgs e) {
		if (!(sender is ToolStripDropDownItem l_MenuItem) ||
		    !(l_MenuItem.Owner is ContextMenuStrip l_OwnerCtx) ||
		    !(l_OwnerCtx.SourceControl is TileGridPanel l_Ctl)) {
			return;
		}

		var l_Tag = l_Ctl.Tag as VehicleStatusController;

		if (l_Tag != null) {
			this.RemoveRemoteControlItem(l_Tag, true);
		}
	}

	private void mnuRemoveDeviceItem_Click(object sender, EventArgs e) {
		// Acts only when the menu was opened on a ResizableBorderPanel whose Tag holds a
		// PanelSizeBinder.
		if (!(sender is ToolStripDropDownItem l_MenuItem) ||
		    !(l_MenuItem.Owner is ContextMenuStrip l_OwnerCtx) ||
		    !(l_OwnerCtx.SourceControl is ResizableBorderPanel l_Ctl)) {
			return;
		}

		var l_Tag = l_Ctl.Tag as PanelSizeBinder;

		if (l_Tag != null) {
			this.RemoveVehicleItem(l_Tag, true);
		}
	}

	/// <summary>
	/// Toggles the menu with the Alt key when the window is not an MDI child
	/// </summary>
	private void MainForm_KeyDown(object sender, KeyEventArgs e) {
		// The menu strip starts out hidden (see InitializeComponent), so in a standalone window
		// this key is the only way to show it.
		if (this.MdiParent != null) {
			return;
		}

		if (e.KeyData == Keys.Menu) {
			this.menuStrip.Visible = !this.menuStrip.Visible;
		}
	}

	/// <summary>
	/// Opening event of the context menu
	/// </summary>
	private void ctxmenuDevice_Opening(object sender, CancelEventArgs e) {
		// mnuSendSds starts out disabled and is enabled on every opening; whether it is shown
		// depends on the item under the mouse.
		this.mnuSendSds.Enabled = true;

		if (!(sender is ContextMenuStrip l_CtxMenuStrip) ||
		    !(l_CtxMenuStrip.SourceControl is TileGridPanel l_TileGridPanel)) {
			return;
		}

		var l_Item = l_TileGridPanel.FindItemUnderMouse();

		// With no item under the mouse, the per-vehicle entries are hidden and _ctxMenuTag is
		// cleared, so the vehicle click handlers do nothing.
		if (l_Item == null) {
			this.mnuHistory.Visible = this.mnuDetails.Visible = this.tmsepContextMenu1.Visible = false;
			this.mnuSendSds.Visible = this.mnuReplyPhones.Visible = this.tmsepContextMenu2.Visible = false;
			this._ctxMenuTag = null;
			return;
		}

		this.mnuHistory.Visible = this.mnuDetails.Visible = this.tmsepContextMenu1.Visible = true;
		this.mnuSendSds.Visible = true;
		this.tmsepContextMenu2.Visible = true;
		var list = TetraInputPlugin.SdsTemplates;
		this.mnuReplyPhones.Visible = false;
		// The template submenu is rebuilt on every opening and shown only if at least one template
		// exists.
		this.mnuReplyPhones.DropDownItems.Clear();

		if (list != null) {
			foreach (var l_Template in list) {
				var Item = new ToolStripMenuItem(l_Template.ShortDescription) {
					Tag = l_Template
				};
				this.mnuReplyPhones.DropDownItems.Add(Item);
				this.mnuReplyPhones.Visible = true;
			}
		}

		// Stored for the history, details and SDS click handlers, which all read the view from
		// this item's Tag.
		this._ctxMenuTag = l_Item;
	}

	/// <summary>
	/// Called when the window is resized. Calls <see cref="UpdateLocation"/>.
	/// </summary>
	/// <param name="sender">unused</param>
	/// <param name="e">unused</param>
	private void VehiclesWindow_Resize(object sender, EventArgs e) {
		// Repositions only once the handle exists and only in undocked, maximized mode; a docked
		// panel needs no positioning.
		if (this.IsHandleCreated && this.Configuration.GetStartMaximized()) {
			this.UpdateLocation();
		}
	}

	/// <summary>
	/// Called when the window gets deleted. Removes it from the layout.
	/// </summary>
	private void VehiclesWindow_FormDeleting(object sender, EventArgs e) {
		// Drops this window's configuration from the layout settings held by the window
		// controller.
		this._WindowController.GetLayoutSettings().RemoveWindow(this.Configuration);
	}

	/// <summary>
	/// Starts at the cursor and moves the dialog left or up by its own size when it would pass the
	/// working area's width or height and there is room on the other side. For example, cursor
	/// (1800, 900), a 400x300 dialog and a 1920x1040 area give X = 1400 and Y = 600.
	/// </summary>
	private Point CalculateDialogLocation(Point cursorPos, Form dialog) {
		var location = cursorPos;
		var screen = Screen.GetWorkingArea(dialog);
		var dialogSize = dialog.Size;

		//not enough space to right
		if ((cursorPos.X + dialogSize.Width) > screen.Width) {
			//enough space on the left?
			if ((cursorPos.X - dialogSize.Width) >= 0) {
				//adjust X Pos
				location.X = cursorPos.X - dialogSize.Width;
			}
		}

		//not enough space to bottom
		if ((cursorPos.Y + dialogSize.Height) <= screen.Height) {
			// If the dialog fits below the cursor, the vertical position is kept.
			return location;
		}

		//enough space on top
		if ((cursorPos.Y - dialogSize.Height) >= 0) {
			//adjust Y Pos
			location.Y = cursorPos.Y - dialogSize.Height;
		}

		return location;
	}

	/// <summary>
	/// Shows the telegram history of the vehicle the context menu was opened for
	/// </summary>
	private void mnuHistory_Click(object sender, EventArgs e) {
		// Relies on _ctxMenuTag set in ctxmenuDevice_Opening; nothing happens if no item was under
		// the mouse or its Tag is not a VehicleStatusView.
		VehicleStatusView c_Vehicle = null;

		if (this._ctxMenuTag != null) {
			c_Vehicle = this._ctxMenuTag.Tag as VehicleStatusView;

			if (c_Vehicle == null) {
				return;
			}

			var qHistoryDlg = new TelegramHistoryForm(this.Configuration, c_Vehicle);
			qHistoryDlg.Location = this.CalculateDialogLocation(Cursor.Position, qHistoryDlg);
			qHistoryDlg.ShowDialog();
		}
	}

	/// <summary>
	/// Shows the details of the vehicle's current status telegram
	/// </summary>
	private void mnuDetails_Click(object sender, EventArgs e) {
		VehicleStatusView c_Vehicle = null;

		if (this._ctxMenuTag != null) {
			c_Vehicle = this._ctxMenuTag.Tag as VehicleStatusView;

			if (c_Vehicle == null) {
				return;
			}

			// The dialog gets the vehicle's address and its Status1 value.
			var qDetailsDlg = new TelegramsWindow.Gui.TelegramDetailsDlg(c_Vehicle.GetVehicle().Address, c_Vehicle.GetVehicle().Status1, true);
			qDetailsDlg.Location = this.CalculateDialogLocation(Cursor.Position, qDetailsDlg);
			qDetailsDlg.ShowDialog();
		}
	}

	/// <summary>
	/// Opens the SDS dialog for the vehicle the context menu was opened for
	/// </summary>
	private void mnuSendSds_Click(object sender, EventArgs e) {
		VehicleStatusView c_Vehicle = null;

		if (this._ctxMenuTag != null) {
			c_Vehicle = this._ctxMenuTag.Tag as VehicleStatusView;

			if (c_Vehicle == null) {
				return;
			}

			// The dialog is given the vehicle's description texts as an array.
			var qSendDlg = new SimpleSendSdsDlg(VehicleDescriptionExtensions.GetDescriptionTexts(c_Vehicle).ToArray());
			qSendDlg.ShowDialog();
		}
	}

	/// <summary>
	/// Handles itemClick events from the template submenu. Sends the chosen SDS template to the vehicle.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private async void mnuReplySubMenuDevice_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
		// The template comes from the Tag set while the submenu was built in
		// ctxmenuDevice_Opening.
		var l_Template = ((SdsTemplate)((ToolStripMenuItem)e.ClickedItem).Tag);
		var l_Port = TetraInputPlugin.SdsDefaultPort;
		// Sending needs a default port with an Sds object; without one the click is ignored.
		var l_Plugin = l_Port != null ? l_Port.Sds : null;

		if (l_Template != null && l_Plugin != null) {
			var l_MdiChildWindow = this._ctxMenuTag?.Tag as VehicleStatusView;

			if (l_MdiChildWindow != null) {
				// Sends to the vehicle's preferred address and awaits the send behind a wait
				// dialog.
				await TetraUIPlugin.SendMessageWithWaitDialogAsync(l_Plugin, VehicleDescriptionExtensions.GetPreferredAddress(l_MdiChildWindow), l_Template.MessageType, l_Template.Text);
			}
		}
	}

	/// <summary>
	/// Handles the drag-drop
	/// </summary>
	private void VehiclesTable_DragDrop(object sender, DragEventArgs e) {
		//get the ui component that has been put to drag state
		var droppedComponent = ((DragPayload)e.Data.GetData(typeof(DragPayload))).Source;
		//determine position of drop action
		var pos = this.flowLayoutPanel1.PointToClient(new Point(e.X, e.Y));
		//determine controller at drop position
		var controller = this.flowLayoutPanel1.GetChildAtPoint(pos);
		//index of control at drop position
		var newIndex = this.flowLayoutPanel1.Controls.IndexOf(controller);
		// Both indices are read before the move. If the drop lands on empty space, GetChildAtPoint
		// returns null and newIndex is -1; SetChildIndex moves the control to the end for -1.
		var oldIndex = this.flowLayoutPanel1.Controls.IndexOf(droppedComponent);

		//if it comes from top, -1
		if (oldIndex < newIndex) {
			// Moving a control down frees its old slot first, so the target index drops by one.
			// With [A,B,C,D], dragging A onto C gives index 1 and the order [B,A,C,D]; dragging D
			// onto B keeps index 1 and gives [A,D,B,C].
			newIndex--;
		}

		//apply to ui
		this.flowLayoutPanel1.Controls.SetChildIndex(droppedComponent, newIndex);
		// The index is read back after the move, so the configuration uses the control's real
		// position.
		var curIndex = this.flowLayoutPanel1.Controls.IndexOf(droppedComponent);

		// A control that is not in the panel leaves the configuration order as it is.
		if (curIndex < 0) {
			return;
		}

		//iterate through vehicle component instances
		foreach (var allVehicles in this._VehicleComponents) {
			if (allVehicles.GetControl() != droppedComponent) {
				continue;
			}

			//apply to config object
			if (allVehicles is VehicleStatusController l_AllVehiclesControl) {
				this.Configuration.GetEntries().Remove((VersionedSettings) l_AllVehiclesControl.GetModel());
				// The entry is removed and then reinserted at the control's new index, which keeps
				// the entry order the same as the panel order.
				this.Configuration.GetEntries().Insert(curIndex, (VersionedSettings) l_AllVehiclesControl.GetModel());
				return;
			}

			var l_PanelBinder = allVehicles as PanelSizeBinder;

			if (l_PanelBinder == null) {
				// A component that is neither a controller nor a binder leaves the configuration
				// unchanged.
				break;
			}

			this.Configuration.GetEntries().Remove(l_PanelBinder.GetSizeListener());
			this.Configuration.GetEntries().Insert(curIndex, l_PanelBinder.GetSizeListener());
			return;
		}
	}

	/// <summary>
	/// Registers mouse listeners for user drag action
	/// </summary>
	private void VehiclesTable_ControlAdded(object sender, ControlEventArgs e) {
		// Hooked here so that every control added to the panel, at load or later, can be dragged.
		// Tile grids start a drag on a mouse click, and resizable panels start one on mouse
		// movement.
		if (e.Control is TileGridPanel l_TileGridPanel) {
			l_TileGridPanel.AddMouseClickListener(new MouseEventHandler(this.MouseHover_Handler));
			return;
		}

		if (!(e.Control is ResizableBorderPanel l_Panel)) {
			return;
		}

		l_Panel.MouseMove += this.flowLayoutPanel1_MouseMove;
	}

	/// <summary>
	/// Starts dragging the clicked control
	/// </summary>
	private void MouseHover_Handler(object sender, MouseEventArgs e) {
		if (!(sender is Control l_Target)) {
			return;
		}
		// The control is wrapped in DragPayload so that DragEnter and DragDrop can recognise it.
		l_Target.DoDragDrop(new DragPayload(l_Target), DragDropEffects.Move);
	}

	/// <summary>
	/// Handles the dragEnter
	/// </summary>
	private void VehiclesTable_DragEnter(object sender, DragEventArgs e) {
		// Drops of any other data, or of controls from another window, are refused with None.
		var l_Payload = e.Data.GetData(typeof(DragPayload)) as DragPayload;
		// Only payloads whose control sits directly in this window's flow panel are accepted.
		e.Effect = l_Payload != null && l_Payload.Source != null && l_Payload.Source.Parent == this.flowLayoutPanel1 ? DragDropEffects.Move : DragDropEffects.None;
	}

	/// <summary>
	/// Unregister mouse listeners for user drag action
	/// </summary>
	private void VehiclesTable_ControlRemoved(object sender, ControlEventArgs e) {
		if (e.Control is TileGridPanel l_TileGridPanel) {
			l_TileGridPanel.RemoveMouseClickListener(new MouseEventHandler(this.MouseHover_Handler));
			return;
		}

		if (!(e.Control is ResizableBorderPanel l_Panel)) {
			return;
		}

		// Mirrors ControlAdded so that a removed panel no longer starts drags.
		l_Panel.MouseMove -= this.flowLayoutPanel1_MouseMove;
	}

	private void flowLayoutPanel1_MouseMove(object sender, MouseEventArgs e) {
		// Only a left-button move can start a drag, and borderless panels never do.
		if (e.Button != MouseButtons.Left) {
			return;
		}

		var c_Panel = sender as ResizableBorderPanel;

		if (c_Panel.IsBorderless()) {
			return;
		}

		var l_DeltaX = e.X - c_Panel.GetDragOrigin().X;
		var l_DeltaY = e.Y - c_Panel.GetDragOrigin().Y;

		// The drag starts once the move from GetDragOrigin reaches the system double-click size on
		// either axis. With a 4x4 size, a move of (3,5) starts a drag and (3,3) does not.
		if (!(Math.Abs(l_DeltaX) >= SystemInformation.DoubleClickSize.Width) &&
		    !(Math.Abs(l_DeltaY) >= SystemInformation.DoubleClickSize.Height)) {
			return;
		}

		c_Panel.DoDragDrop(new DragPayload(c_Panel), DragDropEffects.Move);
	}

	protected override void Dispose(bool disposing) {
		// The image list, the timer and the three context menus were created with this container,
		// so disposing it also disposes them.
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the menus, the flow panel and the timer and wires their handlers. The timer gets a
	/// 300 ms interval but is not started here; SubscribeFormDeleting starts it. ctxmenuWindow
	/// becomes the form's own menu for adding items, ctxmenuDevice is attached to tile grids, and
	/// ctxmenuController is passed to each PanelSizeBinder.
	/// </summary>
	private void InitializeComponent() {
		this.components = new Container();
		ComponentResourceManager resources = new MissingResourceManager(typeof(MainForm));
		this.imageList = new ImageList(this.components);
		this.menuStrip = new MenuStrip();
		this.mnuWindow = new ToolStripMenuItem();
		this.mnuPreferences = new ToolStripMenuItem();
		this.mnuExit = new ToolStripMenuItem();
		this.flowLayoutPanel1 = new FlowLayoutPanel();
		this.tmrUpdate = new Timer(this.components);
		this.ctxmenuWindow = new ContextMenuStrip(this.components);
		this.mnuNewDevicast = new ToolStripMenuItem();
		this.mnuNewVehicle = new ToolStripMenuItem();
		this.ctxmenuController = new ContextMenuStrip(this.components);
		this.mnuRemoveDeviceItem = new ToolStripMenuItem();
		this.mnuHistory = new ToolStripMenuItem();
		this.mnuDetails = new ToolStripMenuItem();
		this.mnuControllerPreferences = new ToolStripMenuItem();
		this.tmsepContextMenu2 = new ToolStripSeparator();
		this.mnuRemoveControllerItem = new ToolStripMenuItem();
		this.ctxmenuDevice = new ContextMenuStrip(this.components);
		this.tmsepContextMenu1 = new ToolStripSeparator();
		this.mnuSendSds = new ToolStripMenuItem();
		this.mnuReplyPhones = new ToolStripMenuItem();
		this.tmsepContextMenu3 = new ToolStripSeparator();
		this.menuStrip.SuspendLayout();
		this.ctxmenuWindow.SuspendLayout();
		this.ctxmenuController.SuspendLayout();
		this.ctxmenuDevice.SuspendLayout();
		this.SuspendLayout();
		// 
		// imageList
		// 
		this.imageList.ColorDepth = ColorDepth.Depth8Bit;
		this.imageList.ImageSize = new Size(16, 16);
		this.imageList.TransparentColor = Color.Transparent;
		// 
		// menuStrip
		// 
		this.menuStrip.Font = new Font(ResourceStrings.pe(-1305860449), 8.25f);
		this.menuStrip.ImageScalingSize = new Size(18, 18);
		this.menuStrip.Items.AddRange(new ToolStripItem[] { this.mnuWindow });
		this.menuStrip.Location = new Point(0, 0);
		this.menuStrip.Name = ResourceStrings.pe(-1305860496);
		this.menuStrip.Size = new Size(642, 28);
		this.menuStrip.TabIndex = 1;
		this.menuStrip.Text = ResourceStrings.pe(-1305860544);
		this.menuStrip.Visible = false;
		// 
		// mnuWindow
		// 
		this.mnuWindow.DropDownItems.AddRange(new ToolStripItem[] { this.mnuPreferences, this.mnuExit });
		this.mnuWindow.MergeAction = MergeAction.MatchOnly;
		this.mnuWindow.MergeIndex = 3;
		this.mnuWindow.Name = ResourceStrings.pe(-1305860525);
		this.mnuWindow.Size = new Size(70, 24);
		this.mnuWindow.Text = ResourceStrings.pe(-1305860559);
		// 
		// mnuPreferences
		// 
		this.mnuPreferences.Name = ResourceStrings.pe(-1305860601);
		this.mnuPreferences.Size = new Size(187, 26);
		this.mnuPreferences.Text = ResourceStrings.pe(-1305861662);
		this.mnuPreferences.Click += new EventHandler(this.mnuPreferences_Click);
		// 
		// mnuExit
		// 
		this.mnuExit.Name = ResourceStrings.pe(-1305861637);
		this.mnuExit.Size = new Size(187, 26);
		this.mnuExit.Text = ResourceStrings.pe(-1305861672);
		this.mnuExit.Click += new EventHandler(this.mnuExit_Click);
		// 
		// flowLayoutPanel1
		// 
		this.flowLayoutPanel1.AllowDrop = true;
		this.flowLayoutPanel1.BackColor = SystemColors.Control;
		this.flowLayoutPanel1.BorderStyle = BorderStyle.Fixed3D;
		this.flowLayoutPanel1.Dock = DockStyle.Fill;
		this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
		this.flowLayoutPanel1.Location = new Point(0, 0);
		this.flowLayoutPanel1.Name = ResourceStrings.pe(-1305861719);
		this.flowLayoutPanel1.Size = new Size(642, 499);
		this.flowLayoutPanel1.TabIndex = 6;
		this.flowLayoutPanel1.ControlAdded += new ControlEventHandler(this.VehiclesTable_ControlAdded);
		this.flowLayoutPanel1.ControlRemoved += new ControlEventHandler(this.VehiclesTable_ControlRemoved);
		this.flowLayoutPanel1.DragDrop += new DragEventHandler(this.VehiclesTable_DragDrop);
		this.flowLayoutPanel1.DragEnter += new DragEventHandler(this.VehiclesTable_DragEnter);
		// 
		// tmrUpdate
		// 
		this.tmrUpdate.Interval = 300;
		this.tmrUpdate.Tick += new EventHandler(this.RequestUpdateTimerElapsed);
		// 
		// ctxmenuWindow
		// 
		this.ctxmenuWindow.ImageScalingSize = new Size(18, 18);
		this.ctxmenuWindow.Items.AddRange(new ToolStripItem[] { this.mnuNewDevicast, this.mnuNewVehicle });
		this.ctxmenuWindow.Name = ResourceStrings.pe(-1305861753);
		this.ctxmenuWindow.Size = new Size(202, 52);
		// 
		// mnuNewDevicast
		// 
		this.mnuNewDevicast.Name = ResourceStrings.pe(-1305861729);
		this.mnuNewDevicast.Size = new Size(201, 24);
		this.mnuNewDevicast.Text = ResourceStrings.pe(-1305861761);
		this.mnuNewDevicast.Click += new EventHandler(this.mnuNewDevicast_Click);
		// 
		// mnuNewVehicle
		// 
		this.mnuNewVehicle.Name = ResourceStrings.pe(-1305861814);
		this.mnuNewVehicle.Size = new Size(201, 24);
		this.mnuNewVehicle.Text = ResourceStrings.pe(-1305861840);
		this.mnuNewVehicle.Click += new EventHandler(this.mnuNewVehicle_Click);
		// 
		// ctxmenuController
		// 
		this.ctxmenuController.ImageScalingSize = new Size(18, 18);
		this.ctxmenuController.Items.AddRange(new ToolStripItem[] { this.mnuRemoveDeviceItem });
		this.ctxmenuController.Name = ResourceStrings.pe(-1305861867);
		this.ctxmenuController.Size = new Size(216, 28);
		// 
		// mnuRemoveDeviceItem
		// 
		this.mnuRemoveDeviceItem.Name = ResourceStrings.pe(-1305861907);
		this.mnuRemoveDeviceItem.Size = new Size(215, 24);
		this.mnuRemoveDeviceItem.Text = ResourceStrings.pe(-1305861935);
		this.mnuRemoveDeviceItem.Click += new EventHandler(this.mnuRemoveDeviceItem_Click);
		// 
		// mnuHistory
		// 
		this.mnuHistory.Name = ResourceStrings.pe(-1305861963);
		this.mnuHistory.Size = new Size(222, 24);
		this.mnuHistory.Text = ResourceStrings.pe(-1305862006);
		this.mnuHistory.Visible = false;
		this.mnuHistory.Click += new EventHandler(this.mnuHistory_Click);
		// 
		// mnuDetails
		// 
		this.mnuDetails.Name = ResourceStrings.pe(-1305862044);
		this.mnuDetails.Size = new Size(222, 24);
		this.mnuDetails.Text = ResourceStrings.pe(-1305862075);
		this.mnuDetails.Visible = false;
		this.mnuDetails.Click += new EventHandler(this.mnuDetails_Click);
		// 
		// mnuControllerPreferences
		// 
		this.mnuControllerPreferences.Name = ResourceStrings.pe(-1305862060);
		this.mnuControllerPreferences.Size = new Size(222, 24);
		this.mnuControllerPreferences.Text = ResourceStrings.pe(-1305862093);
		this.mnuControllerPreferences.Click += new EventHandler(this.mnuControllerPreferences_Click);
		// 
		// tmsepContextMenu2
		// 
		this.tmsepContextMenu2.Name = ResourceStrings.pe(-1305862136);
		this.tmsepContextMenu2.Size = new Size(219, 6);
		// 
		// mnuRemoveControllerItem
		// 
		this.mnuRemoveControllerItem.Name = ResourceStrings.pe(-1305861150);
		this.mnuRemoveControllerItem.Size = new Size(222, 24);
		this.mnuRemoveControllerItem.Text = ResourceStrings.pe(-1305861173);
		this.mnuRemoveControllerItem.Click += new EventHandler(this.mnuRemoveControllerItem_Click);
		// 
		// ctxmenuDevice
		// 
		this.ctxmenuDevice.ImageScalingSize = new Size(18, 18);
		this.ctxmenuDevice.Items.AddRange(new ToolStripItem[] { this.mnuHistory, this.mnuDetails, this.tmsepContextMenu1, this.mnuSendSds, this.mnuReplyPhones, this.tmsepContextMenu2, this.mnuControllerPreferences, this.tmsepContextMenu3, this.mnuRemoveControllerItem });
		this.ctxmenuDevice.Name = ResourceStrings.pe(-1305861216);
		this.ctxmenuDevice.Size = new Size(223, 194);
		this.ctxmenuDevice.Opening += new CancelEventHandler(this.ctxmenuDevice_Opening);
		// 
		// tmsepContextMenu1
		// 
		this.tmsepContextMenu1.Name = ResourceStrings.pe(-1305861192);
		this.tmsepContextMenu1.Size = new Size(219, 6);
		// 
		// mnuSendSds
		// 
		this.mnuSendSds.Enabled = false;
		this.mnuSendSds.Name = ResourceStrings.pe(-1305861230);
		this.mnuSendSds.Size = new Size(222, 24);
		this.mnuSendSds.Text = ResourceStrings.pe(-1305861261);
		this.mnuSendSds.Visible = false;
		this.mnuSendSds.Click += new EventHandler(this.mnuSendSds_Click);
		// 
		// mnuReplyPhones
		// 
		this.mnuReplyPhones.Name = ResourceStrings.pe(-1305861302);
		this.mnuReplyPhones.Size = new Size(222, 24);
		this.mnuReplyPhones.Text = ResourceStrings.pe(-1305861325);
		this.mnuReplyPhones.Visible = false;
		this.mnuReplyPhones.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.mnuReplySubMenuDevice_ItemClicked);
		// 
		// tmsepContextMenu3
		// 
		this.tmsepContextMenu3.Name = ResourceStrings.pe(-1305861354);
		this.tmsepContextMenu3.Size = new Size(219, 6);
		// 
		// MainForm
		// 
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.AutoScroll = true;
		this.BackColor = SystemColors.ControlDark;
		this.ClientSize = new Size(642, 499);
		this.ContextMenuStrip = this.ctxmenuWindow;
		this.Controls.Add(this.flowLayoutPanel1);
		this.Controls.Add(this.menuStrip);
		this.DoubleBuffered = true;
		this.Icon = (Icon)resources.GetObject(ResourceStrings.pe(-1305861400));
		this.MainMenuStrip = this.menuStrip;
		this.Name = ResourceStrings.pe(-1305861381);
		this.Text = ResourceStrings.pe(-1305861419);
		this.FormDeleting += new EventHandler(this.VehiclesWindow_FormDeleting);
		this.FormClosing += new FormClosingEventHandler((sender, e) => { });
		this.Load += new EventHandler(this.MainForm_Load);
		this.Resize += new EventHandler(this.VehiclesWindow_Resize);
		this.menuStrip.ResumeLayout(false);
		this.menuStrip.PerformLayout();
		this.ctxmenuWindow.ResumeLayout(false);
		this.ctxmenuController.ResumeLayout(false);
		this.ctxmenuDevice.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Carries the dragged control
	/// </summary>
	private sealed class DragPayload {
		/// <summary>
		/// The dragged control; DragDrop compares it with each component's control by reference.
		/// </summary>
		public readonly Control Source;

		public DragPayload(Control source) {
			this.Source = source;
		}
	}
}
