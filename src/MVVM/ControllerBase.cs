/*
 * Gives controllers the one TypeMessenger cached per type by IVSMessageSingletonManager.
 */
namespace JALLATIX.EIVS.CoreService.MVVM
{
    public class ControllerBase : IController
    {
        public TypeMessenger Messenger
        {
            get { return IVSMessageSingletonManager.GetInstance<TypeMessenger>(); }
        }
    }
}
