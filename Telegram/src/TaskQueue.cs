using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>Runs the queued work items one after another, in the order they were enqueued.</summary>
internal sealed class TaskQueue {
	private readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);

	/// <summary>Completes when the item has run.</summary>
	public async Task Enqueue<T1, T2>(Func<T1, T2, Task> work, T1 item, T2 argument) {
		await gate.WaitAsync().ConfigureAwait(false);
		try {
			await work(item, argument).ConfigureAwait(false);
		}
		finally {
			gate.Release();
		}
	}
}
