using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelegramFilter.Filter;
using TelegramFilter.Gui;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P023_TelegramFilterFilter {
	public class EditorTests {
		/// <summary>A private control of the editor (declared in EditFilterListControl2).</summary>
		private static T Get<T>(EditFilterListControl2 control, string field) {
			return (T)typeof(EditFilterListControl2).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
		}

		private static void Click(EditFilterListControl2 control, string button) { Get<Button>(control, button).PerformClick(); }

		/// <summary>Clicks a button of the editor that opens the item dialog, and fills that in.</summary>
		private static void ItemDialog(EditFilterListControl2 control, string button, int type, string address, bool show) {
			Ui.Show<EditFilterItemDlg, bool>(() => { Click(control, button); return true; }, d => {
				Ui.Get<ComboBox>(d, "m_type").SelectedIndex = type;
				Ui.Get<CheckBox>(d, "m_show").Checked = show;
				Ui.Get<TextBox>(d, "m_address").Text = address;
				d.AcceptButton.PerformClick();
			});
		}

		[Fact]
		public void ItemsAreAddedEditedMovedAndRemovedThroughTheEditor() {
			using (var host = TestHost.Create(false)) {
				var storage = host.Settings.GetSection("P023edit" + Guid.NewGuid().ToString("N"));
				FilterList list = new FilterList(storage);
				using (EditFilterListDlg dlg = new EditFilterListDlg(list)) {
					dlg.Show();
					EditFilterListControl control = dlg.Controls.OfType<EditFilterListControl>().Single();
					ListView items = Get<ListView>(control, "m_list");
					int modified = 0;
					control.FilterModified += (s, e) => modified++;

					ItemDialog(control, "m_add", 1, "^1", true);        // FMS
					ItemDialog(control, "m_add", 2, "^2", false);       // POCSAG
					items.Items[0].Selected = true;
					ItemDialog(control, "m_edit", 0, "^3", false);      // the FMS item becomes ZVEI
					items.Items[1].Selected = true;
					Click(control, "m_up");                          // POCSAG first
					Assert.True(items.Items[0].Selected);
					items.Items[1].Selected = true;
					ItemDialog(control, "m_add", 0, "^4", true);
					items.Items[1].Selected = true;
					Click(control, "m_remove");                      // the ZVEI "^3" goes

					Assert.Equal(6, modified);
					Assert.Equal(2, items.Items.Count);
					FilterList read = new FilterList(storage);
					Assert.Equal(new[] { typeof(PocsagFilterItem), typeof(ZveiFilterItem) }, read.ConvertAll(f => f.GetType()).ToArray());
					Assert.Equal(new[] { "^2", "^4" }, read.ConvertAll(f => f.Address).ToArray());
					Assert.Equal(new[] { false, true }, read.ConvertAll(f => f.Show).ToArray());
				}
			}
		}
	}
}
