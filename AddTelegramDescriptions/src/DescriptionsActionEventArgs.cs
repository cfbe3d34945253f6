using System;

namespace AddTelegramDescriptions {
	/// <summary>
	/// Raised when the descriptions as a whole change state (loading, importing, editing, ...).
	/// </summary>
	public class DescriptionsActionEventArgs : EventArgs {
		public enum ACTIONS {
			START,
			STOP,
			ADD_OR_UPDATE,
			Loading,
			LoadingFinished,
			Import,
			ImportStarted,
			ImportEnded
		}

		public DescriptionsActionEventArgs(ACTIONS action) {
			Action = action;
		}

		public ACTIONS Action { get; }
	}
}
