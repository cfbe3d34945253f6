// Stand-in for the host program (the original is missing): the wait dialog that shows the parts' running tasks
// (WaitDialogHandler), with a Cancel button for a cancellable task.
using System;
using System.Windows.Forms;

using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Utils;

namespace StandInHost {
	/// <summary>Lists the items the parts add (<see cref="WaitDialog"/>) while any is there.</summary>
	public sealed class WaitDialogForm : Form {
		/// <summary>The core's handler, set once a process: it hands each call to the dialog of the host made last,
		/// on that dialog's thread.</summary>
		private sealed class Handler : IWaitDialogHandler {
			public void Add(WaitDialogItem task) { Post(f => { f.Items.Items.Add(task); f.Show(); }); }
			public void Remove(WaitDialogItem task) { Post(f => { f.Items.Items.Remove(task); if (f.Items.Items.Count == 0) f.Hide(); }); }
			public void ShowQueuedItems() { Post(f => { if (f.Items.Items.Count > 0) f.Show(); }); }
			public void Hide() { Post(f => f.Hide()); }
			public void Show() { Post(f => f.Show()); }

			private static void Post(Action<WaitDialogForm> action) {
				WaitDialogForm form = Current;
				if (form != null && !form.IsDisposed) {
					form.BeginInvoke(action, form);
				}
			}
		}

		public static WaitDialogForm Current { get; private set; }
		public readonly ListBox Items = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Description" };
		public readonly Button CancelTask = new Button { Text = "Cancel", Dock = DockStyle.Bottom, Enabled = false };

		public WaitDialogForm() {
			Text = "Please wait";
			ShowInTaskbar = false;
			Width = 360;
			Height = 180;
			Controls.Add(Items);
			Controls.Add(CancelTask);
			Items.SelectedIndexChanged += (s, e) => CancelTask.Enabled = (Items.SelectedItem as WaitDialogTask)?.Cancelable == true;
			CancelTask.Click += (s, e) => (Items.SelectedItem as WaitDialogTask)?.Cancel(this);
			FormClosing += (s, e) => {
				if (e.CloseReason == CloseReason.UserClosing) {
					e.Cancel = true;
					Hide();
				}
			};
			IntPtr handle = Handle;
			Current = this;
			try { WaitDialogHandler.Handler = new Handler(); } catch (BosMonInternalException) { }
		}
	}
}
