/*
 * A small fixed-size WinForms dialog with one text box, optionally prefilled with a title and
 * token. Accept closes it with DialogResult OK and Cancel closes it with Cancel. Enter and Escape
 * trigger these buttons through AcceptButton and CancelButton. The caller reads the text back with
 * GetInput after the dialog closes.
 */
using System;
using System.Windows.Forms;

internal sealed class InputDialog : System.Windows.Forms.Form
{
	private System.ComponentModel.IContainer components;
	private Button BtnAccept;
	private Button BtnCancel;
	private TextBox TxtPushToken;

	#region Construction

	public InputDialog()
	{
		InitializeComponent();
	}

	public InputDialog(string FormTitle, string PushToken)
	{
		InitializeComponent();
		Text = FormTitle;
		TxtPushToken.Text = PushToken;
	}

	#endregion

	#region Input

	public string GetInput()
	{
		return TxtPushToken.Text;
	}

	#endregion

	#region EventHandlers

	private void BtnAccept_Click(object sender, EventArgs e)
	{
		// Exceptions raised while closing are shown in an error box instead of reaching the
		// message loop.
		try { DialogResult = System.Windows.Forms.DialogResult.OK; Close(); } catch (Exception Exc) { BosMon.Gui.BosMonErrorBox.Show(Exc); }
	}

	private void BtnCancel_Click(object sender, EventArgs e)
	{
		try { DialogResult = System.Windows.Forms.DialogResult.Cancel; Close(); } catch (Exception Exc) { BosMon.Gui.BosMonErrorBox.Show(Exc); }
	}

	#endregion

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
		BtnAccept = new System.Windows.Forms.Button();
		BtnCancel = new System.Windows.Forms.Button();
		TxtPushToken = new TextBox();
		SuspendLayout();
		// 
		// BtnAccept
		// 
		BtnAccept.Location = new System.Drawing.Point(58, 51);
		BtnAccept.Name = "BtnAccept";
		BtnAccept.Size = new System.Drawing.Size(75, 23);
		BtnAccept.TabIndex = 0;
		BtnAccept.Text = "Übernehmen";
		BtnAccept.UseVisualStyleBackColor = true;
		BtnAccept.Click += new System.EventHandler(BtnAccept_Click);
		// 
		// BtnCancel
		// 
		BtnCancel.DialogResult = DialogResult.Cancel;
		BtnCancel.Location = new System.Drawing.Point(139, 51);
		BtnCancel.Name = "BtnCancel";
		BtnCancel.Size = new System.Drawing.Size(75, 23);
		BtnCancel.TabIndex = 1;
		BtnCancel.Text = "Abbrechen";
		BtnCancel.UseVisualStyleBackColor = true;
		BtnCancel.Click += new System.EventHandler(BtnCancel_Click);
		// 
		// TxtPushToken
		// 
		TxtPushToken.Location = new System.Drawing.Point(12, 12);
		TxtPushToken.Name = "TxtPushToken";
		TxtPushToken.Size = new System.Drawing.Size(202, 20);
		TxtPushToken.TabIndex = 2;
		// 
		// InputDialog
		// 
		AcceptButton = BtnAccept;
		AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		CancelButton = BtnCancel;
		ClientSize = new System.Drawing.Size(225, 80);
		Controls.Add(TxtPushToken);
		Controls.Add(BtnCancel);
		Controls.Add(BtnAccept);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "CtnInputForm";
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		Text = "[CTN für Push-Notifications]";
		ResumeLayout(false);
		PerformLayout();

	}
}
