extern alias TW;
extern alias VW;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using TelegramFilter.Filter;
using TelegramFilter.Gui;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using VehicleStatusManager;
using Xunit;
using AlertMode = VW::VehiclesWindow.AlertSettings.AlertMode;
using VehiclesWindow = VW::MainForm;

namespace Tests.P025_VehiclesWindow {
	public class VehiclesWindowTests {
		private static VehiclesWindow[] Windows() => Application.OpenForms.OfType<VehiclesWindow>().ToArray();

		private static VW::TileGridPanel[] Groups(VehiclesWindow w) => w.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<VW::TileGridPanel>()).ToArray();

		private static void Close() {
			foreach (Form f in Windows()) f.Dispose();
		}

		/// <summary>A tile shows its vehicle's status from 032's description slot, which 032's start registers; 032 cannot
		/// start here (its hidden texts, see 034's tests), so the slot is registered as its start would.</summary>
		private static void RegisterDescriptionSlot() {
			if (AddTelegramDescriptionsPlugin.TelegramDescriptionIndex < 0)
				AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(TelegramExtensionManager.GetInstance().Add(new DescriptionExtensionProvider()));
		}

		/// <summary>Opens a window from the "Vehicles Monitor" menu item (its preferences confirmed with OK) and gives it a
		/// group of the vehicles <paramref name="addresses"/>, as the group dialog stores it; then the program ends.</summary>
		private static void SaveWindowWithGroup(params string[] addresses) {
			using (var host = TestHost.Create(true)) {
				RegisterDescriptionSlot();
				host.GetMainFrm().Show();
				ToolStripItem item = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripItem>()).Single(i => i.Text == "Vehicles Monitor");
				Ui.Show<Form, bool>(() => { item.PerformClick(); return true; }, dlg => ((Button)dlg.AcceptButton).PerformClick(), f => f is VW::WindowPreferencesDialog);
				var group = new VW::VehiclesWindow.AlertSettings();
				foreach (string a in addresses) group.GetEntries().Add(a);
				Windows().Single().Configuration.GetEntries().Add(group);
				Close();
			}
		}

		/// <summary>The window and its group are there after a restart, with a tile for the group's vehicle.</summary>
		[Fact]
		public void TheWindowAndItsGroupAreRestoredAtTheNextStart() {
			SaveWindowWithGroup("VW-1");
			using (var host = TestHost.Create(true, keepSettings: true)) {
				try {
					host.GetMainFrm().Show();
					VW::TileGridPanel group = Groups(Windows().Single()).Single();
					Assert.Equal("VW-1", ((VW::VehicleStatusView)group.GetItemCollection().Single().Tag).GetVehicle().Address);
				} finally { Close(); }
			}
		}

		/// <summary>A status telegram on the telegram processor highlights the vehicle's tile and shows the status.</summary>
		[Fact]
		public void AStatusTelegramRecoloursTheVehiclesTile() {
			SaveWindowWithGroup("VW-2");
			using (var host = TestHost.Create(true, keepSettings: true)) {
				try {
					host.GetMainFrm().Show();
					VehiclesWindow window = Windows().Single();
					VW::SlidingTogglePanel tile = Groups(window).Single().GetItemCollection().Single();
					var telegram = new StatusTelegram(DateTime.Now.Ticks, "VW-2", StatusTelegram.DIRECTION.FROM_VEHICLE, 0u, 0, StatusTelegram.StatusFromString("3"), null);
					host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(telegram));
					Assert.True(Alarms.Until(() => tile.BackColor == window.Configuration.GetHighlightSection().GetBackColor()));
				} finally { Close(); }
			}
		}

		/// <summary>With a status source of 014 made, a click on the tile's "to vehicle" half opens the status choice; the
		/// status picked reaches 014 as a status telegram of that source. (The "from vehicle" half's choice colours its
		/// entries with 032's status descriptions; 032 cannot start here.)</summary>
		[Fact]
		public void AClickOnATileSetsTheVehiclesStatus() {
			SaveWindowWithGroup("VW-3");
			using (var host = TestHost.Create(true, keepSettings: true)) {
				ITelegramEventProcessor telegrams = host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
				ITelegramInputProvider provider = telegrams.Provider.Single(p => p.GetType().Name == "TelegramSourceProvider" && p.GetType().Assembly.GetName().Name == "VehicleStatusManager");
				ITelegramSource source = provider.CreateSettings();
				try {
					host.GetMainFrm().Show();
					telegrams.NewEvent(host, new TelegramEventArgs(new StatusTelegram(DateTime.Now.Ticks, "VW-3", StatusTelegram.DIRECTION.GoingTo, 0u, 0, StatusTelegram.StatusFromString("2"), null)));
					Button to = Ui.Get<Button>(Groups(Windows().Single()).Single().GetItemCollection().Single(), "button2");
					MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
					Ui.Show<Form, object>(() => onClick.Invoke(to, new object[] { EventArgs.Empty }), dlg => Ui.Get<RadioButton[]>(dlg, "radioButtons")[3].Checked = true, f => f.GetType().Name == "OptionSelectForm");
					StatusTelegram status = VehicleStatusManagerPlugin.GetVehicle("VW-3").Status2;
					Assert.Equal(StatusTelegram.StatusFromString("3"), status.Status);
					Assert.Equal(source.Id, status.SourceId);
				} finally { provider.DeleteSettings(source); Close(); }
			}
		}

		/// <summary>A group made from the window's menu in the group dialog, by a status filter ("3"), shows only the
		/// vehicles with that status, and drops a vehicle when its status changes.</summary>
		[Fact]
		public void AGroupByStatusShowsOnlyItsVehicles() {
			SaveWindowWithGroup();
			using (var host = TestHost.Create(true, keepSettings: true)) {
				try {
					host.GetMainFrm().Show();
					VehiclesWindow window = Windows().Single();
					Ui.Show<VW::FilterAccessPreferencesDialog, bool>(() => { Ui.Get<ToolStripMenuItem>(window, "mnuNewDevicast").PerformClick(); return true; }, dlg => {
						Ui.Get<RadioButton>(dlg, "radioShowAllVehicles").Checked = true;
						Ui.Get<CheckBox>(dlg, "CheckBoxMode3_DetailCars").Checked = Ui.Get<CheckBox>(dlg, "CheckBoxMode3_WithoutFilters").Checked = true;
						Ui.Get<EditFilterListControl>(dlg, "filterListControl").FilterList.Add(new VehicleStatusFilterItem { Status = "3", Negated = false });
						((Button)dlg.AcceptButton).PerformClick();
					});
					VW::TileGridPanel group = Groups(window).Single(g => ((VW::VehicleStatusController)g.Tag).GetModel().GetMode() == AlertMode.Status);
					ITelegramEventProcessor telegrams = host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
					foreach (var v in new[] { "VW-4:3", "VW-5:4", "VW-6:3", "VW-6:2" })
						telegrams.NewEvent(host, new TelegramEventArgs(new StatusTelegram(DateTime.Now.Ticks, v.Split(':')[0], StatusTelegram.DIRECTION.FROM_VEHICLE, 0u, 0, StatusTelegram.StatusFromString(v.Split(':')[1]), null)));
					Assert.Equal(new[] { "VW-4" }, group.GetItemCollection().Select(t => ((VW::VehicleStatusView)t.Tag).GetVehicle().Address));
				} finally { Close(); }
			}
		}

		/// <summary>The tile menu, opened by a right click over the vehicle's tile, shows the details (010's dialog) of
		/// the vehicle's current status telegram.</summary>
		[Fact]
		public void TheTileMenuShowsTheVehiclesDetails() {
			SaveWindowWithGroup("VW-7");
			using (var host = TestHost.Create(true, keepSettings: true)) {
				try {
					host.GetMainFrm().Show();
					VehiclesWindow window = Windows().Single();
					var telegram = new StatusTelegram(DateTime.Now.Ticks, "VW-7", StatusTelegram.DIRECTION.FROM_VEHICLE, 0u, 0, StatusTelegram.StatusFromString("2"), null);
					host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(telegram));
					VW::TileGridPanel group = Groups(window).Single();
					VW::SlidingTogglePanel tile = group.GetItemCollection().Single();
					Point at = Cursor.Position = tile.PointToScreen(new Point(tile.Width / 2, tile.Height / 2));
					// a right click over the tile: the group gets WM_CONTEXTMENU and opens its menu
					Message m = Message.Create(group.Handle, 0x7B, group.Handle, (IntPtr)(at.Y << 16 | at.X));
					typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(group, new object[] { m });
					ITelegram shown = null;
					Ui.Show<TW::TelegramsWindow.Gui.TelegramDetailsDlg, bool>(() => { Ui.Get<ToolStripMenuItem>(window, "mnuDetails").PerformClick(); return true; }, dlg => { shown = dlg.Telegram; dlg.Close(); });
					Assert.Same(telegram, shown);
				} finally { Close(); }
			}
		}

		/// <summary>A group dragged onto the first group takes the first place, and keeps it after a restart.</summary>
		[Fact]
		public void AGroupDraggedToTheFirstPlaceKeepsItAfterARestart() {
			SaveWindowWithGroup("VW-9");
			using (var host = TestHost.Create(true, keepSettings: true)) {
				host.GetMainFrm().Show();
				var second = new VW::VehiclesWindow.AlertSettings();
				second.GetEntries().Add("VW-10");
				Windows().Single().Configuration.GetEntries().Add(second);
				Close();
			}
			string First(VehiclesWindow w) => ((VW::VehicleStatusView)Groups(w).First().GetItemCollection().Single().Tag).GetVehicle().Address;
			using (var host = TestHost.Create(true, keepSettings: true)) {
				host.GetMainFrm().Show();
				VehiclesWindow window = Windows().Single();
				VW::TileGridPanel[] groups = Groups(window);
				Assert.Equal("VW-9", First(window));
				Type payload = typeof(VehiclesWindow).GetNestedType("DragPayload", BindingFlags.NonPublic);
				var data = new DataObject(payload.FullName, Activator.CreateInstance(payload, groups[1]));
				Point at = groups[0].PointToScreen(new Point(groups[0].Width / 2, groups[0].Height / 2));
				typeof(VehiclesWindow).GetMethod("VehiclesTable_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(window, new object[] { groups[0].Parent, new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move) });
				Assert.Equal("VW-10", First(window));
				Close();
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				try {
					host.GetMainFrm().Show();
					Assert.Equal("VW-10", First(Windows().Single()));
				} finally { Close(); }
			}
		}

		/// <summary>A status colour entry written as text (ToString2) and read back (Parse) keeps its two colours.</summary>
		[Fact]
		public void AStatusColourEntryKeepsItsColoursThroughItsText() {
			VW::ColoredStatusItem item = VW::ColoredStatusItem.Parse(new VW::ColoredStatusItem("1", Color.Red, Color.Blue).ToString2());
			Assert.Equal(new[] { Color.Red, Color.Blue }, new[] { item.GetBackColor(), item.GetForeColor() });
		}

		/// <summary>An entry removed by its index (after a wrong index) leaves saving on: the new count is in the file.</summary>
		[Fact]
		public void AnEntryRemovedByItsIndexIsSaved() {
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".xml");
			var entries = new VW::MdiFormSettings.EntryList(new StandInHost.XmlConfigurationStorage(file));
			entries.CreateEntry(); entries.CreateEntry();
			Assert.Throws<ArgumentOutOfRangeException>(() => entries.RemoveAt(2));
			entries.RemoveAt(0);
			Assert.Equal(1, new StandInHost.XmlConfigurationStorage(file).ReadInteger("EntryCount"));
		}

		/// <summary>A group's items are those of its list: one added while updates are suspended is in it, one removed
		/// (still shown until the updates resume) is not.</summary>
		[Fact]
		public void AGroupContainsTheItemsOfItsList() {
			using (var group = new VW::TileGridPanel()) {
				VW::SlidingTogglePanel shown = new VW::SlidingTogglePanel(), added = new VW::SlidingTogglePanel();
				group.GetItemCollection().Add(shown);
				group.SuspendLayoutUpdates();
				group.GetItemCollection().Remove(shown);
				group.GetItemCollection().Add(added);
				Assert.Equal(new[] { false, true }, new[] { group.GetItemCollection().Contains(shown), group.GetItemCollection().Contains(added) });
			}
		}

		/// <summary>A tile removed from the front of a group (its vehicle left the group) leaves the group's table.</summary>
		[Fact]
		public void ATileRemovedFromAGroupLeavesItsTable() {
			using (var group = new VW::TileGridPanel()) {
				VW::SlidingTogglePanel[] tiles = { new VW::SlidingTogglePanel(), new VW::SlidingTogglePanel() };
				group.GetItemCollection().AddRange(tiles);
				group.GetItemCollection().Remove(tiles[0]);
				Assert.Equal(new Control[] { tiles[1] }, Ui.Get<TableLayoutPanel>(group, "pnl_Container").Controls.Cast<Control>());
			}
		}

		/// <summary>A tile removed while updates are suspended leaves the group's table when they resume.</summary>
		[Fact]
		public void ATileRemovedWhileSuspendedLeavesItsTableOnResume() {
			using (var group = new VW::TileGridPanel()) {
				VW::SlidingTogglePanel[] tiles = { new VW::SlidingTogglePanel(), new VW::SlidingTogglePanel() };
				group.GetItemCollection().AddRange(tiles);
				group.SuspendLayoutUpdates();
				group.GetItemCollection().Remove(tiles[0]);
				group.ResumeLayoutUpdates();
				Assert.Equal(new Control[] { tiles[1] }, Ui.Get<TableLayoutPanel>(group, "pnl_Container").Controls.Cast<Control>());
			}
		}

		/// <summary>A group dragged by its grip below its fixed width falls back to one column in its table.</summary>
		[Fact]
		public void AGroupDraggedNarrowShowsOneColumn() {
			using (var group = new VW::TileGridPanel()) {
				group.GetItemCollection().AddRange(new[] { new VW::SlidingTogglePanel(), new VW::SlidingTogglePanel() });
				group.CreateControl();
				group.SetResizeHorizontal(true);
				group.SetTileWidth(40);
				foreach (string on in new[] { "OnMouseDown", "OnMouseMove" })
					typeof(Control).GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ui.Get<PictureBox>(group, "PicRedim"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, -500, 0, 0) });
				Assert.Equal(1, Ui.Get<TableLayoutPanel>(group, "pnl_Container").ColumnCount);
			}
		}

		/// <summary>With the header shown on hover, the mouse leaving the group for its header strip keeps the clear button shown.</summary>
		[Fact]
		public void TheClearButtonStaysWhileTheMouseIsOnTheHeader() {
			using (var form = new Form()) {
				var group = new VW::TileGridPanel { Location = new Point(100, 100) };
				form.Controls.Add(group);
				form.Show();
				group.SetShowHeader(true);
				group.SetHideHeaderWhenHovered(true);
				Cursor.Position = group.PointToScreen(new Point(5, 5));
				typeof(Control).GetMethod("OnMouseLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(group, new object[] { EventArgs.Empty });
				Assert.True(Ui.Get<PictureBox>(group, "btn_Clear").Visible);
			}
		}

		[Fact(Skip = "blocked: the history window (tile menu) fills its rows through the telegram extension named by a hidden text (ResourceStrings.pe(-1305860098)); the vehicle's telegrams from 021's cache reach it, no row shows")]
		public void TheTileMenuShowsTheVehiclesHistory() {
		}
	}
}
