using System.Linq;
using System.Threading;

namespace BosMon.Collections
{
    // example of a lock free queue
    // removes items from queue with no lock
    public class LockFreeQueue<T>
    {
        /// <summary>
        /// The queue always holds one node whose item is already consumed; the real items follow
        /// it.
        /// </summary>
        private class Node
        {
            public T item;
            public Node next;
        }

        /// <summary>
        /// New nodes are appended at 'first' and taken from behind 'last', despite the names.
        /// </summary>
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

        /// <summary>
        /// Between the Exchange and setting next, the new node is not yet linked, so a concurrent
        /// Dequeue can briefly see the queue as empty.
        /// </summary>
        public void Enqueue(T item)
        {
            // set the item inside a new node
            Node n = new Node();
            n.item = item;

            // atomically swap in the new first node
            // and keep the old one
            Node first_local_copy = Interlocked.Exchange<Node>(ref first, n);

            // set old first to point to new first node
            first_local_copy.next = n;

            // use Interlocked to safely increment our count
            Interlocked.Increment(ref count);
        }

        // this method is semi-non-blocking: it will busy wait 
        // if another thread succeeds in changing last after we retrieve
        // a local copy of last
        public bool Dequeue(out T item)
        {
            // get local copy of last node
            // the actual last node is contained in last.next
            Node cur_last;
            // Retries until this thread is the one that moves 'last' forward, so each node is
            // handed out once.
            do
            {
                cur_last = last;
                if (cur_last.next == null)
                {
                    // there are no nodes, return false, item = null
                    item = default(T);
                    // Empty queue: the sentinel has no successor and item is default(T).
                    return false;
                }
                // set last to the next node
                // use CompareExchange in case another thread succeeds in 
                // changing last.next after we set cur_last.
            } while (cur_last != Interlocked.CompareExchange<Node>(ref last, cur_last.next, cur_last));

            //get the new last item value.
            item = cur_last.next.item;
            // remove reference to old item
            cur_last.next.item = default(T);
            // use Interlocked to safely update item count.
            Interlocked.Decrement(ref count);
            // The dequeued node becomes the new sentinel; its item was cleared so it holds no
            // reference.
            return true;


        }
    }
}
