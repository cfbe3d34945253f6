using System;
using System.Threading;

namespace BosMon.Gui
{
	/// <summary>
	/// A running task shown in the wait dialog, with an optional Cancel button.
	/// </summary>
	public class WaitDialogTask : WaitDialogItem
	{
		public bool Cancelable { get; }

		public event EventHandler CancelButtonClicked;

		public WaitDialogTask( bool cancelable, string description )
		{
			this.Cancelable = cancelable;
			this.Description = description;
		}

		/// <summary>
		/// The Cancel button cancels the given token source.
		/// </summary>
		public WaitDialogTask( string description, CancellationTokenSource cancellationTokenSource )
			: this( true, description )
		{
			this.CancelButtonClicked += ( sender, e ) => cancellationTokenSource.Cancel();
		}

		/// <summary>
		/// Called by the dialog when its Cancel button is clicked for this task.
		/// </summary>
		public void Cancel( object sender )
		{
			CancelButtonClicked?.Invoke( sender, EventArgs.Empty );
		}
	}
}
