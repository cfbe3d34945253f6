/*
 * Edits the settings of a GeocodingSearchProvider, which SetSettingsModel must supply before the
 * form loads. Load copies the provider's API key, cache size, storage mode, database and retry
 * count into the controls. After any edit, OK writes all values back and calls ApplyProvider. A
 * timer keeps the cache count and retry count labels current while the dialog is open.
 */
using System.Windows.Forms;
using BosMon;
using BosMon.DBManagement;

internal sealed class SettingsDialog : Form {
    private GeocodingSearchProvider provider;
    /// <summary>
    /// Set by any edit to the API key, cache size or storage mode; OK writes settings only when it
    /// is true.
    /// </summary>
    private bool isDirty;
    private System.ComponentModel.IContainer components;
    private Button okButton;
    private Button cancelButton;
    private Panel databasePanel;
    private Label databaseLabel;
    private ComboBox databaseComboBox;
    private Panel cachePanel;
    private Label cacheCountValueLabel;
    private Label cacheCountLabel;
    private Label cacheUnitLabel;
    private Label cacheSizeLabel;
    private TextBox cacheSizeTextBox;
    /// <summary>
    /// Enabled in the designer code, so it ticks from creation at the default interval.
    /// </summary>
    private Timer refreshTimer;
    private Button resetButton;
    private Label retryCountValueLabel;
    private Label retryCountLabel;
    private TextBox apiKeyTextBox;
    private Label apiKeyLabel;
    private BosMon.Gui.BosMonSectionBox apiKeySection;
    private BosMon.Gui.BosMonSectionBox storageSection;
    private BosMon.Gui.BosMonSectionBox statusSection;
    private Panel contentPanel;
    private Label storageModeLabel;
    private RadioButton cacheModeRadioButton;
    private RadioButton databaseModeRadioButton;

    public SettingsDialog() {
        InitializeComponent();
    }

    public GeocodingSearchProvider GetSettingsModel() {
        return provider;
    }

    public void SetSettingsModel(GeocodingSearchProvider model) {
        provider = model;
    }

    /// <summary>
    /// Any other mode leaves both buttons unchecked, and GetSelectedProviderMode then reports
    /// LinkRaw.
    /// </summary>
    private void SelectProviderMode(GeocodingSearchProvider.ProviderMode2 mode) {
        if (mode == GeocodingSearchProvider.ProviderMode2.LinkRaw) {
            databaseModeRadioButton.Checked = true;
        }
        if (mode == GeocodingSearchProvider.ProviderMode2.LinkEntities) {
            cacheModeRadioButton.Checked = true;
        }
    }

    private GeocodingSearchProvider.ProviderMode2 GetSelectedProviderMode() {
        if (cacheModeRadioButton.Checked) {
            return GeocodingSearchProvider.ProviderMode2.LinkEntities;
        }
        return GeocodingSearchProvider.ProviderMode2.LinkRaw;
    }

    /// <summary>
    /// The first database is selected when selectedId is negative or not found.
    /// </summary>
    private void FillDatabaseList(int selectedId, ComboBox comboBox) {
        // Index 0 is the fallback; for example, ids 3 and 7 with selectedId 7 give index 1.
        int selectedIndex = 0;
        IBosMonDBConfiguration[] databases = Instance.Host.GetDatabases();
        comboBox.BeginUpdate();
        try {
            comboBox.Items.Clear();
            for (int i = 0; i < databases.Length; i++) {
                // There is no break, so with duplicate ids the last match wins.
                if (selectedId >= 0 && databases[i].Id == selectedId) {
                    selectedIndex = i;
                }
                comboBox.Items.Add(databases[i]);
            }
        } finally {
            comboBox.EndUpdate();
        }
        // An empty database list leaves nothing selected.
        comboBox.SelectedIndex = databases.Length > 0 ? selectedIndex : -1;
    }

    private int GetSelectedDatabaseId(ComboBox comboBox) {
        if (comboBox.SelectedIndex >= 0) {
            IBosMonDBConfiguration configuration = comboBox.SelectedItem as IBosMonDBConfiguration;
            // -1 covers both no selection and an item that is not a database configuration, and
            // FillDatabaseList treats -1 as picking the first entry.
            return configuration?.Id ?? -1;
        }
        return -1;
    }

    private void SettingsDialog_Load(object sender, System.EventArgs e) {
        SelectProviderMode(provider.GetProviderMode());
        FillDatabaseList(provider.GetDatabaseId(), databaseComboBox);
        apiKeyTextBox.Text = provider.GetApiKey();
        cacheSizeTextBox.Text = provider.GetCacheSize().ToString();
        retryCountValueLabel.Text = provider.GetRetryCount().ToString();
        // Any store type is counted here, and an absent store leaves the label empty.
        cacheCountValueLabel.Text = provider.GetActiveStore()?.Count().ToString() ?? string.Empty;
    }

    private void OkButton_Click(object sender, System.EventArgs e) {
        if (isDirty) {
            // Empty or non-numeric text is rejected before any setting is written, and the dialog
            // then stays open.
            if (!int.TryParse(cacheSizeTextBox.Text, out int cacheSize)) {
                BosMon.Gui.BosMonMessageBox.Show("Bitte eine ganze Zahl eingeben!");
                cacheSizeTextBox.Focus();
                return;
            }
            // All setters run before ApplyProvider; the cache size is validated and saved even
            // when database mode is selected.
            provider.SetApiKey(apiKeyTextBox.Text);
            provider.SetCacheSize(cacheSize);
            provider.SetProviderMode(GetSelectedProviderMode());
            provider.SetDatabaseId(GetSelectedDatabaseId(databaseComboBox));
            provider.ApplyProvider();
            isDirty = false;
            DialogResult = System.Windows.Forms.DialogResult.OK;
        } else {
            // Without edits nothing is written and the result is Cancel, the same as the Cancel
            // button.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        Close();
    }

    private void CancelButton_Click(object sender, System.EventArgs e) {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close();
    }

    private void CacheSizeTextBox_TextChanged(object sender, System.EventArgs e) {
        isDirty = true;
    }

    private void RefreshTimer_Tick(object sender, System.EventArgs e) {
        // Unlike Load, the count is refreshed only when the active store is a LocationCache, while
        // the retry count is refreshed every tick.
        if (provider.GetActiveStore() is LocationCache cache) {
            cacheCountValueLabel.Text = cache.Count().ToString();
        }
        retryCountValueLabel.Text = provider.GetRetryCount().ToString();
    }

    private void ApiKeyTextBox_TextChanged(object sender, System.EventArgs e) {
        isDirty = true;
    }

    /// <summary>
    /// Both radio handlers recompute both panels from both buttons, so the checked mode's panel
    /// ends enabled and the other disabled. Until one button is checked, both panels stay disabled
    /// as the designer set them.
    /// </summary>
    private void CacheModeRadioButton_CheckedChanged(object sender, System.EventArgs e) {
        cachePanel.Enabled = cacheModeRadioButton.Checked;
        databasePanel.Enabled = databaseModeRadioButton.Checked;
        isDirty = true;
    }

    private void DatabaseModeRadioButton_CheckedChanged(object sender, System.EventArgs e) {
        cachePanel.Enabled = cacheModeRadioButton.Checked;
        databasePanel.Enabled = databaseModeRadioButton.Checked;
        isDirty = true;
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Enter triggers OK through AcceptButton and Escape triggers Cancel. The reset button's
    /// handler sets the provider's retry count to zero and shows the new value.
    /// </summary>
    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        okButton = new Button();
        cancelButton = new Button();
        databasePanel = new Panel();
        databaseLabel = new Label();
        databaseComboBox = new ComboBox();
        cachePanel = new Panel();
        cacheCountValueLabel = new Label();
        cacheCountLabel = new Label();
        cacheUnitLabel = new Label();
        cacheSizeLabel = new Label();
        cacheSizeTextBox = new TextBox();
        refreshTimer = new Timer(components);
        resetButton = new Button();
        retryCountValueLabel = new Label();
        retryCountLabel = new Label();
        apiKeyTextBox = new TextBox();
        apiKeyLabel = new Label();
        apiKeySection = new BosMon.Gui.BosMonSectionBox();
        storageSection = new BosMon.Gui.BosMonSectionBox();
        cacheModeRadioButton = new RadioButton();
        databaseModeRadioButton = new RadioButton();
        storageModeLabel = new Label();
        statusSection = new BosMon.Gui.BosMonSectionBox();
        contentPanel = new Panel();
        databasePanel.SuspendLayout();
        cachePanel.SuspendLayout();
        apiKeySection.ContentsPanel.SuspendLayout();
        apiKeySection.SuspendLayout();
        storageSection.ContentsPanel.SuspendLayout();
        storageSection.SuspendLayout();
        statusSection.ContentsPanel.SuspendLayout();
        statusSection.SuspendLayout();
        contentPanel.SuspendLayout();
        SuspendLayout();
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.Location = new System.Drawing.Point(176, 379);
        okButton.Name = StringLookup.GetString(-1907469161);
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 1;
        okButton.Text = StringLookup.GetString(-1907469181);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new System.EventHandler(OkButton_Click);
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(256, 379);
        cancelButton.Name = StringLookup.GetString(-1907469174);
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 2;
        cancelButton.Text = StringLookup.GetString(-1907469126);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += new System.EventHandler(CancelButton_Click);
        databasePanel.BorderStyle = BorderStyle.FixedSingle;
        databasePanel.Controls.Add(databaseLabel);
        databasePanel.Controls.Add(databaseComboBox);
        databasePanel.Enabled = false;
        databasePanel.Location = new System.Drawing.Point(3, 153);
        databasePanel.Name = StringLookup.GetString(-1907469142);
        databasePanel.Size = new System.Drawing.Size(319, 48);
        databasePanel.TabIndex = 8;
        databaseLabel.AutoSize = true;
        databaseLabel.Location = new System.Drawing.Point(12, 14);
        databaseLabel.Name = StringLookup.GetString(-1907469089);
        databaseLabel.Size = new System.Drawing.Size(70, 15);
        databaseLabel.TabIndex = 17;
        databaseLabel.Text = StringLookup.GetString(-1907469111);
        databaseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        databaseComboBox.FormattingEnabled = true;
        databaseComboBox.Location = new System.Drawing.Point(98, 11);
        databaseComboBox.Name = StringLookup.GetString(-1907469064);
        databaseComboBox.Size = new System.Drawing.Size(142, 21);
        databaseComboBox.TabIndex = 15;
        cachePanel.BorderStyle = BorderStyle.FixedSingle;
        cachePanel.Controls.Add(cacheCountValueLabel);
        cachePanel.Controls.Add(cacheCountLabel);
        cachePanel.Controls.Add(cacheUnitLabel);
        cachePanel.Controls.Add(cacheSizeLabel);
        cachePanel.Controls.Add(cacheSizeTextBox);
        cachePanel.Enabled = false;
        cachePanel.Location = new System.Drawing.Point(3, 61);
        cachePanel.Name = StringLookup.GetString(-1907469290);
        cachePanel.Size = new System.Drawing.Size(319, 60);
        cachePanel.TabIndex = 7;
        cacheCountValueLabel.Location = new System.Drawing.Point(173, 29);
        cacheCountValueLabel.Name = StringLookup.GetString(-1907469302);
        cacheCountValueLabel.Size = new System.Drawing.Size(51, 13);
        cacheCountValueLabel.TabIndex = 6;
        cacheCountValueLabel.Text = StringLookup.GetString(-1907469275);
        cacheCountLabel.AutoSize = true;
        cacheCountLabel.Location = new System.Drawing.Point(12, 29);
        cacheCountLabel.Name = StringLookup.GetString(-1907469267);
        cacheCountLabel.Size = new System.Drawing.Size(151, 15);
        cacheCountLabel.TabIndex = 5;
        cacheCountLabel.Text = StringLookup.GetString(-1907469224);
        cacheUnitLabel.AutoSize = true;
        cacheUnitLabel.Location = new System.Drawing.Point(187, 6);
        cacheUnitLabel.Name = StringLookup.GetString(-1907469192);
        cacheUnitLabel.Size = new System.Drawing.Size(53, 15);
        cacheUnitLabel.TabIndex = 3;
        cacheUnitLabel.Text = StringLookup.GetString(-1907469205);
        cacheSizeLabel.AutoSize = true;
        cacheSizeLabel.Location = new System.Drawing.Point(12, 6);
        cacheSizeLabel.Name = StringLookup.GetString(-1907468908);
        cacheSizeLabel.Size = new System.Drawing.Size(83, 15);
        cacheSizeLabel.TabIndex = 1;
        cacheSizeLabel.Text = StringLookup.GetString(-1907468921);
        cacheSizeTextBox.Location = new System.Drawing.Point(100, 3);
        cacheSizeTextBox.Name = StringLookup.GetString(-1907468876);
        cacheSizeTextBox.Size = new System.Drawing.Size(81, 20);
        cacheSizeTextBox.TabIndex = 2;
        cacheSizeTextBox.TextChanged += new System.EventHandler(CacheSizeTextBox_TextChanged);
        refreshTimer.Enabled = true;
        refreshTimer.Tick += new System.EventHandler(RefreshTimer_Tick);
        resetButton.Location = new System.Drawing.Point(325, 1);
        resetButton.Name = StringLookup.GetString(-1907468888);
        resetButton.Size = new System.Drawing.Size(99, 23);
        resetButton.TabIndex = 2;
        resetButton.Text = StringLookup.GetString(-1907468836);
        resetButton.UseVisualStyleBackColor = true;
        resetButton.Click += new System.EventHandler((sender, e) => {
            provider.SetRetryCount(0);
            retryCountValueLabel.Text = provider.GetRetryCount().ToString();
        });
        retryCountValueLabel.AutoSize = true;
        retryCountValueLabel.Location = new System.Drawing.Point(121, 4);
        retryCountValueLabel.Name = StringLookup.GetString(-1907468815);
        retryCountValueLabel.Size = new System.Drawing.Size(14, 15);
        retryCountValueLabel.TabIndex = 1;
        retryCountValueLabel.Text = StringLookup.GetString(-1907469275);
        retryCountLabel.AutoSize = true;
        retryCountLabel.Location = new System.Drawing.Point(3, 4);
        retryCountLabel.Name = StringLookup.GetString(-1907469380);
        retryCountLabel.Size = new System.Drawing.Size(59, 15);
        retryCountLabel.TabIndex = 0;
        retryCountLabel.Text = StringLookup.GetString(-1907468567);
        apiKeyTextBox.Location = new System.Drawing.Point(60, 2);
        apiKeyTextBox.Name = StringLookup.GetString(-1907471221);
        apiKeyTextBox.Size = new System.Drawing.Size(258, 20);
        apiKeyTextBox.TabIndex = 1;
        apiKeyTextBox.TextChanged += new System.EventHandler(ApiKeyTextBox_TextChanged);
        apiKeyLabel.AutoSize = true;
        apiKeyLabel.Location = new System.Drawing.Point(3, 2);
        apiKeyLabel.Name = StringLookup.GetString(-1907469751);
        apiKeyLabel.Size = new System.Drawing.Size(51, 15);
        apiKeyLabel.TabIndex = 0;
        apiKeyLabel.Text = StringLookup.GetString(-1907471174);
        apiKeySection.BackColor = System.Drawing.SystemColors.Window;
        apiKeySection.ContentsPanel.Controls.Add(apiKeyTextBox);
        apiKeySection.ContentsPanel.Controls.Add(apiKeyLabel);
        apiKeySection.ContentsPanel.Dock = DockStyle.Fill;
        apiKeySection.ContentsPanel.Enabled = true;
        apiKeySection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        apiKeySection.ContentsPanel.Name = StringLookup.GetString(-1907469030);
        apiKeySection.ContentsPanel.Size = new System.Drawing.Size(324, 30);
        apiKeySection.ContentsPanel.TabIndex = 3;
        apiKeySection.ContentsPanel.Visible = true;
        apiKeySection.Location = new System.Drawing.Point(3, 3);
        apiKeySection.Margin = new System.Windows.Forms.Padding(4);
        apiKeySection.Name = StringLookup.GetString(-1907466246);
        apiKeySection.Size = new System.Drawing.Size(324, 58);
        apiKeySection.TabIndex = 16;
        apiKeySection.Title = StringLookup.GetString(-1907471189);
        storageSection.BackColor = System.Drawing.SystemColors.Window;
        storageSection.ContentsPanel.Controls.Add(cacheModeRadioButton);
        storageSection.ContentsPanel.Controls.Add(databaseModeRadioButton);
        storageSection.ContentsPanel.Controls.Add(databasePanel);
        storageSection.ContentsPanel.Controls.Add(storageModeLabel);
        storageSection.ContentsPanel.Controls.Add(cachePanel);
        storageSection.ContentsPanel.Dock = DockStyle.Fill;
        storageSection.ContentsPanel.Enabled = true;
        storageSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        storageSection.ContentsPanel.Name = StringLookup.GetString(-1907469030);
        storageSection.ContentsPanel.Size = new System.Drawing.Size(324, 228);
        storageSection.ContentsPanel.TabIndex = 3;
        storageSection.ContentsPanel.Visible = true;
        storageSection.Location = new System.Drawing.Point(2, 67);
        storageSection.Margin = new System.Windows.Forms.Padding(4);
        storageSection.Name = StringLookup.GetString(-1907469041);
        storageSection.Size = new System.Drawing.Size(324, 256);
        storageSection.TabIndex = 17;
        storageSection.Title = StringLookup.GetString(-1907469017);
        cacheModeRadioButton.AutoSize = true;
        cacheModeRadioButton.Location = new System.Drawing.Point(6, 35);
        cacheModeRadioButton.Name = StringLookup.GetString(-1907468973);
        cacheModeRadioButton.Size = new System.Drawing.Size(94, 19);
        cacheModeRadioButton.TabIndex = 11;
        cacheModeRadioButton.TabStop = true;
        cacheModeRadioButton.Text = StringLookup.GetString(-1907468992);
        cacheModeRadioButton.UseVisualStyleBackColor = true;
        cacheModeRadioButton.CheckedChanged += new System.EventHandler(CacheModeRadioButton_CheckedChanged);
        databaseModeRadioButton.AutoSize = true;
        databaseModeRadioButton.Location = new System.Drawing.Point(6, 127);
        databaseModeRadioButton.Name = StringLookup.GetString(-1907468944);
        databaseModeRadioButton.Size = new System.Drawing.Size(127, 19);
        databaseModeRadioButton.TabIndex = 12;
        databaseModeRadioButton.TabStop = true;
        databaseModeRadioButton.Text = StringLookup.GetString(-1907468952);
        databaseModeRadioButton.UseVisualStyleBackColor = true;
        databaseModeRadioButton.CheckedChanged += new System.EventHandler(DatabaseModeRadioButton_CheckedChanged);
        storageModeLabel.AutoSize = true;
        storageModeLabel.Location = new System.Drawing.Point(3, 6);
        storageModeLabel.Name = StringLookup.GetString(-1907468670);
        storageModeLabel.Size = new System.Drawing.Size(187, 15);
        storageModeLabel.TabIndex = 9;
        storageModeLabel.Text = StringLookup.GetString(-1907468659);
        statusSection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        statusSection.BackColor = System.Drawing.SystemColors.Window;
        statusSection.ContentsPanel.Controls.Add(resetButton);
        statusSection.ContentsPanel.Controls.Add(retryCountLabel);
        statusSection.ContentsPanel.Controls.Add(retryCountValueLabel);
        statusSection.ContentsPanel.Dock = DockStyle.Fill;
        statusSection.ContentsPanel.Enabled = true;
        statusSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        statusSection.ContentsPanel.Name = StringLookup.GetString(-1907469030);
        statusSection.ContentsPanel.Size = new System.Drawing.Size(321, 30);
        statusSection.ContentsPanel.TabIndex = 3;
        statusSection.ContentsPanel.Visible = true;
        statusSection.Location = new System.Drawing.Point(2, 306);
        statusSection.Margin = new System.Windows.Forms.Padding(4);
        statusSection.Name = StringLookup.GetString(-1907468592);
        statusSection.Size = new System.Drawing.Size(321, 58);
        statusSection.TabIndex = 18;
        statusSection.Title = StringLookup.GetString(-1907468600);
        contentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        contentPanel.BackColor = System.Drawing.SystemColors.Window;
        contentPanel.BorderStyle = BorderStyle.FixedSingle;
        contentPanel.Controls.Add(apiKeySection);
        contentPanel.Controls.Add(statusSection);
        contentPanel.Controls.Add(storageSection);
        contentPanel.Location = new System.Drawing.Point(3, 3);
        contentPanel.Name = StringLookup.GetString(-1907468827);
        contentPanel.Size = new System.Drawing.Size(329, 370);
        contentPanel.TabIndex = 19;
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(337, 409);
        Controls.Add(contentPanel);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringLookup.GetString(-1907471141);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = StringLookup.GetString(-1907468741);
        Load += new System.EventHandler(SettingsDialog_Load);
        databasePanel.ResumeLayout(false);
        databasePanel.PerformLayout();
        cachePanel.ResumeLayout(false);
        cachePanel.PerformLayout();
        apiKeySection.ContentsPanel.ResumeLayout(false);
        apiKeySection.ContentsPanel.PerformLayout();
        apiKeySection.ResumeLayout(false);
        storageSection.ContentsPanel.ResumeLayout(false);
        storageSection.ContentsPanel.PerformLayout();
        storageSection.ResumeLayout(false);
        statusSection.ContentsPanel.ResumeLayout(false);
        statusSection.ContentsPanel.PerformLayout();
        statusSection.ResumeLayout(false);
        contentPanel.ResumeLayout(false);
        ResumeLayout(false);
    }
}
