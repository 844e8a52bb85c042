/*
 * Sends each published message to the TypeMessenger from the singleton manager, where it is keyed
 * by its runtime type. Subclasses only need to override OnMessage. Null messages are dropped.
 */
namespace JALLATIX.EIVS.CoreService
{
    /// <summary>
    /// 所有IVSPublisher类，只要实现一个最简单的OnMessage就可以了，不用再
    /// 去写转PresentationModel的内容了
    /// </summary>
    public abstract class IVSPublisherAdapter:IIVSPublisher
    {
        private readonly TypeMessenger messenger = IVSMessageSingletonManager.GetInstance<TypeMessenger>();

        public virtual void OnMessage(object message)
        {
            if (message != null)
            {
                //默认调用Messenger的方法
                messenger.NotifyAll(message);
            }
        }

        public virtual void OnMessageAsyn(object message)
        {
            if (message != null)
            {
                // Returns at once, and the handlers run on a thread-pool thread.
                messenger.NotifyAllAsyn(message);
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
