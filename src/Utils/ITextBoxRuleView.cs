/*
 * Contract for a view that sets up its own text box input rule.
 */
namespace JALLATIX.EIVS.CoreService.Utils
{
    public interface ITextBoxRuleView
    {
        void SetTextBoxRule();
    }
}
