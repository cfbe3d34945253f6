/*
 * Per-connection channel state: the login and account, arguments, a queue of outgoing strings, the
 * last sent object, and a semaphore used to wake the channel.
 */
using BosMon.Data.Serialization;
using BosMon.UserManagement;
using BosMon.Collections;

namespace HttpPages.Channels {
	public interface IHttpChannelContext {
		string LoginName { get; }
		GenericChannelArguments Arugments { set; get; }
		void Close();
		void Wakeup();
		IAccountSettings Account { get; }
		IBosMonSerializable LastSent { get; set; }
		LockFreeQueue<string> TxQueue { get; }
		System.Threading.SemaphoreSlim WakeupSemaphore { get; }
	}
}
