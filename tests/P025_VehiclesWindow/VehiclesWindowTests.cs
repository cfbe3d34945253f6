extern alias VW;
using System;
using System.Linq;
using System.Windows.Forms;
using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;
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

		/// <summary>Job 5: the window and its group are there after a restart, with a tile for the group's vehicle.</summary>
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

		/// <summary>Job 1: a status telegram on the telegram processor highlights the vehicle's tile and shows the status.</summary>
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
	}
}
