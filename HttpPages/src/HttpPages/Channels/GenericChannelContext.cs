/*
 * Holds the state of one open HTTP channel: its listener context, parsed arguments, a queue of
 * outgoing strings, the last item sent, and a close flag. WakeupSemaphore is the signal between
 * threads: Wakeup releases it once, and Close sets DoClose before releasing it, so whoever waits
 * on the semaphore wakes and can see that it should stop. The constructor needs a non-null
 * listener context and builds the arguments from it.
 */
using System;
using HttpPages.Handlers;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Tools;
using BosMon.UserManagement;
using BosMon.Data.Serialization;
using System.Threading;
using HttpServer;

namespace HttpPages.Channels
{
	public class GenericChannelContext<T, U> : IHttpChannelContext where T : IBosMonHttpListenerContext
																	where U : GenericChannelArguments
	{
		#region Properties

		private T listenerContext;
		public T ListenerContext { get => listenerContext; private set => listenerContext = value; }
		public IAccountSettings Account { get => ListenerContext.Account; }
		/// <summary>
		/// Null when Account is null; a non-null Account that does not implement IUserName makes
		/// this cast throw InvalidCastException.
		/// </summary>
		public string LoginName { get => ((IUserName)Account)?.LoginName; }


		private bool doClose;

		public void Close()
		{
			// The flag is set before the release so that a thread woken by it already reads
			// DoClose as true.
			DoClose = true;
			WakeupSemaphore.Release();
		}

		public void Wakeup()
		{
			WakeupSemaphore.Release();
		}

		public bool DoClose { get => doClose; protected set => doClose = value; }

		private IBosMonSerializable lastSent;
		public IBosMonSerializable LastSent { get => lastSent; set => lastSent = value; }

		/// <summary>
		/// Starts at zero, so a wait blocks until Close or Wakeup releases it; each release lets
		/// exactly one wait through.
		/// </summary>
		private readonly SemaphoreSlim wakeupSemaphore = new SemaphoreSlim(0);
		public SemaphoreSlim WakeupSemaphore => wakeupSemaphore;

		private readonly LockFreeQueue<string> txQueue = new LockFreeQueue<string>();
		public LockFreeQueue<string> TxQueue => txQueue;

		private GenericChannelArguments arguments;
		public GenericChannelArguments Arugments { get => arguments; set => arguments = value; }

		public GenericChannelContext(T listenerContext, Func<T, U> createArguments)
		{
			if (listenerContext == null)
			{
				throw new BosMonArgumentNullException();
			}

			ListenerContext = listenerContext;

			// A null factory is allowed and leaves Arugments null.
			Arugments = createArguments?.Invoke(listenerContext);
		}

		#endregion
	}
}
