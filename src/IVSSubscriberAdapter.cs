/*
 * Joins publishing and subscribing for one message type T. Subscribe registers Handle on the
 * TypeMessenger under typeof(T), and IsValid filters messages before they reach OnHandleMessage or
 * are published.
 */
using System;

namespace JALLATIX.EIVS.CoreService
{
    public abstract class IVSSubscriberAdapter<T>: IVSPublisherAdapter, IIVSSubscriber
    {
        private readonly TypeMessenger messenger = IVSMessageSingletonManager.GetInstance<TypeMessenger>();

        protected abstract void OnHandleMessage(T message);
        public void Subscribe()
        {
            // Each call adds another registration. Publishing keys on a message's exact runtime
            // type, so subclasses of T arrive here only if subscribed separately.
            messenger.Subscribe<T>(new Action<T>(msg => Handle(msg)));
        }

        public void Handle(object message)
        {
            if (IsValid(message))
                OnHandleMessage((T)message);
        }

        public override void OnMessage(object message)
        {
            if (IsValid(message))
                base.OnMessage(message);
        }

        public override void OnMessageAsyn(object message)
        {
            if (IsValid(message))
                base.OnMessageAsyn(message);
        }

        protected virtual bool IsValid(object message)
        {
            return message != null && message is T;
        }
    }
}
