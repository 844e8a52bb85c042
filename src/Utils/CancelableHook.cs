/*
 * Carries a settable cancel flag that starts out false.
 */
namespace JALLATIX.EIVS.CoreService.Utils
{
    public class CancelableHook
    {
        public bool IsCanceled { get; set; } = false;
    }

}
