/*
 * A concurrent queue that holds at most Size items. After each Enqueue, the oldest items are
 * dropped until Count is no more than Size. The Enqueue here hides the base method, so calling it
 * through a ConcurrentQueue reference skips the trimming.
 */
using System.Collections.Concurrent;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class FixedSizedQueue<T> : ConcurrentQueue<T>
    {
        public int Size { get; private set; }

        public FixedSizedQueue(int size)
        {
            Size = size;
        }

        public new void Enqueue(T obj)
        {
            base.Enqueue(obj);
            lock (this)
            {
                while (Count > Size)
                {
                    TryDequeue(out var _);
                }
            }
        }
    }
}
