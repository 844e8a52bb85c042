using System;

namespace JALLATIX.EIVS.CoreService
{
    /// <summary>
    /// subscribe message's class
    /// </summary>
    public interface IIVSSubscriber : IDisposable
    {
        /// <summary>
        /// register subscriber's messages
        /// </summary>
        void Subscribe();
        /// <summary>
        /// message handler
        /// </summary>
        void Handle(object message);
    }
}
