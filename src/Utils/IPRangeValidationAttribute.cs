/*
 * Checks that a value is an IPv4 address lying between two dotted addresses, with both ends
 * included. Null or empty text passes only when CanBeNull is set. Validate turns both bound
 * strings and the value into unsigned integers, shifting each octet left by eight bits per place,
 * and then compares the three numbers. GetDesc fills the localized message with both bounds.
 */
using System;
using System.Net;
using JALLATIX.EIVS.CoreService.Extensions;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class IPRangeValidationAttribute : Attribute, IValidationRule
    {

        public string IPFrom { get; set; }

        public string IPTo { get; set; }

        public bool CanBeNull { get; set; }

        public string RangeDesc { get;  set; }

      

        public IPRangeValidationAttribute(string ipFrom, string ipTo, 
            bool canBeNull=false ,
            string desc = "IP_RANGE_SIZE")
        {
            IPFrom = ipFrom;

            IPTo = ipTo;

            RangeDesc = desc;

            CanBeNull = canBeNull;
        }

        public string GetDesc()
        {
            return string.Format(RangeDesc.FindResource(), IPFrom, IPTo);
        }

      

        public void Validate(object pValue, out bool pIsValid, out string pErrorMessage)
        {
            // The out message is set before any return because C# requires out parameters to be
            // assigned. It is the raw resource key, not the formatted text that GetDesc builds.
            pErrorMessage = RangeDesc;

            if (CanBeNull)
            {

                if (pValue == null || string.IsNullOrEmpty(pValue.ToString()))
                {
                    pIsValid = true;
                    return;
                }     
            }

          
            IPAddress address;

            // An IPv6 address parses too, but has no dotted form to compare, so it is invalid.
            if (pValue == null || !IPAddress.TryParse(pValue.ToString(), out address) ||
                address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                pIsValid = false;
                return;
            }

            ulong value = 0;
            ulong valueFrom = 0;
            ulong valueTo = 0;

            var ipFromArray = IPFrom.Split('.');

            for (int u = 0; u < ipFromArray.Length; u++)
                valueFrom += ulong.Parse(ipFromArray[u]) << ((ipFromArray.Length - 1 - u) * 8);

            

            var ipToArray = IPTo.Split('.');

            for (int u = 0; u < ipToArray.Length; u++)
                valueTo += ulong.Parse(ipToArray[u]) << ((ipToArray.Length - 1 - u) * 8);

            // The value's own text is split, not the parsed address bytes, so it goes through the
            // same conversion as the bounds.
            var ipArray = pValue.ToString().Split('.');

            for (int u = 0; u < ipArray.Length; u++)
                value += ulong.Parse(ipArray[u]) << ((ipArray.Length - 1 - u) * 8);



            // Both ends are inclusive, so a value equal to IPFrom or IPTo is valid.
            if (value >= valueFrom && value <= valueTo)
                pIsValid = true;
            else
                pIsValid = false;
        }



   
    }
}
