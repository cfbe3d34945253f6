/*
 * Passes items between threads with atomic swaps instead of locks. Producers link new nodes after
 * the node held in first, and consumers advance last, whose node is an already consumed
 * placeholder.
 */
using System.Threading;

namespace BosMon.Utils
{
	public class LockFreeQueue<T>
	{
		private class Node
		{
			public T item;
			public Node next;
		}

		private Node first;
		private Node last;
		private int count;

		public LockFreeQueue()
		{
			first = new Node();
			last = first;
		}

		public int Count
		{
			get { return count; }
		}

		public void Enqueue(T item)
		{
			Node node = new Node();
			node.item = item;

			// The atomic exchange gives each concurrent producer a distinct predecessor to link
			// from.
			Node oldFirst = Interlocked.Exchange(ref first, node);
			oldFirst.next = node;
			Interlocked.Increment(ref count);
		}

		public bool Dequeue(out T item)
		{
			Node oldLast;
			do
			{
				oldLast = last;
				if (oldLast.next == null)
				/* Empty */
				{
					item = default(T);
					return false;
				}
			}
			// Retries when another consumer moved last first, so only the winner reads that
			// successor's item.
			while (oldLast !=
				Interlocked.CompareExchange(ref last, oldLast.next, oldLast));

			// NOTE that the first node never has a value
			item = oldLast.next.item;
			// Clearing the item keeps the new placeholder from holding the value.
			oldLast.next.item = default(T);
			Interlocked.Decrement(ref count);
			return true;
		}
	}
}
