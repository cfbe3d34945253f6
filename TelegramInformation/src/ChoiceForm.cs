using System;
using System.ComponentModel;
using System.Windows.Forms;

//
/// <summary>
/// Dialogfenster für die Konfiguration der Anzeige.
/// </summary>
internal sealed partial class ChoiceForm : System.Windows.Forms.Form
{
	//--------------------------------------------------------------------------
	#region Private Memberdaten
	//

	//! Auswahl des Nutzers.
	private string m_strBtnMsg = string.Empty;

	#endregion
	//--------------------------------------------------------------------------
	#region Konstruktion / Destruktion
	//

	/// <summary>
	/// Erzeuge eine Instanz des Dialogs.
	/// </summary>
	public ChoiceForm()
	{
		//
		// Erforderlich für die Windows Form-Designerunterstützung.
		//
		InitializeComponent();

    }// ChoiceForm
	#endregion
	//--------------------------------------------------------------------------
	#region Öffentliche Methoden
	//

	/// <summary>
	/// Auswahl des Nutzers.
	/// </summary>
	public string GetSelectedChoice()
	{
		return this.m_strBtnMsg;
	}

	//
	/// <summary>
	/// Applikation auf den Border des Bildschirms ziehen.
	/// </summary>
	private void btnFitToBorder_Click(
		object sender, 
		EventArgs e)
	{
        // The result has to be set before Close so that the caller sees OK and a non-empty choice
        // together. The same order is used in every handler below.
        m_strBtnMsg = IM_FITBORDER;
		DialogResult = DialogResult.OK;
		Close();
	}
	#endregion
	//--------------------------------------------------------------------------
	#region Vom Anwender ausgelöste Ereignisse



	//
	/// <summary>
	/// Schließe den Dialog.
	/// </summary>
	private void btnClose_Click(
		object sender, 
		EventArgs e)
	{
		m_strBtnMsg = IM_EXIT;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Setze das Fenster im Hintergrund.
	/// </summary>
	private void btnDown_Click(
		object sender, 
		EventArgs e)
	{
        m_strBtnMsg = IM_WNDBACK;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Konfigurationsdatei in den Editor laden.
	/// </summary>
	private void btnSource_Click(
		object sender, 
		EventArgs e)
	{
        m_strBtnMsg = IM_EDITCONF;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Aktuelle Nachrichten in die Zwischenablage.
	/// </summary>
	private void btnClipboard_Click(
		object sender, 
		EventArgs e)
	{
        m_strBtnMsg = IM_COPYCLIP;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Zeilenanzahl erhöhen.
	/// </summary>
	private void btnLinesInc_Click(
		object sender, 
		EventArgs e)
	{
        m_strBtnMsg = IM_INCLINES;
		DialogResult = DialogResult.OK;
		Close();
	}

    //
    /// <summary>
    /// Zeilenanzahl verringern.
    /// </summary>
    private void btnLinesDec_Click(
		object sender, 
		EventArgs e)
	{
        m_strBtnMsg = IM_DECLINES;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Laden des Dialogs.
	/// </summary>
	private void ChoiceForm_Load(
		object sender, 
		EventArgs e)
	{

	}

	//
	/// <summary>
	/// Direktwahl des Monitors.
	/// </summary>
	private void btnMonitor_Click(
		object sender, 
		EventArgs e)
	{
        m_strBtnMsg = IM_MOVEMON;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Direktwahl des Bedienplatzes.
	/// </summary>
	private void btnControl_Click(
		object sender, 
		EventArgs e)
	{
        m_strBtnMsg = IM_MOVECTL;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Zeilenanzahl auf 2 setzen.
	/// </summary>
	private void btnLines2_Click(
		object sender, 
		EventArgs e)
	{
		m_strBtnMsg = IM_LINES2;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Alle Disponenten.
	/// </summary>
	private void btnUnfilter_Click(
		object sender, 
		EventArgs e)
	{
		m_strBtnMsg = IM_UNFILTER;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Alle Nachrichten.
	/// </summary>
	private void btnTelAll_Click(
		object sender, 
		EventArgs e)
	{
		m_strBtnMsg = IM_FILTERTEL;
		DialogResult = DialogResult.OK;
		Close();
	}

	//
	/// <summary>
	/// Zum Alarmmonitor.
	/// </summary>
	private void btnControlMonitor_Click(
		object sender, 
		EventArgs e)
	{
		m_strBtnMsg = IM_MOVEALMMON;
		DialogResult = DialogResult.OK;
		Close();			
	}
	#endregion
	//--------------------------------------------------------------------------
	#region Interne Vereinbarungen
	//

	private static string IM_EXIT { get { return StringLookup.GetString(-1907468217); } }
	private static string IM_FITBORDER { get { return StringLookup.GetString(-1907468287); } }
	private static string IM_WNDBACK { get { return StringLookup.GetString(-1907468253); } }
	private static string IM_EDITCONF { get { return StringLookup.GetString(-1907468265); } }
	private static string IM_COPYCLIP { get { return StringLookup.GetString(-1907468059); } }
	private static string IM_INCLINES { get { return StringLookup.GetString(-1907468206); } }
	private static string IM_DECLINES { get { return StringLookup.GetString(-1907468185); } }
	private static string IM_MOVEMON { get { return StringLookup.GetString(-1907468095); } }
	private static string IM_MOVECTL { get { return StringLookup.GetString(-1907468077); } }
	private static string IM_LINES2 { get { return StringLookup.GetString(-1907468172); } }
	private static string IM_UNFILTER { get { return StringLookup.GetString(-1907468041); } }
	private static string IM_FILTERTEL { get { return StringLookup.GetString(-1907467881); } }
	private static string IM_MOVEALMMON { get { return StringLookup.GetString(-1907468238); } }

	#endregion
	//--------------------------------------------------------------------------
	#region Entwurfsunterstützung
	//

	//
	/// <summary>
	/// Die verwendeten Ressourcen bereinigen.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (this.components != null) 
			{
				this.components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#endregion
}
