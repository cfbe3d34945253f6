using BosMon.Data.Serialization;
using BosMon.UserManagement;
using System.Collections.Concurrent;

namespace HttpPages.Channels {
	/// <summary>
	/// Per-connection state for a live channel: text waits in TxQueue, and Wakeup signals the
	/// sender.
	/// </summary>
	public interface IHttpChannelContext {
		string LoginName { get; }
		GenericChannelArguments Arugments { set; get; }
		void Close();
		void Wakeup();
		IAccountSettings Account { get; }
		IBosMonSerializable LastSent { get; set; }
		ConcurrentQueue<string> TxQueue { get; }
		System.Threading.SemaphoreSlim WakeupSemaphore { get; }
	}
}
