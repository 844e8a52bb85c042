/*
 * Accepts any non-null value whose text parses as a double, using the current culture. GetDesc
 * returns the localized text for the fixed key set in the constructor.
 */
using System;
using JALLATIX.EIVS.CoreService.Extensions;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class NumberValidationAttribute : Attribute, IValidationRule
    {



        public string RangeDesc { get; set; }

        public NumberValidationAttribute()
        {
            RangeDesc = "NUMBERIC";
        }

        public string GetDesc()
        {
            return RangeDesc.FindResource();
        }



        public void Validate(object pValue, out bool pIsValid, out string pErrorMessage)
        {
            double value = 0;
            pIsValid = false;
            pErrorMessage = "";
            // Null is always invalid here, and the error message stays empty whatever the result.
            if (pValue != null)
                pIsValid = double.TryParse(pValue.ToString(), out value);
        }
    }
}
