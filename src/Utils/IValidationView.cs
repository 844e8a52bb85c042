/*
 * Contract for a view that reports validation errors; bCheckAll defaults to false.
 */
namespace JALLATIX.EIVS.CoreService.Utils
{
    public interface IValidationView
    {
        bool GetValidationErrors(bool bCheckAll=false);
    }
}
