/*
 * Lets a thread that holds a monitor on an outer object give it up while it waits for a pulse on a
 * private object, then take it back, much like a condition variable. SignalOne wakes one waiter
 * and SignalAll wakes every waiter.
 */
using System.Threading;
namespace AddTelegramDescriptions {
	sealed class SignalLock {
		readonly object outerLock;
		readonly object syncRoot = new object();
		public SignalLock(object lockObject) : base() {
			lock (syncRoot) {
				outerLock = lockObject;
			}
		}

		/// <summary>
		/// The caller must hold the outer lock. syncRoot is taken before the outer lock is
		/// released, and signalling also needs syncRoot, so a signal sent in between cannot be
		/// missed.
		/// </summary>
		public void WaitForSignal() {
			var released = false;
			try {
				lock (syncRoot) {
					Monitor.Exit(outerLock);
					released = true;
					Monitor.Wait(syncRoot);
				}
			} finally {
				// The outer lock is taken back only after syncRoot is left, and only if it was
				// released, so an exception before Monitor.Exit leaves the caller's lock state
				// unchanged.
				if (released) Monitor.Enter(outerLock);
			}
		}

		public void SignalOne() {
			lock (syncRoot) {
				Monitor.Pulse(syncRoot);
			}
		}

		public void SignalAll() {
			lock (syncRoot) {
				Monitor.PulseAll(syncRoot);
			}
		}
	}
}
