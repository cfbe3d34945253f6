using System;
using System.Windows.Forms;
using MySqlConnector;
using BosMon.Exceptions;
using BosMon.Gui;


namespace MySQLDB
{
    /// <summary>
    /// Zeigt den Fortschrittsindikator, wenn eine Datenbankverbindung hergestellt wird. Der Dialog wird vom
    /// Ereignishandler geschlossen, wenn die Verbindung die Bereitschaft zum Einsatz meldet.
    /// </summary>
    public partial class ConnectingDlg : Form
    {
        #region Delegate

        private delegate void CloseDelegate();
        #endregion Delegate

        #region Konstruktoren
        /// <summary>
        /// Funktionaler Konstruktor.
        /// </summary>
        /// <param name="description"> Text des Fortschrittsindikator. </param>
        /// <param name="connection"> MySqlConnection-Objekt, das die Verbindung beschreibt. </param>
        /// <exception cref="BosMonArgumentNullException">
        /// Wenn der Parameter null ist.
        /// </exception>
        public ConnectingDlg(string description, MySqlConnection connection)
        {
            // The connection is required because the dialog closes only through its StateChange
            // event.
            if (connection is null)
            {
                throw new BosMonArgumentNullException();
            }

            InitializeComponent();

            if (!string.IsNullOrEmpty(description))
            {
                labelDescription.Text = description;
            }

            m_Connection = connection;
            connection.StateChange += OnConnectionStateChange;
        }
        #endregion Konstruktoren

        #region private-Methoden

        /// <summary>
        /// MySqlConnector may raise StateChange on a thread other than the UI thread, and a form
        /// may only be closed on the thread that created it.
        /// </summary>
        private void OnConnectionStateChange(object aSender, System.Data.StateChangeEventArgs aArgs)
        {
            if (aArgs.CurrentState == System.Data.ConnectionState.Connecting)
            {
                return;
            }

            // Methode kann im anderen Thread aufgerufen werden und
            // muss den anderen Thread deswegen an den objekteigenen
            // Thread binden.
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until Close has finished on the UI thread.
                Invoke(new CloseDelegate(Close));
            }
            else
            {
                Close();
            }
        }

        private void OnClickCancel(object aSender, EventArgs aArgs)
        {
            Close();
        }

        private void OnClosing(object aSender, FormClosingEventArgs aArgs)
        {
            try
            {
                // The handler is removed on closing so that later state changes of the same
                // connection do not call Close on a form that is already closed or disposed.
                m_Connection.StateChange -= OnConnectionStateChange;
            }
            catch (Exception aEx)
            {
                BosMonErrorBox.Show(aEx);
            }
        }
        #endregion private-Methoden


        /// <summary>
        /// Gibt alle verwendeten Ressourcen frei.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true" />, wenn verwaltete Ressourcen verworfen werden sollen; andernfalls
        /// <see langword="false" />.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components is not null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelDescription;
    }
}
