/*
 * Dequeues up to count items lazily from a Queue or ConcurrentQueue, stopping early once the queue
 * is empty.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Infrastructure
{
    public static class QueueExtensions
    {
        /// <summary>
        /// Nothing is dequeued until the caller enumerates, and stopping the enumeration early
        /// leaves the remaining items queued. A count of zero or less yields nothing.
        /// </summary>
        public static IEnumerable<T> DequeueRange<T>(this Queue<T> queue, int count)
        {
            for (var i = 0; i < count; i++)
            {
                if (queue.Count == 0)
                    yield break;

                yield return queue.Dequeue();
            }
        }

        public static IEnumerable<T> DequeueRange<T>(this ConcurrentQueue<T> queue, int count)
        {
            for (var i = 0; i < count; i++)
            {
                // TryDequeue checks for an item and removes it in one step, so no separate
                // emptiness check is needed here.
                if (!queue.TryDequeue(out var dequeued))
                    yield break;

                yield return dequeued;
            }
        }
    }
}
