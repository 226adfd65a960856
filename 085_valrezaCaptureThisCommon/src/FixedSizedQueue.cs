/*
 * Keeps only the most recent Limit items. Enqueue, under a lock, adds an item to the end and then
 * dequeues from the front until the count is at most Limit.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common
{
    //https://stackoverflow.com/questions/5053757/is-there-a-special-list-that-allows-limited-number-of-items-in-c
    /// <summary>
    /// Models the limited queue investigated in the S.O.F question - 
    /// http://stackoverflow.com/questions/5053757/is-there-a-special-list-that-allows-limited-number-of-items-in-c
    /// </summary>
    public class FixedSizedQueue<T> : IEnumerable<T>
    {
        readonly object _lockObject = new object();

        public int Limit { get; set; }

        readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();
        public FixedSizedQueue(int limit)
        {
            Limit = limit;
        }

        public void Enqueue(T obj)
        {
            lock (_lockObject)
            {
                _queue.Enqueue(obj);

                // Example: with Limit 3, enqueuing 1, 2, 3 and 4 leaves 2, 3 and 4. A lowered
                // Limit takes effect at the next Enqueue.
                while (_queue.Count > Limit && _queue.TryDequeue(out T outObj))
                {
                }
            }
        }

        #region IEnumerable<T> Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_lockObject)
            {
                // ConcurrentQueue returns a snapshot enumerator, so iteration does not hold the
                // lock and does not see later changes.
                return _queue.GetEnumerator();
            }
        }

        #endregion
    }

}
