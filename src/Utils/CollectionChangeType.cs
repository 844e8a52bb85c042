/*
 * Lists four kinds of collection change: add, remove, clear and reset.
 */
namespace JALLATIX.EIVS.CoreService.Utils
{
    public enum CollectionChangeType
    {
        Add,
        Remove,
        Clear,
        Reset
    }
}
