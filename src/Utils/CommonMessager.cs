/*
 * Exposes a shared IVSViewModelMessenger obtained from IVSMessageSingletonManager, and lets it
 * drop subscriptions for every CommonMessagerEnum value.
 */
namespace JALLATIX.EIVS.CoreService.Utils
{
    public class CommonMessager
    {
        public static IVSViewModelMessenger Messenger
        {
            get
            {
                return IVSMessageSingletonManager.GetInstance<IVSViewModelMessenger>();
            }
        }
    }

    public class IVSViewModelMessenger : IVSMessenger<CommonMessagerEnum>
    {
        public void Clear()
        {
            // The enum values are read at run time, so any new member is cleared without changes
            // here.
            foreach (CommonMessagerEnum item in System.Enum.GetValues(typeof(CommonMessagerEnum)))
            {
                Unsubscribe(item);
            }
        }
    }
}
