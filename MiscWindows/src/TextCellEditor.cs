/*
 * Edits a cell's hardcopy text in a borderless TextBox that the base class positions, fills and
 * reads back through the ResizeEditor, LoadValue and SaveValue overrides. Attach wires the key and
 * focus handlers before base.Attach and then focuses the box, while Detach and Dispose unhook
 * them. Pressing Enter or leaving the box queues a hardcopy through the global configuration, and
 * Escape prints the environment text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class TextCellEditor : Control_HardcopyCore {
	public TextCellEditor() {
		TextBox defaultEditor = new TextBox();
		defaultEditor.AutoSize = false;
		defaultEditor.BorderStyle = BorderStyle.None;
		Editor = defaultEditor;
	}

	protected override void ResizeEditor(Rectangle rect) {
		EditorTextBox().Location = rect.Location;
		// Shrinks the box by one pixel each way, so a 100x20 cell rectangle gives a 99x19 box at
		// the same origin.
		EditorTextBox().Size = new Size(rect.Width - 1, rect.Height - 1);
	}

	protected override void LoadValue() {
		EditorTextBox().Text = ControlPropertys.HardcopyText;
	}

	protected override void SaveValue() {
		if(ControlPropertys != null) {
			ControlPropertys.HardcopyText = EditorTextBox().Text;
		}
	}
	
	public override void Attach() {
		if(ControlPropertys == null || GlobalConfiguration == null)
			return;
		
		// Multiline is on only when both the global switch and the cell's own flag are true.
		EditorTextBox().Multiline = GlobalConfiguration.UseMultilineEditor && ControlPropertys.MultiLine;
		EditorTextBox().KeyPress += new KeyPressEventHandler(OnKeyPress);
		EditorTextBox().LostFocus += new EventHandler(OnLostFocus);
		
		base.Attach();
		
		EditorTextBox().Focus();
	}

	public override void Detach() {
		EditorTextBox().KeyPress -= new KeyPressEventHandler(OnKeyPress);
		EditorTextBox().LostFocus -= new EventHandler(OnLostFocus);
		
		base.Detach();
	}
	
	public override void Dispose() {
		EditorTextBox().KeyPress -= new KeyPressEventHandler(OnKeyPress);
		EditorTextBox().LostFocus -= new EventHandler(OnLostFocus);
		
		base.Dispose();
	}
	
	public TextBox EditorTextBox()	 {
		return this.Editor as TextBox;
	}

	protected void OnKeyPress(object sender, KeyPressEventArgs e) {
		if(GlobalConfiguration == null)
			return;
		
		if(!IsEditing())
			return;
		
		if(e.KeyChar == ControlChars.CarriageReturn) {
			// Handled is set only when HandleKeyChar is on; otherwise the TextBox still receives
			// the key. The queue call runs either way.
			if(GlobalConfiguration.HandleKeyChar)
				e.Handled = true;
			
			GlobalConfiguration.HardcopyAddToQueue();
		}
		else if(e.KeyChar == ControlChars.Escape) {
			if(GlobalConfiguration.HandleKeyChar)
				e.Handled = true;
			
			GlobalConfiguration.PrintEnvironmentText();
		}
	}

	protected void OnLostFocus(object sender, EventArgs e) {
		if(GlobalConfiguration == null)
			return;
		
		// Unlike OnKeyPress, this doesn't check IsEditing or which key was pressed.
		GlobalConfiguration.HardcopyAddToQueue();
	}
}
