using System;
using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions {
	/// <summary>
	/// Raised by the description stores when a description is added, changed or deleted; the
	/// sender is the description.
	/// </summary>
	public class DescriptionsModifiedEventArgs : EventArgs {
		public enum ACTIONS {
			Add,
			Modify,
			Delete
		}

		public DescriptionsModifiedEventArgs(ACTIONS action) {
			Action = action;
		}

		public ACTIONS Action { get; }

		/// <summary>The description concerned (set by the store that raises the event).</summary>
		public IDescription Description { get; set; }
	}
}
