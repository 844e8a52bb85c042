using System;

namespace JALLATIX.EIVS.CoreService
{
    /// <summary>
    /// publish message's class interface
    /// </summary>
    public interface IIVSPublisher : IDisposable
    {
        /// <summary>
        /// on message(by UI thread)
        /// </summary>
        void OnMessage(object message);

        /// <summary>
        /// on message(by other thread)
        /// </summary>
        void OnMessageAsyn(object message);
    }
}
