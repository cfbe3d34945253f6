/*
 * Edits a DatabaseConfiguration in a modal form. OnLoad copies its name, host, port, database,
 * user and a password hint into the text boxes. The TextChanged handlers record whether anything
 * was edited, and the Leave handlers check each field as focus moves on. On OK the dialog closes
 * with Ignore when nothing changed; otherwise each field is checked in turn, and only when all
 * pass are the values written back into the same configuration object and the result set to OK.
 * The two flags and the configuration reference are the state these handlers share.
 */
using System;
using System.Windows.Forms;
using BosMon.Gui;

/// <summary>
/// Dialog für die Verwaltung von MySQL-Datenbankeinstellungen.
/// </summary>
internal sealed partial class ConnectionSettingsDialog
{
    #region Konstruktoren

    /// <summary>
    /// Funktionaler Konstruktor.
    /// </summary>
    /// <param name="aCustomSet">
    /// Satz von Datenbankeinstellungen, der im Dialog bearbeitet wird.
    /// </param>
    public ConnectionSettingsDialog(DatabaseConfiguration aCustomSet)
    {
        // The configuration is kept by reference and changed in place, so the caller sees the
        // edits through its own instance as well as through GetSettings.
        m_CustomSet = aCustomSet;
        // Set before the form is shown so that a close by any path other than OnClickOKButton
        // reports Cancel.
        DialogResult = DialogResult.Cancel;
        InitializeComponent();
    }

    #endregion Konstruktoren


    #region Öffentliche Methoden

    /// <summary>
    /// Gibt den Satz von Datenbankeinstellungen zurück.
    /// </summary>
    /// <returns>Satz von Datenbankeinstellungen</returns>
    public DatabaseConfiguration GetSettings() { return m_CustomSet; }

    #endregion Öffentliche Methoden

    #region Private Methoden

    /// <summary>
    /// Like the host, database and user checks, this rejects only an empty field; text made only of
    /// spaces passes.
    /// </summary>
    private bool VerifyName()
    {
        if (string.IsNullOrEmpty(txtbName.Text))
        {
            BosMonMessageBox.Show("Der Name darf nicht leer sein.", "Fehler");
            txtbName.SelectAll();
            return false;
        }
        return true;
    }

    private bool VerifyServer()
    {
        if (string.IsNullOrEmpty(txtbServer.Text))
        {
            BosMonMessageBox.Show("Der Servername darf nicht leer sein.", "Fehler");
            txtbServer.SelectAll();
            return false;
        }
        return true;
    }

    private bool VerifyDatabase()
    {
        if (string.IsNullOrEmpty(txtbDatabase.Text))
        {
            BosMonMessageBox.Show("Der Datenbankserver muss angegeben werden.", "Fehler");
            txtbDatabase.SelectAll();
            return false;
        }
        return true;
    }

    /// <summary>
    /// An empty port is not an error: the field is filled with 3306 and accepted. The accepted
    /// range is 1 to IPEndPoint.MaxPort (65535). For example, "3307" passes, while "0" and "70000"
    /// fail the range test. "abc" throws FormatException and "99999999999" throws
    /// OverflowException, and all of these end at the message below.
    /// </summary>
    private bool VerifyPort()
    {
        if (string.IsNullOrEmpty(txtbPort.Text))
        {
            txtbPort.Text = "3306";

            return true;
        }

        try
        {
            int iPort = Convert.ToInt32(txtbPort.Text);

            if ((iPort > 0) && (iPort <= System.Net.IPEndPoint.MaxPort))
            {
                return true;
            }
        }
        catch (FormatException) { }
        catch (OverflowException) { }

        BosMonMessageBox.
            Show("Der Port muss eine ganze Zahl zwischen 0 und 65535 sein.", "Fehler");
        txtbPort.SelectAll();
        return false;
    }

    private bool VerifyUserID()
    {
        if (string.IsNullOrEmpty(txtbUserID.Text))
        {
            BosMonMessageBox.Show("Der Benutzername muss angeben werden.", "Fehler");
            txtbUserID.SelectAll();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Always accepts, so an empty password is allowed.
    /// </summary>
    private bool VerifyPassword()
    {
        return true;
    }

    /// <summary>
    /// Must run only after all Verify methods have passed, because Convert.ToInt32 on the port text
    /// relies on VerifyPort having left a valid number there.
    /// </summary>
    private void WriteDataToModel()
    {
        m_CustomSet.SetPort(Convert.ToInt32(txtbPort.Text));

        m_CustomSet.SetName(txtbName.Text);
        m_CustomSet.SetHost(txtbServer.Text);
        m_CustomSet.SetDatabase(txtbDatabase.Text);
        m_CustomSet.SetUser(txtbUserID.Text);

        // das Passwort nur übernehmen, wenn es geändert wurde oder noch keines gespeichert ist
        if (m_bPasswordChanged || string.IsNullOrEmpty(m_CustomSet.GetPassword()))
        {
            // Without this condition, an untouched field would store the hint text written by
            // OnLoad as the new password.
            m_CustomSet.SetPassword(txtbPassword.Text);
        }
    }

    private void OnLoad(object aSender, EventArgs aArgs)
    {
        try
        {
            if (m_CustomSet is not null)
            {
                txtbName.Text = m_CustomSet.Name;
                txtbServer.Text = m_CustomSet.GetHost();

                int iPort = m_CustomSet.GetPort();
                txtbPort.Text = iPort.ToString();

                txtbDatabase.Text = m_CustomSet.GetDatabase();
                txtbUserID.Text = m_CustomSet.GetUser();

                // ein gespeichertes Passwort wird nicht angezeigt, sondern nur angedeutet
                if (!string.IsNullOrEmpty(m_CustomSet.GetPassword()))
                {
                    // The hint comes from LocalizedStrings. WriteDataToModel does not save it,
                    // because m_bPasswordChanged is reset below.
                    txtbPassword.Text = LocalizedStrings.GetString(-517925705);
                }
                else
                {
                    txtbPassword.Text = string.Empty;
                }

                // Assigning Text above raises the TextChanged handlers, which set both flags.
                // Resetting them here afterwards makes the loaded values count as unchanged.
                m_bPasswordChanged = false;
                m_bSaveConnTextChanged = false;
            }
        }
        catch (Exception aEx)
        {
            BosMonErrorBox.Show(aEx);
        }
    }

    private void OnClickOKButton(object aSender, EventArgs aArgs)
    {
        try
        {
            // If nothing has been edited since OnLoad, the dialog closes with Ignore and leaves
            // the configuration untouched, without running any check.
            if (m_bSaveConnTextChanged)
            {
                // The || chain stops at the first failing check, which has already shown its
                // message and selected its text, and returning here keeps the dialog open. The
                // port is checked before WriteDataToModel is reached because VerifyPort may fill
                // in the default.
                if (
                    !VerifyName() ||
                    !VerifyServer() ||
                    !VerifyPort() ||
                    !VerifyDatabase() ||
                    !VerifyUserID() ||
                    !VerifyPassword()
                   )
                {
                    return;
                }

                WriteDataToModel();
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Ignore;
            }

            Close();
        }
        catch (Exception aEx)
        {
            BosMonErrorBox.Show(aEx);
        }
    }

    private void OnClickCancelButton(object aSender, EventArgs aArgs)
    {
        try
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        catch (Exception aEx)
        {
            BosMonErrorBox.Show(aEx);
        }
    }

    /// <summary>
    /// Runs the check when focus leaves the field so the user sees the message at once. Focus still
    /// moves on, and the same check runs again on OK.
    /// </summary>
    private void OnLeaveName(object aSender, EventArgs aArgs)
    {
        try
        {
            if (!VerifyName())
            {
                return;
            }
        }
        catch (Exception aEx)
        {
            DialogResult dr = BosMonErrorBox.Show(aEx);
            if (dr != DialogResult.OK)
            {
                return;
            }
        }
    }

    private void OnLeaveServer(object aSender, EventArgs aArgs)
    {
        try
        {
            if (!VerifyServer())
            {
                return;
            }
        }
        catch (Exception aEx)
        {
            DialogResult dr = BosMonErrorBox.Show(aEx);
            if (dr != DialogResult.OK)
            {
                return;
            }
        }
    }

    private void OnEnterDatabase(object aSender, EventArgs aArgs)
    {
        try
        {
            if (!VerifyDatabase())
            {
                return;
            }
        }
        catch (Exception aEx)
        {
            DialogResult dr = BosMonErrorBox.Show(aEx);
            if (dr != DialogResult.OK)
            {
                return;
            }
        }
    }

    private void OnLeavePort(object aSender, EventArgs aArgs)
    {
        try
        {
            if (!VerifyPort())
            {
                return;
            }
        }
        catch (Exception aEx)
        {
            DialogResult dr = BosMonErrorBox.Show(aEx);
            if (dr != DialogResult.OK)
            {
                return;
            }
        }
    }

    private void OnLeaveUserID(object aSender, EventArgs aArgs)
    {
        try
        {
            if (!VerifyUserID())
            {
                return;
            }
        }
        catch (Exception aEx)
        {
            DialogResult dr = BosMonErrorBox.Show(aEx);
            if (dr != DialogResult.OK)
            {
                return;
            }
        }
    }

    private void OnLeavePassword(object aSender, EventArgs aArgs)
    {
        try
        {
            if (!VerifyPassword())
            {
                return;
            }
        }
        catch (Exception aEx)
        {
            DialogResult dr = BosMonErrorBox.Show(aEx);
            if (dr != DialogResult.OK)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Any edit marks the dialog as changed, even typing a value back to what was loaded.
    /// </summary>
    private void OnTextChangedName(object aSender, EventArgs aArgs)
    {
        m_bSaveConnTextChanged = true;
    }

    private void OnTextChangedServer(object aSender, EventArgs aArgs)
    {
        m_bSaveConnTextChanged = true;
    }

    private void OnTextChangedDatabase(object aSender, EventArgs aArgs)
    {
        m_bSaveConnTextChanged = true;
    }

    private void OnTextChangedPort(object aSender, EventArgs aArgs)
    {
        m_bSaveConnTextChanged = true;
    }

    private void OnTextChangedUserID(object aSender, EventArgs aArgs)
    {
        m_bSaveConnTextChanged = true;
    }

    /// <summary>
    /// Also marks the password as changed, so whatever is in the field on OK replaces the stored
    /// one, even an empty value.
    /// </summary>
    private void OnTextChangedPassword(object aSender, EventArgs aArgs)
    {
        m_bSaveConnTextChanged = true;
        m_bPasswordChanged = true;
    }
    #endregion
    #region Datenelemente

    /// <summary>
    /// <see langword="true" />, wenn sich der Text in mindestens einem der Textfelder geändert hat; andernfalls
    /// <see langword="false" />.
    /// </summary>
    private bool m_bSaveConnTextChanged;


    /// <summary>
    /// <see langword="true" />, wenn der Text im Passwortfeld geändert wurde; andernfalls
    /// <see langword="false" />.
    /// </summary>
    private bool m_bPasswordChanged;

    /// <summary>
    /// Enthält die Verbindungsparameter, die im Dialog bearbeitet werden.
    /// </summary>
    private readonly DatabaseConfiguration m_CustomSet;
    #endregion Datenelemente



}
