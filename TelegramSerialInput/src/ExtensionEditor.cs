/*
 * Read-only panel showing a telegram extension's three codes, and both constructor arguments must
 * be non-null. The text boxes are filled when the control loads, not in the constructor: the
 * primary code as header, the secondary as COM port and the tertiary as stop bits.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;

internal sealed class ExtensionEditor : UserControl
{
	private TelegramExtension extension;

	private ITelegram telegram;

	private IContainer components;

	private Label headerTypeLabel;

	private Label comPortLabel;

	private Label stopBitLabel;

	private TextBox headerTextBox;

	private TextBox comPortTextBox;

	private TextBox stopBitTextBox;

	private Label extensionInfoLabel;

	public ExtensionEditor(ITelegram telegramValue, TelegramExtension extensionValue)
	{
		if (telegramValue == null || extensionValue == null)
		{
			throw new BosMonArgumentNullException();
		}
		extension = extensionValue;
		telegram = telegramValue;
		InitializeComponent();
	}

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
		headerTypeLabel = new Label();
		comPortLabel = new Label();
		stopBitLabel = new Label();
		headerTextBox = new TextBox();
		comPortTextBox = new TextBox();
		stopBitTextBox = new TextBox();
		extensionInfoLabel = new Label();
		SuspendLayout();
		headerTypeLabel.AutoSize = true;
		headerTypeLabel.Location = new Point(53, 24);
		headerTypeLabel.Name = "LabelHeaderType";
		headerTypeLabel.Size = new Size(35, 13);
		headerTypeLabel.TabIndex = 0;
		headerTypeLabel.Text = Strings.LabelMessageTag;
		comPortLabel.AutoSize = true;
		comPortLabel.Location = new Point(40, 60);
		comPortLabel.Name = "comPortNumberLabel";
		comPortLabel.Size = new Size(48, 13);
		comPortLabel.TabIndex = 1;
		comPortLabel.Text = Strings.SettingsComPort;
		stopBitLabel.AutoSize = true;
		stopBitLabel.Location = new Point(50, 91);
		stopBitLabel.Name = "stopBitLabel";
		stopBitLabel.Size = new Size(38, 13);
		stopBitLabel.TabIndex = 2;
		stopBitLabel.Text = Strings.SettingsStopBits;
		headerTextBox.Location = new Point(110, 21);
		headerTextBox.Name = "headerTextBox";
		headerTextBox.ReadOnly = true;
		headerTextBox.Size = new Size(100, 20);
		headerTextBox.TabIndex = 3;
		comPortTextBox.Location = new Point(110, 53);
		comPortTextBox.Name = "comBox";
		comPortTextBox.ReadOnly = true;
		comPortTextBox.Size = new Size(100, 20);
		comPortTextBox.TabIndex = 4;
		stopBitTextBox.Location = new Point(110, 88);
		stopBitTextBox.Name = "stopBitBox";
		stopBitTextBox.ReadOnly = true;
		stopBitTextBox.Size = new Size(100, 20);
		stopBitTextBox.TabIndex = 5;
		extensionInfoLabel.AutoSize = true;
		extensionInfoLabel.Location = new Point(216, 24);
		extensionInfoLabel.Name = "extensionInfoLabel";
		extensionInfoLabel.Size = new Size(28, 13);
		extensionInfoLabel.TabIndex = 6;
		extensionInfoLabel.Text = Strings.ExtensionInfo;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(extensionInfoLabel);
		Controls.Add(stopBitTextBox);
		Controls.Add(comPortTextBox);
		Controls.Add(headerTextBox);
		Controls.Add(stopBitLabel);
		Controls.Add(comPortLabel);
		Controls.Add(headerTypeLabel);
		Name = "TelegramSerialInputExtensionInfoControl";
		Size = new Size(393, 203);
		Load += delegate
		{
			headerTextBox.Text = extension.GetPrimaryCode().ToString();
			stopBitTextBox.Text = extension.GetTertiaryCode().ToString();
			comPortTextBox.Text = extension.GetSecondaryCode().ToString();
		};
		ResumeLayout(false);
		PerformLayout();
	}
}
