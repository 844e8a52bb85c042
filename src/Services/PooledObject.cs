using System;

namespace JALLATIX.EIVS.CoreService.Services
{
    /// <summary>
    /// Base class of the objects an ObjectPool hands out. Dispose hands the object back to its
    /// pool; an object dropped without Dispose comes back through its finalizer.
    /// </summary>
    public abstract class PooledObject : IDisposable
    {
        /// <summary>
        /// Set by the pool on each new object; the flag asks the pool to re-register the
        /// object for finalization.
        /// </summary>
        internal Action<PooledObject, bool> ReturnToPool { get; set; }

        internal bool Disposed { get; set; }

        /// <summary>
        /// Returns false when the state could not be reset; the pool then destroys the object.
        /// </summary>
        protected internal virtual bool ResetState()
        {
            return true;
        }

        protected internal virtual void ReleaseResources()
        {
        }

        private void HandBackToPool(bool reRegisterForFinalization)
        {
            if (!Disposed && ReturnToPool != null)
            {
                ReturnToPool(this, reRegisterForFinalization);
            }
        }

        ~PooledObject()
        {
            HandBackToPool(true);
        }

        public void Dispose()
        {
            HandBackToPool(false);
        }
    }
}
