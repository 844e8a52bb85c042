/*
 * Checks that a value's text length lies between MinLength and MaxLength, both inclusive, and
 * builds its description from a looked-up resource.
 */
using System;
using JALLATIX.EIVS.CoreService.Extensions;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class TextValidationAttribute : Attribute, IValidationRule
    {
        public string RangeDesc { get; set; }


        private int minLength;

        public int MinLength
        {
            get { return minLength; }
            set
            {
                minLength = value;
                // Replaces the literal token "MinLength" in RangeDesc, so the description shows
                // the number set through this setter.
                RangeDesc = RangeDesc.Replace("MinLength", minLength.ToString());
            }
        }

        private int maxLength;

        public int MaxLength
        {
            get { return maxLength; }
            set
            {
                maxLength = value;
                RangeDesc = RangeDesc.Replace("MaxLength", maxLength.ToString());
            }
        }
        public TextValidationAttribute()
        {
            RangeDesc = "TextLengthValidation".FindResource();
        }

        public string GetDesc()
        {
            return  string.Format(RangeDesc.FindResource(),MinLength,MaxLength);
        }

        public void Validate(object pValue, out bool pIsValid, out string pErrorMessage)
        {
            pErrorMessage = "";
            // Null is always invalid. If MaxLength is never set, it stays 0 and only empty text
            // can pass. With MinLength 1 and MaxLength 5, "abc" passes and "" fails.
            pIsValid = pValue != null &&
                       pValue.ToString().Length >= MinLength &&
                       pValue.ToString().Length <= MaxLength;
        }
    }
}
