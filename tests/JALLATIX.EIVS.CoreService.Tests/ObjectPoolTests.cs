/*
 * Tests ObjectPool<Item> through its public counters: each test builds a pool with given bounds,
 * takes and returns objects, and checks the Diagnostics counts and ObjectsInPoolCount that should
 * follow. Item can force ResetState to fail and records when ReleaseResources runs, so the tests
 * can tell returning, destroying, resurrecting and refilling apart.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JALLATIX.EIVS.CoreService.Services;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class ObjectPoolTests
    {
        public class Item : PooledObject
        {
            /// <summary>
            /// Set by a test so that ResetState reports failure and the pool must destroy the
            /// object instead of keeping it.
            /// </summary>
            public bool FailReset;
            public bool Released;

            protected override bool ResetState()
            {
                return !FailReset;
            }

            protected override void ReleaseResources()
            {
                Released = true;
            }
        }

        [Fact]
        public void DisposeReturnsTheObjectForTheNextGet()
        {
            // Minimum 1 creates one instance up front, so the first GetObject is a hit and the
            // second must create a new object, a miss.
            var pool = new ObjectPool<Item>(1, 2);
            Assert.Equal(1, pool.Diagnostics.TotalInstancesCreated);

            var hit = pool.GetObject();
            var miss = pool.GetObject();
            Assert.Equal(1, pool.Diagnostics.PoolObjectHitCount);
            Assert.Equal(1, pool.Diagnostics.PoolObjectMissCount);
            Assert.Equal(0, pool.ObjectsInPoolCount);

            hit.Dispose();
            Assert.Equal(1, pool.Diagnostics.ReturnedToPoolCount);
            Assert.Same(hit, pool.GetObject());
            Assert.False(miss.Released);
        }

        [Fact]
        public void ADroppedObjectComesBackThroughItsFinalizer()
        {
            var pool = new ObjectPool<Item>(0, 2);
            // The object is taken in a separate method that is never inlined, so no reference to
            // it stays in this frame and the collector can finalize it.
            TakeAndDrop(pool);
            for (int i = 0; i < 20 && pool.ObjectsInPoolCount == 0; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            Assert.Equal(1, pool.Diagnostics.ReturnedToPoolByRessurectionCount);
            Assert.Equal(1, pool.ObjectsInPoolCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void TakeAndDrop(ObjectPool<Item> pool)
        {
            pool.GetObject();
        }

        [Fact]
        public void FailedResetOrFullPoolDestroysTheObject()
        {
            var pool = new ObjectPool<Item>(1, 1);
            var first = pool.GetObject();
            var second = pool.GetObject();

            // ResetState now fails, so Dispose destroys the object and the pool stays empty.
            second.FailReset = true;
            second.Dispose();
            Assert.Equal(1, pool.Diagnostics.ObjectResetFailedCount);
            Assert.True(second.Released);
            Assert.Equal(0, pool.ObjectsInPoolCount);

            // The pool is empty, so this creates an object and returns it, filling the pool to its
            // maximum of one. Returning first then overflows and destroys it, which makes two
            // destroyed instances in all.
            pool.GetObject().Dispose();
            first.Dispose();
            Assert.Equal(1, pool.Diagnostics.PoolOverflowCount);
            Assert.True(first.Released);
            Assert.Equal(2, pool.Diagnostics.TotalInstancesDestroyed);
            Assert.Equal(1, pool.ObjectsInPoolCount);
        }

        [Fact]
        public void InvalidBoundsThrowAndRaisingTheMinimumFillsAtOnce()
        {
            var pool = new ObjectPool<Item>(1, 3, () => new Item());
            // Each bad bound throws and leaves 1 and 3 unchanged: minimum 4 is above maximum 3,
            // minimum -1 is negative, and maximum 0 is below minimum 1.
            Assert.Throws<ArgumentException>(() => pool.MinimumPoolSize = 4);
            Assert.Throws<ArgumentException>(() => pool.MinimumPoolSize = -1);
            Assert.Throws<ArgumentException>(() => pool.MaximumPoolSize = 0);
            Assert.Throws<ArgumentException>(() => new ObjectPool<Item>(3, 2));
            Assert.Equal(1, pool.MinimumPoolSize);
            Assert.Equal(3, pool.MaximumPoolSize);

            // Raising the minimum creates instances at once. Lowering the maximum from 3 to 1
            // later trims two pooled objects, which count as overflows.
            pool.MinimumPoolSize = 3;
            Assert.Equal(3, pool.ObjectsInPoolCount);
            pool.MaximumPoolSize = 3;
            pool.MinimumPoolSize = 0;
            pool.MaximumPoolSize = 1;
            Assert.Equal(1, pool.ObjectsInPoolCount);
            Assert.Equal(2, pool.Diagnostics.PoolOverflowCount);
        }

        [Fact]
        public void AHitIsRefilledWhenTheTimerFires()
        {
            var pool = new ObjectPool<Item>();
            // The default pool starts with two instances, and taking one leaves one. A refill
            // brings it back to two, so three are created in all.
            var taken = pool.GetObject();
            Assert.Equal(1, pool.ObjectsInPoolCount);

            var watch = Stopwatch.StartNew();
            while (pool.ObjectsInPoolCount < 2 && watch.ElapsedMilliseconds < 10000)
            {
                // Pumps this thread's message queue between sleeps while waiting up to ten seconds
                // for the refill.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.Equal(2, pool.ObjectsInPoolCount);
            Assert.Equal(3, pool.Diagnostics.TotalInstancesCreated);
            // Keeps the taken object reachable, so its finalizer cannot return it and raise the
            // count by itself.
            GC.KeepAlive(taken);
        }
    }
}
