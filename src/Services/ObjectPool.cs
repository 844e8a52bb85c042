/*
 * Keeps a thread-safe FIFO queue of idle PooledObject instances, bounded by a minimum and a
 * maximum count. Every constructor goes through InitializePool, which validates the limits, binds
 * the shared return delegate and fills the queue up to the minimum. GetObject dequeues an idle
 * instance or builds a new one. Instances hand themselves back through the ReturnToPool delegate
 * set on them at creation, and are then reset and requeued or destroyed. AdjustPoolSizeToBounds,
 * guarded by a compare-and-swap flag, tops up or trims the queue; ObjectPoolDiagnostics counts
 * each event with interlocked increments.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;

namespace JALLATIX.EIVS.CoreService.Services
{
    /// <summary>
    /// T must derive from PooledObject, whose ReturnToPool, ResetState, ReleaseResources and
    /// Disposed members the pool drives; without a factory it also needs a public parameterless
    /// constructor.
    /// </summary>
    public class ObjectPool<T> where T : PooledObject
    {
        #region Private Constant Declarations

        /// <summary>
        /// With the defaults, a new pool immediately creates two instances and keeps at most ten
        /// idle ones.
        /// </summary>
        private const int DefaultPoolMinimumSize = 2;
        private const int DefaultPoolMaximumSize = 10;

        #endregion

        #region Private Member Declarations

        /// <summary>
        /// Bound once to ReturnObjectToPool in InitializePool and copied onto every instance the
        /// pool creates, so each object can give itself back through a plain delegate.
        /// </summary>
        private System.Action<PooledObject, bool> ReturnToPoolAction;

        private int _MinimumPoolSize;
        private int _MaximumPoolSize;

        /// <summary>
        /// Holds only idle instances; objects handed out by GetObject are not tracked until they
        /// come back.
        /// </summary>
        private ConcurrentQueue<T> PooledObjects { get; set; }

        public ObjectPoolDiagnostics Diagnostics { get; private set; }

        #endregion

        #region Constructor(s)

        public ObjectPool()
        {
            InitializePool(DefaultPoolMinimumSize, DefaultPoolMaximumSize, null);
        }

        public ObjectPool(int minimumPoolSize, int maximumPoolSize)
        {
            InitializePool(minimumPoolSize, maximumPoolSize, null);
        }

        public ObjectPool(System.Func<T> factoryMethod)
        {
            InitializePool(DefaultPoolMinimumSize, DefaultPoolMaximumSize, factoryMethod);
        }

        public ObjectPool(int minimumPoolSize, int maximumPoolSize, System.Func<T> factoryMethod)
        {
            InitializePool(minimumPoolSize, maximumPoolSize, factoryMethod);
        }

        #endregion
        
        #region Public Properties

        public int ObjectsInPoolCount
        {
            get
            {
                return PooledObjects.Count;
            }
        }

        public int MinimumPoolSize
        {
            get
            {
                return _MinimumPoolSize;
            }
            set
            {
                // Checked against the current maximum before storing, so a minimum above it throws
                // and leaves the pool unchanged; raising it from 2 to 5 with two idle objects
                // creates three more during the adjustment.
                ValidatePoolLimits(value, _MaximumPoolSize);
                _MinimumPoolSize = value;
                AdjustPoolSizeToBounds();
            }
        }

        public int MaximumPoolSize
        {
            get
            {
                return _MaximumPoolSize;
            }
            set
            {
                // Lowering the maximum from 10 to 4 with 6 idle objects destroys two of them and
                // counts them as overflow.
                ValidatePoolLimits(_MinimumPoolSize, value);
                _MaximumPoolSize = value;
                AdjustPoolSizeToBounds();
            }
        }

        /// <summary>
        /// The factory method that is used by the pool to create new instances when the pool has no available instance.
        /// </summary>
        /// <remarks>
        /// In certain situation it can be useful to provide a specialized routine to manage the creation of new instances.
        /// For example, if lazy loading is used in the object and the SetState must destroy all instance variables, then it
        /// must be called from a factory method to ensure that there are no null references to the properties.
        /// </remarks>
        public System.Func<T> FactoryMethod
        {
            get
            {
                return _FactoryMethod;
            }
            // Only InitializePool assigns it, so the factory stays fixed for the pool's lifetime.
            private set
            {
                _FactoryMethod = value;
            }
        }
        #endregion

        #region Private Member Declarations

        /// <summary>
        /// Holds 0 when no adjustment runs and 1 while AdjustPoolSizeToBounds holds it; it is
        /// claimed through Interlocked.CompareExchange.
        /// </summary>
        int AdjustPoolSizeIsInProgressCASFlag = 0;

        private System.Func<T> _FactoryMethod = null;

        #endregion

        #region Methods

        private void InitializePool(int minimumPoolSize, int maximumPoolSize, System.Func<T> factoryMethod)
        {
            // Validation comes first, so invalid limits throw before any object is created.
            ValidatePoolLimits(minimumPoolSize, maximumPoolSize);

            FactoryMethod = factoryMethod;
            // The delegate must exist before AdjustPoolSizeToBounds creates the first instances,
            // because CreatePooledObject copies it onto each one.
            ReturnToPoolAction = ReturnObjectToPool;

            _MaximumPoolSize = maximumPoolSize;
            _MinimumPoolSize = minimumPoolSize;

            // The queue and diagnostics are created before the adjustment, which enqueues into the
            // one and counts into the other.
            PooledObjects = new ConcurrentQueue<T>();
            Diagnostics = new ObjectPoolDiagnostics();

            AdjustPoolSizeToBounds();
        }

        /// <summary>
        /// Accepts a minimum of zero or more, a maximum of at least one, and a minimum no larger
        /// than the maximum; for example (0, 1) and (5, 5) pass, while (3, 2) and (0, 0) throw
        /// ArgumentException.
        /// </summary>
        private void ValidatePoolLimits(int minimumPoolSize, int maximumPoolSize)
        {
            if (minimumPoolSize < 0)
            {
                throw new ArgumentException("Minimum pool size must be greater or equals to zero.");
            }

            if (maximumPoolSize < 1)
            {
                throw new ArgumentException("Maximum pool size must be greater than zero.");
            }

            if (minimumPoolSize > maximumPoolSize)
            {
                throw new ArgumentException("Maximum pool size must be greater than the maximum pool size.");
            }
        }

        private void AdjustPoolSizeToBounds()
        {
            // Only the caller that swaps the flag from 0 to 1 adjusts; a concurrent caller returns
            // at once without waiting and leaves the bounds to the adjustment already running.
            if (System.Threading.Interlocked.CompareExchange(ref AdjustPoolSizeIsInProgressCASFlag, 1, 0) == 0)
            {
                // Creation goes through CreatePooledObject, so new instances get the return
                // delegate and are counted as created.
                while (ObjectsInPoolCount < MinimumPoolSize)
                {
                    PooledObjects.Enqueue(CreatePooledObject());
                }

                // Surplus idle objects are taken from the front of the queue and destroyed; a
                // failed TryDequeue simply re-tests the loop condition.
                while (ObjectsInPoolCount > MaximumPoolSize)
                {
                    T objectToDestroy;
                    if (PooledObjects.TryDequeue(out objectToDestroy))
                    {
                        Diagnostics.IncrementPoolOverflowCount();
                        DestroyPooledObject(objectToDestroy);
                    }
                }

                // A plain write releases the flag so that the next caller can adjust again.
                AdjustPoolSizeIsInProgressCASFlag = 0;
            }
        }

        private T CreatePooledObject()
        {
            T instance;

            if (FactoryMethod != null)
            {
                instance = FactoryMethod();
            }
            else
            {
                // Activator.CreateInstance needs a public parameterless constructor on T and
                // throws otherwise.
                instance = (T)Activator.CreateInstance(typeof(T));
            }

            Diagnostics.IncrementObjectsCreatedCount();

            // Attaching the delegate here covers both prefilled objects and objects made on a pool
            // miss.
            instance.ReturnToPool = ReturnToPoolAction;

            return instance;
        }

        private void DestroyPooledObject(T objectToDestroy)
        {
            // The Disposed flag makes ReleaseResources and the destroyed count happen once per
            // object, even if the object is destroyed twice.
            if (objectToDestroy.Disposed == false)
            {
                objectToDestroy.ReleaseResources();
                objectToDestroy.Disposed = true;
                Diagnostics.IncrementObjectsDestroyedCount();
            }

            // Finalization is suppressed on every call, whether or not the object was already
            // disposed.
            System.GC.SuppressFinalize(objectToDestroy);
        }

        /// <summary>
        /// Destroys only objects still queued; objects handed out are left alone. A pool whose
        /// constructor threw has no queue, and nothing to destroy.
        /// </summary>
        ~ObjectPool()
        {
            if (PooledObjects == null)
                return;
            // Enumerating a ConcurrentQueue walks a snapshot, so the loop does not fail if the
            // queue changes meanwhile.
            foreach (T pooledObject in PooledObjects)
            {
                DestroyPooledObject(pooledObject);
            }
        }
        
        public T GetObject()
        {
            T pooledObject = null;

            // On a hit the object leaves the queue, so the pool can drop below its minimum until
            // the scheduled adjustment refills it.
            if (PooledObjects.TryDequeue(out pooledObject))
            {
                // A one-shot Windows Forms timer runs AdjustPoolSizeToBounds about 1.5 seconds
                // later; its Tick handler, delivered through the Windows message loop, stops and
                // disposes the timer before adjusting.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 1500;
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    timer.Dispose();
                    AdjustPoolSizeToBounds();
                };

                timer.Start();

                Diagnostics.IncrementPoolObjectHitCount();
                return pooledObject;
            }
            else
            {
                // On a miss, a fresh instance is returned directly and is not queued; it joins the
                // pool only when it is given back.
                Diagnostics.IncrementPoolObjectMissCount();
                return CreatePooledObject();
            }
        }

        /// <summary>
        /// Reached through the ReturnToPool delegate on each instance. With a maximum of 10 and 10
        /// idle objects, a returned object is destroyed and counted as overflow; otherwise
        /// ResetState decides whether it is queued again or destroyed.
        /// </summary>
        internal void ReturnObjectToPool(PooledObject objectToReturnToPool, bool reRegisterForFinalization)
        {
            // The argument must be a T; the cast throws for any other PooledObject.
            T instance = (T)objectToReturnToPool;
            // A return flagged this way is counted even if the object is destroyed afterwards.
            if (reRegisterForFinalization)
                Diagnostics.IncrementObjectRessurectionCount();
            if (ObjectsInPoolCount < MaximumPoolSize)
            {
                if (instance.ResetState() == false)
                {
                    Diagnostics.IncrementResetStateFailedCount();
                    DestroyPooledObject(instance);
                }
                else
                {
                    if (reRegisterForFinalization)
                    {
                        // Re-registration happens only after a successful reset, so only objects
                        // that go back into the queue can be finalized again later.
                        System.GC.ReRegisterForFinalize(instance);
                    }
                    Diagnostics.IncrementReturnedToPoolCount();
                    PooledObjects.Enqueue(instance);
                }
            }
            else
            {
                Diagnostics.IncrementPoolOverflowCount();
                DestroyPooledObject(instance);
            }
        }

        #endregion

        #region ObjectPoolDiagnostics

        /// <summary>
        /// Counters that the pool updates only through Interlocked increments, so events from
        /// concurrent callers are all counted; the getters return the current field values.
        /// </summary>
        public class ObjectPoolDiagnostics
        {
            #region Public Properties

            public int TotalLiveInstancesCount
            {
                get
                {
                    // Created minus destroyed covers idle and handed-out objects alike: 12 created
                    // and 5 destroyed gives 7.
                    return _TotalInstancesCreated - _TotalInstancesDestroyed;
                }
            }

            public int ObjectResetFailedCount
            {
                get
                {
                    return _ObjectResetFailedCount;
                }
            }

            public int ReturnedToPoolByRessurectionCount
            {
                get
                {
                    return _ReturnedToPoolByRessurectionCount;
                }
            }

            public int PoolObjectHitCount
            {
                get
                {
                    return _PoolObjectHitCount;
                }
            }

            public int PoolObjectMissCount
            {
                get
                {
                    return _PoolObjectMissCount;
                }
            }

            public int TotalInstancesCreated
            {
                get
                {
                    return _TotalInstancesCreated;
                }
            }

            public int TotalInstancesDestroyed
            {
                get
                {
                    return _TotalInstancesDestroyed;
                }
            }

            public int PoolOverflowCount
            {
                get
                {
                    return _PoolOverflowCount;
                }
            }

            public int ReturnedToPoolCount
            {
                get
                {
                    return _ReturnedToPoolCount;
                }
            }


            #endregion

            internal int _ObjectResetFailedCount = 0;

            internal int _ReturnedToPoolByRessurectionCount = 0;

            internal int _PoolObjectHitCount = 0;

            internal int _PoolObjectMissCount = 0;

            internal int _TotalInstancesCreated = 0;

            internal int _TotalInstancesDestroyed = 0;

            internal int _PoolOverflowCount = 0;

            internal int _ReturnedToPoolCount = 0;
            
            #region Member Methods

            internal void IncrementObjectsCreatedCount()
            {
                System.Threading.Interlocked.Increment(ref _TotalInstancesCreated);
            }

            internal void IncrementObjectsDestroyedCount()
            {
                System.Threading.Interlocked.Increment(ref _TotalInstancesDestroyed);
            }

            internal void IncrementPoolObjectHitCount()
            {
                System.Threading.Interlocked.Increment(ref _PoolObjectHitCount);
            }

            internal void IncrementPoolObjectMissCount()
            {
                System.Threading.Interlocked.Increment(ref _PoolObjectMissCount);
            }

            internal void IncrementPoolOverflowCount()
            {
                System.Threading.Interlocked.Increment(ref _PoolOverflowCount);
            }

            internal void IncrementResetStateFailedCount()
            {
                System.Threading.Interlocked.Increment(ref _ObjectResetFailedCount);
            }

            internal void IncrementObjectRessurectionCount()
            {
                System.Threading.Interlocked.Increment(ref _ReturnedToPoolByRessurectionCount);
            }

            internal void IncrementReturnedToPoolCount()
            {
                System.Threading.Interlocked.Increment(ref _ReturnedToPoolCount);
            }
            #endregion
        }

        #endregion
    }
}
