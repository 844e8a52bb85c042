/*
 * Contract for a controller that exposes a read-only TypeMessenger.
 */
namespace JALLATIX.EIVS.CoreService.MVVM
{
    public interface IController
    {
        TypeMessenger Messenger { get;}
    }
}
