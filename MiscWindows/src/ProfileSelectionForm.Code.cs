using System;
using System.ComponentModel;
using System.Windows.Forms;
using BosMon.Exceptions;

internal sealed partial class ProfileSelectionForm: Form
{
    /// <summary>
    /// The profile being edited; it is only written in btnValid_Click, so Cancel leaves it
    /// untouched.
    /// </summary>
    private ProfileSettings                 profile;
    /// <summary>
    /// Set by either change handler; when still false on confirm, the profile is not written at
    /// all.
    /// </summary>
    private bool                            hasChanges;

    private IContainer                      components;

    private Button                          btnValid;
    private Button                          btnCancel;

    private Label                           lblInfo;
    private ComboBox                        cbLines;

    private Label                           lblHw;
    private Label                           lblNoHwDefined;
    private BosMon.Gui.BosMonSectionCheckBox sectOptions;

    public ProfileSelectionForm(ProfileSettings contactAab)
    {
        // The profile is required up front; every later step reads or writes it without a null
        // check.
        this.profile = contactAab ?? throw new BosMonArgumentNullException(nameof(contactAab));

        this.InitializeComponent();
    }

    ///<summary>Indique si l'utilisateur a modifié la configuration.</summary>
    public bool HasChanges()
    {
        // Only meaningful after the dialog has closed.
        return this.hasChanges;
    }

    ///<summary>Renseigne sur les fenêtres cartographiques disponibles.</summary>
    private void FillWindowList()
    {
        TelegramForm[]    vectHws;

        // Récupération des fenêtres cartographiques disponibles
        vectHws = WindowPluginController.GetInstance().GetMapWindows();

        // S'il n'y a aucune fenêtre disponible, on l'indique
        if (vectHws == null || vectHws.Length == 0)
        {
            // With no map window the list stays empty and disabled, so confirming with the option
            // checked always hits the mandatory-selection warning.
            this.cbLines.Enabled = false;
            this.lblNoHwDefined.Visible = true;
            return;
        }

        // On s'interdit tout raffraichissement inutile de la liste déroulante
        using (var guard=new BosMon.Gui.ComboBoxBeginEndUpdateHelper(this.cbLines))
        {
            // Bouclage sur les fenêtres
            this.cbLines.Items.Clear();
            // The combo items wrap each window in a NamedValue, so btnValid_Click must cast
            // SelectedItem back through NamedValue to TelegramForm; changing the item type here
            // breaks that cast.
            foreach (TelegramForm window in vectHws)
            {
                // Construction de l'élément lié à la fenêtre
                var itemCbLines=new NamedValue(window.Text);
                itemCbLines.SetValue(window);
                // Ajout de la ligne dans la liste déroulante
                var indexItem = this.cbLines.Items.Add(itemCbLines);
                // Si la fenêtre est celle du profil
                if (window.Id == this.profile.GetPosition())
                {
                    // On la sélectionne dans la liste
                    this.cbLines.SelectedIndex = indexItem;
                }
            }
            // S'il n'y a pas de sélection et s'il y a des items,
            if (this.cbLines.SelectedIndex < 0 && this.cbLines.Items.Count > 0)
            {
                // On sélectionne le premier
                this.cbLines.SelectedIndex = 0;
            }
        }
    }

    ///<summary>Chargement de la fenêtre</summary>
    private void ProfileSelectionForm_Load(object sender, EventArgs e)
    {
        // Both assignments fire the change handlers, which set hasChanges; it is cleared
        // afterwards, so this order must stay or the dialog would always count as modified.
        this.sectOptions.Checked = this.profile.Enabled;
        this.FillWindowList();
        // Les affectations ci-dessus déclenchent les événements de modification,
        // aussi on réinitialise l'indicateur
        this.hasChanges = false;
    }

    ///<summary>Sauvegarde de la configuration de la fenêtre</summary>
    private void btnValid_Click(object sender, EventArgs e)
    {
        // Si l'utilisateur a changé des données de l'écran
        if (this.hasChanges)
        {
            // Et qu'il a coché la case
            if (this.sectOptions.Checked)
            {
                // S'il n'a rien sélectionner dans la liste
                if (this.cbLines.SelectedIndex < 0)
                {
                    // Message d'alerte
                    BosMon.Gui.BosMonMessageBox.Show("Hardware selection is mandatory to continue", "Error");
                    // Et la fenêtre est toujours présente
                    return;
                }
                // Affectation de la fenêtre choisie
                this.profile.SetPosition(((TelegramForm)((NamedValue)this.cbLines.SelectedItem).GetValue()).Id);
            }
            // Activation de l'option
            this.profile.Enabled = this.sectOptions.Checked;
        }
        // On veut fermer la fenêtre après avoir pris en compte les modifications
        DialogResult = DialogResult.OK;
        // Closing with OK even without changes lets the caller tell confirm from cancel while
        // HasChanges() stays false.
        Close();
    }

    ///<summary>Abandon de la fenêtre</summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        // Fermeture de la fenêtre
        DialogResult = DialogResult.Cancel;
        Close();
    }

    ///<summary>Indique que l'on a modifié la configuration</summary>
    private void sectOptions_CheckedChanged(object sender, EventArgs e)
    {
        // Any toggle counts, even one that returns to the original value.
        this.hasChanges = true;
    }

    ///<summary>Indique que l'on a modifié la configuration</summary>
    private void cbLines_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Also raised by the SelectedIndex assignments in FillWindowList, which is why the Load
        // handler resets the flag.
        this.hasChanges = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

}
