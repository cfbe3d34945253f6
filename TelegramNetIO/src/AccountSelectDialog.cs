/*
 * Shows a modal dialog for choosing the account that telegrams are assigned to. On load it fills a
 * sorted drop-down list with the accounts that pass the workstation path check, skips ids listed
 * in m_ext, and preselects the form's current account by user name. Save requires a non-empty
 * selection. If the selection changed after loading, Save writes the chosen account id back to the
 * form and returns OK. Otherwise it returns Ignore, and Cancel returns Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;

// Diese Form zeigt alle Accounts aus der Datenbank und bietet den Accounts noch nicht zugewiesenen Telegrammen einen Account an.
internal sealed class AccountSelectDialog : Form
{
    #region private Felder

    private AccountConfiguration m_form;
    private bool m_result;
    private int[] m_ext;

    private IContainer components;
    private Button buttonSave;
    private Button buttonCancel;
    private Label labelAccountName;
    private ComboBox comboBoxAccountName;
    private Label labelInfo;

    #endregion // private Felder


    #region Konstruktor

    public AccountSelectDialog(AccountConfiguration form, int[] ext)
    {
        // Form initialisieren
        InitializeComponent();

        m_ext = ext;

        // Member initialisieren
        m_form = form ?? throw new BosMonArgumentNullException();
    }

    #endregion // Konstruktor


    #region Methoden

    private void LoadComboBox()
    {
        IAccessManager man = AccessManager.GetInstance();

        foreach (IAccountSettings acc in man.Accounts)
        {
            // An id in m_ext is skipped unless it equals the form's current account id, so the
            // current account stays selectable; e.g. ext {3,5} with current id 5 hides only
            // account 3.
            if ((m_ext != null) && Array.Exists(m_ext, (ext) => (ext == acc.Id) && (ext != m_form.GetAccountId())))
            {
                continue;
            }

            if (AccessResult.Ok == acc.CheckPath(Constants.FormWorkstationPath))
            {
                comboBoxAccountName.Items.Add(acc);
            }
        }
    }

    private void FillControls()
    {
        IAccountSettings acc = m_form.GetAccount();
        comboBoxAccountName.Text = acc != null ? acc.UserName : string.Empty;
    }

    private bool CheckControls()
    {
        if (comboBoxAccountName.Text.Length == 0)
        {
            BosMonMessageBox.Show(Constants.LinkFormWarningNoAccountSelected);
            return false;
        }
        
        return true;
    }

    // Setzt den ausgewählten Account im Programm
    private void SetFilter()
    {
        // Runs only after CheckControls accepted a non-empty text and a change was recorded.
        m_form.SetAccountId(((IAccountSettings)comboBoxAccountName.SelectedItem).Id);
    }

    #endregion // Methoden


    #region Eventhandler

    private void MessageForm_Load(object sender, EventArgs e)
    {
        LoadComboBox();
        FillControls();
        // The flag is reset after FillControls because setting the text there raises TextChanged;
        // without this reset every Save would count as a change.
        m_result = false;
    }

    private void SaveButton_Click(object sender, EventArgs e)
    {
        if (!CheckControls())
        {
            return;
        }

        // Any text change after loading sets m_result, so an untouched selection closes with
        // Ignore and leaves the form unchanged.
        if (m_result)
        {
            SetFilter();
            m_result = false;
            DialogResult = DialogResult.OK;
        }
        else
        {
            DialogResult = DialogResult.Ignore;
        }

        Close();
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void comboBoxAccountName_TextChanged(object sender, EventArgs e)
    {
        m_result = true;
    }

    #endregion // Eventhandler


    #region Designer

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        buttonSave = new Button();
        buttonCancel = new Button();
        labelAccountName = new Label();
        comboBoxAccountName = new ComboBox();
        labelInfo = new Label();
        this.SuspendLayout();
        // 
        // buttonSave
        // 
        buttonSave.Location = new Point(100, 103);
        buttonSave.Name = "buttonSave";
        buttonSave.Size = new Size(75, 23);
        buttonSave.TabIndex = 4;
        buttonSave.Text = "Speichern";
        buttonSave.UseVisualStyleBackColor = true;
        buttonSave.Click += new EventHandler(SaveButton_Click);
        // 
        // buttonCancel
        // 
        buttonCancel.DialogResult = DialogResult.Cancel;
        buttonCancel.Location = new Point(181, 103);
        buttonCancel.Name = "buttonCancel";
        buttonCancel.Size = new Size(75, 23);
        buttonCancel.TabIndex = 5;
        buttonCancel.Text = "Abbrechen";
        buttonCancel.UseVisualStyleBackColor = true;
        buttonCancel.Click += new EventHandler(CancelButton_Click);
        // 
        // labelAccountName
        // 
        labelAccountName.AutoSize = true;
        labelAccountName.Location = new Point(12, 19);
        labelAccountName.Name = "labelAccountName";
        labelAccountName.Size = new Size(38, 13);
        labelAccountName.TabIndex = 0;
        labelAccountName.Text = "Konto:";
        // 
        // comboBoxAccountName
        // 
        comboBoxAccountName.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxAccountName.FormattingEnabled = true;
        comboBoxAccountName.Location = new Point(56, 16);
        comboBoxAccountName.Name = "comboBoxAccountName";
        comboBoxAccountName.Size = new Size(200, 21);
        comboBoxAccountName.Sorted = true;
        comboBoxAccountName.TabIndex = 6;
        comboBoxAccountName.TextChanged += new EventHandler(comboBoxAccountName_TextChanged);
        // 
        // labelInfo
        // 
        labelInfo.AutoSize = true;
        labelInfo.Location = new Point(12, 49);
        labelInfo.Name = "labelInfo";
        labelInfo.Size = new Size(228, 26);
        labelInfo.TabIndex = 7;
        labelInfo.Text = "Bitte wählen Sie den Account aus,\r\ndem die Telegramme zugeordnet werden.";
        // 
        // AccountSelectDialog
        // 
        AcceptButton = buttonSave;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        CancelButton = buttonCancel;
        ClientSize = new Size(264, 138);
        this.Controls.Add(labelInfo);
        this.Controls.Add(comboBoxAccountName);
        this.Controls.Add(labelAccountName);
        this.Controls.Add(buttonCancel);
        this.Controls.Add(buttonSave);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = "AccountSelectDialog";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        this.Text = "Account zuordnen";
        Load += new EventHandler(MessageForm_Load);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion // Designer
}
