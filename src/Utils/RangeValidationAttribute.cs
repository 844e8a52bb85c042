/*
 * Checks that a value's text parses as a double within the inclusive range MinValue to MaxValue.
 * Null or empty text is accepted only when CanBeNull is set. GetDesc formats the localized range
 * message with both limits and appends the localized AttachDesc text when that key is set.
 */
using System;
using JALLATIX.EIVS.CoreService.Extensions;

namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// 面杂类型的验证可以自己继承IValidationRule
    /// </summary>
    public class RangeValidationAttribute:Attribute, IValidationRule
    {
        public double MaxValue
        {
            get;
            set;
        }

        /// <summary>
        /// 数值类型的范围验证，目前先实现int、long这样的类型,后续用时再扩展
        /// </summary>
        public double MinValue
        {
            get;
            set;
        }

        public string RangeDesc
        {
            get;
            set;
        }

        /// <summary>
        /// This is an optional resource key, read only by GetDesc, whose localized text is appended
        /// after the formatted range text.
        /// </summary>
        public string AttachDesc
        {
            get;
            set;
        }

        public bool CanBeNull
        {
            get;
            set;
        }

        public RangeValidationAttribute(double minValue, double maxValue, bool canBeNull = false, string desc= "NUMBERIC_RANGE_SIZE")
        {
            MaxValue = maxValue;

            MinValue = minValue;

            RangeDesc = desc;

            CanBeNull = canBeNull;
        }

        public string GetDesc()
        {
            // MinValue fills placeholder 0 and MaxValue fills placeholder 1 of the looked-up
            // format string.
            var desc = string.Format(RangeDesc.FindResource(), MinValue, MaxValue);

            if (!string.IsNullOrEmpty(AttachDesc))
            { 
                desc += AttachDesc.FindResource();
            }

           return desc;
        }

        public void Validate(object pValue, out bool pIsValid, out string pErrorMessage)
        {
            // The error message is the raw resource key, assigned first because every path must
            // set the out parameter.
            pErrorMessage = RangeDesc;

            if (CanBeNull)
            {
                if (pValue == null || string.IsNullOrEmpty(pValue.ToString()))
                {
                    pIsValid = true;
                    return;
                }
            }

            // Null reaches this point only when CanBeNull is false, and then it is invalid.
            if (pValue == null)
            {
                pIsValid = false;
                return;
            }

            double value = 0;

            // Parsing uses the current culture. With a range of 1 to 100, "100" passes, "100.5"
            // fails the range test, and "abc" fails to parse.
            var valid = double.TryParse(pValue.ToString(), out value);

            if (!valid)
            {

                pIsValid = false;
            }
            else

                pIsValid = value <= MaxValue && value >= MinValue;
        }
    }
}
