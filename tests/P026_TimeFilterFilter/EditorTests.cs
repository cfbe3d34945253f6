using System;
using System.Linq;
using System.Windows.Forms;
using TimeFilter.Filter;
using TimeFilter.gui;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P026_TimeFilterFilter {
	public class EditorTests {
		private static Button Button(Control control, string text) {
			return control.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == text);
		}

		/// <summary>Clicks <paramref name="button"/>; in the item dialog that opens, <paramref name="fill"/> runs before OK.</summary>
		private static void ItemDialog(Control control, string button, Action<EditTimeFilterItemDlg> fill) {
			Ui.Show<EditTimeFilterItemDlg, bool>(() => { Button(control, button).PerformClick(); return true; }, d => {
				fill(d);
				d.AcceptButton.PerformClick();
			});
		}

		[Fact]
		public void ItemsAreAddedEditedAndRemovedThroughTheEditor() {
			using (var host = TestHost.Create(false))
			using (Form form = new Form()) {
				var storage = host.Settings.GetSection("P026edit" + Guid.NewGuid().ToString("N"));
				EditTimeFilterListControl control = new EditTimeFilterListControl { Dock = DockStyle.Fill, FilterList = new TimeFilterList(storage, TIME_FILTER_MODE.TIME_FILTER_MODE_INCLUDE) };
				form.Controls.Add(control);
				form.Show();
				ListBox items = Ui.Get<ListBox>(control, "m_list");
				int modified = 0;
				control.FilterModified += (s, e) => modified++;

				ItemDialog(control, "+", d => Ui.Get<CheckBox>(d, "m_negated").Checked = true);
				ItemDialog(control, "+", d => {
					Ui.Get<CheckBox[]>(d, "m_enable")[3].Checked = true;    // hours 8..17
					Ui.Get<NumericUpDown[]>(d, "m_from")[3].Value = 8;
					Ui.Get<NumericUpDown[]>(d, "m_to")[3].Value = 17;
				});
				items.SelectedIndex = 0;
				ItemDialog(control, "...", d => Ui.Get<CheckBox>(d, "m_negated").Checked = false);
				items.SelectedIndex = 0;
				Button(control, "-").PerformClick();

				Assert.Equal(4, modified);
				ITimeFilterList read = new TimeFilterList(storage, TIME_FILTER_MODE.TIME_FILTER_MODE_INCLUDE);
				Assert.Equal(1, read.Count);
				Assert.True(read.IsMatching(new DateTime(2024, 1, 1, 9, 0, 0)));
				Assert.False(read.IsMatching(new DateTime(2024, 1, 1, 18, 0, 0)));
			}
		}
	}
}
