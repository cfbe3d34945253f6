/*
 * A modal WinForms dialog that edits one ConfigurationTemplate2. The constructor keeps the
 * caller's configuration and works on a clone of its range-alarm settings. The Load handler copies
 * the values into the controls and then clears the change flag, which every control handler sets.
 * OK validates the input and, only if something changed, builds a new configuration from the
 * controls, which GetSettings then returns. Opening the header combo box sends an asynchronous
 * HTTP request, and the XML reply fills the list back on the UI thread through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using BosMon.Gui;
using BosMon.Utils;
using BosMon.Log;

using PelneNor.Gui;
using PelneNor.RangeAlarm;

///////////////////////////////////////////////////////////////////////////////

internal sealed class SettingsDialog : Form {
	#region Конструктор

	/// <summary>
	/// Configuration shown by the dialog. ExtractConfiguration replaces it with a new instance, so
	/// GetSettings returns the caller's own object unless OK was pressed after a change.
	/// </summary>
	private ConfigurationTemplate2 configuration;
	/// <summary>
	/// Enabled flag of the range-alarm clone as it was at load time; ButtonCancel_Click writes it
	/// back.
	/// </summary>
	private bool initialRangeAlarmEnabled;
	/// <summary>
	/// Working copy edited by the checkbox and by RangeAlarmDlg; ExtractConfiguration imports it
	/// into the new configuration.
	/// </summary>
	private RangeAlarmConfiguration rangeAlarmCfg;
	/// <summary>
	/// Set by every change handler and cleared after LoadConfiguration, so filling the controls at
	/// load time does not count as an edit.
	/// </summary>
	private bool cfgChanged;
	/// <summary>
	/// Last accepted non-negative hours value. It is written by the Leave handler, put back into
	/// the box on bad input, and saved as the low threshold.
	/// </summary>
	private int defaultDayCount;
	/// <summary>
	/// Last accepted non-negative lines value, handled like defaultDayCount and saved as the high
	/// threshold.
	/// </summary>
	private int defaultLines;

	/// <summary>
	/// Конструктор диалогового окна редактирования настроек.
	/// 
	/// ВЫЗЫВАЕТСЯ В ПОТОКЕ ОБРАБОТКИ СООБЩЕНИЙ ОКОН.
	/// </summary>
	/// <param name="pc">
	/// Исходная конфигурация, отображаемая в диалоговом окне.
	/// </param>
	public SettingsDialog(ConfigurationTemplate2 pc) {
		// Must run first, because the subscriptions below need the controls to exist.
		InitializeComponent();

		this.configuration = pc;
		// Cloned so that edits made here do not reach the caller's range-alarm settings before OK.
		rangeAlarmCfg = (RangeAlarmConfiguration) pc.GetRangeAlarmConfiguration().Clone();

		// InitializeComponent already wires several of these controls; the extra handlers only set
		// the same flag again.
		this.textBoxName.TextChanged += new System.EventHandler(this.SettingsChanged);
		this.checkBoxUseExternalSource.CheckedChanged += new System.EventHandler(this.SettingsChanged);
		this.textBoxExternalPath.TextChanged += new System.EventHandler(this.SettingsChanged);
		this.textBoxPort.TextChanged += new System.EventHandler(this.SettingsChanged);
		this.comboBoxHeader.TextChanged += new System.EventHandler(this.SettingsChanged);
		this.checkBoxSecure.CheckedChanged += new System.EventHandler(this.SettingsChanged);
		this.checkBoxAlarm.CheckedChanged += new EventHandler(this.SettingsChanged);
		this.checkBoxLoadHistory.CheckedChanged += new EventHandler(this.SettingsChanged);

		this.radioButtonLoadAll.CheckedChanged += (new EventHandler(this.SettingsChanged));
		this.radioButtonLastLines.CheckedChanged += (new EventHandler(this.SettingsChanged));
		this.radioButtonLastHours.CheckedChanged += (new EventHandler(this.SettingsChanged));
		this.textBoxHoursCount.TextChanged += (new EventHandler(this.SettingsChanged));
		this.textBoxLines.TextChanged += (new EventHandler(this.SettingsChanged));

		this.checkBoxAuth.CheckedChanged += new EventHandler(this.SettingsChanged);
		this.textBoxLogin.TextChanged += new EventHandler(this.SettingsChanged);
		this.textBoxPort.TextChanged += new System.EventHandler(this.SettingsChanged);
		this.comboBoxProtocol.TextChanged += new System.EventHandler(this.SettingsChanged);
	}

	/// <summary>
	/// Возвращает сконфигурированные диалогом настройки.
	/// </summary>
	public ConfigurationTemplate2 GetSettings() {
		// Returns the new instance after a confirmed change, otherwise the instance passed to the
		// constructor.
		return configuration;
	}

	/// <summary>
	/// Maps HTTP to index 0 and HTTPS to 1; any other kind also falls back to 0. GetProtocol is the
	/// inverse: index 1 gives HTTPS, and anything else, including -1, gives HTTP.
	/// </summary>
	private void SetProtocol() {
		switch (configuration.GetSourceKind()) {
			case ConfigItem.ItemKind.HTTP: { this.comboBoxProtocol.SelectedIndex = 0; break; }
			case ConfigItem.ItemKind.HTTPS: { this.comboBoxProtocol.SelectedIndex = 1; break; }
			default: { this.comboBoxProtocol.SelectedIndex = 0; break; }
		}
	}
	private void GetProtocol(ConfigurationTemplate2 pc) {
		switch (this.comboBoxProtocol.SelectedIndex) {
			case 1: { pc.SetSourceKind(ConfigItem.ItemKind.HTTPS); break; }
			default: { pc.SetSourceKind(ConfigItem.ItemKind.HTTP); break; }
		}
	}

	// Установка источника загрузки данных
	private void SetLoadMode() {
		// A mode outside the three cases checks no radio button, and GetLoadMode then leaves the
		// new object's default mode unchanged.
		switch (configuration.GetLoadMode()) {
			case ConfigurationTemplate2.LOAD_MODES.ALL: { this.radioButtonLoadAll.Checked = true; break; }
			case ConfigurationTemplate2.LOAD_MODES.HOURS: { this.radioButtonLastHours.Checked = true; break; }
			case ConfigurationTemplate2.LOAD_MODES.LINES: { this.radioButtonLastLines.Checked = true; break; }
		}
	}

	// Получение источника загрузки данных
	private void GetLoadMode(ConfigurationTemplate2 pc) {
		// Calls SetLoadMode only when the chosen mode differs from the fresh object's current
		// value.
		if (this.radioButtonLoadAll.Checked) {
			if (pc.GetLoadMode() != ConfigurationTemplate2.LOAD_MODES.ALL) pc.SetLoadMode(ConfigurationTemplate2.LOAD_MODES.ALL);
		} else if (this.radioButtonLastHours.Checked) {
			if (pc.GetLoadMode() != ConfigurationTemplate2.LOAD_MODES.HOURS) pc.SetLoadMode(ConfigurationTemplate2.LOAD_MODES.HOURS);
		} else if (this.radioButtonLastLines.Checked) {
			if (pc.GetLoadMode() != ConfigurationTemplate2.LOAD_MODES.LINES) pc.SetLoadMode(ConfigurationTemplate2.LOAD_MODES.LINES);
		}
	}

	// Загрузка параметров в диалог
	private void LoadConfiguration() {
		// Setting Text or Checked here raises the change handlers, which is why
		// FormPageSettings_Load resets cfgChanged afterwards.
		textBoxName.Text = configuration.GetLabel();

		checkBoxUseExternalSource.Checked = configuration.GetEnabled();
		textBoxExternalPath.Text = configuration.GetStoredText();
		// The timeout value shares textBoxPort with the request URL, and ValidateAutoLoad requires
		// it to be a positive integer.
		textBoxPort.Text = configuration.GetTimeoutSeconds().ToString();
		checkBoxSecure.Checked = configuration.GetSoundEnabled();
		comboBoxHeader.Text = configuration.GetAlarmLabel();
		checkBoxAuth.Checked = configuration.GetPopupEnabled();
		checkBoxAlarm.Checked = configuration.GetAlarmEnabled();
		textBoxLogin.Text = configuration.GetServerAddress();
		textBoxPassword.Text = configuration.GetPassword();

		// Checks a radio button inside groupBoxLoadMode; checkBoxLoadHistory below decides whether
		// that group is enabled.
		SetLoadMode();
		SetProtocol();
		checkBoxLoadHistory.Checked = configuration.GetLogEnabled();

		// The hours box round-trips through the low threshold and the lines box through the high
		// threshold.
		defaultDayCount = configuration.GetLowThreshold();
		textBoxHoursCount.Text = defaultDayCount.ToString();

		defaultLines = configuration.GetHighThreshold();
		textBoxLines.Text = defaultLines.ToString();

		// CheckedChanged fires only if this differs from the current state, and that handler also
		// enables btnUseRangeAlarm.
		initialRangeAlarmEnabled = checkBoxUseRangeAlarm.Checked = rangeAlarmCfg.Enabled;
	}

	// Извлечение параметров из диалога в новую конфигурацию
	private bool ExtractConfiguration() {
		// Fills a fresh object instead of changing the caller's. Threshold and uid are copied from
		// the old configuration, and range-alarm data comes from the clone.
		ConfigurationTemplate2 pc = new ConfigurationTemplate2();
		if (this.configuration != null) {
			pc.SetThreshold(this.configuration.GetThreshold());
			pc.SetUid(this.configuration.GetUid());
		}
		if (rangeAlarmCfg != null) {
			pc.GetRangeAlarmConfiguration().Import(rangeAlarmCfg);
		}

		pc.SetEnabled(this.checkBoxUseExternalSource.Checked);
		pc.SetLabel(this.textBoxName.Text);
		pc.SetSoundEnabled(this.checkBoxSecure.Checked);
		pc.SetStoredText(this.textBoxExternalPath.Text);
		// Convert.ToInt32 would throw on non-numeric text, but ValidateInfo has already rejected
		// that text, and ButtonOK_Click catches any exception.
		pc.SetTimeoutSeconds(Convert.ToInt32(this.textBoxPort.Text));
		pc.SetPopupEnabled(this.checkBoxAuth.Checked);
		pc.SetServerAddress(this.textBoxLogin.Text);
		pc.SetPassword(this.textBoxPassword.Text);
		pc.SetAlarmLabel(this.comboBoxHeader.Text);
		pc.SetAlarmEnabled(this.checkBoxAlarm.Checked);
		pc.SetLogEnabled(this.checkBoxLoadHistory.Checked);
		// Saves the values last accepted by the Leave handlers rather than parsing the boxes
		// again.
		pc.SetLowThreshold(this.defaultDayCount);
		pc.SetHighThreshold(this.defaultLines);

		GetLoadMode(pc);
		GetProtocol(pc);

		this.configuration = pc;
		// Always true, so the failure branch in ButtonOK_Click is never taken.
		return true;
	}

	#endregion

	#region Проверка введенных данных

	// Проверка адреса и порта
	private bool ValidateAutoLoad(TextBox source, TextBox target) {
		// The checks run in order: source not empty, target not empty, target a positive integer.
		// The first failure shows a message, focuses that box and returns false. For example, "0",
		// "-5" or "abc" fail the last check, while "8080" passes.
		if (String.IsNullOrEmpty(source.Text)) {
			BosMonMessageBox.Show(StringTable.wa(757348184), StringTable.wa(757348203));
			source.Focus();
			return false;
		}
		if (String.IsNullOrEmpty(target.Text)) {
			BosMonMessageBox.Show(StringTable.wa(757348131), StringTable.wa(757348203));
			target.Focus();
			return false;
		}
		bool res = true;
		try {
			if (Convert.ToInt32(target.Text) <= 0)
				res = false;
		} catch (Exception) {
			res = false;
		}
		if (!res) {
			BosMonMessageBox.Show(StringTable.wa(757348110), StringTable.wa(757348203));
			target.Focus();
			return false;
		}
		return true;
	}

	private bool ValidateAutoLoad()
	{
		return ValidateAutoLoad(textBoxExternalPath, textBoxPort);
	}

	// Проверка корректности введенных данных
	private bool ValidateInfo() {
		// && stops at the first failing check, so at most one message is shown.
		return ValidateAutoLoad() && ValidateMain() && ValidateProxyAuth();
	}

	// Проверка выбора заголовка
	private bool ValidateMain() {
		if (String.IsNullOrEmpty(comboBoxHeader.Text)) {
			BosMonMessageBox.Show(StringTable.wa(757348291), StringTable.wa(757348203));
			comboBoxHeader.Focus();
			return false;
		}
		return true;
	}

	// Проверка параметров авторизации (если отмечена)
	private bool ValidateProxyAuth() {
		// Only the login box is required, and only while checkBoxAuth is checked.
		if (checkBoxAuth.Checked) {
			if (String.IsNullOrEmpty(textBoxLogin.Text)) {
				BosMonMessageBox.Show(StringTable.wa(757348269), StringTable.wa(757348203));
				textBoxLogin.Focus();
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Запрос списка заголовков

	private void GetEvents()
	{
		// Cleared before validation, so old entries disappear even when no request is sent.
		comboBoxHeader.Items.Clear();
		if (ValidateAutoLoad() == true)
		{
			// The URL is built from one of two prefixes chosen by checkBoxSecure, the host text, a
			// separator, the number text, a segment chosen by the protocol index, and a fixed
			// suffix.
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(((checkBoxSecure.Checked) ? StringTable.wa(757347387) : StringTable.wa(757347405)) + textBoxExternalPath.Text + StringTable.wa(757347370) + textBoxPort.Text + ((comboBoxProtocol.SelectedIndex == 0) ? StringTable.wa(757347337) : StringTable.wa(757347346)) + StringTable.wa(757347579));
			// Если задана авторизация - нужно указать её в заголовке.
			if (checkBoxAuth.Checked)
			{
				// Login and password are joined with the same separator used in the URL, then
				// Base64-encoded from the system default encoding before being placed in the
				// header after a fixed prefix.
				string authInfo = textBoxLogin.Text + StringTable.wa(757347370) + textBoxPassword.Text;
				authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
				request.Headers[StringTable.wa(757347564)] = StringTable.wa(757347520) + authInfo;
			}
			// Returns at once. The drop-down opens with an empty list that FinishWebRequest fills
			// later, and each opening starts a new request.
			request.BeginGetResponse(new AsyncCallback(FinishWebRequest), request);
		}
	}

	/// <summary>
	/// Runs on a thread-pool thread, so it parses here and changes the combo box only through
	/// BeginInvoke.
	/// </summary>
	private void FinishWebRequest(IAsyncResult result)
	{
		List<string> items = new List<string>();
		try
		{
			WebResponse response = ((HttpWebRequest)result.AsyncState).EndGetResponse(result);
			Stream resSt = response.GetResponseStream();
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// A null XmlResolver stops the parser from fetching external DTDs or entities
				// referenced by the reply.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(resSt);
				// Under each matching element it collects the inner text of direct children with
				// the given name, skipping repeats and keeping first-seen order. For example, A,
				// B, A becomes A, B.
				foreach (XmlNode telegram in xmlDoc.GetElementsByTagName(StringTable.wa(757347450)))
					foreach (XmlNode telData in telegram.ChildNodes)
						if (telData.Name == StringTable.wa(757349186) && !items.Contains(telData.InnerText))
							items.Add(telData.InnerText);
			}
			finally
			{
				if (resSt != null) resSt.Dispose();
			}
			response.Close();
			// Posts the update to the UI thread. BeginUpdate and EndUpdate sit in try/finally, so
			// redrawing resumes even if adding an item fails.
			BeginInvoke(
				new ServerListDelegate((string[] headers) => {
					comboBoxHeader.BeginUpdate();
					try
					{
						this.comboBoxHeader.Items.Clear();
						foreach (string header in headers)
							this.comboBoxHeader.Items.Add(header);
					}
					finally
					{
						comboBoxHeader.EndUpdate();
					}
				}),
				new object[] { items.ToArray() });
		}
		catch (Exception ex)
		{
			// Network, HTTP and XML errors are only logged, and the list stays as GetEvents
			// cleared it.
			BosMonLog.WriteLine(LogSeverity.ERROR, StringTable.wa(757350392), StringTable.wa(757347432), StringTable.wa(757347423) + ex.Message);
		}
	}

	#endregion

	#region Обработчики событий компонентов

	// Загрузка параметров при открытии формы
	private void FormPageSettings_Load(object sender, EventArgs e) {
		try {
			// With a null configuration the controls keep their designer defaults.
			if (configuration != null) {
				LoadConfiguration();                        // Загрузка настроек
				textBoxName.SelectAll();                    // Выбор имени для быстрого ввода
				// Cleared last so that only user edits made after loading count.
				cfgChanged = false;
			}
		} catch (Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}

	// Валидация числа часов
	private void TextBoxHoursCount_LostFocus(object sender, EventArgs e)
	{
		try
		{
			// Wired to Leave. A negative value is sent down the same path as a parse error, and
			// the catch-all restores the last good value and refocuses the box. For example, "-3"
			// brings up the message and puts back, say, "24".
			int count = Convert.ToInt32(this.textBoxHoursCount.Text);
			if (count < 0) throw new FormatException();
			this.defaultDayCount = count;
		}
		catch
		{
			BosMonMessageBox.Show(StringTable.wa(757347533), StringTable.wa(757348203));
			textBoxHoursCount.Text = defaultDayCount.ToString();
			textBoxHoursCount.Focus();
			textBoxHoursCount.SelectAll();
		}
	}

	// Валидация числа строк
	private void textBoxTimetableLines_Leave(object sender, EventArgs e) {
		int lines;
		Exception ex;
		try
		{
			lines = Convert.ToInt32(this.textBoxLines.Text);
			if (lines < 0) throw new FormatException();
			this.defaultLines = lines;
		}
		catch (Exception err)
		{
			ex = err;
			// Unlike the hours handler, only parse-type errors revert the box; any other exception
			// goes to the error box.
			if (ex is FormatException || ex is OverflowException || ex is ArgumentException)
			{
				BosMonMessageBox.Show(StringTable.wa(757347533), StringTable.wa(757348203));
				textBoxLines.Text = defaultLines.ToString();
				textBoxLines.Focus();
				textBoxLines.SelectAll();
			}
			else BosMonErrorBox.Show(ex);
		}
	}

	// Установка признака необходимости сохранения настроек в случае любого изменения
	private void SettingsChanged(object sender, System.EventArgs e) {
		// Shared by the handlers subscribed in the constructor.
		cfgChanged = true;
	}

	// Перехват нажатия кнопки OK
	private void ButtonOK_Click(object sender, System.EventArgs e) {
		try {
			// OK without changes closes with Cancel, so the caller sees Cancel and GetSettings
			// returns the original object.
			if (!ValidateInfo()) return;                            // Если что-то в параметрах не так - сообщаем об ошибке
			if (cfgChanged == true) {                               // Извлекаем данные, если их поменяли
				if (!ExtractConfiguration()) return;
				DialogResult = DialogResult.OK;
			} else {
				DialogResult = DialogResult.Cancel;
			}
			Close();                                                // Закрытие диалога
		} catch (Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}

	// Перехват нажатия кнопки Cancel
	private void ButtonCancel_Click(object sender, System.EventArgs e) {
		try {
			// Undoes checkbox changes to the clone's Enabled flag; other edits made through
			// RangeAlarmDlg stay in the clone.
			rangeAlarmCfg.Enabled = initialRangeAlarmEnabled;
			DialogResult = DialogResult.Cancel;
			Close();                                                // Закрытие диалога
		} catch (Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}

	private void CheckBoxUseExternalSource_CheckedChanged(object sender, EventArgs e)
	{
		try
		{
			// At load this runs only if the checkbox differs from its unchecked designer state,
			// which matches the group's disabled default.
			groupBoxEventConnections.Enabled = checkBoxUseExternalSource.Checked;
			cfgChanged = true;
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}

	private void CheckBoxAuth_CheckedChanged(object sender, EventArgs e)
	{
		try
		{
			// Enables the login and password group to match the checkbox.
			groupBoxProxy.Enabled = checkBoxAuth.Checked;
			cfgChanged = true;
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}

	private void ComboBoxHeader_DropDown(object sender, EventArgs e)
	{
		try
		{
			// Each opening of the drop-down triggers a network fetch.
			GetEvents();
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}

	private void CheckBoxLoadHistory_CheckedChanged(object sender, EventArgs e)
	{
		// Enables the load-mode group only while history loading is checked.
		groupBoxLoadMode.Enabled = checkBoxLoadHistory.Checked;
		cfgChanged = true;
	}

	private void TextBoxLines_TextChanged(object sender, EventArgs e)
	{
		cfgChanged = true;
	}

	private void TextBoxPassword_TextChanged(object sender, EventArgs e)
	{
		cfgChanged = true;
	}

	private void RadioButtonLoadAll_CheckedChanged(object sender, EventArgs e)
	{
		cfgChanged = true;
	}

	private void RadioButtonLastLines_CheckedChanged(object sender, EventArgs e)
	{
		cfgChanged = true;
	}

	private void RadioButtonLastHours_CheckedChanged(object sender, EventArgs e)
	{
		cfgChanged = true;
	}

	private void CheckBoxUseRangeAlarm_CheckedChanged(object sender, EventArgs e)
	{
		try
		{
			btnUseRangeAlarm.Enabled = checkBoxUseRangeAlarm.Checked;
			// Keeps the clone's Enabled flag in step with the checkbox.
			if (rangeAlarmCfg.Enabled != checkBoxUseRangeAlarm.Checked)
			{
				rangeAlarmCfg.Enabled = checkBoxUseRangeAlarm.Checked;
			}
			cfgChanged = true;
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}

	private void btnUseRangeAlarm_Click(object sender, EventArgs e)
	{
		try
		{
			// RangeAlarmDlg edits the clone directly. After OK the checkbox is synced to the
			// clone, which may raise CheckedChanged again.
			RangeAlarmDlg dlg = new RangeAlarmDlg(rangeAlarmCfg);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				checkBoxUseRangeAlarm.Checked = rangeAlarmCfg.Enabled;
				cfgChanged = true;
			}
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}

	#endregion

	#region Компоненты формы

	private IContainer components;
	private TextBox textBoxName;
	private Label labelName;
	private CheckBox checkBoxUseExternalSource;
	private GroupBox groupBoxEventConnections;
	private Panel panelConnection;
	private CheckBox checkBoxAlarm;
	private CheckBox checkBoxLoadHistory;
	private GroupBox groupBoxLoadMode;
	private TextBox textBoxHoursCount;
	private RadioButton radioButtonLoadAll;
	private RadioButton radioButtonLastHours;
	private Label labelHours;
	private Label labelLines;
	private TextBox textBoxLines;
	private RadioButton radioButtonLastLines;
	private ComboBox comboBoxHeader;
	private CheckBox checkBoxSecure;
	private CheckBox checkBoxAuth;
	private GroupBox groupBoxProxy;
	private TextBox textBoxPassword;
	private TextBox textBoxLogin;
	private Label labelPassword;
	private Label labelLogin;
	private Label labelHeader;
	private TextBox textBoxPort;
	private TextBox textBoxExternalPath;
	private Label labelPort;
	private Label labelHost;
	private Button buttonCancel;
	private Button buttonOK;
	private Label labelProtocol;
	private ComboBox comboBoxProtocol;
	private GroupBox groupBoxRangeAlarm;
	private Button btnUseRangeAlarm;
	private CheckBox checkBoxUseRangeAlarm;

	/// <summary>
	/// Disposes the designer container along with the form.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates, nests, positions and wires the controls. The lambdas only set cfgChanged. The
	/// connection group, the load-mode group, the login group and the range-alarm button start
	/// disabled until their checkboxes enable them.
	/// </summary>
	private void InitializeComponent() {
		this.textBoxName = new TextBox();
		this.labelName = new Label();
		this.checkBoxUseExternalSource = new CheckBox();
		this.groupBoxEventConnections = new GroupBox();
		this.panelConnection = new Panel();
		this.groupBoxRangeAlarm = new GroupBox();
		this.btnUseRangeAlarm = new Button();
		this.checkBoxUseRangeAlarm = new CheckBox();
		this.labelProtocol = new Label();
		this.comboBoxProtocol = new ComboBox();
		this.checkBoxAlarm = new CheckBox();
		this.checkBoxLoadHistory = new CheckBox();
		this.groupBoxLoadMode = new GroupBox();
		this.textBoxHoursCount = new TextBox();
		this.radioButtonLoadAll = new RadioButton();
		this.radioButtonLastHours = new RadioButton();
		this.labelHours = new Label();
		this.labelLines = new Label();
		this.textBoxLines = new TextBox();
		this.radioButtonLastLines = new RadioButton();
		this.comboBoxHeader = new ComboBox();
		this.checkBoxSecure = new CheckBox();
		this.checkBoxAuth = new CheckBox();
		this.groupBoxProxy = new GroupBox();
		this.textBoxPassword = new TextBox();
		this.textBoxLogin = new TextBox();
		this.labelPassword = new Label();
		this.labelLogin = new Label();
		this.labelHeader = new Label();
		this.textBoxPort = new TextBox();
		this.textBoxExternalPath = new TextBox();
		this.labelPort = new Label();
		this.labelHost = new Label();
		this.buttonCancel = new Button();
		this.buttonOK = new Button();
		this.groupBoxEventConnections.SuspendLayout();
		this.panelConnection.SuspendLayout();
		this.groupBoxRangeAlarm.SuspendLayout();
		this.groupBoxLoadMode.SuspendLayout();
		this.groupBoxProxy.SuspendLayout();
		this.SuspendLayout();
		// 
		// textBoxName
		// 
		this.textBoxName.Location = new Point(50, 3);
		this.textBoxName.Name = StringTable.wa(757347457);
		this.textBoxName.Size = new Size(195, 20);
		this.textBoxName.TabIndex = 5;
		this.textBoxName.TextChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		// 
		// labelName
		// 
		this.labelName.AutoSize = true;
		this.labelName.Location = new Point(3, 6);
		this.labelName.Name = StringTable.wa(757347696);
		this.labelName.Size = new Size(38, 13);
		this.labelName.TabIndex = 4;
		this.labelName.Text = StringTable.wa(757347709);
		// 
		// checkBoxUseExternalSource
		// 
		this.checkBoxUseExternalSource.AutoSize = true;
		this.checkBoxUseExternalSource.Location = new Point(15, 26);
		this.checkBoxUseExternalSource.Name = StringTable.wa(757347689);
		this.checkBoxUseExternalSource.Size = new Size(79, 17);
		this.checkBoxUseExternalSource.TabIndex = 6;
		this.checkBoxUseExternalSource.Text = StringTable.wa(757347679);
		this.checkBoxUseExternalSource.UseVisualStyleBackColor = true;
		this.checkBoxUseExternalSource.CheckedChanged += new EventHandler(this.CheckBoxUseExternalSource_CheckedChanged);
		// 
		// groupBoxEventConnections
		// 
		this.groupBoxEventConnections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.groupBoxEventConnections.Controls.Add(this.panelConnection);
		this.groupBoxEventConnections.Enabled = false;
		this.groupBoxEventConnections.Location = new Point(6, 29);
		this.groupBoxEventConnections.Name = StringTable.wa(757347633);
		this.groupBoxEventConnections.Size = new Size(308, 433);
		this.groupBoxEventConnections.TabIndex = 7;
		this.groupBoxEventConnections.TabStop = false;
		// 
		// panelConnection
		// 
		this.panelConnection.Controls.Add(this.groupBoxRangeAlarm);
		this.panelConnection.Controls.Add(this.labelProtocol);
		this.panelConnection.Controls.Add(this.comboBoxProtocol);
		this.panelConnection.Controls.Add(this.checkBoxAlarm);
		this.panelConnection.Controls.Add(this.checkBoxLoadHistory);
		this.panelConnection.Controls.Add(this.groupBoxLoadMode);
		this.panelConnection.Controls.Add(this.comboBoxHeader);
		this.panelConnection.Controls.Add(this.checkBoxSecure);
		this.panelConnection.Controls.Add(this.checkBoxAuth);
		this.panelConnection.Controls.Add(this.groupBoxProxy);
		this.panelConnection.Controls.Add(this.labelHeader);
		this.panelConnection.Controls.Add(this.textBoxPort);
		this.panelConnection.Controls.Add(this.textBoxExternalPath);
		this.panelConnection.Controls.Add(this.labelPort);
		this.panelConnection.Controls.Add(this.labelHost);
		this.panelConnection.Location = new Point(6, 19);
		this.panelConnection.Name = StringTable.wa(757347629);
		this.panelConnection.Size = new Size(296, 408);
		this.panelConnection.TabIndex = 6;
		// 
		// groupBoxRangeAlarm
		// 
		this.groupBoxRangeAlarm.Controls.Add(this.btnUseRangeAlarm);
		this.groupBoxRangeAlarm.Controls.Add(this.checkBoxUseRangeAlarm);
		this.groupBoxRangeAlarm.Location = new Point(3, 144);
		this.groupBoxRangeAlarm.Name = StringTable.wa(757347615);
		this.groupBoxRangeAlarm.Size = new Size(290, 47);
		this.groupBoxRangeAlarm.TabIndex = 28;
		this.groupBoxRangeAlarm.TabStop = false;
		this.groupBoxRangeAlarm.Text = StringTable.wa(757347599);
		// 
		// btnUseRangeAlarm
		// 
		this.btnUseRangeAlarm.Enabled = false;
		this.btnUseRangeAlarm.Location = new Point(204, 15);
		this.btnUseRangeAlarm.Name = StringTable.wa(757347839);
		this.btnUseRangeAlarm.Size = new Size(78, 23);
		this.btnUseRangeAlarm.TabIndex = 25;
		this.btnUseRangeAlarm.Text = StringTable.wa(757347799);
		this.btnUseRangeAlarm.UseVisualStyleBackColor = true;
		this.btnUseRangeAlarm.Click += new EventHandler(this.btnUseRangeAlarm_Click);
		// 
		// checkBoxUseRangeAlarm
		// 
		this.checkBoxUseRangeAlarm.AutoSize = true;
		this.checkBoxUseRangeAlarm.Location = new Point(10, 19);
		this.checkBoxUseRangeAlarm.Name = StringTable.wa(757347787);
		this.checkBoxUseRangeAlarm.Size = new Size(149, 17);
		this.checkBoxUseRangeAlarm.TabIndex = 23;
		this.checkBoxUseRangeAlarm.Text = StringTable.wa(757347746);
		this.checkBoxUseRangeAlarm.UseVisualStyleBackColor = true;
		this.checkBoxUseRangeAlarm.CheckedChanged += new EventHandler(this.CheckBoxUseRangeAlarm_CheckedChanged);
		// 
		// labelProtocol
		// 
		this.labelProtocol.AutoSize = true;
		this.labelProtocol.Location = new Point(18, 41);
		this.labelProtocol.Name = StringTable.wa(757347715);
		this.labelProtocol.Size = new Size(51, 13);
		this.labelProtocol.TabIndex = 18;
		this.labelProtocol.Text = StringTable.wa(757346928);
		// 
		// comboBoxProtocol
		// 
		this.comboBoxProtocol.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comboBoxProtocol.FormattingEnabled = true;
		this.comboBoxProtocol.Items.AddRange(new object[] {
			StringTable.wa(757346912),
			StringTable.wa(757346900)});
		this.comboBoxProtocol.Location = new Point(73, 38);
		this.comboBoxProtocol.Name = StringTable.wa(757346891);
		this.comboBoxProtocol.Size = new Size(126, 21);
		this.comboBoxProtocol.TabIndex = 17;
		// 
		// checkBoxAlarm
		// 
		this.checkBoxAlarm.AutoSize = true;
		this.checkBoxAlarm.Location = new Point(73, 121);
		this.checkBoxAlarm.Name = StringTable.wa(757346856);
		this.checkBoxAlarm.Size = new Size(208, 17);
		this.checkBoxAlarm.TabIndex = 16;
		this.checkBoxAlarm.Text = StringTable.wa(757346843);
		this.checkBoxAlarm.UseVisualStyleBackColor = true;
		this.checkBoxAlarm.CheckedChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		// 
		// checkBoxLoadHistory
		// 
		this.checkBoxLoadHistory.AutoSize = true;
		this.checkBoxLoadHistory.Location = new Point(13, 196);
		this.checkBoxLoadHistory.Name = StringTable.wa(757347045);
		this.checkBoxLoadHistory.Size = new Size(144, 17);
		this.checkBoxLoadHistory.TabIndex = 12;
		this.checkBoxLoadHistory.Text = StringTable.wa(757347034);
		this.checkBoxLoadHistory.UseVisualStyleBackColor = true;
		this.checkBoxLoadHistory.CheckedChanged += new EventHandler(this.CheckBoxLoadHistory_CheckedChanged);
		// 
		// groupBoxLoadMode
		// 
		this.groupBoxLoadMode.Controls.Add(this.textBoxHoursCount);
		this.groupBoxLoadMode.Controls.Add(this.radioButtonLoadAll);
		this.groupBoxLoadMode.Controls.Add(this.radioButtonLastHours);
		this.groupBoxLoadMode.Controls.Add(this.labelHours);
		this.groupBoxLoadMode.Controls.Add(this.labelLines);
		this.groupBoxLoadMode.Controls.Add(this.textBoxLines);
		this.groupBoxLoadMode.Controls.Add(this.radioButtonLastLines);
		this.groupBoxLoadMode.Enabled = false;
		this.groupBoxLoadMode.Location = new Point(3, 198);
		this.groupBoxLoadMode.Name = StringTable.wa(757347002);
		this.groupBoxLoadMode.Size = new Size(290, 91);
		this.groupBoxLoadMode.TabIndex = 15;
		this.groupBoxLoadMode.TabStop = false;
		// 
		// textBoxHoursCount
		// 
		this.textBoxHoursCount.Location = new Point(103, 66);
		this.textBoxHoursCount.Name = StringTable.wa(757346991);
		this.textBoxHoursCount.Size = new Size(52, 20);
		this.textBoxHoursCount.TabIndex = 17;
		this.textBoxHoursCount.TextChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		this.textBoxHoursCount.Leave += new EventHandler(this.TextBoxHoursCount_LostFocus);
		// 
		// radioButtonLoadAll
		// 
		this.radioButtonLoadAll.AutoSize = true;
		this.radioButtonLoadAll.Location = new Point(6, 20);
		this.radioButtonLoadAll.Name = StringTable.wa(757346953);
		this.radioButtonLoadAll.Size = new Size(113, 17);
		this.radioButtonLoadAll.TabIndex = 13;
		this.radioButtonLoadAll.TabStop = true;
		this.radioButtonLoadAll.Text = StringTable.wa(757347169);
		this.radioButtonLoadAll.UseVisualStyleBackColor = true;
		this.radioButtonLoadAll.CheckedChanged += new EventHandler(this.RadioButtonLoadAll_CheckedChanged);
		// 
		// radioButtonLastHours
		// 
		this.radioButtonLastHours.AutoSize = true;
		this.radioButtonLastHours.Location = new Point(6, 66);
		this.radioButtonLastHours.Name = StringTable.wa(757347163);
		this.radioButtonLastHours.Size = new Size(100, 17);
		this.radioButtonLastHours.TabIndex = 15;
		this.radioButtonLastHours.TabStop = true;
		this.radioButtonLastHours.Text = StringTable.wa(757347125);
		this.radioButtonLastHours.UseVisualStyleBackColor = true;
		this.radioButtonLastHours.CheckedChanged += new EventHandler(this.RadioButtonLastHours_CheckedChanged);
		// 
		// labelHours
		// 
		this.labelHours.AutoSize = true;
		this.labelHours.Location = new Point(161, 70);
		this.labelHours.Name = StringTable.wa(757347116);
		this.labelHours.Size = new Size(47, 13);
		this.labelHours.TabIndex = 19;
		this.labelHours.Text = StringTable.wa(757347077);
		// 
		// labelLines
		// 
		this.labelLines.AutoSize = true;
		this.labelLines.Location = new Point(161, 45);
		this.labelLines.Name = StringTable.wa(757347315);
		this.labelLines.Size = new Size(46, 13);
		this.labelLines.TabIndex = 18;
		this.labelLines.Text = StringTable.wa(757348645);
		// 
		// textBoxLines
		// 
		this.textBoxLines.Location = new Point(103, 43);
		this.textBoxLines.Name = StringTable.wa(757347308);
		this.textBoxLines.Size = new Size(52, 20);
		this.textBoxLines.TabIndex = 16;
		this.textBoxLines.TextChanged += new EventHandler(this.TextBoxLines_TextChanged);
		this.textBoxLines.Leave += new EventHandler(this.textBoxTimetableLines_Leave);
		// 
		// radioButtonLastLines
		// 
		this.radioButtonLastLines.AutoSize = true;
		this.radioButtonLastLines.Location = new Point(6, 43);
		this.radioButtonLastLines.Name = StringTable.wa(757347270);
		this.radioButtonLastLines.Size = new Size(100, 17);
		this.radioButtonLastLines.TabIndex = 14;
		this.radioButtonLastLines.TabStop = true;
		this.radioButtonLastLines.Text = StringTable.wa(757347125);
		this.radioButtonLastLines.UseVisualStyleBackColor = true;
		this.radioButtonLastLines.CheckedChanged += new EventHandler(this.RadioButtonLastLines_CheckedChanged);
		// 
		// comboBoxHeader
		// 
		this.comboBoxHeader.FormattingEnabled = true;
		this.comboBoxHeader.Location = new Point(73, 65);
		this.comboBoxHeader.Name = StringTable.wa(757347232);
		this.comboBoxHeader.Size = new Size(126, 21);
		this.comboBoxHeader.TabIndex = 11;
		this.comboBoxHeader.DropDown += new EventHandler(this.ComboBoxHeader_DropDown);
		this.comboBoxHeader.TextChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		// 
		// checkBoxSecure
		// 
		this.checkBoxSecure.AutoSize = true;
		this.checkBoxSecure.Location = new Point(73, 98);
		this.checkBoxSecure.Name = StringTable.wa(757347229);
		this.checkBoxSecure.Size = new Size(126, 17);
		this.checkBoxSecure.TabIndex = 12;
		this.checkBoxSecure.Text = StringTable.wa(757346417);
		this.checkBoxSecure.UseVisualStyleBackColor = true;
		this.checkBoxSecure.CheckedChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		// 
		// checkBoxAuth
		// 
		this.checkBoxAuth.AutoSize = true;
		this.checkBoxAuth.Location = new Point(13, 296);
		this.checkBoxAuth.Name = StringTable.wa(757346411);
		this.checkBoxAuth.Size = new Size(156, 17);
		this.checkBoxAuth.TabIndex = 13;
		this.checkBoxAuth.Text = StringTable.wa(757346372);
		this.checkBoxAuth.UseVisualStyleBackColor = true;
		this.checkBoxAuth.CheckedChanged += new EventHandler(this.CheckBoxAuth_CheckedChanged);
		// 
		// groupBoxProxy
		// 
		this.groupBoxProxy.Controls.Add(this.textBoxPassword);
		this.groupBoxProxy.Controls.Add(this.textBoxLogin);
		this.groupBoxProxy.Controls.Add(this.labelPassword);
		this.groupBoxProxy.Controls.Add(this.labelLogin);
		this.groupBoxProxy.Enabled = false;
		this.groupBoxProxy.Location = new Point(3, 298);
		this.groupBoxProxy.Name = StringTable.wa(757346342);
		this.groupBoxProxy.Size = new Size(290, 86);
		this.groupBoxProxy.TabIndex = 14;
		this.groupBoxProxy.TabStop = false;
		// 
		// textBoxPassword
		// 
		this.textBoxPassword.Location = new Point(88, 53);
		this.textBoxPassword.Name = StringTable.wa(757346329);
		this.textBoxPassword.Size = new Size(100, 20);
		this.textBoxPassword.TabIndex = 18;
		this.textBoxPassword.UseSystemPasswordChar = true;
		this.textBoxPassword.TextChanged += new EventHandler(this.TextBoxPassword_TextChanged);
		// 
		// textBoxLogin
		// 
		this.textBoxLogin.Location = new Point(88, 20);
		this.textBoxLogin.Name = StringTable.wa(757346546);
		this.textBoxLogin.Size = new Size(100, 20);
		this.textBoxLogin.TabIndex = 16;
		this.textBoxLogin.TextChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		// 
		// labelPassword
		// 
		this.labelPassword.AutoSize = true;
		this.labelPassword.Location = new Point(29, 56);
		this.labelPassword.Name = StringTable.wa(757348715);
		this.labelPassword.Size = new Size(53, 13);
		this.labelPassword.TabIndex = 17;
		this.labelPassword.Text = StringTable.wa(757346539);
		// 
		// labelLogin
		// 
		this.labelLogin.AutoSize = true;
		this.labelLogin.Location = new Point(6, 20);
		this.labelLogin.Name = StringTable.wa(757348358);
		this.labelLogin.Size = new Size(78, 13);
		this.labelLogin.TabIndex = 15;
		this.labelLogin.Text = StringTable.wa(757346523);
		// 
		// labelHeader
		// 
		this.labelHeader.AutoSize = true;
		this.labelHeader.Location = new Point(8, 68);
		this.labelHeader.Name = StringTable.wa(757346511);
		this.labelHeader.Size = new Size(63, 13);
		this.labelHeader.TabIndex = 10;
		this.labelHeader.Text = StringTable.wa(757346492);
		// 
		// textBoxPort
		// 
		this.textBoxPort.Location = new Point(235, 12);
		this.textBoxPort.Name = StringTable.wa(757346477);
		this.textBoxPort.Size = new Size(50, 20);
		this.textBoxPort.TabIndex = 9;
		this.textBoxPort.TextChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		// 
		// textBoxExternalPath
		// 
		this.textBoxExternalPath.Location = new Point(73, 12);
		this.textBoxExternalPath.Name = StringTable.wa(757346434);
		this.textBoxExternalPath.Size = new Size(126, 20);
		this.textBoxExternalPath.TabIndex = 7;
		this.textBoxExternalPath.TextChanged += new EventHandler((sender, e) => { cfgChanged = true; });
		// 
		// labelPort
		// 
		this.labelPort.AutoSize = true;
		this.labelPort.Location = new Point(205, 15);
		this.labelPort.Name = StringTable.wa(757348664);
		this.labelPort.Size = new Size(29, 13);
		this.labelPort.TabIndex = 8;
		this.labelPort.Text = StringTable.wa(757346681);
		// 
		// labelHost
		// 
		this.labelHost.AutoSize = true;
		this.labelHost.Location = new Point(28, 15);
		this.labelHost.Name = StringTable.wa(757348628);
		this.labelHost.Size = new Size(41, 13);
		this.labelHost.TabIndex = 6;
		this.labelHost.Text = StringTable.wa(757346661);
		// 
		// buttonCancel
		// 
		this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.buttonCancel.DialogResult = DialogResult.Cancel;
		this.buttonCancel.Location = new Point(239, 468);
		this.buttonCancel.Name = StringTable.wa(757346643);
		this.buttonCancel.Size = new Size(75, 23);
		this.buttonCancel.TabIndex = 23;
		this.buttonCancel.Text = StringTable.wa(757346627);
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonCancel.Click += new EventHandler(this.ButtonCancel_Click);
		// 
		// buttonOK
		// 
		this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.buttonOK.Location = new Point(160, 468);
		this.buttonOK.Name = StringTable.wa(757346611);
		this.buttonOK.Size = new Size(75, 23);
		this.buttonOK.TabIndex = 22;
		this.buttonOK.Text = StringTable.wa(757346623);
		this.buttonOK.UseVisualStyleBackColor = true;
		this.buttonOK.Click += new EventHandler(this.ButtonOK_Click);
		// 
		// SettingsDialog
		// 
		this.AcceptButton = this.buttonOK;
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.buttonCancel;
		this.ClientSize = new Size(315, 494);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.buttonOK);
		this.Controls.Add(this.textBoxName);
		this.Controls.Add(this.labelName);
		this.Controls.Add(this.checkBoxUseExternalSource);
		this.Controls.Add(this.groupBoxEventConnections);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = StringTable.wa(757346600);
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = StringTable.wa(757346565);
		this.Load += new EventHandler(this.FormPageSettings_Load);
		this.groupBoxEventConnections.ResumeLayout(false);
		this.panelConnection.ResumeLayout(false);
		this.panelConnection.PerformLayout();
		this.groupBoxRangeAlarm.ResumeLayout(false);
		this.groupBoxRangeAlarm.PerformLayout();
		this.groupBoxLoadMode.ResumeLayout(false);
		this.groupBoxLoadMode.PerformLayout();
		this.groupBoxProxy.ResumeLayout(false);
		this.groupBoxProxy.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Signature used with BeginInvoke; the header array is passed as the only element of the
	/// argument array.
	/// </summary>
	private delegate void ServerListDelegate(string[] headers);

	#endregion
}
