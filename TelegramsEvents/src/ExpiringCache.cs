using System;
using BosMon.UserManagement;
using BosMon.TelegramFilters;
using BosMon.Prefs;
using BosMon.Exceptions;

/// <summary>
/// Thread-safe list of scheduled telegrams; every read and change happens under a lock on items.
/// </summary>
internal sealed class ExpiringCache : SynchronizedList<ScheduledTelegram> {
	private TelegramActionProvider provider;

	#region Constructor
	public ExpiringCache(TelegramActionProvider provider) {
		this.provider = provider;
	}
	#endregion

	#region override method

	/// <summary>
	/// Adds a telegram to the list. An inactive telegram whose sequence is
	/// already listed is ignored.
	/// </summary>
	/// <param name="t">
	/// The telegram to be added.
	/// </param>
	public override void Add(ScheduledTelegram t) {
		lock(items) {
			// An inactive telegram that is already listed is skipped.
			if(!t.IsActive() && ContainsId(t.GetSequence())) {
				return;
			}
			// Call the base class implementation.
			base.Add(t);
			// If the current telegram is already older than the maximum recording
			// time, transmit it directly.
			if(DateTime.Now.Ticks >= t.GetNextDueTicks()) {
				t.StartTransmission();
			}
		}
	}

	/// <summary>
	/// Updates the transmission schedule. Any failed transmission will be
	/// deleted. If any transmission is ready to be sent it will be sent.
	/// </summary>
	/// <returns>
	/// Returns the number of current transmissions.
	/// </returns>
	public override Int32 GetLimit() {
		Int32 i;
		ScheduledTelegram request;

		Int64 now = DateTime.Now.Ticks;

		lock(items) {
			for(i = 0; i < items.Count; ++i) {
				request = items[i];
				// Terminated telegrams are never restarted, even when overdue.
				if(!request.IsTerminated() && now >= request.GetNextDueTicks()) {
					// Recording time up, start transmission now!
					request.StartTransmission();
				}
				if(request.IsFailed()) {
					// Decrementing i after the removal makes the next pass read the item that
					// moved into this slot, so no item is skipped.
					items.RemoveAt(i--);
				}
			}
			// The count is taken inside the lock, after failed items are removed.
			return items.Count;
		}
	}
	#endregion
}
