/*
 * Fills and reads a ComboBox of wave sources, and checks that no other configuration of a given
 * type already uses an id.
 */
using BosMon.Exceptions;
using BosMon.Collections;
using BosMon.Data;
using System.Windows.Forms;

internal static class WaveSourceComboHelper
{
    public static void FillWaveSources(ComboBox comboBoxToUpdate, IWaveSource[] waveSources, int selectedWaveSourceId)
    {
        // Items are TextHolder entries carrying the source in Tag. The entry whose Id equals
        // selectedWaveSourceId is selected, the last one if several match, and none if none match.
        // EndUpdate runs in finally so the box is released from update mode even on an exception.
        comboBoxToUpdate.BeginUpdate();
        try
        {
            comboBoxToUpdate.Items.Clear();

            if (waveSources != null)
            {
                foreach (IWaveSource waveSrc in waveSources)
                {
                    TextHolder newItem = new TextHolder(waveSrc.Description);
                    newItem.Tag = waveSrc;
                    int index = comboBoxToUpdate.Items.Add(newItem);
                    if (selectedWaveSourceId == waveSrc.Id)
                        comboBoxToUpdate.SelectedIndex = index;
                }
            }
        }
        finally
        {
            comboBoxToUpdate.EndUpdate();
        }
    }

    public static IWaveSource GetSelectedWaveSource(ComboBox comboBoxToUpdate)
    {
        // Needs a selected item; with none, SelectedItem is null and reading Tag throws.
        return (IWaveSource)((TextHolder)comboBoxToUpdate.SelectedItem).Tag;
    }

    public static void CheckDuplicateId<T>(SourceConfiguration[] RebWavObservObjs, SourceConfiguration WaveOb, int WaveObserverID, string errmsg) where T: SourceConfiguration
    {
        // Throws when any entry of type T other than WaveOb itself, compared by reference, has a
        // GetDuration value equal to WaveObserverID. A null array passes.
        if (RebWavObservObjs != null)
        {
            foreach (SourceConfiguration wob in RebWavObservObjs)
            {
                if (wob is T)
                {
                    if (wob != WaveOb)
                    {
                        if (wob.GetDuration() == WaveObserverID)
                        {
                            throw new BosMonException(ResourceStrings.GetString(1302171591) + errmsg + ResourceStrings.GetString(1302171623));
                        }
                    }
                }
            }
        }
    }
}
