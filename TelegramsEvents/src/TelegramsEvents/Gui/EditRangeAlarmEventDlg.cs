/*
 * Edits a RangeAlarmEventSourceSettings object in place. Load fills the controls from the settings
 * and then clears m_modified, each control's change handler sets it again, and OK writes the
 * values back only when it is set. OK returns DialogResult.OK after saving, or Ignore when nothing
 * changed, while Cancel leaves the settings untouched.
 */
using System;
using System.Windows.Forms;

using BosMon;
using BosMon.Exceptions;
using BosMon.Data;
using BosMon.Data.Processors;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Gui
{
	/// <summary>
	/// Summary description for EditRangeAlarmEventDlg.
	/// </summary>
	internal partial class EditRangeAlarmEventDlg : System.Windows.Forms.Form
	{
		private RangeAlarmEventSourceSettings m_settings;
		/// <summary>
		/// Set by every change handler and cleared at the end of Load, so it means "changed by the
		/// user since the dialog was filled".
		/// </summary>
		private bool	m_modified = false;

		public EditRangeAlarmEventDlg(RangeAlarmEventSourceSettings settings)
		{
			m_settings = settings ?? throw new BosMonArgumentNullException("settings");
	
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		/// <summary>
		/// The channel list is usable only in limited mode, but checked channels are still saved
		/// when "all channels" is chosen.
		/// </summary>
		private void limitChannelsRBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			channelsPanel.Enabled = limitChannelsRBtn.Checked;
			m_modified = true;
		}

		private void okBtn_Click(object sender, System.EventArgs e)
		{
			// Ignore tells the caller that nothing was written, unlike Cancel.
			if (m_modified)
			{
				SaveRangeAlarmChannels();
				m_settings.ExecuteWhenRaised    = executeWhenRaisedCheckBox.Checked;
				m_settings.ExecuteWhenWithDrawn = executeWhenWithdrawnCheckBox.Checked;
				m_settings.LimitChannels        = limitChannelsRBtn.Checked;
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.Ignore;
			}
			Close();

		}

		private void cancelBtn_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void LoadRangeAlarmChannels()
		{
			// Each source is added with the source itself as Tag, so SaveRangeAlarmChannels can
			// read its Id back. A null Channels array leaves every item unchecked.
			ITelegramEventProcessor eventProcessor = Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
			using (new BosMon.Gui.ListBoxBeginEndUpdateHelper(channelsCheckedListBox))
			{
				BosMon.Gui.ComboBoxItem item;
				int index;
				foreach (ITelegramSource observableItem in eventProcessor.Sources)
				{
					item = new BosMon.Gui.ComboBoxItem(observableItem.SourceDescription);
					item.Tag = observableItem;
					index = channelsCheckedListBox.Items.Add(item);
					if (m_settings.Channels != null && Array.IndexOf(m_settings.Channels, ((ISourceObservableItem) observableItem).Id) >= 0)
					{
						channelsCheckedListBox.SetItemChecked(index, true);
					}
				}
			}
		}

		private void SaveRangeAlarmChannels()
		{
			// Two checked sources with Ids 3 and 7 give Channels = {3, 7}. No checked items store
			// null, which LoadRangeAlarmChannels treats as "none".
			int[] channels = new int[channelsCheckedListBox.CheckedItems.Count];
			if (channels.Length != 0)
			{
				int i = 0;
				foreach(BosMon.Gui.ComboBoxItem item in channelsCheckedListBox.CheckedItems)
				{
					channels[i++] = ((ISourceObservableItem) (ITelegramSource) item.Tag).Id;
				}
				m_settings.Channels = channels;
			}
			else
			{
				m_settings.Channels = null;
			}
		}

		private void EditRangeAlarmEventDlg_Load(object sender, System.EventArgs e)
		{
			LoadRangeAlarmChannels();
			executeWhenRaisedCheckBox.Checked    = m_settings.ExecuteWhenRaised;
			executeWhenWithdrawnCheckBox.Checked = m_settings.ExecuteWhenWithDrawn;
			if (m_settings.LimitChannels)
				limitChannelsRBtn.Checked = true;
			else
				allChanellsRBtn.Checked = true;
			// Filling the controls raised the change handlers, so the flag is reset here.
			m_modified = false;
		}

		private void allChanellsRBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			m_modified = true;
		}

		private void channelsCheckedListBox_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			m_modified = true;
		}

		private void executeWhenRaisedCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			m_modified = true;
		}

		private void executeWhenWithdrawnCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			m_modified = true;
		}
	}
}
