// Stand-in for the host program (the original is missing): the telegram source list (File > Sources...).
using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Data;
using BosMon.Data.Processors;

namespace StandInHost {
	/// <summary>
	/// Lists the telegram processor's sources (description, provider, state) and its registered input providers. Add makes
	/// a source through the selected provider and opens its settings (cancelled: the provider deletes it again), Edit opens
	/// the selected source's settings, Remove deletes it; the providers keep their sources in their own settings.
	/// </summary>
	public class SourcesDialog : Form {
		public readonly ListView Sources = NewList("Sources", "Description", "Provider", "State");
		public readonly ListView Providers = NewList("Providers", "Name", "Category", "Description");
		private readonly HostApplication m_host;
		private readonly ITelegramEventProcessor m_processor;

		public SourcesDialog(HostApplication host) {
			m_host = host;
			m_processor = host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
			Text = "Sources";
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(700, 450);
			Providers.Dock = DockStyle.Bottom;
			Providers.Height = 150;
			Providers.SmallImageList = new ImageList();
			foreach (ITelegramInputProvider p in m_processor.Provider.ToArray()) {
				if (p.Image != null) {
					Providers.SmallImageList.Images.Add(p.Image);
				}
				Providers.Items.Add(new ListViewItem(new[] { p.Name, p.Category, p.Description }, p.Image == null ? -1 : Providers.SmallImageList.Images.Count - 1) { Tag = p });
			}
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
			Action<string, Action> button = (text, action) => {
				Button b = new Button { Name = text, Text = text };
				b.Click += (s, e) => {
					try {
						action();
					} catch (Exception ex) {
						m_host.AddMessage(BosMon.Utils.MessageType.Error, text + ": " + ex.Message);
					}
					RefreshSources();
				};
				buttons.Controls.Add(b);
			};
			button("Add", () => {
				ITelegramInputProvider provider = Selected(Providers) as ITelegramInputProvider;
				ITelegramSource source = provider?.CreateSettings();
				if (source != null && provider.EditSettings(source) != DialogResult.OK) {
					provider.DeleteSettings(source);
				}
			});
			button("Edit", () => {
				ITelegramSource source = Selected(Sources) as ITelegramSource;
				source?.Provider.EditSettings(source);
			});
			button("Remove", () => {
				ITelegramSource source = Selected(Sources) as ITelegramSource;
				source?.Provider.DeleteSettings(source);
			});
			Sources.DoubleClick += (s, e) => ((Button)buttons.Controls["Edit"]).PerformClick();
			RefreshSources();
			Controls.Add(Sources);
			Controls.Add(Providers);
			Controls.Add(buttons);
		}

		private static ListView NewList(string name, params string[] columns) {
			ListView list = new ListView { Name = name, Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
			foreach (string c in columns) {
				list.Columns.Add(c, 200);
			}
			return list;
		}

		private static object Selected(ListView list) {
			return list.SelectedItems.Count > 0 ? list.SelectedItems[0].Tag : null;
		}

		/// <summary>Lists the processor's sources again.</summary>
		public void RefreshSources() {
			Sources.Items.Clear();
			foreach (ITelegramSource s in m_processor.Sources.ToArray()) {
				Sources.Items.Add(new ListViewItem(new[] { s.SourceDescription, s.Provider?.Name, s.SourceState.ToString() }) { Tag = s });
			}
		}
	}
}
