/*
 * Edits the telegram grouping settings: comma-separated start and stop RICs, a fill-up mode chosen
 * from a combo box, and a timeout entered in seconds. Property setters write values into the
 * fields, while any edit marks the control modified and sets m_ignoreChanges. While that flag is
 * set, each property getter first calls ValidateInput. ValidateInput re-parses all fields, checks
 * them with TelegramGroupingManager.CheckConfiguration and throws BosMonFormatException on bad
 * input. The Load event clears both flags, so values pushed in before the control loads do not
 * count as changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BosMon.Exceptions;
using PelneNor.TelegramGrouping;

// ReSharper disable once CheckNamespace
namespace PelneNor.Gui
{
    /// <summary>
    /// Control zur Verwendung im Konfigurationsdialog für Telegrammgruppierungsoptionen
    /// </summary>
    public class TelegramGroupingControl : UserControl
    {
        #region attributes
        /// <summary>
        /// Set by any field edit and cleared only in OnControlLoad; exposed through Modified.
        /// </summary>
        private bool m_modified;
        /// <summary>
        /// True while some field has changed since the last ValidateInput that ran to its end;
        /// getters then re-parse before returning.
        /// </summary>
        private bool m_ignoreChanges;
        private string[] m_startRics;
        private string[] m_stopRics;
        /// <summary>
        /// Held in milliseconds, while the text field shows whole seconds.
        /// </summary>
        private int m_timeout = 6000;
        private TelegramGroupingConfiguration.APPEND_MODE m_mode = TelegramGroupingConfiguration.APPEND_MODE.STOP_ALARM;
        #endregion

        #region controls
        private IContainer components;
        private TextBox FLD_START_RICS;
        private Label LBL_START_RICS;
        private Label LBL_STOP_RICS;
        private TextBox FLD_STOP_RICS;
        private Label LBL_RIC_HINT;
        private ComboBox CBX_FILLUP_MODE;
        private Label LBL_FILLUP_MODE;
        private Label LBL_TIMEOUT;
        private TextBox FLD_TIMEOUT;
        private Label LBL_TIMEOUT_UNIT;
        #endregion

        #region construction
        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public TelegramGroupingControl()
        {
            InitializeComponent();
        }
        #endregion

        #region properties
        /// <summary>
        /// Gibt den Modifikationsstatus des Controls zurück; true wenn sich Daten geändert haben, false wenn nicht
        /// </summary>
        public bool Modified
        {
            get { return m_modified; }
        }

        /// <summary>
        /// Liste der Start-RICs
        /// </summary>
        public string[] StartRics
        {
            get
            {
                if (m_ignoreChanges)
                {
                    ValidateInput();
                }

                return m_startRics;
            }
            set
            {
                m_startRics = value;
                // A null array shows as an empty field; entries are joined with ", ", which
                // ValidateInput splits back on commas.
                FLD_START_RICS.Text = value == null ? string.Empty : string.Join(", ", value);
            }
        }

        /// <summary>
        /// Liste der Stop-RICs
        /// </summary>
        public string[] StopRics
        {
            get
            {
                if (m_ignoreChanges)
                {
                    ValidateInput();
                }

                return m_stopRics;
            }
            set
            {
                m_stopRics = value;
                FLD_STOP_RICS.Text = value == null ? string.Empty : string.Join(", ", value);
            }
        }

        /// <summary>
        /// Timeout in Millisekunden
        /// </summary>
        public int Timeout
        {
            get
            {
                if (m_ignoreChanges)
                {
                    ValidateInput();
                }

                return m_timeout;
            }
            set
            {
                m_timeout = value;
                // Integer division to seconds: for example, 6000 ms shows as 6, and 6500 ms also
                // shows as 6.
                FLD_TIMEOUT.Text = (value / 1000).ToString();
            }
        }

        /// <summary>
        /// Füllmodus (einfügen von RIC A zwischen B und C, anhängen von A an C)
        /// </summary>
        public TelegramGroupingConfiguration.APPEND_MODE Mode
        {
            get
            {
                if (m_ignoreChanges)
                {
                    ValidateInput();
                }

                return m_mode;
            }
            set
            {
                m_mode = value;
                // Combo indices must keep the order of the items added in InitializeComponent: 0
                // is STOP_ALARM, 1 is ALARM_STOP and 2 is START_ALARM_STOP. Any other value
                // asserts in debug builds and throws.
                switch (value)
                {
                    case TelegramGroupingConfiguration.APPEND_MODE.STOP_ALARM:
                        CBX_FILLUP_MODE.SelectedIndex = 0;
                        break;
                    case TelegramGroupingConfiguration.APPEND_MODE.ALARM_STOP:
                        CBX_FILLUP_MODE.SelectedIndex = 1;
                        break;
                    case TelegramGroupingConfiguration.APPEND_MODE.START_ALARM_STOP:
                        CBX_FILLUP_MODE.SelectedIndex = 2;
                        break;
                    default:
                        Debug.Assert(false);
                        throw new BosMonInternalException();
                }
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Validiert die Eingabe auf Plausibilität
        /// </summary>
        [SuppressMessage("ReSharper", "CyclomaticComplexity")]
        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public void ValidateInput()
        {
            // RICs are lowercased, split on commas and trimmed, and whitespace-only entries are
            // dropped; for example, " A1, ,b2," gives ["a1", "b2"].
            string[] temp = FLD_START_RICS.Text.ToLower().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            m_startRics = temp.Select(item => item.Trim()).Where(item => item.Length > 0).ToArray();
            temp = FLD_STOP_RICS.Text.ToLower().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            m_stopRics = temp.Select(item => item.Trim()).Where(item => item.Length > 0).ToArray();
            // Accepts 1 to 3600 whole seconds; the stored value is in milliseconds, so 30 becomes
            // 30000.
            if (int.TryParse(FLD_TIMEOUT.Text, out int val) == false || val < 1 || val > 3600)
            {
                throw new BosMonFormatException("Der Timeout muss als ganzzahliger Wert zwischen 1 und " + 3600 +
                    " (Sekunden) angegeben werden.");
            }

            m_timeout = val * 1000;
            // The manager's error text is passed on unchanged as the exception message.
            if (TelegramGroupingManager.CheckConfiguration(m_startRics, m_stopRics, true, true, m_timeout, out string errMsg) == false)
            {
                throw new BosMonFormatException(errMsg);
            }

            // An index outside 0 to 2, such as -1 when nothing is selected, leaves m_mode
            // unchanged.
            switch (CBX_FILLUP_MODE.SelectedIndex)
            {
                case 0:
                    m_mode = TelegramGroupingConfiguration.APPEND_MODE.STOP_ALARM;
                    break;
                case 1:
                    m_mode = TelegramGroupingConfiguration.APPEND_MODE.ALARM_STOP;
                    break;
                case 2:
                    m_mode = TelegramGroupingConfiguration.APPEND_MODE.START_ALARM_STOP;
                    break;
            }

            // Reached only when no check threw, so after a failure the flag stays set and the next
            // getter call validates again.
            m_ignoreChanges = false;
        }
        #endregion

        #region event handler
        private void OnStartRicTextChanged(object sender, EventArgs e)
        {
            m_modified = true;
            m_ignoreChanges = true;
        }

        private void OnStopRicTextChanged(object sender, EventArgs e)
        {
            m_modified = true;
            m_ignoreChanges = true;
        }

        /// <summary>
        /// Discards the flags raised by change events that the property setters fired before the
        /// control first loaded.
        /// </summary>
        private void OnControlLoad(object sender, EventArgs e)
        {
            m_ignoreChanges = false;
            m_modified = false;
        }

        private void OnFieldChanged(object sender, EventArgs e)
        {
            m_modified = true;
            m_ignoreChanges = true;
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.CBX_FILLUP_MODE = new System.Windows.Forms.ComboBox();
            this.LBL_FILLUP_MODE = new System.Windows.Forms.Label();
            this.LBL_RIC_HINT = new System.Windows.Forms.Label();
            this.FLD_START_RICS = new System.Windows.Forms.TextBox();
            this.LBL_START_RICS = new System.Windows.Forms.Label();
            this.LBL_STOP_RICS = new System.Windows.Forms.Label();
            this.FLD_STOP_RICS = new System.Windows.Forms.TextBox();
            this.LBL_TIMEOUT = new System.Windows.Forms.Label();
            this.FLD_TIMEOUT = new System.Windows.Forms.TextBox();
            this.LBL_TIMEOUT_UNIT = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // CBX_FILLUP_MODE
            // 
            this.CBX_FILLUP_MODE.CausesValidation = false;
            this.CBX_FILLUP_MODE.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBX_FILLUP_MODE.FormattingEnabled = true;
            this.CBX_FILLUP_MODE.Items.AddRange(new object[] {
            ResourceStrings.GetString(1302169686),
            ResourceStrings.GetString(1302169705),
            "Start - Alarm - Stop"});
            this.CBX_FILLUP_MODE.Location = new System.Drawing.Point(81, 55);
            this.CBX_FILLUP_MODE.Name = ResourceStrings.GetString(1302169608);
            this.CBX_FILLUP_MODE.Size = new System.Drawing.Size(177, 21);
            this.CBX_FILLUP_MODE.TabIndex = 21;
            this.CBX_FILLUP_MODE.SelectedIndexChanged += new System.EventHandler(this.OnFieldChanged);
            // 
            // LBL_FILLUP_MODE
            // 
            this.LBL_FILLUP_MODE.AutoSize = true;
            this.LBL_FILLUP_MODE.Location = new System.Drawing.Point(3, 58);
            this.LBL_FILLUP_MODE.Name = ResourceStrings.GetString(1302174421);
            this.LBL_FILLUP_MODE.Size = new System.Drawing.Size(72, 15);
            this.LBL_FILLUP_MODE.TabIndex = 20;
            this.LBL_FILLUP_MODE.Text = ResourceStrings.GetString(1302169656);
            // 
            // LBL_RIC_HINT
            // 
            this.LBL_RIC_HINT.AutoSize = true;
            this.LBL_RIC_HINT.Location = new System.Drawing.Point(212, 6);
            this.LBL_RIC_HINT.Name = ResourceStrings.GetString(1302174218);
            this.LBL_RIC_HINT.Size = new System.Drawing.Size(59, 15);
            this.LBL_RIC_HINT.TabIndex = 19;
            this.LBL_RIC_HINT.Text = ResourceStrings.GetString(1302169642);
            // 
            // FLD_START_RICS
            // 
            this.FLD_START_RICS.CausesValidation = false;
            this.FLD_START_RICS.Location = new System.Drawing.Point(81, 3);
            this.FLD_START_RICS.Name = ResourceStrings.GetString(1302169821);
            this.FLD_START_RICS.Size = new System.Drawing.Size(125, 20);
            this.FLD_START_RICS.TabIndex = 16;
            this.FLD_START_RICS.TextChanged += new System.EventHandler(this.OnStartRicTextChanged);
            // 
            // LBL_START_RICS
            // 
            this.LBL_START_RICS.AutoSize = true;
            this.LBL_START_RICS.Location = new System.Drawing.Point(12, 6);
            this.LBL_START_RICS.Name = ResourceStrings.GetString(1302168618);
            this.LBL_START_RICS.Size = new System.Drawing.Size(63, 15);
            this.LBL_START_RICS.TabIndex = 15;
            this.LBL_START_RICS.Text = ResourceStrings.GetString(1302169793);
            // 
            // LBL_STOP_RICS
            // 
            this.LBL_STOP_RICS.AutoSize = true;
            this.LBL_STOP_RICS.Location = new System.Drawing.Point(3, 32);
            this.LBL_STOP_RICS.Name = ResourceStrings.GetString(1302167973);
            this.LBL_STOP_RICS.Size = new System.Drawing.Size(72, 15);
            this.LBL_STOP_RICS.TabIndex = 17;
            this.LBL_STOP_RICS.Text = ResourceStrings.GetString(1302169843);
            // 
            // FLD_STOP_RICS
            // 
            this.FLD_STOP_RICS.CausesValidation = false;
            this.FLD_STOP_RICS.Location = new System.Drawing.Point(81, 29);
            this.FLD_STOP_RICS.Name = ResourceStrings.GetString(1302169829);
            this.FLD_STOP_RICS.Size = new System.Drawing.Size(125, 20);
            this.FLD_STOP_RICS.TabIndex = 18;
            this.FLD_STOP_RICS.TextChanged += new System.EventHandler(this.OnStopRicTextChanged);
            // 
            // LBL_TIMEOUT
            // 
            this.LBL_TIMEOUT.AutoSize = true;
            this.LBL_TIMEOUT.Location = new System.Drawing.Point(11, 85);
            this.LBL_TIMEOUT.Name = ResourceStrings.GetString(1302169750);
            this.LBL_TIMEOUT.Size = new System.Drawing.Size(64, 15);
            this.LBL_TIMEOUT.TabIndex = 22;
            this.LBL_TIMEOUT.Text = ResourceStrings.GetString(1302169785);
            // 
            // FLD_TIMEOUT
            // 
            this.FLD_TIMEOUT.CausesValidation = false;
            this.FLD_TIMEOUT.Location = new System.Drawing.Point(81, 82);
            this.FLD_TIMEOUT.Name = ResourceStrings.GetString(1302169768);
            this.FLD_TIMEOUT.Size = new System.Drawing.Size(50, 20);
            this.FLD_TIMEOUT.TabIndex = 23;
            this.FLD_TIMEOUT.TextChanged += new System.EventHandler(this.OnFieldChanged);
            // 
            // LBL_TIMEOUT_UNIT
            // 
            this.LBL_TIMEOUT_UNIT.AutoSize = true;
            this.LBL_TIMEOUT_UNIT.Location = new System.Drawing.Point(137, 85);
            this.LBL_TIMEOUT_UNIT.Name = ResourceStrings.GetString(1302171482);
            this.LBL_TIMEOUT_UNIT.Size = new System.Drawing.Size(124, 15);
            this.LBL_TIMEOUT_UNIT.TabIndex = 24;
            this.LBL_TIMEOUT_UNIT.Text = ResourceStrings.GetString(1302171457);
            // 
            // TelegramGroupingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CBX_FILLUP_MODE);
            this.Controls.Add(this.FLD_START_RICS);
            this.Controls.Add(this.LBL_START_RICS);
            this.Controls.Add(this.LBL_FILLUP_MODE);
            this.Controls.Add(this.LBL_STOP_RICS);
            this.Controls.Add(this.FLD_STOP_RICS);
            this.Controls.Add(this.LBL_RIC_HINT);
            this.Controls.Add(this.LBL_TIMEOUT);
            this.Controls.Add(this.FLD_TIMEOUT);
            this.Controls.Add(this.LBL_TIMEOUT_UNIT);
            this.Name = ResourceStrings.GetString(1302171500);
            this.Size = new System.Drawing.Size(281, 108);
            this.Load += new System.EventHandler(this.OnControlLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
