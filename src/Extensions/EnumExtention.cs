/*
 * Looks up a localized string for an enum value. By default the key is the type name plus the
 * value, such as Color.Red; otherwise it is just Red. A null enum gives an empty string.
 */
using System;

namespace JALLATIX.EIVS.CoreService.Extensions
{
    public static class EnumExtention
    {
        public static string FindResource(this Enum enm, bool isOnlyByEnumValue = true)
        {
            if (enm == null)
                return string.Empty;
            else if (isOnlyByEnumValue)
            {
                return (enm.GetType().Name + "." + enm).FindResource();
            }
            else
                return enm.ToString().FindResource();
        }
    }
}
