/*
 * Runs a preferences page that edits a list of ConfigurationSetting entries, picks an
 * ILocationSearchProvider, and sets the file path held by the KeywordSearchPlugin. It also holds a
 * pinned-id order and an enabled flag. LoadSettings fills the controls from the PrefsConfiguration
 * store of the PluginController singleton and from the plugin found through ItemRegistry.
 * SaveSettings writes all of these back and then asks the controller to reload its providers.
 * Between those two calls, edits live only in the controls, in the list items' Tag objects and in
 * showControlsOrder. A test handler matches every entry against sample text, formats the captured
 * groups, awaits the provider's address search and writes one growing report to the output box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using BosMon.Data.Location;
using BosMon.Gui;
using TelegramInformation.Location;
using TelegramInformation.Location.SearchProvider;

using System.Drawing;
using System.IO;

internal sealed class LocationSettingsControl : UserControl, IPreferencesUserControl
{
    /// <summary>
    /// Built once per instance from three identifiers and handed out unchanged by the HelpLink
    /// property.
    /// </summary>
    private readonly HelpLink helpLink = HelpLink.CreateFromIdentifier("plugin", "telegramInformationPlugin", "telegramInformationPreferences");
    private PluginController controller;
    private PrefsConfiguration preferences;
    /// <summary>
    /// Holds the pinned ids between LoadShowControls, the selection dialog and SaveShowControls. It
    /// stays null until LoadSettings has run.
    /// </summary>
    private int[] showControlsOrder;
    private bool settingsChanged = false;

    public LocationSettingsControl()
    {
        // The controls must exist before any handler or load method touches them. The constructor
        // only fetches the controller and store; values arrive later through LoadSettings.
        InitializeComponent();

        controller = PluginController.GetInstance();
        preferences = controller.GetSettingsStore();
    }

    #region IGuiModule implementierung

    #region IPreferencesUserControl Members
    public HelpLink HelpLink => helpLink;

    /// <summary>
    /// UpdateSearchProviderSample runs last because it reads the combo box selection that
    /// FetchLocationSearchProvider has just set.
    /// </summary>
    public void LoadSettings()
    {
        LoadListView();
        LoadShowControls();
        FetchLocationSearchProvider();
        FetchSettings();
        UpdateSearchProviderSample();
    }

    /// <summary>
    /// Stores the chosen provider's ModuleId first, then the list, file path and pinned ids.
    /// ReloadProviders runs after all writes so the controller sees the new values. The method
    /// returns true in every case.
    /// </summary>
    public bool SaveSettings()
    {
        ILocationSearchProvider provider = cbSearchProvider.SelectedItem as ILocationSearchProvider;

        if (provider != null)
        {
            // The stored number is a ModuleId, not a combo box position;
            // FetchLocationSearchProvider compares it against each provider's ModuleId on the next
            // load.
            preferences.SetSelectedIndex(provider.ModuleId);
        }
        else
        {
            // With nothing selected, -1 is stored, so the next load selects only a provider whose
            // ModuleId is -1.
            preferences.SetSelectedIndex(-1);
        }

        SaveListView();
        SaveSettings_to_file();
        SaveShowControls();
        controller.ReloadProviders();

        return true;
    }

    #endregion
    #endregion

    #region Benutzersteuerelementmethoden

    public void Reset()
    {
    }

    /// <summary>
    /// Lässt das Steuerelement anhand des aktuellen Status neu zeichnen.
    /// </summary>
    private void UpdateStates()
    {
        // With no selection, all four buttons are disabled, and the early return keeps
        // SelectedIndices[0] from being read on an empty collection.
        if (lvTelegrams.SelectedItems.Count == 0)
        {
            this.bDelete.Enabled = this.bUp.Enabled = this.bDown.Enabled = this.bEdit.Enabled = false;
            return;
        }

        // Only the first selected index is used; the designer sets MultiSelect to false.
        int selectedIndex = lvTelegrams.SelectedIndices[0];

        this.bDelete.Enabled = this.bEdit.Enabled = true;

        // Example with three items: at index 0, Up is off and Down is on; at index 2, Up is on and
        // Down is off.
        this.bUp.Enabled = selectedIndex > 0;

        this.bDown.Enabled = selectedIndex < lvTelegrams.Items.Count - 1;
    }

    /// <summary>
    /// Vertauscht die beiden angegebenen Zeilen in der Liste.
    /// </summary>
    /// <param name="lv">Die Liste.</param>
    /// <param name="index1">Der Index der Zeile die herunter gewandert werden soll.</param>
    /// <param name="index2">Der Index der Zeile die hinauf gewandert werden soll.</param>
    private void SwapItems(ListView lv, int index1, int index2)
    {
        // Normalises the call so that index1 < index2 by recursing with the arguments swapped;
        // equal indices do nothing.
        if (index2 < index1)
        {
            this.SwapItems(lv, index2, index1);
            return;
        }

        if (index1 == index2)
        {
            return;
        }

        ListViewItem It1 = lv.Items[index1];
        ListViewItem It2 = lv.Items[index2];

        // The higher index is removed first so the lower index still points at the right item, and
        // the lower position is refilled first. Example A,B,C with (0,2): removing gives B;
        // inserting C at 0 gives C,B; inserting A at 2 gives C,B,A.
        lv.Items.RemoveAt(index2);
        lv.Items.RemoveAt(index1);

        lv.Items.Insert(index1, It2);
        lv.Items.Insert(index2, It1);
    }

    /// <summary>
    /// Lädt mehrere Einstellungen.
    /// </summary>
    private void LoadShowControls()
    {
        // Setting Checked raises CheckedChanged, which enables or disables the
        // bSaveSettings_to_file button to match.
        this.cbShowControls.Checked = preferences.IsEnabled();
        this.showControlsOrder = preferences.GetPinnedIds();
    }

    /// <summary>
    /// Speichert die Einstellungen zur Anzeige der Steuerelemente.
    /// </summary>
    private void SaveShowControls()
    {
        // Writes whatever order the field holds, whether it came from the store or from the
        // selection dialog.
        preferences.SetPinnedIds(this.showControlsOrder);
        preferences.SetEnabled(this.cbShowControls.Checked);

    }
    /// <summary>
    /// Lädt die gespeicherte Telegramm-Liste und zeigt diese im Listenelement an.
    /// </summary>
    private void LoadListView()
    {
        // The helper holds back list repaints while items are replaced; disposing it in finally
        // restores them even if reading the store throws.
        BosMon.Gui.ListViewBeginEndUpdateHelper lvUpdate = new BosMon.Gui.ListViewBeginEndUpdateHelper(lvTelegrams);

        try
        {

            // Clearing first means a repeated load, as from bFetchUri_Click, does not duplicate
            // rows.
            this.lvTelegrams.Items.Clear();

            ConfigurationSetting[] telegrams = preferences.GetSections();

            for (int i = 0; i < telegrams.Length; ++i)
            {
                ConfigurationSetting Telegram = telegrams[i];

                // The row text comes from ToString and the object itself goes in Tag; SaveListView
                // and the test handler read Tag back, so every row's Tag must stay a
                // ConfigurationSetting.
                ListViewItem lvi = new ListViewItem(Telegram.ToString());
                lvi.Tag = Telegram;
                this.lvTelegrams.Items.Add(lvi);
            }
        }
        finally
        {
            lvUpdate.Dispose();
        }
        UpdateStates();

        // Selects the first row when the list has rows but none is selected. The selection change
        // raises SelectedIndexChanged, which runs UpdateStates again.
        if (this.lvTelegrams.Items.Count > 0 &&
            this.lvTelegrams.SelectedItems.Count == 0)
        {
            this.lvTelegrams.Items[0].Selected = true;
        }
    }

    /// <summary>
    /// Speichert die Telegramm-Liste in die zuständigen Einstellungen.
    /// </summary>
    private void SaveListView()
    {
        // The array is sized to the row count and filled in display order, so moving rows with Up
        // or Down changes the stored order. An empty list stores an empty array.
        ConfigurationSetting[] telegrams = new ConfigurationSetting[this.lvTelegrams.Items.Count];

        for (int i = 0; i < telegrams.Length; ++i)
        {
            // The cast throws InvalidCastException for any row whose Tag is not a
            // ConfigurationSetting.
            telegrams[i] = (ConfigurationSetting)this.lvTelegrams.Items[i].Tag;
        }

        preferences.SetSections(telegrams);
    }

    /// <summary>
    /// Zeigt der Benutzer einen Dialog an in dem der ein Telegramm hinzufügen kann.
    /// </summary>
    private void bNew_Click(object sender, EventArgs e)
    {
        // On OK the new entry is appended as the last row; any other dialog result leaves the list
        // unchanged.
        ProfileEditorForm Dlg = new ProfileEditorForm();

        if (Dlg.ShowDialog() == DialogResult.OK)
        {
            ListViewItem lvi = new ListViewItem(Dlg.GetProfile().ToString());
            lvi.Tag = Dlg.GetProfile();
            this.lvTelegrams.Items.Add(lvi);
        }
    }

    /// <summary>
    /// Löscht das ausgewählte Telegramm bzw. die ausgewählten Telegramme.
    /// </summary>
    private void bDelete_Click(object sender, EventArgs e)
    {
        // Asks with a singular or plural message depending on the selection size. Both No and
        // Cancel abort, and an empty selection returns without a prompt.
        if (lvTelegrams.SelectedItems.Count == 1)
        {
            if (BosMonMessageBox.Show("Möchten Sie das ausgewählte Telegramm wirklich löschen?", "Telegramm löschen", MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
            {
                return;
            }
        }
        else if (lvTelegrams.SelectedItems.Count > 1)
        {
            if (BosMonMessageBox.Show("Möchten Sie die ausgewählten Telegramme wirklich löschen?", "Telegramme löschen", MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
            {
                return;
            }
        }
        else
        {
            return;
        }

        // The selection is copied to an array first because removing rows changes SelectedItems
        // while it would be enumerated.
        ListViewItem[] selectedItems = new ListViewItem[lvTelegrams.SelectedItems.Count];
        lvTelegrams.SelectedItems.CopyTo(selectedItems, 0);

        foreach (ListViewItem lvi in selectedItems)
        {
            lvTelegrams.Items.Remove(lvi);
        }
    }

    /// <summary>
    /// Bearbeitet das ausgewählte Telegramm.
    /// </summary>
    private void bEdit_Click(object sender, EventArgs e)
    {
        // Runs only for exactly one selected row; the designer also routes a double-click on the
        // list here.
        if (lvTelegrams.SelectedItems.Count != 1)
            return;

        ProfileEditorForm Dlg = new ProfileEditorForm();
        // The dialog starts from the row's current entry. On OK both text and Tag are replaced;
        // otherwise the row stays as it was.
        Dlg.SetProfile((ConfigurationSetting)lvTelegrams.SelectedItems[0].Tag);

        if (Dlg.ShowDialog() == DialogResult.OK)
        {
            lvTelegrams.SelectedItems[0].Text = Dlg.GetProfile().ToString();
            lvTelegrams.SelectedItems[0].Tag = Dlg.GetProfile();
        }
    }

    /// <summary>
    /// Lädt die Verfügbarkeit der Einstellungen des aktuell ausgewählten Ortssuchdienstes.
    /// </summary>
    private void UpdateSearchProviderSample()
    {
        // The properties button follows the provider's EditSettingsAvaiable flag and is disabled
        // when no provider is selected.
        ILocationSearchProvider provider = cbSearchProvider.SelectedItem as ILocationSearchProvider;

        if (provider != null)
        {
            this.bSelectProperties.Enabled = provider.EditSettingsAvaiable;
        }
        else
        {
            this.bSelectProperties.Enabled = false;
        }
    }

    /// <summary>
    /// Lädt die gespeicherten Ortssuchdienstprovider und listet sie in einer ComboBox auf.
    /// </summary>
    private void FetchLocationSearchProvider()
    {
        // sel stays -1 when no provider matches the stored id. In that case the selection is left
        // alone, which after Clear means nothing is selected.
        int sel = -1;
        ComboBoxBeginEndUpdateHelper cbUpHelper = new ComboBoxBeginEndUpdateHelper(cbSearchProvider);

        try
        {
            this.cbSearchProvider.Items.Clear();

            // The registry's array order becomes the combo box order.
            ILocationSearchProvider[] providers = LocationProviderRegistry.GetAllProviders();
            
            for (int i=0; i < providers.Length; ++i)
            {
                ILocationSearchProvider searchProvider = providers[i];
                int newIndex = this.cbSearchProvider.Items.Add(searchProvider);

                // If several providers share the stored ModuleId, the last one added wins.
                if (this.preferences.GetSelectedIndex() == searchProvider.ModuleId)
                {
                    sel = newIndex;
                }
            }
        }
        finally
        {
            cbUpHelper.Dispose();
        }
        // Setting SelectedIndex after the helper is disposed raises SelectedIndexChanged, which
        // refreshes the properties button.
        if (sel >= 0)
        {
            this.cbSearchProvider.SelectedIndex = sel;
        }
    }

    /// <summary>
    /// Lädt die gespeicherten Einstellungen.
    /// </summary>
    private void FetchSettings()
    {
        // Finds the keyword plugin by its computed uid and casts it. The cast throws
        // InvalidCastException if the registered item is another type.
        KeywordSearchPlugin ResMan = (KeywordSearchPlugin)ItemRegistry.FindById(KeywordSearchPlugin.ComputeUid());
        this.tbFilePath.Text = ResMan.GetFilePath();
    }

    /// <summary>
    /// Speichert die Einstellungen.
    /// </summary>
    private void SaveSettings_to_file()
    {
        // Hands the path text to the plugin exactly as typed, including an empty string.
        KeywordSearchPlugin ResMan = (KeywordSearchPlugin)ItemRegistry.FindById(KeywordSearchPlugin.ComputeUid());
        ResMan.SetFilePath(this.tbFilePath.Text);
    }

    /// <summary>
    /// Aktualisiert die Verfügbarkeit der Einstellungen, wenn ein anderer
    /// Ortssuchdienst ausgewählt wird.
    /// </summary>
    private void cbSearchProvider_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateSearchProviderSample();
    }

    /// <summary>
    /// Lädt die Telegramm-Liste und die Einstellungen erneut.
    /// </summary>
    private void bFetchUri_Click(object sender, EventArgs e)
    {
        // Re-reads the list, provider and path from the stores, discarding unsaved edits to them.
        // The pinned ids and the checkbox are not reloaded.
        this.LoadListView();
        this.FetchLocationSearchProvider();
        this.FetchSettings();
        this.UpdateSearchProviderSample();
    }

    /// <summary>
    /// Prüft den Eingabetext gegen alle Telegramme und gibt die Ergebnisse aus.
    /// </summary>
    private async void bExampleTest_Click(object sender, EventArgs e)
    {
        // sb collects the report for all entries. The output box is rewritten after each entry, so
        // earlier results show while later searches are still awaited.
        StringBuilder sb = new StringBuilder();

        this.tbOutput.Text = String.Empty;

        // A direct cast, so provider is null when the combo box has no selection.
        ILocationSearchProvider provider = (ILocationSearchProvider)this.cbSearchProvider.SelectedItem;

        ILocationSearchProvider ls = provider;
        
        // The same registry item is used here through IKeywordSearchProvider so that FindKeywords
        // can be called further down.
        IKeywordSearchProvider regex_MatchGet = ItemRegistry.FindById(KeywordSearchPlugin.ComputeUid());

        // When the chosen provider differs from the stored one, the full SaveSettings runs first.
        // That writes the list, path and pinned ids and reloads providers before any search.
        if (provider != null && provider.ModuleId != this.preferences.GetSelectedIndex())
        {
            this.SaveSettings();
        }

        try
        {
            // Each row's ConfigurationSetting is matched against the sample text in tbFilePath2,
            // in display order.
            for (int i = 0; i < this.lvTelegrams.Items.Count; ++i)
            {
                ConfigurationSetting Telegram = (ConfigurationSetting)this.lvTelegrams.Items[i].Tag;
                sb.AppendLine("-------- Telegram ----------\r\n" + Telegram);
                var regex_Match = Telegram.Match(this.tbFilePath2.Text);

                if (regex_Match.GetSuccess())
                {
                    // Coordinates stay Empty unless the start group is present. Otherwise both the
                    // target and step groups must be non-empty, so one alone leaves them Empty.
                    BosMon.Data.Location.GeoCoordinates UiLocation = BosMon.Data.Location.GeoCoordinates.Empty;

                    if (regex_Match.GetStartGroup().Length > 0)
                    {
                        BosMon.Data.Location.GeoCoordinates TelegramLocationSample = BosMon.Data.Location.GeoCoordinates.FromString(regex_Match.GetStartGroup());
                        UiLocation = TelegramLocationSample;
                    }
                    else
                    {
                        if (regex_Match.GetTargetGroup().Length > 0 && regex_Match.GetStepGroup().Length > 0)
                        {
                            UiLocation = BosMon.Data.Location.GeoCoordinates.FromString(regex_Match.GetTargetGroup(), regex_Match.GetStepGroup());
                        }
                    }

                    // Each optional group gets a labelled line only when its text is non-empty.
                    if (regex_Match.GetEscapeGroup().Length > 0)
                        sb.AppendLine("Escape: " + regex_Match.GetEscapeGroup());

                    if (regex_Match.GetNegationGroup().Length > 0)
                        sb.AppendLine("Negation: " + regex_Match.GetNegationGroup());

                    if (regex_Match.GetFinishGroup().Length > 0)
                        sb.AppendLine("Finish: " + regex_Match.GetFinishGroup());

                    if (regex_Match.GetWrapperGroup().Length > 0)
                        sb.AppendLine("Wrapper: " + regex_Match.GetWrapperGroup());

                    if (regex_Match.GetQuantifierGroup().Length > 0)
                        sb.AppendLine("Quantifier: " + regex_Match.GetQuantifierGroup());

                    if (regex_Match.GetDelimiterGroup().Length > 0)
                        sb.AppendLine("Delimiter: " + regex_Match.GetDelimiterGroup());

                    if (regex_Match.GetPrefixGroup().Length > 0)
                        sb.AppendLine("Prefix: " + regex_Match.GetPrefixGroup());

                    // A Value line takes priority. Otherwise a combined Separator/Key line is
                    // printed when either of those groups is non-empty.
                    if (regex_Match.GetValueGroup().Length > 0)
                    {
                        sb.AppendLine("Value: " + regex_Match.GetValueGroup());
                    }
                    else
                    {
                        if (regex_Match.GetSeparatorGroup().Length > 0 || regex_Match.GetKeyGroup().Length > 0)
                            sb.AppendLine("Separator: " + regex_Match.GetSeparatorGroup() + ", Key: " + regex_Match.GetKeyGroup());
                    }

                    if (regex_Match.GetAnchorGroup().Length > 0)
                        sb.AppendLine("Anchor: " + regex_Match.GetAnchorGroup());

                    if (regex_Match.GetFlagsGroup().Length > 0)
                        sb.AppendLine("Flags: " + regex_Match.GetFlagsGroup());

                    if (regex_Match.GetFallbackGroup().Length > 0)
                        sb.AppendLine("Fallback: " + regex_Match.GetFallbackGroup());


                    /*
                        will Geo-Koordinaten hervorheben wenn angegeben
                    */
                    if (!UiLocation.IsEmpty())
                        sb.AppendLine("Koordinaten: " + UiLocation.ToString());

                    // A non-empty value group selects the seven-string search overload. Otherwise
                    // separator and key are passed in its place, giving eight strings. Both
                    // overloads get the coordinates first.
                    if (regex_Match.GetValueGroup().Length > 0)
                    {
                        ILocation ILocationGeoCodeResult =
                            await ls.SearchAddressAsync(UiLocation, regex_Match.GetWrapperGroup(), regex_Match.GetQuantifierGroup(), regex_Match.GetDelimiterGroup(), regex_Match.GetPrefixGroup(), regex_Match.GetValueGroup(), regex_Match.GetAnchorGroup(), regex_Match.GetFlagsGroup());
                        // A null result is reported as no place found instead of being printed.
                        if (ILocationGeoCodeResult != null)
                        {
                            sb.AppendLine("Gefundener Ort:");
                            sb.AppendLine("" + ILocationGeoCodeResult);
                        }
                        else
                        {
                            sb.AppendLine("Kein Ort gefunden.");
                        }
                    }
                    else
                    {
                        ILocation ILocationGeoCodeResult =
                            await ls.SearchAddressAsync(UiLocation, regex_Match.GetWrapperGroup(), regex_Match.GetQuantifierGroup(), regex_Match.GetDelimiterGroup(), regex_Match.GetPrefixGroup(), regex_Match.GetSeparatorGroup(), regex_Match.GetKeyGroup(), regex_Match.GetAnchorGroup(), regex_Match.GetFlagsGroup());
                        if (ILocationGeoCodeResult != null)
                        {
                            sb.AppendLine("Gefundener Ort:");
                            sb.AppendLine("" + ILocationGeoCodeResult);
                        }
                        else
                        {
                            sb.AppendLine("Kein Ort gefunden.");
                        }
                    }


                    // Looks up a keyword from the escape and negation groups. A line is printed
                    // only for a non-null result with a non-empty short or long key, and " - "
                    // plus the long key is appended only when that key is non-empty.
                    var validationKeyWord = regex_MatchGet.FindKeywords(regex_Match.GetEscapeGroup(), regex_Match.GetNegationGroup());
                    if (validationKeyWord != null && 
                        !(String.IsNullOrEmpty(validationKeyWord.KeyShort) && String.IsNullOrEmpty(validationKeyWord.KeyLong)))
                    {
                        sb.AppendLine("Stichwort: " + validationKeyWord.KeyShort.ToString()
                            + (validationKeyWord.KeyLong.Length == 0 ? String.Empty : " - " + validationKeyWord.KeyLong.ToString() ));
                    }
                }
                else
                {
                    // Entries whose Match reports no success add only this line and skip the
                    // searches.
                    sb.AppendLine("Kein Treffer.");
                }
                

                this.tbOutput.Text = sb.ToString();

                regex_Match = null;
            }
        }
        catch (Exception ex)
        {
            // Any exception stops the loop; the report so far is shown with the exception message
            // appended, and the remaining entries are not processed.
            this.tbOutput.Text = sb.ToString();
            this.tbOutput.Text += ex.Message;
        }
    }

    /// <summary>
    /// Wählt ein Dateipfad zur Telegrammliste aus
    /// </summary>
    private void bSelectProtocolFilePath_clicked(object sender, EventArgs e)
    {
        // Only .txt files are offered. The path is taken only if the chosen file exists.
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Title = "select toogle path";
        ofd.Filter = "Textdateien (*.txt)|*.txt";
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            if (File.Exists(ofd.FileName))
            {
                this.tbFilePath.Text = ofd.FileName;
                // Reusing the save handler commits the path to the plugin at once, without waiting
                // for SaveSettings.
                bSaveSettings_to_file_Click(sender, e);

            }
        }

    }
    /// <summary>
    /// Speichert die aktuelle Sucheinstellung in die Datei
    /// </summary>
    private void bSaveSettings_to_file_Click(object sender, EventArgs e)
    {
        // The count is read from the plugin right after SetFilePath, so the message box reports
        // the keyword count for the newly set path.
        int parsedLines = 0;

        KeywordSearchPlugin text_file = (KeywordSearchPlugin)ItemRegistry.FindById(KeywordSearchPlugin.ComputeUid());
        text_file.SetFilePath(this.tbFilePath.Text);
        String msg = "";
        msg += "wrote ";
        parsedLines = text_file.GetKeywordCount();
        BosMonMessageBox.Show(msg + parsedLines.ToString() + "Lines to configFile", "config file");
        settingsChanged = false;
            
    }

    /// <summary>
    /// Aktualisiert die Knöpfe anhand der Auswahl.
    /// </summary>
    private void lvTelegrams_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateStates();
    }

    /// <summary>
    /// Das aktuell ausgewählte Telegramm nach oben verschieben.
    /// </summary>
    private void bUp_Click(object sender, EventArgs e)
    {
        // Needs a single selection that is not already the first row. SwapItems removes and
        // reinserts rows, which clears their selection, so the moved item is reselected, and that
        // fires UpdateStates. Example: at index 2, rows 1 and 2 swap and the item ends at 1.
        if (lvTelegrams.SelectedItems.Count == 1)
        {
            int index = lvTelegrams.SelectedIndices[0];
            
            if (index > 0)
            {
                ListViewItem It = lvTelegrams.SelectedItems[0];
                this.SwapItems(lvTelegrams, index - 1, index);
                It.Selected = true;
            }
        }
    }

    /// <summary>
    /// Das aktuell ausgewählte Telegramm nach unten verschieben.
    /// </summary>
    private void bDown_Click(object sender, EventArgs e)
    {
        if (lvTelegrams.SelectedItems.Count == 1)
        {
            int index = lvTelegrams.SelectedIndices[0];

            // The last row cannot move down. Example with three rows: at index 1, rows 1 and 2
            // swap and the item ends at 2.
            if (index < lvTelegrams.Items.Count - 1)
            {
                ListViewItem It = lvTelegrams.SelectedItems[0];
                this.SwapItems(lvTelegrams, index, index + 1);
                It.Selected = true;
            }
        }
    }

    /// <summary>
    /// Aktiviert den Link zum Öffnen der Datei, wenn ein Pfad angegeben ist.
    /// </summary>
    private void tbApiKey_TextChanged(object sender, EventArgs e)
    {
        // The link that opens the file is enabled only while the path box holds text.
        settingsChanged = true;
        this.linkLabelMapquestApiKey.Enabled = this.tbFilePath.Text.Length > 0;
    }

    /// <summary>
    /// Öffnet die angegebene Datei.
    /// </summary>
    private void linkLabelMapquestApiKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Process.Start with a file path opens it in the application the system associates with
        // it.
        System.Diagnostics.Process.Start(this.tbFilePath.Text);
    }

    /// <summary>
    /// Schaltet den Knopf zur Auswahl der Steuerelemente ein oder aus.
    /// </summary>
    private void cbShowControls_CheckedChanged(object sender, EventArgs e)
    {
        // The bSaveSettings_to_file button is usable only while the checkbox is ticked.
        this.bSaveSettings_to_file.Enabled = this.cbShowControls.Checked;
    }

    /// <summary>
    /// Öffnet den Dialog um anzugeben, welche buttons angezeigt werden sollen und in welcher Reihenfolge.
    /// </summary>
    private void bSelectProperties_Click(object sender, EventArgs e)
    {
        // The dialog starts from the current order. OK replaces the field and any other result
        // keeps it. The value reaches the store only through SaveSettings.
        SourceSelectionDialog Dlg = new SourceSelectionDialog(this.showControlsOrder);

        if (Dlg.ShowDialog(this) == DialogResult.OK)
        {
            this.showControlsOrder = Dlg.GetSelectedIds();
        }
    }

    /// <summary>
    /// Übernimmt die Bildlaufposition beim Ziehen der Bildlaufleiste.
    /// </summary>
    private void panel2_Scroll(object sender, ScrollEventArgs e)
    {
        // Only ThumbTrack events are handled: NewValue is copied into the dragged axis and pushed
        // back into AutoScrollPosition. Every other scroll type is left to the panel.
        Point p = panel2.AutoScrollPosition;

        Point newlocation = new Point(p.X, p.Y);

        if (e.Type == ScrollEventType.ThumbTrack)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                newlocation.X = e.NewValue;
            }
            else
            {
                newlocation.Y = e.NewValue;
            }

            panel2.AutoScrollPosition = newlocation;
        }
    }
    #endregion

    #region private Datenelemente

    /// <summary>
    /// Die VisualStudio-Entwurfsoberflächenkomponente, die zum Verwalten des
    /// Steuerelements auf der Entwurfsoberfläche verwendet wird.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Button bNew;
    private Label label1;
    private Button bSelectProtocolFilePath;
    private TextBox tbFilePath;
    private Label label2;
    private Label label4;
    private Button bSelectProperties;
    private Label label5;
    private ComboBox cbSearchProvider;
    private BosMonListView lvTelegrams;
    private ColumnHeader chKeywords;
    private Button bFetchUri;
    private Button bDown;
    private Button bUp;
    private Button bDelete;
    private Button bEdit;
    private Label label7;
    private Label label8;
    private Button bExampleTest;
    private TextBox tbOutput;
    private TextBox tbFilePath2;
    private LinkLabel linkLabelMapquestApiKey;
    private Button bSaveSettings_to_file;
    private CheckBox cbShowControls;
    private Panel panel2;
    private BosMon.Gui.BosMonSectionBox telegramToStringBox;
    private BosMon.Gui.BosMonSectionBox locationSearchSetupBox;
    private BosMon.Gui.BosMonSectionBox showControlsBox;
    private BosMon.Gui.BosMonSectionBox searchLabelSetupBox;
    private BosMon.Gui.BosMonSectionBox searchPathSetupBox;
    #endregion

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    /// Gibt die verwendeten Ressourcen frei.
    /// </summary>
    /// <param name="disposing">
    /// Wahr, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls falsch.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        // The designer container is disposed only on an explicit Dispose, not from a finalizer
        // call with disposing false.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Initialisiert die GUI.
    /// </summary>
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new PlaceholderImages(typeof(LocationSettingsControl).FullName, typeof(LocationSettingsControl).Assembly);
        this.linkLabelMapquestApiKey = new System.Windows.Forms.LinkLabel();
        this.bExampleTest = new System.Windows.Forms.Button();
        this.label1 = new System.Windows.Forms.Label();
        this.bSelectProtocolFilePath = new System.Windows.Forms.Button();
        this.tbFilePath = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.bSelectProperties = new System.Windows.Forms.Button();
        this.label5 = new System.Windows.Forms.Label();
        this.cbSearchProvider = new System.Windows.Forms.ComboBox();
        this.lvTelegrams = new BosMon.Gui.BosMonListView();
        this.chKeywords = new System.Windows.Forms.ColumnHeader();
        this.bSaveSettings_to_file = new System.Windows.Forms.Button();
        this.cbShowControls = new System.Windows.Forms.CheckBox();
        this.label4 = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.bFetchUri = new System.Windows.Forms.Button();
        this.tbOutput = new System.Windows.Forms.TextBox();
        this.tbFilePath2 = new System.Windows.Forms.TextBox();
        this.panel2 = new System.Windows.Forms.Panel();
        this.searchLabelSetupBox = new BosMon.Gui.BosMonSectionBox();
        this.bNew = new System.Windows.Forms.Button();
        this.bDown = new System.Windows.Forms.Button();
        this.bDelete = new System.Windows.Forms.Button();
        this.bEdit = new System.Windows.Forms.Button();
        this.bUp = new System.Windows.Forms.Button();
        this.searchPathSetupBox = new BosMon.Gui.BosMonSectionBox();
        this.showControlsBox = new BosMon.Gui.BosMonSectionBox();
        this.locationSearchSetupBox = new BosMon.Gui.BosMonSectionBox();
        this.telegramToStringBox = new BosMon.Gui.BosMonSectionBox();
        this.panel2.SuspendLayout();
        this.searchLabelSetupBox.ContentsPanel.SuspendLayout();
        this.searchLabelSetupBox.SuspendLayout();
        this.searchPathSetupBox.ContentsPanel.SuspendLayout();
        this.searchPathSetupBox.SuspendLayout();
        this.showControlsBox.ContentsPanel.SuspendLayout();
        this.showControlsBox.SuspendLayout();
        this.locationSearchSetupBox.ContentsPanel.SuspendLayout();
        this.locationSearchSetupBox.SuspendLayout();
        this.telegramToStringBox.ContentsPanel.SuspendLayout();
        this.telegramToStringBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // linkLabelMapquestApiKey
        // 
        this.linkLabelMapquestApiKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.linkLabelMapquestApiKey.AutoSize = true;
        this.linkLabelMapquestApiKey.Enabled = false;
        this.linkLabelMapquestApiKey.Location = new System.Drawing.Point(502, 61);
        this.linkLabelMapquestApiKey.Name = "linkLabelMapquestApiKey";
        this.linkLabelMapquestApiKey.Size = new System.Drawing.Size(82, 15);
        this.linkLabelMapquestApiKey.TabIndex = 6;
        this.linkLabelMapquestApiKey.TabStop = true;
        this.linkLabelMapquestApiKey.Text = "Beispiel öffnen";
        this.linkLabelMapquestApiKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMapquestApiKey_LinkClicked);
        // 
        // bExampleTest
        // 
        this.bExampleTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.bExampleTest.Location = new System.Drawing.Point(492, 93);
        this.bExampleTest.Name = "bExampleTest";
        this.bExampleTest.Size = new System.Drawing.Size(84, 23);
        this.bExampleTest.TabIndex = 4;
        this.bExampleTest.Text = "Suche starten";
        this.bExampleTest.UseVisualStyleBackColor = true;
        this.bExampleTest.Click += new System.EventHandler(this.bSaveSettings_to_file_Click);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(3, 41);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(35, 15);
        this.label1.TabIndex = 3;
        this.label1.Text = "Name";
        // 
        // bSelectProtocolFilePath
        // 
        this.bSelectProtocolFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.bSelectProtocolFilePath.Location = new System.Drawing.Point(547, 38);
        this.bSelectProtocolFilePath.Name = "bSelectProtocolFilePath";
        this.bSelectProtocolFilePath.Size = new System.Drawing.Size(29, 23);
        this.bSelectProtocolFilePath.TabIndex = 2;
        this.bSelectProtocolFilePath.Text = "...";
        this.bSelectProtocolFilePath.UseVisualStyleBackColor = true;
        this.bSelectProtocolFilePath.Click += new System.EventHandler(this.bSelectProtocolFilePath_clicked);
        // 
        // tbFilePath
        // 
        this.tbFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.tbFilePath.Location = new System.Drawing.Point(37, 38);
        this.tbFilePath.Name = "tbFilePath";
        this.tbFilePath.Size = new System.Drawing.Size(504, 20);
        this.tbFilePath.TabIndex = 1;
        this.tbFilePath.TextChanged += new System.EventHandler(this.tbApiKey_TextChanged);
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(3, 12);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(359, 15);
        this.label2.TabIndex = 0;
        this.label2.Text = "Wählen Sie die Adressdatei oder lassen Sie mir eine solche erstellen lassen. \r\n";
        // 
        // label7
        // 
        this.label7.AutoEllipsis = true;
        this.label7.Location = new System.Drawing.Point(4, 9);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(570, 26);
        this.label7.TabIndex = 19;
        this.label7.Text = "Wählen Sie einmal das Programm das bei einem Telegrammtext die Programmzugehörige " +
    "Lokation heraussucht. \r\n";
        // 
        // bSelectProperties
        // 
        this.bSelectProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.bSelectProperties.Enabled = false;
        this.bSelectProperties.Location = new System.Drawing.Point(471, 36);
        this.bSelectProperties.Name = "bSelectProperties";
        this.bSelectProperties.Size = new System.Drawing.Size(107, 23);
        this.bSelectProperties.TabIndex = 18;
        this.bSelectProperties.Text = "Systematiken";
        this.bSelectProperties.UseVisualStyleBackColor = true;
        this.bSelectProperties.Click += new System.EventHandler((_, __) =>
        {
            TelegramInformation.Location.SearchProvider.ILocationSearchProvider provider = cbSearchProvider.SelectedItem as TelegramInformation.Location.SearchProvider.ILocationSearchProvider;

            if (provider != null)
            {
                provider.EditSettings();
            }
        });
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Location = new System.Drawing.Point(4, 41);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(83, 15);
        this.label5.TabIndex = 17;
        this.label5.Text = "Auswahl Systematik";
        // 
        // cbSearchProvider
        // 
        this.cbSearchProvider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.cbSearchProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbSearchProvider.FormattingEnabled = true;
        this.cbSearchProvider.Location = new System.Drawing.Point(93, 38);
        this.cbSearchProvider.Name = "cbSearchProvider";
        this.cbSearchProvider.Size = new System.Drawing.Size(372, 21);
        this.cbSearchProvider.TabIndex = 16;
        this.cbSearchProvider.SelectedIndexChanged += new System.EventHandler(this.cbSearchProvider_SelectedIndexChanged);
        // 
        // lvTelegrams
        // 
        this.lvTelegrams.Activation = System.Windows.Forms.ItemActivation.OneClick;
        this.lvTelegrams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
        this.lvTelegrams.AutoSizeLastColumn = true;
        this.lvTelegrams.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chKeywords});
        this.lvTelegrams.DoubleClickActivation = false;
        this.lvTelegrams.ForbidEmptySelection = true;
        this.lvTelegrams.FullRowSelect = true;
        this.lvTelegrams.GridLines = true;
        this.lvTelegrams.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.lvTelegrams.HideSelection = false;
        this.lvTelegrams.Location = new System.Drawing.Point(3, 11);
        this.lvTelegrams.MultiSelect = false;
        this.lvTelegrams.Name = "lvTelegrams";
        this.lvTelegrams.Size = new System.Drawing.Size(543, 174);
        this.lvTelegrams.TabIndex = 12;
        this.lvTelegrams.UseCompatibleStateImageBehavior = false;
        this.lvTelegrams.View = System.Windows.Forms.View.Details;
        this.lvTelegrams.SelectedIndexChanged += new System.EventHandler(this.lvTelegrams_SelectedIndexChanged);
        this.lvTelegrams.DoubleClick += new System.EventHandler(this.bEdit_Click);
        // 
        // chKeywords
        // 
        this.chKeywords.Width = 537;
        // 
        // bSaveSettings_to_file
        // 
        this.bSaveSettings_to_file.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.bSaveSettings_to_file.Enabled = false;
        this.bSaveSettings_to_file.Location = new System.Drawing.Point(473, 12);
        this.bSaveSettings_to_file.Name = "bSaveSettings_to_file";
        this.bSaveSettings_to_file.Size = new System.Drawing.Size(104, 23);
        this.bSaveSettings_to_file.TabIndex = 1;
        this.bSaveSettings_to_file.Text = "SaveConfigFile";
        this.bSaveSettings_to_file.UseVisualStyleBackColor = true;
        this.bSaveSettings_to_file.Click += new System.EventHandler(this.bSelectProperties_Click);
        // 
        // cbShowControls
        // 
        this.cbShowControls.AutoSize = true;
        this.cbShowControls.Location = new System.Drawing.Point(3, 15);
        this.cbShowControls.Name = "cbShowControls";
        this.cbShowControls.Size = new System.Drawing.Size(142, 19);
        this.cbShowControls.TabIndex = 0;
        this.cbShowControls.Text = "Steuerelemente anzeigen";
        this.cbShowControls.UseVisualStyleBackColor = true;
        this.cbShowControls.CheckedChanged += new System.EventHandler(this.cbShowControls_CheckedChanged);
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Location = new System.Drawing.Point(0, 5);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(33, 15);
        this.label4.TabIndex = 4;
        this.label4.Text = "Labels";
        // 
        // label8
        // 
        this.label8.AutoSize = true;
        this.label8.Location = new System.Drawing.Point(0, 48);
        this.label8.Name = "label8";
        this.label8.Size = new System.Drawing.Size(59, 15);
        this.label8.TabIndex = 3;
        this.label8.Text = "check Input";
        // 
        // bFetchUri
        // 
        this.bFetchUri.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.bFetchUri.Location = new System.Drawing.Point(502, 19);
        this.bFetchUri.Name = "bFetchUri";
        this.bFetchUri.Size = new System.Drawing.Size(76, 23);
        this.bFetchUri.TabIndex = 2;
        this.bFetchUri.Text = "Fetch";
        this.bFetchUri.UseVisualStyleBackColor = true;
        this.bFetchUri.Click += new System.EventHandler(this.bExampleTest_Click);
        // 
        // tbOutput
        // 
        this.tbOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
        this.tbOutput.Location = new System.Drawing.Point(3, 64);
        this.tbOutput.Multiline = true;
        this.tbOutput.Name = "tbOutput";
        this.tbOutput.ReadOnly = true;
        this.tbOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.tbOutput.Size = new System.Drawing.Size(574, 139);
        this.tbOutput.TabIndex = 1;
        // 
        // tbFilePath2
        // 
        this.tbFilePath2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.tbFilePath2.Location = new System.Drawing.Point(3, 21);
        this.tbFilePath2.Name = "tbFilePath2";
        this.tbFilePath2.Size = new System.Drawing.Size(487, 20);
        this.tbFilePath2.TabIndex = 0;
        // 
        // panel2
        // 
        this.panel2.AutoScroll = true;
        this.panel2.Controls.Add(this.searchLabelSetupBox);
        this.panel2.Controls.Add(this.searchPathSetupBox);
        this.panel2.Controls.Add(this.showControlsBox);
        this.panel2.Controls.Add(this.locationSearchSetupBox);
        this.panel2.Controls.Add(this.telegramToStringBox);
        this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel2.Location = new System.Drawing.Point(0, 0);
        this.panel2.Name = "panel2";
        this.panel2.Size = new System.Drawing.Size(610, 455);
        this.panel2.TabIndex = 25;
        this.panel2.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panel2_Scroll);
        // 
        // searchLabelSetupBox
        // 
        this.searchLabelSetupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        // 
        // searchLabelSetupBox.ContentsPanel
        // 
        this.searchLabelSetupBox.ContentsPanel.Controls.Add(this.lvTelegrams);
        this.searchLabelSetupBox.ContentsPanel.Controls.Add(this.bNew);
        this.searchLabelSetupBox.ContentsPanel.Controls.Add(this.bDown);
        this.searchLabelSetupBox.ContentsPanel.Controls.Add(this.bDelete);
        this.searchLabelSetupBox.ContentsPanel.Controls.Add(this.bEdit);
        this.searchLabelSetupBox.ContentsPanel.Controls.Add(this.bUp);
        this.searchLabelSetupBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.searchLabelSetupBox.ContentsPanel.Enabled = true;
        this.searchLabelSetupBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.searchLabelSetupBox.ContentsPanel.Name = "ContentsPanel";
        this.searchLabelSetupBox.ContentsPanel.Size = new System.Drawing.Size(583, 220);
        this.searchLabelSetupBox.ContentsPanel.TabIndex = 3;
        this.searchLabelSetupBox.ContentsPanel.Visible = true;
        this.searchLabelSetupBox.Location = new System.Drawing.Point(3, 3);
        this.searchLabelSetupBox.Name = "searchLabelSetupBox";
        this.searchLabelSetupBox.Size = new System.Drawing.Size(583, 248);
        this.searchLabelSetupBox.TabIndex = 0;
        this.searchLabelSetupBox.Title = "Labels";
        // 
        // bNew
        // 
        this.bNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.bNew.Image = ImageResources.GetBitmapOne();
        this.bNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.bNew.Location = new System.Drawing.Point(224, 191);
        this.bNew.Name = "bNew";
        this.bNew.Size = new System.Drawing.Size(107, 23);
        this.bNew.TabIndex = 7;
        this.bNew.Text = "Neu";
        this.bNew.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.bNew.UseVisualStyleBackColor = true;
        this.bNew.Click += new System.EventHandler(this.bNew_Click);
        // 
        // bDown
        // 
        this.bDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.bDown.Enabled = false;
        this.bDown.Image = ((System.Drawing.Image)(resources.GetObject("bDown.Image")));
        this.bDown.Location = new System.Drawing.Point(552, 40);
        this.bDown.Name = "bDown";
        this.bDown.Size = new System.Drawing.Size(28, 23);
        this.bDown.TabIndex = 11;
        this.bDown.UseVisualStyleBackColor = true;
        this.bDown.Click += new System.EventHandler(this.bDown_Click);
        // 
        // bDelete
        // 
        this.bDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.bDelete.Image = ImageResources.GetBitmapThree();
        this.bDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.bDelete.Location = new System.Drawing.Point(453, 191);
        this.bDelete.Name = "bDelete";
        this.bDelete.Size = new System.Drawing.Size(93, 23);
        this.bDelete.TabIndex = 8;
        this.bDelete.Text = "Löschen";
        this.bDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.bDelete.UseVisualStyleBackColor = true;
        this.bDelete.Click += new System.EventHandler(this.bDelete_Click);
        // 
        // bEdit
        // 
        this.bEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.bEdit.Image = ImageResources.GetBitmapFour();
        this.bEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.bEdit.Location = new System.Drawing.Point(337, 191);
        this.bEdit.Name = "bEdit";
        this.bEdit.Size = new System.Drawing.Size(110, 23);
        this.bEdit.TabIndex = 9;
        this.bEdit.Text = "Editieren";
        this.bEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.bEdit.UseVisualStyleBackColor = true;
        this.bEdit.Click += new System.EventHandler(this.bEdit_Click);
        // 
        // bUp
        // 
        this.bUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.bUp.Enabled = false;
        this.bUp.Image = ((System.Drawing.Image)(resources.GetObject("bUp.Image")));
        this.bUp.Location = new System.Drawing.Point(552, 11);
        this.bUp.Name = "bUp";
        this.bUp.Size = new System.Drawing.Size(28, 23);
        this.bUp.TabIndex = 10;
        this.bUp.UseVisualStyleBackColor = true;
        this.bUp.Click += new System.EventHandler(this.bUp_Click);
        // 
        // searchPathSetupBox
        // 
        this.searchPathSetupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        // 
        // searchPathSetupBox.ContentsPanel
        // 
        this.searchPathSetupBox.ContentsPanel.Controls.Add(this.label4);
        this.searchPathSetupBox.ContentsPanel.Controls.Add(this.tbFilePath2);
        this.searchPathSetupBox.ContentsPanel.Controls.Add(this.label8);
        this.searchPathSetupBox.ContentsPanel.Controls.Add(this.tbOutput);
        this.searchPathSetupBox.ContentsPanel.Controls.Add(this.bFetchUri);
        this.searchPathSetupBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.searchPathSetupBox.ContentsPanel.Enabled = true;
        this.searchPathSetupBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.searchPathSetupBox.ContentsPanel.Name = "ContentsPanel";
        this.searchPathSetupBox.ContentsPanel.Size = new System.Drawing.Size(580, 206);
        this.searchPathSetupBox.ContentsPanel.TabIndex = 3;
        this.searchPathSetupBox.ContentsPanel.Visible = true;
        this.searchPathSetupBox.Location = new System.Drawing.Point(3, 257);
        this.searchPathSetupBox.Name = "searchPathSetupBox";
        this.searchPathSetupBox.Size = new System.Drawing.Size(580, 234);
        this.searchPathSetupBox.TabIndex = 1;
        this.searchPathSetupBox.Title = "Pfad zur Adressdatei";
        // 
        // showControlsBox
        // 
        this.showControlsBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        // 
        // showControlsBox.ContentsPanel
        // 
        this.showControlsBox.ContentsPanel.Controls.Add(this.bSaveSettings_to_file);
        this.showControlsBox.ContentsPanel.Controls.Add(this.cbShowControls);
        this.showControlsBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.showControlsBox.ContentsPanel.Enabled = true;
        this.showControlsBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.showControlsBox.ContentsPanel.Name = "ContentsPanel";
        this.showControlsBox.ContentsPanel.Size = new System.Drawing.Size(580, 50);
        this.showControlsBox.ContentsPanel.TabIndex = 3;
        this.showControlsBox.ContentsPanel.Visible = true;
        this.showControlsBox.Location = new System.Drawing.Point(3, 497);
        this.showControlsBox.Name = "showControlsBox";
        this.showControlsBox.Size = new System.Drawing.Size(580, 78);
        this.showControlsBox.TabIndex = 2;
        this.showControlsBox.Title = "Anzeigeelemente";
        // 
        // locationSearchSetupBox
        // 
        this.locationSearchSetupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        // 
        // locationSearchSetupBox.ContentsPanel
        // 
        this.locationSearchSetupBox.ContentsPanel.Controls.Add(this.label7);
        this.locationSearchSetupBox.ContentsPanel.Controls.Add(this.label5);
        this.locationSearchSetupBox.ContentsPanel.Controls.Add(this.bSelectProperties);
        this.locationSearchSetupBox.ContentsPanel.Controls.Add(this.cbSearchProvider);
        this.locationSearchSetupBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.locationSearchSetupBox.ContentsPanel.Enabled = true;
        this.locationSearchSetupBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.locationSearchSetupBox.ContentsPanel.Name = "ContentsPanel";
        this.locationSearchSetupBox.ContentsPanel.Size = new System.Drawing.Size(580, 87);
        this.locationSearchSetupBox.ContentsPanel.TabIndex = 3;
        this.locationSearchSetupBox.ContentsPanel.Visible = true;
        this.locationSearchSetupBox.Location = new System.Drawing.Point(3, 581);
        this.locationSearchSetupBox.Name = "locationSearchSetupBox";
        this.locationSearchSetupBox.Size = new System.Drawing.Size(580, 115);
        this.locationSearchSetupBox.TabIndex = 3;
        this.locationSearchSetupBox.Title = "Ortssuche";
        // 
        // telegramToStringBox
        // 
        this.telegramToStringBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        // 
        // telegramToStringBox.ContentsPanel
        // 
        this.telegramToStringBox.ContentsPanel.Controls.Add(this.linkLabelMapquestApiKey);
        this.telegramToStringBox.ContentsPanel.Controls.Add(this.label2);
        this.telegramToStringBox.ContentsPanel.Controls.Add(this.bExampleTest);
        this.telegramToStringBox.ContentsPanel.Controls.Add(this.tbFilePath);
        this.telegramToStringBox.ContentsPanel.Controls.Add(this.label1);
        this.telegramToStringBox.ContentsPanel.Controls.Add(this.bSelectProtocolFilePath);
        this.telegramToStringBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.telegramToStringBox.ContentsPanel.Enabled = true;
        this.telegramToStringBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.telegramToStringBox.ContentsPanel.Name = "ContentsPanel";
        this.telegramToStringBox.ContentsPanel.Size = new System.Drawing.Size(580, 137);
        this.telegramToStringBox.ContentsPanel.TabIndex = 3;
        this.telegramToStringBox.ContentsPanel.Visible = true;
        this.telegramToStringBox.Location = new System.Drawing.Point(3, 702);
        this.telegramToStringBox.Name = "telegram_ToStringBox";
        this.telegramToStringBox.Size = new System.Drawing.Size(580, 165);
        this.telegramToStringBox.TabIndex = 4;
        this.telegramToStringBox.Title = "Telegramm ToString Label setup";
        // 
        // LocationSettingsControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.panel2);
        this.Name = "OrtssuchediensteProgrammsucheinstellungen";
        this.Size = new System.Drawing.Size(610, 455);
        this.panel2.ResumeLayout(false);
        this.searchLabelSetupBox.ContentsPanel.ResumeLayout(false);
        this.searchLabelSetupBox.ResumeLayout(false);
        this.searchPathSetupBox.ContentsPanel.ResumeLayout(false);
        this.searchPathSetupBox.ContentsPanel.PerformLayout();
        this.searchPathSetupBox.ResumeLayout(false);
        this.showControlsBox.ContentsPanel.ResumeLayout(false);
        this.showControlsBox.ContentsPanel.PerformLayout();
        this.showControlsBox.ResumeLayout(false);
        this.locationSearchSetupBox.ContentsPanel.ResumeLayout(false);
        this.locationSearchSetupBox.ContentsPanel.PerformLayout();
        this.locationSearchSetupBox.ResumeLayout(false);
        this.telegramToStringBox.ContentsPanel.ResumeLayout(false);
        this.telegramToStringBox.ContentsPanel.PerformLayout();
        this.telegramToStringBox.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion
}
