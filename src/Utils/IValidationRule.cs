namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// control input valida rule
    /// </summary>
    public interface IValidationRule
    {
        string RangeDesc { set; get; }
        string GetDesc();
        /// <summary>
        /// Results come back through the out parameters instead of an exception.
        /// </summary>
        void Validate(object pValue, out bool pIsValid, out string pErrorMessage);
    }
}
