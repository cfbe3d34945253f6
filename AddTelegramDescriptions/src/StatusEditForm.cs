/*
 * Modal dialog for entering a status address. The text box shows the formatted address while
 * unfocused and the raw digits while being edited. Its Tag always holds the raw value. On OK, a
 * new StatusProxy is built from Tag and the Subject's direction. OK gives DialogResult.OK only
 * when there was no previous result or the address changed, and otherwise gives Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Data.Descriptions;
using BosMon.Exceptions;

internal sealed class StatusEditForm: Form
{
	//===============================================================================================
	// CONSTRUCTORS
	//===============================================================================================

	public StatusEditForm(StatusDescription dummyDescription, StatusProxy result)
	{
		if (dummyDescription == null)
			throw new BosMonArgumentNullException($"{nameof(dummyDescription)} ist null.");
		if (result == null)
			throw new BosMonArgumentNullException($"{nameof(result)} ist null.");

		this.Subject = dummyDescription;
		this.SetResult(result);
		this.InitializeComponent();
	}


	/// <summary>
	/// Without a preset result, GetResult stays null until OK is pressed, so Load leaves the box
	/// empty.
	/// </summary>
	public StatusEditForm(StatusDescription dummyDescription)
	{
		this.Subject = dummyDescription ?? throw new BosMonArgumentNullException($"{nameof(dummyDescription)} ist null.");
		this.InitializeComponent();
	}

	//===============================================================================================
	// FIELD VALUES
	//===============================================================================================

	public StatusProxy GetResult()
	{
		return this.result;
	}

	//===============================================================================================
	// PRIVATE METHODS
	//===============================================================================================

	private void SetResult(StatusProxy result)
	{
		this.result = result;
	}

	protected bool IsAllowedChar(char keyChar)
	{
		// Allows hex digits, control characters such as backspace, and '*'. Every other key is
		// rejected.
		if (CharClassifier.IsHexDigit(keyChar) || Char.IsControl(keyChar) || keyChar == '*')
			return true;
		else
			return false;
	}

	private string Format(string str)
	{
		// Only two-character input gets a hyphen, so "12" becomes "1-2". Other lengths pass
		// through unchanged.
		if (str.Length == 2)
			str = str[0] + "-" + str[1];

		return str;
	}

	private string Unformat(string str)
	{
		// Removes every hyphen, reversing Format.
		return str.Replace("-", String.Empty);
	}

	private void FormatAddress()
	{
		// An empty box stores an empty string in Tag. Otherwise Tag keeps the raw text and the box
		// shows StatusProxy.FormatAddress.
		if (String.IsNullOrEmpty(this.addressTextBox.Text))
			this.addressTextBox.Tag = String.Empty;
		else
		{
			this.addressTextBox.Tag = this.addressTextBox.Text;
			this.addressTextBox.Text = StatusProxy.FormatAddress(this.addressTextBox.Text);
		}
	}

	//===============================================================================================
	// CONTROLS EVENT HANDLERS
	//===============================================================================================

	private void ClosedHandler(object __this, EventArgs e)
	{
		// Closes with Cancel regardless of the box contents.
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}

	private void KeyPressHandler(object __this, KeyPressEventArgs e)
	{
		// Marking the key as handled stops a disallowed character from reaching the text box.
		e.Handled = !this.IsAllowedChar(e.KeyChar);
	}

	private void LeaveHandler(object __this, EventArgs e)
	{
		// The flag is set by EnterHandler and cleared here. The extra call from the OK handler
		// therefore does nothing if Leave already reformatted the box.
		if (this.needsReformatAddress)
		{
			// An invalid address throws BosMonFormatException out of the event handler, and the
			// text stays unformatted.
			if (!StatusProxy.IsValidAddress(this.addressTextBox.Text))
				throw new BosMonFormatException("Ziffernfolge muss zw. 2 und 10 Stellen haben und bei Feuerwehr-Nummern muss die zweite Ziffer eine 1 sein! Bei Status-Nummern die erste eine 0.");

			// Tag keeps the raw digits before the display text is hyphenated.
			this.addressTextBox.Tag = this.addressTextBox.Text;
			this.addressTextBox.Text = this.Format(this.addressTextBox.Text);
			this.needsReformatAddress = false;
		}
	}

	private void EnterHandler(object __this, EventArgs e)
	{
		// Stripping hyphens only when not already editing keeps repeated Enter events from
		// altering the text twice.
		if (!this.needsReformatAddress)
		{
			this.needsReformatAddress = true;
			this.addressTextBox.Text = this.Unformat(this.addressTextBox.Text);
		}
	}

	//===============================================================================================
	// FORM EVENT HANDLERS
	//===============================================================================================

	private void ShownHandler(object __this, EventArgs e)
	{
		this.addressTextBox.Focus();
		this.addressTextBox.SelectAll();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
			this.components.Dispose();

		base.Dispose(disposing);
	}

	//===============================================================================================
	// DESIGNER
	//===============================================================================================

	private void InitializeComponent()
	{
		this.addressLabel = new Label();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.addressTextBox = new TextBox();
		this.horizRule1 = new BosMon.Gui.HorizRule();
		this.descriptionLabel = new Label();
		this.SuspendLayout();
		// 
		// addressLabel
		// 
		this.addressLabel.AutoSize = true;
		this.addressLabel.Location = new System.Drawing.Point(16, 28);
		this.addressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.addressLabel.Name = "addressLabel";
		this.addressLabel.Size = new System.Drawing.Size(47, 16);
		this.addressLabel.TabIndex = 0;
		this.addressLabel.Text = "Status:";
		// 
		// okButton
		// 
		this.okButton.Location = new System.Drawing.Point(161, 86);
		this.okButton.Margin = new System.Windows.Forms.Padding(4);
		this.okButton.Name = "okButton";
		this.okButton.Size = new System.Drawing.Size(100, 28);
		this.okButton.TabIndex = 4;
		this.okButton.Text = "&OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += (__this, e) =>
		{
			this.LeaveHandler(__this, e);

			if (this.GetResult() == null || (String)this.addressTextBox.Tag != this.GetResult().Address)
			{
				SetResult(new StatusProxy((String)this.addressTextBox.Tag, this.Subject.Direction));
				this.DialogResult = DialogResult.OK;
			}
			else
				this.DialogResult = DialogResult.Cancel;

			this.Close();
		};
		// 
		// cancelButton
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(269, 86);
		this.cancelButton.Margin = new System.Windows.Forms.Padding(4);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new System.Drawing.Size(100, 28);
		this.cancelButton.TabIndex = 5;
		this.cancelButton.Text = "C&ANCEL";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += this.ClosedHandler;
		// 
		// addressTextBox
		// 
		this.addressTextBox.Location = new System.Drawing.Point(83, 25);
		this.addressTextBox.Margin = new System.Windows.Forms.Padding(4);
		this.addressTextBox.Name = "addressTextBox";
		this.addressTextBox.Size = new System.Drawing.Size(155, 22);
		this.addressTextBox.TabIndex = 1;
		this.addressTextBox.Enter += this.EnterHandler;
		this.addressTextBox.KeyPress += this.KeyPressHandler;
		this.addressTextBox.Leave += this.LeaveHandler;
		// 
		// horizRule1
		// 
		this.horizRule1.Location = new System.Drawing.Point(4, 76);
		this.horizRule1.Margin = new System.Windows.Forms.Padding(4);
		this.horizRule1.Name = "horizRule1";
		this.horizRule1.Size = new System.Drawing.Size(360, 2);
		this.horizRule1.TabIndex = 3;
		// 
		// descriptionLabel
		// 
		this.descriptionLabel.AutoSize = true;
		this.descriptionLabel.Location = new System.Drawing.Point(247, 28);
		this.descriptionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.descriptionLabel.Name = "descriptionLabel";
		this.descriptionLabel.Size = new System.Drawing.Size(74, 16);
		this.descriptionLabel.TabIndex = 2;
		this.descriptionLabel.Text = "Bedeutung:";
		// 
		// StatusEditForm
		// 
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(376, 121);
		this.Controls.Add(this.descriptionLabel);
		this.Controls.Add(this.horizRule1);
		this.Controls.Add(this.addressTextBox);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.addressLabel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Margin = new System.Windows.Forms.Padding(4);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "StatusEditForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Neue Statusbezeichnung festlegen";
		this.Load += (__this, e) =>
		{
			if (this.GetResult() != null)
			{
				this.addressTextBox.Tag = this.GetResult().Address;
				this.addressTextBox.Text = this.GetResult().GetFormattedAddress();
			}
			this.addressTextBox.SelectAll();
		};
		this.Shown += this.ShownHandler;
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	//===============================================================================================
	// FIELD VALUES
	//===============================================================================================

	private StatusProxy result;
	/// <summary>
	/// Its Direction is used for the StatusProxy created on OK.
	/// </summary>
	public readonly StatusDescription Subject;
	/// <summary>
	/// True while the text box shows raw, unformatted text being edited.
	/// </summary>
	private bool needsReformatAddress;
	private IContainer components;
	private Label addressLabel;
	private Button okButton;
	private Button cancelButton;
	/// <summary>
	/// Its Tag carries the raw address that OK compares with the existing result and stores.
	/// </summary>
	private TextBox addressTextBox;
	private BosMon.Gui.HorizRule horizRule1;
	private Label descriptionLabel;
}
