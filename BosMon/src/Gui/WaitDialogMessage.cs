/*
 * Wait dialog entry with an icon and a description; Ok raises OkButtonClicked with the sender
 * passed in and does nothing when no handler is attached.
 */
using System;

namespace BosMon.Gui
{
	public class WaitDialogMessage : WaitDialogItem
	{
		public WaitDialogIcon Icon { get; set; }

		public event EventHandler OkButtonClicked;

		public WaitDialogMessage( string description )
			: this( WaitDialogIcon.None, description )
		{ }

		public WaitDialogMessage( WaitDialogIcon icon, string description )
		{
			this.Icon = icon;
			this.Description = description;
		}

		public void Ok( object sender )
		{
			OkButtonClicked?.Invoke( sender, EventArgs.Empty );
		}
	}
}
